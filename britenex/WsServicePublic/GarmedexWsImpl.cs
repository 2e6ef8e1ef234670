using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace britenex.WsServicePublic
{
    /// <summary>
    /// Web-reference proxy of the public service (WsUtil); its address is the "GarmedexWsPublicUrl" setting.
    /// </summary>
    [WebServiceBinding(Name = "GarmedexWsImplServiceSoapBinding", Namespace = "http://webservice.garmedex.scjs.com/")]
    public class GarmedexWsImpl : SoapHttpClientProtocol
    {
        public GarmedexWsImpl()
        {
            Url = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["GarmedexWsPublicUrl"].Value;
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doReg([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doReg", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doLogin([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doLogin", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doFileN([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doFileN", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findTopXX([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findTopXX", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findXX([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findXX", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findSoftInfo([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findSoftInfo", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findYcfwGpID([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findYcfwGpID", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string backKpBm([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("backKpBm", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doBack([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doBack", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string restorePrint([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("restorePrint", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string KhdLog([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("KhdLog", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doFinancial([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doFinancial", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doIt([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doIt", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string syncTime([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("syncTime", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findFwf([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findFwf", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findJbxx([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findJbxx", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string getPrintConfig([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("getPrintConfig", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findZcm([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findZcm", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string findOrder([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("findOrder", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string QrOrder([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("QrOrder", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doYJJY([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doYJJY", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string pmOnLine([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("pmOnLine", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doService([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doService", new object[] { arg0 })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.garmedex.scjs.com/", ResponseNamespace = "http://webservice.garmedex.scjs.com/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string doCrmPro([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string arg0)
        {
            return (string)Invoke("doCrmPro", new object[] { arg0 })[0];
        }
    }
}
