using System.Collections.Generic;
using System.Linq;
using System.Text;
using britenex.Utils.Interface;

namespace britenex.Utils.PushMessage
{
    class PushMessage:BaseService
    {
        private static readonly string _sid = "DALVARIA_GARMEDEX_PUSHMESSAGE";

        public static void GetPushMessage()
        {
            SoftUtil.getAllTaxcodes();
        }

        public string DoGet(List<string> taxcodes)
        {
            StringBuilder buffer = new StringBuilder();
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
