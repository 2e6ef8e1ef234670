// Stand-in for Apache.NMS / Apache.NMS.ActiveMQ (not served): a plain in-process broker. A
// connection factory names a broker by its URI; consumers on a destination get each text message
// that a session of the same broker sends there. Only the members britenex calls, plus Send.
using System;
using System.Collections.Generic;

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
        string PhysicalName { get; }
    }

    public interface IMessageConsumer
    {
        event MessageListener Listener;
    }

    public interface ISession
    {
        IMessageConsumer CreateConsumer(IDestination destination);
        void Send(IDestination destination, string text);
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
    using Apache.NMS.ActiveMQ.Commands;

    public class ConnectionFactory : IConnectionFactory
    {
        static readonly Dictionary<string, Broker> brokers = new Dictionary<string, Broker>();
        readonly Broker broker;

        public ConnectionFactory(string brokerUri)
        {
            lock (brokers)
            {
                if (!brokers.TryGetValue(brokerUri, out broker))
                    brokers[brokerUri] = broker = new Broker();
            }
        }

        public IConnection CreateConnection()
        {
            return new Connection(broker);
        }
    }

    class Broker
    {
        public readonly List<KeyValuePair<string, Consumer>> Consumers = new List<KeyValuePair<string, Consumer>>();
    }

    class Connection : IConnection
    {
        readonly Broker broker;
        bool started;

        public Connection(Broker broker)
        {
            this.broker = broker;
        }

        public string ClientId { get; set; }

        public void Start()
        {
            started = true;
        }

        public ISession CreateSession()
        {
            return new Session(broker, this);
        }

        public bool Started { get { return started; } }
    }

    class Session : ISession
    {
        readonly Broker broker;
        readonly Connection connection;

        public Session(Broker broker, Connection connection)
        {
            this.broker = broker;
            this.connection = connection;
        }

        public IMessageConsumer CreateConsumer(IDestination destination)
        {
            Consumer c = new Consumer(connection);
            lock (broker.Consumers)
                broker.Consumers.Add(new KeyValuePair<string, Consumer>(destination.PhysicalName, c));
            return c;
        }

        public void Send(IDestination destination, string text)
        {
            List<Consumer> targets = new List<Consumer>();
            lock (broker.Consumers)
                foreach (var c in broker.Consumers)
                    if (c.Key == destination.PhysicalName)
                        targets.Add(c.Value);
            foreach (Consumer c in targets)
                c.Deliver(new ActiveMQTextMessage { Text = text });
        }
    }

    class Consumer : IMessageConsumer
    {
        readonly Connection connection;

        public Consumer(Connection connection)
        {
            this.connection = connection;
        }

        public event MessageListener Listener;

        public void Deliver(IMessage message)
        {
            if (connection.Started && Listener != null)
                Listener(message);
        }
    }
}

namespace Apache.NMS.ActiveMQ.Commands
{
    public class ActiveMQTopic : IDestination
    {
        public ActiveMQTopic(string name)
        {
            PhysicalName = name;
        }

        public string PhysicalName { get; private set; }
    }

    public class ActiveMQTextMessage : ITextMessage
    {
        public string Text { get; set; }
    }
}
