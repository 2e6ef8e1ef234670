using System;
using System.Xml;

namespace britenex.pojo.Pm
{
    /// <summary>
    /// 推送消息 (t_message 一行)
    /// </summary>
    public class Pm
    {
        public string Title { get; set; }
        public string Titlehash { get; set; }
        /// <summary>
        /// dll 指令: &lt;dll&gt;&lt;id/&gt;&lt;args/&gt;&lt;/dll&gt;
        /// </summary>
        public string Dll { get; set; }
        public string Xh { get; set; }
        public string Way { get; set; }
        public string Method { get; set; }
        public string Type { get; set; }
        public string Opt { get; set; }

        /// <summary>
        /// 由 Dll 解析的模块信息；无法解析时为 null
        /// </summary>
        public _DllInfo DllInfo
        {
            get
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(Dll);
                    XmlNode id = doc.DocumentElement.SelectSingleNode("id");
                    if (id == null || string.IsNullOrEmpty(id.InnerText))
                    {
                        return null;
                    }
                    XmlNode args = doc.DocumentElement.SelectSingleNode("args");
                    return new _DllInfo() { _id = id.InnerText, _args = args == null ? string.Empty : args.InnerXml };
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }

    public class _DllInfo
    {
        public string _id { get; set; }
        public string _args { get; set; }
    }
}
