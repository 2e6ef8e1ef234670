using System.IO;
using System.Xml;
using GarmedexCommunication;
using Onlinesb.Utils;
using Onlinesb.pojo;
using Xunit;

namespace Tests
{
    [Collection("StandIn")]
    public class OnlinesbTests
    {
        /// <summary>The online-filing check as W_inLogin builds it and W_waiting reads it: code, then mx's status.</summary>
        static string ProductStatus(string taxcode)
        {
            string body = "<taxcode>" + taxcode + "</taxcode><fjh>0</fjh><proid>2701T230901041</proid>";
            string reply = Do.Ws(XmlUtil.BuildReqXml("SCJS_GARMEDEX_PRODUCT_STATUS", body), false);
            if (XmlUtil.GetRequestInfo(reply).code != "0")
                return XmlUtil.GetRequestInfo(reply).msg;
            XmlDocument mx = new XmlDocument();
            mx.LoadXml(XmlUtil.GetInfo(reply));
            return mx.SelectSingleNode("/SCJS/status").InnerText;
        }

        [Fact]
        public void ProductStatusFollowsTheTaxCodesExpiry()
        {
            File.WriteAllText(Path.Combine(StandIn.DataDir, "operation.xml"), "<operation>"
                + "<product taxcode='510100000000001' proid='2701T230901041' expiry='2099-12-31'/>"
                + "<product taxcode='510100000000002' proid='2701T230901041' expiry='2001-01-01'/></operation>");
            Assert.Equal("N", ProductStatus("510100000000001"));
            Assert.Equal("E", ProductStatus("510100000000002"));
            Assert.Equal("该税号未开通此产品", ProductStatus("510100000000003"));
        }

        [Fact]
        public void GetInfoGivesMxOnlyOnSuccess()
        {
            Assert.Equal("<a/>", XmlUtil.GetInfo("<SCJS><code>0</code><msg/><body><mx>&lt;a/&gt;</mx></body></SCJS>"));
            Assert.Equal("", XmlUtil.GetInfo("<SCJS><code>-1</code><msg>x</msg><body><mx>&lt;a/&gt;</mx></body></SCJS>"));
        }

        [Fact]
        public void SupplementCarriesTheQuestionContent()
        {
            Details d = new Details { question_content = "打印机卡纸", question_answer = "更换驱动" };
            Assert.Contains("<question_content>打印机卡纸</question_content>", XmlUtil.BuildSupplementXml(d));
        }
    }
}
