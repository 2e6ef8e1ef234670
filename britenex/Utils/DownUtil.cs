using System.IO;
using System.Xml;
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
            FindMd5(soft);
            FileQueue.Queue(new FileInfo(SoftUtil._zipTmpDir + "\\" + soft.softFileName),
                StaticUrl.FileUrl + "/garmedex" + soft.softUrl + "/" + soft.softFileName, null, sender, null, soft);
        }

        /// <summary>
        /// 工具下载
        /// </summary>
        public static void GetDownloadSourceFromUtil(Soft soft)
        {
            GetDownloadDriverSource("FROMUTIL", soft);
        }

        /// <summary>
        /// 软件信息(WsUtil.SOFT, findSoftInfo): 下载包的 MD5 记入 md5value，FileDownFinish 以之校验
        /// </summary>
        private static void FindMd5(Soft soft)
        {
            string req = XmlUtil.BuildElement("DALVARIA", XmlUtil.BuildElement("url", soft.softUrl + "/" + soft.softFileName));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ServerUtil.AesDecrypt(WsUtil.doWs(req, WsUtil.SOFT), ServerUtil.publicKey));
            XmlNode md5 = doc.SelectSingleNode("//md5");
            soft.md5value = md5 == null ? null : md5.InnerText;
        }
    }
}
