namespace britenex.pojo
{
    /// <summary>
    /// 软件按钮: 图标、文字、软件编号
    /// </summary>
    public class UC_BTN_INFO
    {
        public string img { get; set; }
        public string text { get; set; }
        public int soft { get; set; }
    }
}
