using System.IO;
using ThreeTicketInOne.Pojo;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex.Utils
{
    /// <summary>
    /// 软件下载: 排入下载队列，下到 SoftUtil._zipTmpDir，下载完成由 SoftUtil.FileDownFinish 按 obj(按钮 / "FROMUTIL")解压安装
    /// </summary>
    class DownUtil
    {
        /// <summary>
        /// 驱动下载，sender 为发起的按钮
        /// </summary>
        public static void GetDownloadDriverSource(object sender, Soft soft)
        {
            FileQueue.Queue(new FileInfo(SoftUtil._zipTmpDir + "\\" + soft.softFileName),
                StaticUrl.FileUrl + "/garmedex" + soft.softUrl + "/" + soft.softFileName, null, sender, null, soft);
        }

        /// <summary>
        /// 工具下载
        /// </summary>
        public static void GetDownloadSourceFromUtil(Soft soft)
        {
            FileQueue.Queue(new FileInfo(SoftUtil._zipTmpDir + "\\" + soft.softFileName),
                StaticUrl.FileUrl + "/garmedex" + soft.softUrl + "/" + soft.softFileName, null, "FROMUTIL", null, soft);
        }
    }
}
