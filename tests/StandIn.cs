using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>Starts the web-service stand-in once, at the port of the tests' own settings.</summary>
    public class StandIn : IDisposable
    {
        public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "wsstandin-" + Guid.NewGuid().ToString("N"));
        public readonly WsServer.Server Server;

        public StandIn()
        {
            Server = new WsServer.Server(new Uri(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["GarmedexWsUrl"].Value).Port, DataDir);
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandIn> { }
}
