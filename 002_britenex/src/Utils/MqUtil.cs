using System.Text;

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
    }
}
