using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace com.dalvaria.cloud.webservice
{
    /// <summary>
    /// Web-reference proxy of the formal service; its address is the "GarmedexWsUrl" setting.
    /// </summary>
    [WebServiceBinding(Name = "GarmedexWsImplServiceSoapBinding", Namespace = "http://webservice.garmedex.scjs.com/")]
    public class GarmedexWsImpl : SoapHttpClientProtocol
    {
        public GarmedexWsImpl()
        {
            Url = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["GarmedexWsUrl"].Value;
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doService([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doService", new object[] { arg0 })[0];
        }
    }
}

namespace com.dalvaria.cloud.webservice.test
{
    /// <summary>
    /// Web-reference proxy of the test service; its address is the "GarmedexWsTestUrl" setting.
    /// </summary>
    [WebServiceBinding(Name = "GarmedexWsImplServiceSoapBinding", Namespace = "http://webservice.garmedex.scjs.com/")]
    public class GarmedexWsImpl : SoapHttpClientProtocol
    {
        public GarmedexWsImpl()
        {
            Url = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["GarmedexWsTestUrl"].Value;
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doService([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doService", new object[] { arg0 })[0];
        }
    }
}
