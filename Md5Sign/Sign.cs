/*
 * Computes a file's MD5 hash as uppercase hex, or returns "ERROR" if the file is missing or cannot
 * be read. DoService takes the path from the "xml" entry and passes it to GetMd5.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using JSBaseLibrary;

namespace Md5Sign
{
    public class Sign :MarshalByRefObject,IDo
    {
        public string DoService(System.Collections.Generic.Dictionary<string, object> d)
        {
            // A non-string value becomes null, which File.Exists rejects, so the result is
            // "ERROR".
            return Sign.GetMd5(d["xml"] as string);
        }
        public void Do()
        {
           
        }

        public static string GetMd5(string _path)
        {
            string md5 = "ERROR";

            if (File.Exists(_path))
            {
                try
                {
                    using (MD5CryptoServiceProvider get_md5 = new MD5CryptoServiceProvider())
                    {
                        // FileShare.ReadWrite lets a file that other writers hold open still be
                        // hashed.
                        using (FileStream get_file = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            md5 = System.BitConverter.ToString(get_md5.ComputeHash(get_file));
                            // BitConverter gives "0A-1B-…"; dropping the dashes leaves 32 hex
                            // characters.
                            md5 = md5.Replace("-", "");
                        }
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            return md5;
        }


    }
}
