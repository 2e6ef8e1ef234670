using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using britenex.Model;
using britenex.pojo;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
    /// <summary>
    /// 报文组装与解析。请求: &lt;SCJS sid=".."&gt;&lt;head/&gt;&lt;body/&gt;&lt;/SCJS&gt;；
    /// 响应(解密后): 根节点下 code、msg、body。
    /// </summary>
    class XmlUtil
    {
        public static readonly string HEAD_UTF_8 = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

        /// <summary>
        /// 构建请求XML
        /// </summary>
        public static String BuildReqXml(String _sid, String _body)
        {
            StringBuilder requestXml = new StringBuilder();
            requestXml.Append(HEAD_UTF_8);
            requestXml.Append("<SCJS sid=\"" + _sid + "\">");
            requestXml.Append("<head>");
            requestXml.Append(BuildElement("khdid", SysInfo.id));
            requestXml.Append(BuildElement("version", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));
            requestXml.Append(BuildElement("ipaddr", SysInfo.Ip));
            requestXml.Append("</head>");
            requestXml.Append("<body>");
            requestXml.Append(_body);
            requestXml.Append("</body>");
            requestXml.Append("</SCJS>");
            return requestXml.ToString();
        }

        /// <summary>
        /// &lt;name&gt;value&lt;/name&gt;
        /// </summary>
        public static string BuildElement(string name, string value)
        {
            return "<" + name + ">" + value + "</" + name + ">";
        }

        /// <summary>
        /// 云备份打印配置请求, obj 部分 AES 加密后放在 service 中(与 KpUtil.getBM_SP 一致)
        /// </summary>
        public static string DoBack(string taxcode, Printer p, string lx)
        {
            StringBuilder obj = new StringBuilder();
            obj.Append("<obj>");
            obj.Append(BuildElement("printername", p.printername));
            obj.Append(BuildElement("dbwz", p.dbwz));
            obj.Append("</obj>");
            StringBuilder sb = new StringBuilder();
            sb.Append(HEAD_UTF_8);
            sb.Append("<DALVARIA>");
            sb.Append(BuildElement("taxcode", taxcode));
            sb.Append(BuildElement("customerId", taxcode));
            sb.Append(BuildElement("lx", lx));
            sb.Append(BuildElement("service", ServerUtil.AesEncrypt(obj.ToString(), ServerUtil.publicKey)));
            sb.Append("</DALVARIA>");
            return sb.ToString();
        }

        /// <summary>
        /// 云还原请求
        /// </summary>
        public static string DoRestore(string taxcode, string lx)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(HEAD_UTF_8);
            sb.Append("<DALVARIA>");
            sb.Append(BuildElement("taxcode", taxcode));
            sb.Append(BuildElement("customerId", taxcode));
            sb.Append(BuildElement("lx", lx));
            sb.Append("</DALVARIA>");
            return sb.ToString();
        }

        /// <summary>
        /// 云还原结果(加密的响应): 成功时 service 中为加密的 obj；失败时打印机名称为 "-999error"
        /// </summary>
        public static Printer DoRestoreResult(string result)
        {
            Printer printer = new Printer() { printername = "-999error" };
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ServerUtil.AesDecrypt(result, ServerUtil.publicKey));
                if (doc.DocumentElement.SelectSingleNode("code").InnerText == "0")
                {
                    XmlDocument obj = new XmlDocument();
                    obj.LoadXml(ServerUtil.AesDecrypt(doc.DocumentElement.SelectSingleNode("service").InnerText, ServerUtil.publicKey));
                    printer.printername = obj.SelectSingleNode("obj/printername").InnerText;
                    printer.dbwz = obj.SelectSingleNode("obj/dbwz").InnerText;
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            return printer;
        }

        /// <summary>
        /// 服务器时间 (body/time: yyyy-MM-dd HH:mm:ss)；失败时年份为 1900
        /// </summary>
        public static SystemTime GetSyncTime(string xml)
        {
            SystemTime st = new SystemTime() { wYear = 1900, wMonth = 1, wDay = 1 };
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement.SelectSingleNode("code").InnerText == "0")
                {
                    DateTime t = DateTime.ParseExact(doc.DocumentElement.SelectSingleNode("body/time").InnerText, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    st.wYear = (short)t.Year;
                    st.wMonth = (short)t.Month;
                    st.wDayOfWeek = (short)t.DayOfWeek;
                    st.wDay = (short)t.Day;
                    st.wHour = (short)t.Hour;
                    st.wMinute = (short)t.Minute;
                    st.wSecond = (short)t.Second;
                    st.wMilliseconds = (short)t.Millisecond;
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            return st;
        }

        /// <summary>
        /// 服务费列表 (body/fwf)
        /// </summary>
        public static List<Fwf> GetFwf(string xml)
        {
            List<Fwf> list = new List<Fwf>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement.SelectSingleNode("code").InnerText != "0")
                {
                    return list;
                }
                foreach (XmlNode node in doc.DocumentElement.SelectNodes("body/fwf"))
                {
                    Fwf f = new Fwf();
                    f.taxcode = Text(node, "taxcode");
                    f.pro_id = Text(node, "pro_id");
                    f.pro_name = Text(node, "pro_name");
                    f.endtime = Text(node, "endtime");
                    f.addr_name = Text(node, "addr_name");
                    f.addr_id = Text(node, "addr_id");
                    f.je = Text(node, "je");
                    f.status = Text(node, "status");
                    f.customer_id = Text(node, "customer_id");
                    f.mc = Text(node, "mc");
                    f.sl = Text(node, "sl");
                    f.bz = Text(node, "bz");
                    list.Add(f);
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            return list;
        }

        /// <summary>
        /// 打印配置请求体
        /// </summary>
        public static string HardwareConfigXML(string taxcode, string driver, string lx)
        {
            return BuildElement("taxcode", taxcode) + BuildElement("driver", driver) + BuildElement("lx", lx);
        }

        /// <summary>
        /// 打印配置响应 (body/dbwz) → 主打印机的配置；失败时打印机名称为 "-999error"
        /// </summary>
        public static Printer GetHWConfigMsg(string _mainPrinter, string _hwconfig)
        {
            Printer printer = new Printer() { printername = "-999error" };
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(_hwconfig);
                XmlNode dbwz = doc.DocumentElement.SelectSingleNode("body/dbwz");
                if (doc.DocumentElement.SelectSingleNode("code").InnerText == "0" && dbwz != null)
                {
                    printer.printername = _mainPrinter;
                    printer.dbwz = dbwz.InnerText;
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            return printer;
        }

        /// <summary>
        /// 响应的 code 与 msg；无法解析时 code 为 defCode
        /// </summary>
        public static UMessage GetUMessage(string xml, int defCode)
        {
            UMessage um = new UMessage() { code = defCode.ToString(), msg = string.Empty };
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                um.code = doc.DocumentElement.SelectSingleNode("code").InnerText;
                um.msg = doc.DocumentElement.SelectSingleNode("msg").InnerText;
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            return um;
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode n = node.SelectSingleNode(name);
            return n == null ? null : n.InnerText;
        }
    }
}
