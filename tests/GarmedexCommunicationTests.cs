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
            // the tests' GarmedexWsTestUrl points at a port nothing listens on
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Do.Ws("<DALVARIA sid=\"DALVARIA_GARMEDEX_UPDATE_INFO\"><head/><body/></DALVARIA>", true));
            Assert.Equal("-999", doc.SelectSingleNode("DALVARIA/code").InnerText);
            XmlCDataSection trace = Assert.IsType<XmlCDataSection>(doc.SelectSingleNode("DALVARIA/services").FirstChild);
            Assert.Contains("WsTest", trace.Value);
        }
    }
}
