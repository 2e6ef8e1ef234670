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
            doc.LoadXml(Do.Ws("<DALVARIA sid=\"DALVARIA_NO_SUCH\"><head/><body/></DALVARIA>", false));
            Assert.Equal("-1", doc.SelectSingleNode("DALVARIA/code").InnerText);
        }
    }
}
