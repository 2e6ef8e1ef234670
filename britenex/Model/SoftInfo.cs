/*
 * Describes one software file by its directory, file name, download URL and a flag lx.
 */
namespace britenex.Model
{
	class SoftInfo
	{
        public string Path { get; set; }//目录地址
        public string FileName { get; set; }//文件名
        public string url { get; set; }//下载地址
        public bool lx { get; set; }//检测类型是否为本地文件
	}
}
