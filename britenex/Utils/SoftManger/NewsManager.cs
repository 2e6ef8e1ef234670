/*
 * Handles a pushed news notice. Recevice reads fields from the notice XML, and for xps notices it
 * makes sure the restore directory, taken relative to the current working directory, stays inside
 * that directory and exists. When isShow is "1", Show posts a tray balloon on the UI thread, and
 * for xps notices it stores in the balloon's Tag an action that opens an XpsViewer. DoReply builds
 * an xh and mx reply carrying a code and message and sends it to the reply service.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Xml;
using britenex.Content.pub;
using britenex.Content.pushmessage;
using britenex.Model;
using britenex.Utils;

namespace britenex.Utils.SoftManger
{
    class NewsManager
    {
        //接收新闻公告接口  
        public void Recevice(String _xh, string _xml)
        {
            String appcode = "0";
            String msg = "接收信息";
            try
            {
                msg = msg + "数据库操作成功";
            }
            catch (Exception ex)
            {
                msg = msg + ",进行数据库操作失败 mesage:" + ex.Message + "stacktrace:" + ex.StackTrace;
                appcode = "-1";
                DoReply(_xh, appcode, msg);
                return;
            }
            //创建XmlDocument
            XmlDocument xmldoc = new XmlDocument();
            //加载XML
            xmldoc.LoadXml(_xml);
            // Each of these elements must be present under DALVARIA/news, or SelectSingleNode
            // returns null and reading InnerText throws out of Recevice.
            String title = xmldoc.SelectSingleNode("DALVARIA/news/title").InnerText;
            String method = xmldoc.SelectSingleNode("DALVARIA/news/method").InnerText;
            String isShow = xmldoc.SelectSingleNode("DALVARIA/news/isShow").InnerText;
            String pp_type = xmldoc.SelectSingleNode("DALVARIA/news/type").InnerText;
            String downloadUrl = xmldoc.SelectSingleNode("DALVARIA/news/url").InnerText;
            String handle = xmldoc.SelectSingleNode("DALVARIA/news/handle").InnerText;
            String restore = xmldoc.SelectSingleNode("DALVARIA/news/restore").InnerText;
            String name = xmldoc.SelectSingleNode("DALVARIA/news/name").InnerText;
            if (method.Equals("xps"))
            {
                String base_dir = Path.GetFullPath(Directory.GetCurrentDirectory());
                // restore is appended as raw text, so a leading separator matters: with working
                // directory C:\App and restore \docs\a, file_dir is C:\App\docs\a. GetFullPath
                // resolves ".." before the containment check.
                String file_dir = Path.GetFullPath(Directory.GetCurrentDirectory() + restore);
                // A restore path that resolves outside the working directory, such as \..\x, ends
                // handling and nothing is shown.
                if (!IsUnderDirectory(base_dir, file_dir))
                {
                    return;
                }
                if (!Directory.Exists(file_dir))
                {
                    Directory.CreateDirectory(file_dir);
                }
            }
            if (isShow.Equals("1"))
            {
                // Only xps notices pass a directory. For other notices dir is null and no detail
                // action is attached.
                Show(title, name, method.Equals("xps") ? restore : null, downloadUrl);
            }
        }

        /// <summary>
        /// 公告以托盘气泡(UC_Pm)弹出；xps 公告的"查看详情"把文档下载到 restore 目录并打开
        /// </summary>
        private static void Show(string title, string name, string dir, string url)
        {
            // WPF controls must be created on the dispatcher thread. BeginInvoke queues the work
            // there and returns without waiting.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                UC_Pm pm = new UC_Pm();
                pm.title.Text = title;
                pm.msg.Text = name;
                if (dir != null)
                {
                    pm.Tag = new Action(() => new XpsViewer(dir, name, url, true).Show());
                }
                // The balloon slides in and closes after 10000 ms.
                SysInfo.tb.ShowCustomBalloon(pm, PopupAnimation.Slide, 10000);
            }));
        }
        private static bool IsUnderDirectory(string baseDir, string fullPath)
        {
            // A separator is appended before the prefix test, so a sibling such as C:\AppData is
            // not taken as inside C:\App. Case is ignored, as in Windows paths.
            string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            return fullPath.Equals(baseDir, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
        private void DoReply(string xh, string _code, string msg)
        {
            //返回的内容
            StringBuilder _BassElement = new StringBuilder();
            StringBuilder mx = new StringBuilder();
            StringBuilder msgSB = new StringBuilder();
            msgSB.Append(XmlUtil.BuildElement("code", _code));
            msgSB.Append(XmlUtil.BuildElement("msg", msg));
            // The inner reply document is wrapped in CDATA, so it travels as text inside mx
            // instead of as child elements.
            mx.Append("<![CDATA[");
            mx.Append(XmlUtil.BuildElement("DALVARIA", XmlUtil.BuildElement("msg", msgSB.ToString())));
            mx.Append("]]>");
            _BassElement.Append(XmlUtil.BuildElement("xh", xh));
            _BassElement.Append(XmlUtil.BuildElement("mx", mx.ToString()));
            NetUtil.DoWs("DALVARIA_GARMEDEX_PUSHMESSAGE_REPLY", _BassElement.ToString());

        }
        private void DoUpdate(string url, string savepath, string md5, string xh, string _msg, string _code)
        {

        }
    }
}
