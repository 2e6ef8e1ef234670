namespace britenex.pojo
{
    /// <summary>
    /// 消息列表项
    /// </summary>
    public class News
    {
        public string id { get; set; }
        public string title { get; set; }
        public string read { get; set; }
    }
}
