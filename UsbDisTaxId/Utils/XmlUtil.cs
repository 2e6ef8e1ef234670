using System.Text;

namespace UsbDisTaxId.Utils
{
    public static class XmlUtil
    {
        /// <summary>
        /// The body of SCJS_GARMEDEX_JSP_INFO: the disk's tax code and machine number (fjh).
        /// </summary>
        public static string BuildXml(string tax, string fjh)
        {
            var sb = new StringBuilder();
            sb.Append("<taxcode>").Append(tax).Append("</taxcode>");
            sb.Append("<fjh>").Append(fjh).Append("</fjh>");
            return sb.ToString();
        }
    }
}
