using System.IO;
using ThreeTicketInOne.Pojo;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Utils
{
    /// <summary>
    /// 软件下载: 排入下载队列(与 SoftListBox 相同的地址)，下载完成由 FileQueue 的处理者安装
    /// </summary>
    class DownUtil
    {
        /// <summary>
        /// 驱动下载，sender 为发起的按钮
        /// </summary>
        public static void GetDownloadDriverSource(object sender, Soft soft)
        {
            FileQueue.Queue(new FileInfo(soft.softDir + "\\" + soft.softFileName),
                StaticUrl.FileUrl + "/garmedex" + soft.softUrl, null, sender, null, soft);
        }

        /// <summary>
        /// 工具下载
        /// </summary>
        public static void GetDownloadSourceFromUtil(Soft soft)
        {
            FileQueue.Queue(new FileInfo(soft.softDir + "\\" + soft.softFileName),
                StaticUrl.FileUrl + "/garmedex" + soft.softUrl, null, null, null, soft);
        }
    }
}
