namespace ThreeTicketInOne.Model
{
    /// <summary>
    /// Process-wide migration state. CheckUtil and ConfigUtil read these fields directly, so they
    /// must be set before DataTrans runs.
    /// </summary>
    class SysInfo
    {
        /// <summary>
        /// 新的统一社会信用代码
        /// </summary>
        public static string Taxcode;

        /// <summary>
        /// 旧的统一社会信用代码
        /// </summary>
        public static string OldTaxcode;

        /// <summary>
        /// 开票机号
        /// </summary>
        public static string Kpno;

        /// <summary>
        /// 是否已经完成三合一租户迁移操作
        /// 1-完成 0-未完成
        /// </summary>
        public static int IsThreeInOne = 0;
    }
}
