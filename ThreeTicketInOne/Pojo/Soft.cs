namespace ThreeTicketInOne.Pojo
{
    /// <summary>
    /// Describes one downloadable package. Flags such as isExists, isShow and isFile are strings
    /// rather than booleans, so they are compared as text.
    /// </summary>
    public class Soft
    {
        /// <summary>
        /// 软件ico
        /// </summary>
        public string softIco { get; set; }
        /// <summary>
        /// 软件全名
        /// </summary>
        public string softName { get; set; }
        /// <summary>
        /// 软件描述
        /// </summary>
        public string softDesc { get; set; }
        /// <summary>
        /// 软件尺寸
        /// </summary>
        public string softSize { get; set; }
        /// <summary>
        /// 软件下载地址
        /// </summary>
        public string softUrl { get; set; }
        /// <summary>
        /// 软件安装路径
        /// </summary>
        public string softDir { get; set; }
        /// <summary>
        /// 下载后软件名
        /// </summary>
        public string softFileName { get; set; }

        public string isExists { get; set; }
        /// <summary>
        /// 按钮文本 例：开始下载
        /// </summary>
        public string btnText { get; set; }

        public string openfile { get; set; }

        public string regpath { get; set; }

        public string KhPath { get; set; }

        public string softEx { get; set; }
        public string regvalue { get; set; }

        public string regoffset { get; set; }

        public string regchild { get; set; }

        public string isShow { get; set; }

        public string regname { get; set; }

        public string softBM { get; set; }

        public int softLx { get; set; }

        public string softMethod { get; set; }

        /// <summary>
        /// Held as text, and string comparison is case-sensitive.
        /// </summary>
        public string md5value { get; set; }

        public string isFile { get; set; }
        /// <summary>
        /// App_Config.xml里的title名称
        /// </summary>
        public string titleName { get; set; }

        public string dllname { get; set; }
    }
}
