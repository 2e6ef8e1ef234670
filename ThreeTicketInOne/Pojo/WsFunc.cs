namespace ThreeTicketInOne.pojo
{
    using System;

    /// <summary>
    /// Hooks supplied by the host. Callers invoke them without null checks, so they must be
    /// assigned first.
    /// </summary>
    public class WsFunc
    {
        public static Func<String, String, String> WebService
        {
            get;
            set;
        }

        /// <summary>
        /// 获取税控USB状态
        /// </summary>
        public static Action<int,String, String> UsbAction;

        public static Boolean IsDebug { get; set; }

        public static Action<string> showTip { get; set; }

        /// <summary>
        /// 税控机分配
        /// </summary>
        public static Func<string, string, string> ReqTaxcodeAndFjh { get; set; }
    }
}
