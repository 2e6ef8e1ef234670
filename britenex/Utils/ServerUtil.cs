/*
 * AES helpers used on web-service text. A string is UTF-8 encoded, encrypted in ECB mode with
 * PKCS7 padding, and returned as Base64, and decryption reverses those steps. The one-argument
 * overloads use the shared publicKey field as the key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
namespace britenex.Utils
{
    class ServerUtil
    {
        public static String publicKey = "zzzzzzzzzzzzzzzz";
        public static string AesEncrypt(string str, string key)
        {
            // A null or empty input returns null instead of an encrypted padding block.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

            // The key bytes are the UTF-8 bytes of the key string, so they must number 16, 24 or
            // 32 or setting Key throws. No IV is set because ECB does not use one.
            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rm.CreateEncryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        public static string AesDecrypt(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // Input that is not Base64 makes FromBase64String throw, and a wrong key usually fails
            // as a padding CryptographicException in TransformFinalBlock.
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rm = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rm.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return Encoding.UTF8.GetString(resultArray);
        }

        public static string AesDecrypt(string str)
        {
            return AesDecrypt(str, publicKey);
        }

        public static string AesEncrypt(string str)
        {
            return AesEncrypt(str, publicKey);
        }
    }
}
