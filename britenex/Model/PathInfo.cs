namespace britenex.Model
{
    /// <summary>
    /// 路径资源
    /// </summary>
    class PathInfo
    {
        /// <summary>
        /// Static paths shared by the whole process. Each one stays null until something assigns
        /// it.
        /// </summary>
        public static string ZcPath { get; set; }//开票根路径
        public static string SwPath { get; set; }//税务根路径
        public static string UpPath { get; set; }//调用根路径
        public static string XmlPath { get; set; }//XML根路径
        public static string TempPath { get; set; }//临时根路径
        public static string NewsPath { get; set; }//自定义新闻记录文件
        public static string DownPath { get; set; }//文件下载路径
        public static string DbPath { get; set; }//数据库连接地址
    }
}
