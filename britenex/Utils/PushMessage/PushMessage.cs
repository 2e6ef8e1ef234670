/*
 * Fetches push messages for the tax codes from SoftUtil.getAllTaxcodes and passes each one to
 * MqUtil.Recevice. DoGet builds the request, and GetPushMessage sends it with WsUtil.doWs,
 * decrypts the reply with ServerUtil.publicKey, and reads the xh and mx text of every body/message
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using britenex.Utils.Interface;

namespace britenex.Utils.PushMessage
{
    class PushMessage:BaseService
    {
        private static readonly string _sid = "DALVARIA_GARMEDEX_PUSHMESSAGE";

        /// <summary>
        /// 取本机税号的推送消息 (回复 body/message: xh 与 mx)，逐条交 MqUtil.Recevice
        /// </summary>
        public static void GetPushMessage()
        {
            string req = new PushMessage().DoGet(SoftUtil.getAllTaxcodes());
            XmlDocument xd = new XmlDocument();
            // An empty reply makes AesDecrypt return null, which LoadXml cannot parse, so the call
            // fails before any message is handled.
            xd.LoadXml(ServerUtil.AesDecrypt(WsUtil.doWs(req, WsUtil.NEW_WS), ServerUtil.publicKey));
            foreach (XmlNode message in xd.DocumentElement.SelectNodes("body/message"))
            {
                // Each message has its own try, so a message that lacks xh or mx is logged and the
                // rest still go through.
                try
                {
                    MqUtil.Recevice(message.SelectSingleNode("xh").InnerText, message.SelectSingleNode("mx").InnerText);
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                }
            }
        }

        public string DoGet(List<string> taxcodes)
        {
            StringBuilder buffer = new StringBuilder();
            // Null or empty input still yields one empty <taxcode/>, while ["A","B"] yields
            // <taxcode>A</taxcode><taxcode>B</taxcode>.
            if (taxcodes == null || taxcodes.Count == 0)
            {
                buffer.Append("<taxcode/>");
            }
            else
            {
                foreach (string str in taxcodes)
                {
                    buffer.Append("<taxcode>").Append(str).Append("</taxcode>");
                }
            }
            return XmlUtil.BuildReqXml(_sid, buffer.ToString());
        }
    }
}
