// Stand-in for the maker's MakeResource library (not served): the AES of the web-service messages
// (AES-128, ECB, PKCS7, Base64), keyed by the "AesKey" setting that the stand-in server shares.
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace MakeResource
{
    public class Utils
    {
        static ICryptoTransform Transform(bool encrypt)
        {
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["AesKey"].Value),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            return encrypt ? rm.CreateEncryptor() : rm.CreateDecryptor();
        }

        public static string AesEncrypt(string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(Transform(true).TransformFinalBlock(data, 0, data.Length));
        }

        public static string AesDecrypt(string str)
        {
            byte[] data = Convert.FromBase64String(str);
            return Encoding.UTF8.GetString(Transform(false).TransformFinalBlock(data, 0, data.Length));
        }
    }
}
