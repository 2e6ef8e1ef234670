using System;
using System.Data.SQLite;
using System.Text;
using System.Xml;
using britenex.Model;
using britenex.Utils.DataBase;
using britenex.Utils.Operation;
using britenex.Utils.SoftManger;

namespace britenex.Utils
{
    /// <summary>
    /// 推送消息的处理状态，及向服务端回报状态
    /// </summary>
    class MqUtil
    {
        /// <summary>
        /// 已入库，待处理
        /// </summary>
        public static readonly string STATUS_DB = "10";
        /// <summary>
        /// 已接收(同类消息正在执行)
        /// </summary>
        public static readonly string STATUS_RECEVICE = "11";
        /// <summary>
        /// 开始执行
        /// </summary>
        public static readonly string STATUS_EXE_START = "20";
        /// <summary>
        /// 执行完成
        /// </summary>
        public static readonly string STATUS_EXE_FINISH = "21";
        /// <summary>
        /// 执行出错
        /// </summary>
        public static readonly string STATUS_EXE_ERROR = "22";
        /// <summary>
        /// 执行后返回失败
        /// </summary>
        public static readonly string STATUS_EXE_DO_ERROR = "23";
        /// <summary>
        /// 参数错误
        /// </summary>
        public static readonly string STATUS_ERROR_ARGS = "30";
        /// <summary>
        /// 控件下载/网络错误(稍后重试)
        /// </summary>
        public static readonly string STATUS_DLL_NETWORK = "31";
        /// <summary>
        /// 控件实例化失败
        /// </summary>
        public static readonly string STATUS_DLL_INSTANCE = "32";

        /// <summary>
        /// 回报消息处理状态 (与 NewsManager 的回复同一报文)
        /// </summary>
        public static string PmRecevice(string xh, string code)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append(XmlUtil.BuildElement("code", code));
            msg.Append(XmlUtil.BuildElement("msg", string.Empty));
            StringBuilder body = new StringBuilder();
            body.Append(XmlUtil.BuildElement("xh", xh));
            body.Append(XmlUtil.BuildElement("mx", "<![CDATA[" + XmlUtil.BuildElement("DALVARIA", XmlUtil.BuildElement("msg", msg.ToString())) + "]]>"));
            return NetUtil.DoWs("DALVARIA_GARMEDEX_PUSHMESSAGE_REPLY", body.ToString());
        }

        /// <summary>
        /// 接收一条推送消息(序号 xh)：新闻公告(DALVARIA/news)交 NewsManager；待办消息(SCJS/message 带 way:
        /// title,type,method,dll,way,opt)入库 t_message(已有则不重复)，状态 STATUS_DB，由 BackGroudUtil 处理并回报；
        /// 其余是给工程师窗口(W_Main，标题为 xh)的指令，交 OperationUtils。公告与指令交出后即回报已接收
        /// </summary>
        public static void Recevice(string xh, string xml)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xml);
            XmlNode m = xd.SelectSingleNode("SCJS/message");
            if (xd.SelectSingleNode("DALVARIA/news") != null)
            {
                new NewsManager().Recevice(xh, xml);
                PmRecevice(xh, STATUS_RECEVICE);
            }
            else if (m != null && m.SelectSingleNode("way") != null)
            {
                string sql = "insert or ignore into " + DbInfo.TableNameMessage + " (TITLEHASH,TITLE,READ,TYPE,METHOD,DLL,STATUS,XH,WAY,OPT) values (@titlehash,@title,'N',@type,@method,@dll,@status,@xh,@way,@opt)";
                DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file).ExecuteNonQuery(SysInfo.db_name, sql,
                    new SQLiteParameter("@titlehash", xh), new SQLiteParameter("@title", Text(m, "title")),
                    new SQLiteParameter("@type", Text(m, "type")), new SQLiteParameter("@method", Text(m, "method")),
                    new SQLiteParameter("@dll", Encoding.UTF8.GetBytes(m.SelectSingleNode("dll").OuterXml)), new SQLiteParameter("@status", STATUS_DB),
                    new SQLiteParameter("@xh", xh), new SQLiteParameter("@way", Text(m, "way")), new SQLiteParameter("@opt", Text(m, "opt")));
            }
            else
            {
                new OperationUtils().Recevice(xh, xml);
                PmRecevice(xh, STATUS_RECEVICE);
            }
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode n = node.SelectSingleNode(name);
            return n == null ? string.Empty : n.InnerText;
        }
    }
}
