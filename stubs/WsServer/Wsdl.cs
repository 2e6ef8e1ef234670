// Part of the web-service stand-in (Server.cs): the WSDL from which britenex's NetUtil builds its proxy.
using System;
using System.Text;

namespace WsServer
{
    public partial class Server
    {
        /// <summary>britenex's operations (WsUtil and NetUtil): each takes one string arg0 and returns one string.</summary>
        static readonly string[] Operations = { "doService", "doReg", "doLogin", "doFileN", "findTopXX", "findXX", "findSoftInfo",
            "findYcfwGpID", "backKpBm", "doBack", "restorePrint", "KhdLog", "doFinancial", "doIt", "syncTime", "findFwf", "findJbxx",
            "getPrintConfig", "findZcm", "findOrder", "QrOrder", "doYJJY", "pmOnLine", "doCrmPro" };

        /// <summary>The WSDL of the service at this address: document/literal wrapped, service GarmedexWsImpl.</summary>
        string Wsdl(Uri url)
        {
            StringBuilder types = new StringBuilder(), messages = new StringBuilder(), ports = new StringBuilder(), binding = new StringBuilder();
            foreach (string op in Operations)
            {
                types.Append("<xs:element name=\"" + op + "\"><xs:complexType><xs:sequence><xs:element name=\"arg0\" type=\"xs:string\" minOccurs=\"0\"/></xs:sequence></xs:complexType></xs:element>"
                    + "<xs:element name=\"" + op + "Response\"><xs:complexType><xs:sequence><xs:element name=\"return\" type=\"xs:string\" minOccurs=\"0\"/></xs:sequence></xs:complexType></xs:element>");
                messages.Append("<message name=\"" + op + "\"><part name=\"parameters\" element=\"tns:" + op + "\"/></message>"
                    + "<message name=\"" + op + "Response\"><part name=\"parameters\" element=\"tns:" + op + "Response\"/></message>");
                ports.Append("<operation name=\"" + op + "\"><input message=\"tns:" + op + "\"/><output message=\"tns:" + op + "Response\"/></operation>");
                binding.Append("<operation name=\"" + op + "\"><soap:operation soapAction=\"\"/><input><soap:body use=\"literal\"/></input><output><soap:body use=\"literal\"/></output></operation>");
            }
            string address = url.GetLeftPart(UriPartial.Path);
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<definitions xmlns=\"http://schemas.xmlsoap.org/wsdl/\" xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\""
                + " xmlns:tns=\"" + Ns + "\" targetNamespace=\"" + Ns + "\" name=\"GarmedexWsImpl\">"
                + "<types><xs:schema targetNamespace=\"" + Ns + "\" elementFormDefault=\"unqualified\">" + types + "</xs:schema></types>"
                + messages + "<portType name=\"GarmedexWs\">" + ports + "</portType>"
                + "<binding name=\"GarmedexWsImplPortBinding\" type=\"tns:GarmedexWs\"><soap:binding transport=\"http://schemas.xmlsoap.org/soap/http\" style=\"document\"/>" + binding + "</binding>"
                + "<service name=\"GarmedexWsImpl\"><port name=\"GarmedexWsImplPort\" binding=\"tns:GarmedexWsImplPortBinding\"><soap:address location=\"" + address + "\"/></port></service>"
                + "</definitions>";
        }
    }
}
