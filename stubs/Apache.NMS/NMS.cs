// Stand-in for Apache.NMS / Apache.NMS.ActiveMQ (not served): only the types and members that
// britenex's InitUtil.testMQ names, so it compiles; nothing calls testMQ. There is no broker:
// creating a connection fails.
using System;

namespace Apache.NMS
{
    public delegate void MessageListener(IMessage message);

    public interface IMessage
    {
    }

    public interface ITextMessage : IMessage
    {
        string Text { get; set; }
    }

    public interface IDestination
    {
    }

    public interface IMessageConsumer
    {
        event MessageListener Listener;
    }

    public interface ISession
    {
        IMessageConsumer CreateConsumer(IDestination destination);
    }

    public interface IConnection
    {
        string ClientId { get; set; }
        void Start();
        ISession CreateSession();
    }

    public interface IConnectionFactory
    {
        IConnection CreateConnection();
    }
}

namespace Apache.NMS.ActiveMQ
{
    public class ConnectionFactory : IConnectionFactory
    {
        public ConnectionFactory(string brokerUri)
        {
        }

        public IConnection CreateConnection()
        {
            throw new NotSupportedException("No ActiveMQ broker can be reached.");
        }
    }
}

namespace Apache.NMS.ActiveMQ.Commands
{
    public class ActiveMQTopic : IDestination
    {
        public ActiveMQTopic(string name)
        {
        }
    }
}
