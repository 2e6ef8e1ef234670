/*
 * Builds and reads the XML envelopes of the service protocol. BuildReqXml wraps a body fragment in
 * an SCJS root that carries sid and a head block, while BuildSupplementXml and BuildPosInfo build
 * body fragments by string concatenation. The readers load a reply and pull out code, msg, args,
 * body/mx or DISPATCH_INFO records. GetRcvXml, GetRcvXmlStr and GetInfo(xml, flag) catch errors
 * and return what they have, while GetInfo(xml) and GetRequestInfo let errors reach the caller.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Onlinesb.pojo;
using System;

namespace Onlinesb.Utils
{
    public class XmlUtil
    {
        /// <summary>
        /// Prepended to every request by BuildReqXml.
        /// </summary>
        public static readonly string HEAD_UTF_8 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

        /// <summary>
        /// 接收xml只有能力无法使用✔-->能力和演示
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static List<Details> GetRcvXml(string xml)
        {
            List<Details> list = new List<Details>();
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                // Relative path from the document node, so it matches DISPATCH_INFO elements
                // directly under an SCJS root; each one becomes one Details.
                XmlNodeList questionNodes = document.SelectNodes("SCJS/DISPATCH_INFO");
                int j = 0;
                foreach (XmlNode node in questionNodes)
                {
                    Details question = new Details();
                    // No is the zero-based position as text: the first record gets "0" and the
                    // second "1".
                    question.No = (j++).ToString();
                    question.dispatch_id = node.SelectSingleNode("dispatch_id").InnerText;
                    question.taxcode = node.SelectSingleNode("taxcode").InnerText;
                    question.cust_name = node.SelectSingleNode("cust_name").InnerText;
                    question.product_name = node.SelectSingleNode("product_name").InnerText;
                    question.question_content = node.SelectSingleNode("question_content").InnerText;
                    question.question_answer = node.SelectSingleNode("question_answer").InnerText;
                    list.Add(question);
                }
                return list;
            }
            catch (Exception e)
            {
                // A parse failure, or a record missing any of the six child elements, ends the
                // loop here; records added before it are still returned.
                System.Console.WriteLine("XmlUtil读取数据时出错，出错信息: " + e.StackTrace);
                return list;
            }
        }

        /// <summary>
        /// 构建补充的bodyXml
        /// </summary>
        /// <param name="_details"></param>
        /// <returns></returns>
        public static String BuildSupplementXml(Details _details)
        {
            // Values go in verbatim with no escaping. question_answer is left out, and
            // question_supplement follows question_content.
            StringBuilder strbd = new StringBuilder();
            //发起者信息
            strbd.Append("<dispatch_id>").Append(_details.dispatch_id).Append("</dispatch_id>");
            strbd.Append("<taxcode>").Append(_details.taxcode).Append("</taxcode>");
            strbd.Append("<cust_name>").Append(_details.cust_name).Append("</cust_name>");
            strbd.Append("<product_name>").Append(_details.product_name).Append("</product_name>");
            strbd.Append("<question_content>").Append(_details.question_content).Append("</question_content>");
            strbd.Append("<question_supplement>").Append(_details.question_supplement).Append("</question_supplement>");
            return strbd.ToString();
        }

        /// <summary>
        /// POS银行信息组装
        /// </summary>
        /// <param name="_banknames"></param>
        /// <param name="_thethirds"></param>
        /// <returns></returns>
        public static String BuildPosInfo(List<String> _banknames, List<String> _thethirds)
        {
            // Two sibling lists in input order, e.g. banks [A, B] and no thirds give
            // <BankNames><BankName>A</BankName><BankName>B</BankName></BankNames><TheThirds></TheThirds>.
            StringBuilder strbd = new StringBuilder();
            strbd.Append("<BankNames>");
            foreach (String _bankname in _banknames)
            {
                strbd.Append("<BankName>").Append(_bankname).Append("</BankName>");
            }
            strbd.Append("</BankNames>");

            strbd.Append("<TheThirds>");
            foreach (String _thethird in _thethirds)
            {
                strbd.Append("<TheThird>").Append(_thethird).Append("</TheThird>");
            }
            strbd.Append("</TheThirds>");

            return strbd.ToString();
        }

        /// <summary>
        /// 接收新的（V2.0 20150203）
        /// args纯字符串
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string GetRcvXmlStr(string xml)
        {
            string xmlStr = string.Empty;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);
                // InnerText flattens any child markup of args into plain text. Any failure,
                // including a missing args element, returns an empty string.
                xmlStr = xmlDoc.SelectSingleNode("SCJS/args").InnerText;
                return xmlStr;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GetRcvXmlStr Error:" + ex.StackTrace);
                return xmlStr;
            }
        }

        /// <summary>
        /// 通过flag和xml获取相应节点的文本-->用于获取json字符串<args>文本</args>
        /// </summary>
        /// <param name="_xml"></param>
        /// <param name="_flag"></param>
        /// <returns></returns>
        public static string GetInfo(string _xml,string _flag) {
            String InnerXml = string.Empty;
            try
            {  
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(_xml);
                // Unlike GetRcvXmlStr this keeps the child markup through InnerXml, and _flag may
                // be a deeper relative path such as "body/mx".
                InnerXml = xmldoc.SelectSingleNode("SCJS/"+_flag).InnerXml;
                return InnerXml;
            }
            catch (Exception ex)
            {
                // Any failure returns the empty initial value instead of throwing.
                return InnerXml;
            }  
        
        }
        /// <summary>
        /// Returns the text of body/mx only when code is "0" and an empty string otherwise; parse
        /// errors and a missing code or msg element throw to the caller.
        /// </summary>
        public static string GetInfo(string xml)
        {
            String mx="";
            string rcvCode = string.Empty;
            string rcvMsg = string.Empty;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            rcvCode = xmldoc.SelectSingleNode("SCJS/code").InnerText;
            rcvMsg = xmldoc.SelectSingleNode("SCJS/msg").InnerText;
            if (rcvCode.Equals("0"))
            {
                mx = xmldoc.SelectSingleNode("SCJS/body/mx").InnerText;
            }
            return mx;
        }
        /// <summary>
        /// 获取响应报文中的编码和消息
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static UMessage GetRequestInfo(string xml)
        {
            UMessage rum=new UMessage();
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            // Both code and msg must exist under SCJS, or the call throws.
            rum.code = xmldoc.SelectSingleNode("SCJS/code").InnerText;
            rum.msg = xmldoc.SelectSingleNode("SCJS/msg").InnerText;
            return rum;
        }

        /// <summary>
        /// 构建请求XML
        /// </summary>
        /// <param name="_sid"></param>
        /// <param name="_body"></param>
        /// <returns></returns>
        public static String BuildReqXml(String _sid, String _body)
        {
            StringBuilder requestXml = new StringBuilder();
            requestXml.Append(HEAD_UTF_8);
            // sid is placed inside a double-quoted attribute exactly as given.
            requestXml.Append("<SCJS sid=\"" + _sid + "\">");
            requestXml.Append("<head>");
            requestXml.Append("<khdid>");
            requestXml.Append("KHDID_PLACEHOLDER");
            requestXml.Append("</khdid>");
            requestXml.Append("<deviceid>").Append("005056C0008").Append("</deviceid>");
            requestXml.Append("<version>");
            requestXml.Append(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            requestXml.Append("</version>");
            requestXml.Append("<ipaddr>");
            requestXml.Append("127.70.227.27");
            requestXml.Append("</ipaddr>");
            requestXml.Append("</head>");

            requestXml.Append("<body>");
            // The body fragment is inserted raw, so it must already be well-formed XML, such as
            // the output of BuildSupplementXml.
            requestXml.Append(_body);
            requestXml.Append("</body>");
            requestXml.Append("</SCJS>");
            return requestXml.ToString();
        }

    }
}
