namespace ThreeTicketInOne.Pojo
{
    /// <summary>
    /// Registry values of the target install, passed on to MakeConfigXml.
    /// </summary>
    class JspInfo
    {
        public string taxcode { get; set; }
        public string path { get; set; }
        public string machine { get; set; }
        public string orgcode { get; set; }
        public string version { get; set; }
        public string dbversion { get; set; }
        public string oldpath { get; set; }
    }
}
