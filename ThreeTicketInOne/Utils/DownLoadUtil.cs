using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;

using ThreeTicketInOne.Pojo;

namespace ThreeTicketInOne.Utils
{
    using System.IO;

    /// <summary>
    /// Downloads one file with resume support. Input, result and callbacks all travel in one
    /// dictionary.
    /// </summary>
    public class DownLoadUtil
    {
        private string _temp_dir = Directory.GetCurrentDirectory() + "\\down";

        public delegate void ComplateDelegate(Dictionary<string, object> obj);

        public delegate void ErrorDelegate(Dictionary<string, object> obj, Exception e);

        /// <summary>
        /// Needs "xml" with SCJS/url and SCJS/path, and returns silently without it. Parse errors
        /// before the try reach the caller.
        /// </summary>
        public void DoDown(Dictionary<string, object> obj)
        {
            if (!obj.ContainsKey("xml"))
            {
                return;
            }

            //核心xml数据
            string xml = obj["xml"] as String;

            var soap = new XmlDocument();
            soap.LoadXml(xml);

            string url = soap.SelectSingleNode("SCJS/url").InnerText;
            string destPath = soap.SelectSingleNode("SCJS/path").InnerText;
            // The last URL segment names both files, e.g. ".../pkg.zip" gives "down\pkg.zip.z".
            // The down folder must exist.
            var u = new Uri(url);

            //下载后的压缩zip名称
            string zipPath = PathInfo.DownPath + "\\" + u.Segments.Last() + ".z";

            //压缩zip解压后存放的路径
            string h_path = destPath + "\\" + u.Segments.Last();

            FileStream str;
            // An existing partial file is appended to, so an interrupted download resumes at its
            // current length.
            if (File.Exists(zipPath))
            {
                str = new FileStream(zipPath, FileMode.Append, FileAccess.Write, FileShare.Write);
            }
            else
            {
                str = new FileStream(zipPath, FileMode.Create);
            }
            try
            {
                var webRequest = WebRequest.Create(url) as HttpWebRequest;
                // This request only reads the full size.
                var length = webRequest.GetResponse().ContentLength;
                webRequest.Abort();

                // A partial file at least as long as the full size is used as is, without
                // downloading.
                if (str.Length < length)
                {
                    webRequest = WebRequest.Create(url) as HttpWebRequest;
                    if (str.Length > 0)
                    {
                        // Resumes from the current length. The int cast limits the offset to about
                        // 2 GB.
                        webRequest.AddRange((int)str.Length);
                    }
                    var webResponse = webRequest.GetResponse();
                    var len = webResponse.ContentLength;

                    byte[] bt = new byte[50*1024];
                    using (var net = webResponse.GetResponseStream())
                    {
                        int readed = 0;
                        while ((readed = net.Read(bt, 0, bt.Length)) > 0)
                        {
                            str.Write(bt, 0, readed);
                            net.Flush();
                        }
                    }
                    webResponse.Close();
                }

                str.Close();
                webRequest.Abort();

                // Copy then delete moves the file to its destination, replacing any existing one.
                File.Copy(zipPath, h_path, true);
                File.Delete(zipPath);
                // Add throws on a duplicate key, so a dictionary serves only one download.
                obj.Add("downfile", h_path);
                if (obj.ContainsKey("complete"))
                {
                    var d = obj["complete"] as ComplateDelegate;
                    if (d != null)
                    {
                        // Exceptions thrown by this callback are caught below and routed to the
                        // error callback.
                        d(obj);
                    }
                }
            }
            catch (Exception)
            {
                str.Close();
                if (obj.ContainsKey("error"))
                {
                    var d = obj["error"] as ErrorDelegate;
                    if (d != null)
                    {
                        // The caught exception is replaced by a fixed network message.
                        d(obj, new Exception("网络异常，下载失败"));
                    }
                }
            }
        }
    }
}
