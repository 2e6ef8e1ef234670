using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using ThreeTicketInOne.Pojo;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Md5Sign;
using System.Linq;

namespace ThreeTicketInOne.Utils.DownLoad
{
    /// <summary>
    /// Forwards progress as a DownMsg with tag 1, and sends nothing when no handler is set.
    /// </summary>
    class DownloadProgressListener:IDownloadProgressListener
    {
        public delegate void dlgSendMsg(DownMsg msg);
        public dlgSendMsg doSendMsg;

        /// <summary>
        /// 触发下载进度条循环
        /// </summary>
        /// <param name="size">已下载文件大小</param>
        /// <param name="fileszie">文件大小</param>
        public void OnDownloadSize(long size,long fileszie)
        {
            DownMsg downmsg = new DownMsg();
            downmsg.size = size;
            downmsg.tag = 1;
            downmsg.fileszie = fileszie;

            if (doSendMsg!=null)
            {
                doSendMsg(downmsg);
            }
        }
    }

    public class DownMsg
    {
        public int tag { get; set; }
        public long size { get; set; }
        public long fileszie { get; set; }
    }

    public class DownUtils
    {
        /// <summary>
        /// A checksum or unzip failure throws inside the complete callback. DownLoadUtil catches it
        /// and calls the error callback, which throws again. The caller therefore always gets code
        /// -5, wrapping "-4:" and the text appended to _msg.
        /// </summary>
        public static void DoDown(string url, string savepath,String md5,String _msg,String _code)
        {
            Dictionary<string, object> obj;
            #region 构造下载器信息
            // url and savepath are inserted unescaped, so they must not contain XML special
            // characters such as &.
            var sb = new StringBuilder();
            sb.Append("<SCJS>");
            sb.Append("<url>");
            sb.Append(url);
            sb.Append("</url>");
            sb.Append("<path>");
            sb.Append(savepath);
            sb.Append("</path>");
            sb.Append("</SCJS>");

            var downLoadUtil = new DownLoadUtil();

            obj = new Dictionary<string, object>();
            obj.Add("xml", sb.ToString());
            DownLoadUtil.ComplateDelegate cfn =
                delegate(Dictionary<string, object> dic)
                {
                    _msg = _msg + ",下载完成";
                    string zip = dic["downfile"] as String;
                    // Exact string comparison, so md5 must match the case and format Sign.GetMd5
                    // returns.
                    if (!Sign.GetMd5(zip).Equals(md5))
                    {
                        File.Delete(zip);
                        _msg = _msg + ",下载文件校验错误";
                        _code = "-3";
                        throw new Exception(_code + ":" + _msg);
                    }
                    try
                    {
                        // UZipToPath also deletes the zip after extracting it.
                        UZipToPath(zip, savepath);
                    }
                    catch (Exception e)
                    {
                        _code = "-7";
                        _msg = _msg + "，解压错误," + e.StackTrace;
                        throw new Exception(_code + ":" + _msg);
                    }
                };
            DownLoadUtil.ErrorDelegate efn =
                delegate(Dictionary<string, object> dic, Exception e)
                {
                    // The exception passed in was never thrown, so its StackTrace is null and
                    // appends nothing.
                    _msg = _msg + ",下载错误," + e.StackTrace;
                    _code = "-4";
                    throw new Exception(_code + ":" + _msg);
                };
            obj.Add("complete", cfn);
            obj.Add("error", efn);
            #endregion

            try
            {
                downLoadUtil.DoDown(obj);
            }
            catch (Exception e)
            {
                _code = "-5";
                throw new Exception(DoJG(_code, e.Message));
            }
        }

        public static String DoJG(String code, String msg)
        {
            var sb = new StringBuilder();
            sb.Append("<code>").Append(code).Append("</code>");
            sb.Append("<msg><![CDATA[").Append(msg).Append("]]></msg>");
            return sb.ToString();
        }

        /// <summary>
        /// Extracts every entry under targetDir, keeping the entry's folder layout, then deletes
        /// the zip.
        /// </summary>
        private static void UZipToPath(string zipFileName, string targetDir)
        {
            // The trailing separator keeps the prefix test to whole folder names, e.g. root
            // "C:\a\" rejects "C:\ab\x".
            var rootDir = Path.GetFullPath(targetDir);
            if (!rootDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                rootDir += Path.DirectorySeparatorChar;
            }
            using (var input = new ZipInputStream(File.OpenRead(zipFileName)))
            {
                ZipEntry entry;
                while ((entry = input.GetNextEntry()) != null)
                {
                    try
                    {
                        if (!(entry.Name!=string.Empty))
                        {
                            continue;
                        }

                        // Entries that resolve outside the root, e.g. "..\x", are skipped without
                        // notice.
                        var entryPath = Path.GetFullPath(targetDir + @"\" + entry.Name);
                        if (!entryPath.StartsWith(rootDir, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        var destinationDirectory = targetDir + @"\" + Path.GetDirectoryName(entry.Name);
                        var fileName = Path.GetFileName(entry.Name);
                        if (!Directory.Exists(destinationDirectory))
                        {
                            Directory.CreateDirectory(destinationDirectory);
                        }
                        // Folder entries have no file name, so only their folder is created.
                        if (fileName == null || fileName.Equals(""))
                        {
                            continue;
                        }

                        // File.Create overwrites an existing file.
                        using (var stream = File.Create(entryPath))
                        {
                            var count = 2048;
                            var data = new byte[2048];
                            while (true)
                            {
                                count = input.Read(data, 0, data.Length);
                                if (count <= 0)
                                {
                                    break;
                                }
                                stream.Write(data, 0, count);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any entry failure stops extraction, whatever its cause. Files already
                        // written stay, and the zip is not deleted.
                        throw new Exception("解压缩失败，文件被占用");
                    }
                }

            }
            File.Delete(zipFileName);
        }
    }
}
