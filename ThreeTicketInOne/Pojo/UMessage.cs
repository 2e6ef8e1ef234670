namespace ThreeTicketInOne.Pojo
{
    /// <summary>
    /// Header of a web-service reply. GetCustLevel treats code "0" as success.
    /// </summary>
    public class UMessage
    {
        public string msg { get; set; }
        /// <summary>
        /// 5000-警告，非100开票 6000异常重启 8000严重错误  关机并联系客服 9999未知错误 请联系客服
        /// </summary>
        public string code { get; set; }
    }
}
