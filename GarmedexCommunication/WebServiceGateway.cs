/*
 * Sends an XML request to a remote web service and returns the reply. Ws AES-encrypts the request,
 * sends it to a test or production service proxy depending on the debug flag, and AES-decrypts the
 * reply. Failures in the call or in decryption come back as a fixed error document with code -999.
 */
using System;

namespace GarmedexCommunication
{
    public class Do
    {
        /// <summary>
        /// The empty services element is the placeholder that Ws replaces with the exception's
        /// stack trace.
        /// </summary>
        public static string WS_ERROR_XML =
            "<DALVARIA><code>-999</code><msg>网络异常,请检查网络环境！</msg><services/></DALVARIA>";
        public static string Ws(string xml, bool isDebug)
        {
            // Encryption runs outside the try, so its exceptions reach the caller instead of
            // becoming error XML.
            string encryptedXml = MakeResource.Utils.AesEncrypt(xml);
            string returnXml = "";
            try
            {
                if (isDebug)
                {
                    returnXml = WsTest(encryptedXml);
                }
                else
                {
                    returnXml = WsFormal(encryptedXml);
                }
                returnXml = MakeResource.Utils.AesDecrypt(returnXml);
            }
            catch(Exception exception)
            {
                // The stack trace is wrapped in CDATA so its characters are not read as markup.
                returnXml = WS_ERROR_XML.Replace("<services/>", "<services><![CDATA[" + exception.StackTrace + "]]></services>");
            }
            return returnXml;
        }

        private static string WsTest(string xml)
        {
            string re = "";
            // Each call builds a new proxy and disposes it when the call returns.
            using (com.dalvaria.cloud.webservice.test.GarmedexWsImpl ws = new com.dalvaria.cloud.webservice.test.GarmedexWsImpl())
            {
                re = ws.doService(xml);
            }
            return re;
        }

        private static string WsFormal(string xml)
        {
            string re = "";
            using (com.dalvaria.cloud.webservice.GarmedexWsImpl ws = new com.dalvaria.cloud.webservice.GarmedexWsImpl())
            {
                re = ws.doService(xml);
            }
            return re;
        }
    }

}
