using System.Configuration;
using System.Xml;
using GarmedexCommunication;
using Xunit;

namespace Tests
{
    [Collection("StandIn")]
    public class GarmedexCommunicationTests
    {
        [Fact]
        public void WsRoundTripsThroughStandIn()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Do.Ws("<DALVARIA sid=\"DALVARIA_GARMEDEX_UPDATE_FINISH\"><head/><body><id>no-such-7</id></body></DALVARIA>", false));
            Assert.Equal("1", doc.SelectSingleNode("DALVARIA/code").InnerText);
            Assert.Contains("no-such-7", doc.SelectSingleNode("DALVARIA/msg").InnerText);
        }

        [Fact]
        public void WsGivesErrorXmlWithStackTraceWhenNothingListens()
        {
            // points the test service at a port nothing listens on, for this call only
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationElement url = config.AppSettings.Settings["GarmedexWsTestUrl"];
            string saved = url.Value;
            url.Value = "http://127.0.0.1:18732/garmedex/Ws/WsTest";
            config.Save();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(Do.Ws("<DALVARIA sid=\"DALVARIA_GARMEDEX_UPDATE_INFO\"><head/><body/></DALVARIA>", true));
            }
            finally
            {
                url.Value = saved;
                config.Save();
            }
            Assert.Equal("-999", doc.SelectSingleNode("DALVARIA/code").InnerText);
            XmlCDataSection trace = Assert.IsType<XmlCDataSection>(doc.SelectSingleNode("DALVARIA/services").FirstChild);
            Assert.Contains("WsTest", trace.Value);
        }
    }
}
