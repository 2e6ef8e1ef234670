using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace britenex.com.aisino.lwzc
{
    /// <summary>
    /// Web-reference proxy of the online registration service (WssbUtil.DoLwzc); its address is the "GetRegSrcUrl" setting.
    /// </summary>
    [WebServiceBinding(Name = "GetRegSrcSoap", Namespace = "http://tempuri.org/")]
    public class GetRegSrc : SoapHttpClientProtocol
    {
        public GetRegSrc()
        {
            Url = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["GetRegSrcUrl"].Value;
        }

        [SoapDocumentMethod("http://tempuri.org/DownloadRegFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode DownloadRegFile(string taxcode, string lx, int mno)
        {
            return (XmlNode)Invoke("DownloadRegFile", new object[] { taxcode, lx, mno })[0];
        }
    }
}
