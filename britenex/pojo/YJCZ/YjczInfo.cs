namespace britenex.pojo.YJCZ
{
    /// <summary>
    /// 应急处置下载信息
    /// </summary>
    public class YjczInfo
    {
        public string url { get; set; }
        public string downMd5 { get; set; }
        public string filedir { get; set; }
        public string filename { get; set; }
        public string fileMd5 { get; set; }
    }
}
