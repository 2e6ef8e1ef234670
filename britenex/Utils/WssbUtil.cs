/*
 * Prepares a client program's registration data on disk. DoUser makes sure UserData/user.xml
 * exists with a USERLIST root and appends one USER element per tax code. For each user whose ZCMX
 * element is empty, it then calls DoLwzc to fetch a registration file from a web service into the
 * regdata folder and records that file's name under ZCMX. setRZServer writes a server URL into two
 * registry values, trying the machine key first and then the per-user VirtualStore copy.
 */
using Hardcodet.Wpf.TaskbarNotification;
using britenex.pojo;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows;
using System.Security.Cryptography.X509Certificates;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
    class WssbUtil
    {
        [DllImport("AeroScgs.dll")]
        public static extern bool doConnect(String UrlServer, String Sid, String nsrsbh, String password, String FileIn, String FileOut);

        /// <summary>
        /// 下载注册码
        /// </summary>
        public static string DoLwzc(string taxcode, int mno, string path,string lx)
        {
            // Returns the file name on success, and null otherwise: when there is no FileName
            // node, when the name is empty, when it carries a path or is only dots, or when an
            // exception occurs, which is logged.
            string filename = null;
            try
            {
                LogUtil.wr("联网注册开始");
                com.aisino.lwzc.GetRegSrc getRegSrc = new com.aisino.lwzc.GetRegSrc();

                XmlNode xml = getRegSrc.DownloadRegFile(taxcode, lx, mno);

                LogUtil.wr("联网注册调用webservice结束！");
                LogUtil.wr("联网注册调用webservice：xml:" + xml.ToString());
                XmlNodeList fileName = xml.SelectNodes("FileName");
                if (fileName.Count > 0)
                {
                    if (fileName != null && fileName[0].InnerText != "")
                    {
                        string name = fileName[0].InnerText;
                        // Keeps the written file inside the working directory and target folder:
                        // "..\\x" fails because GetFileName returns "x", and "..." fails because
                        // it trims to an empty string.
                        if (Path.GetFileName(name) != name || name.Trim('.').Length == 0)
                        {
                            LogUtil.wr("联网注册文件名无效：" + name);
                            return filename;
                        }
                        filename =name;//文件名
                        XmlNodeList fileInfo = xml.SelectNodes("FileInfo");//读取文件

                        // FileInfo carries the file body as Base64. It is decoded and written to a
                        // temporary file in the working directory, then copied into path and the
                        // temporary file deleted.
                        string info = fileInfo[0].InnerText;
                        //解码BASE64字符串
                        byte[] bt2 = Convert.FromBase64String(info);

                        string tempath = Directory.GetCurrentDirectory() + "\\" + filename;
                        using (FileStream fs = new FileStream(tempath, FileMode.Create))
                        {
                            using (BinaryWriter writer = new BinaryWriter(fs))
                            {
                                writer.Write(bt2);
                            }
                        }

                        // Overwrite is true, so a file of the same name already in the target
                        // folder is replaced.
                        File.Copy(tempath, path + "\\" + filename, true);
                        File.Delete(tempath);

                        return filename;
                    }
                    else
                    {
                        return filename;
                    }
                }
                else
                {
                    return filename;
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                return null;
            }
        }

        /// <summary>
        /// No duplicate check is made: each call appends one USER per tax code, even when a USER
        /// with the same NSRSBH already exists.
        /// </summary>
        public static void DoUser(Soft soft, List<string> taxcodes)
        {
            string userpath = soft.KhPath + "\\UserData";

            string khXYpath = soft.KhPath + "\\regdata";

            if (Directory.Exists(userpath) == false)
            {
                LogUtil.wr("创建文件：" + userpath);
                Directory.CreateDirectory(userpath);
            }

            //2.创建user.xml

            if (File.Exists(userpath + "\\user.xml") == false)
            {
                XmlDocument xmlDoc = new XmlDocument();

                // Save uses the encoding named in this declaration when it writes the file.
                XmlNode xmldecl; xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "GBK", "");
                xmlDoc.AppendChild(xmldecl);

                //创建根节点
                XmlNode xmlelem; xmlelem = xmlDoc.CreateElement("USERLIST");
                xmlDoc.AppendChild(xmlelem);

                xmlDoc.Save(userpath + "\\user.xml");
            }

            //3.将新的纳税人，加入user.xml


            XmlDocument xd = new XmlDocument();
            xd.Load(userpath + "\\user.xml");


            XmlNode userlist = xd.SelectSingleNode("USERLIST");

            foreach (string taxcode in taxcodes)
            {
                XmlNode newuser = xd.CreateNode(XmlNodeType.Element, "USER", null);
                AddChildNode(xd, newuser, "NSRSBH", taxcode);
                // NSRMC is filled with the tax code as well, since only codes are supplied. The
                // empty elements are placeholders, and the empty ZCMX is what the next step tests.
                AddChildNode(xd, newuser, "NSRMC", taxcode);
                AddChildNode(xd, newuser, "NSLXR", null);
                AddChildNode(xd, newuser, "DZ", null);
                AddChildNode(xd, newuser, "DH", null);
                AddChildNode(xd, newuser, "ZCMX", null);

                userlist.AppendChild(newuser);
            }

            xd.Save(userpath + "\\user.xml");

            //4.对空注册码的纳税人重新进行联网注册

            XmlDocument xddd = new XmlDocument();
            // The file is reloaded so that the loop sees both the earlier users and those just
            // added.
            xddd.Load(userpath + "\\user.xml");
            XmlNodeList users = xddd.SelectSingleNode("USERLIST").ChildNodes;

            foreach (XmlNode xn in users)
            {
                XmlNode zcm = xn.SelectSingleNode("ZCMX");

                // Only users with no child under ZCMX are registered. A user that already holds a
                // ZCMXXX entry is skipped, so running this again does not fetch a new file for
                // that user.
                if (zcm.ChildNodes.Count == 0)
                {
                    string taxcode = xn.SelectSingleNode("NSRSBH").InnerText;

                    if (taxcode != null)
                    {
                        // When this returns null, the user's ZCMX stays empty and registration is
                        // tried again on the next DoUser call.
                        string filename = DoLwzc(taxcode, 0, khXYpath,"PB60JS");//获取文件名就是注册码

                        if (filename != null)
                        {
                            //5.写入user.xml
                            XmlNode newzcmxx = xddd.CreateNode(XmlNodeType.Element, "ZCMXXX", null);
                            //xxlx
                            XmlNode newxzmxx_xxlx1 = xddd.CreateNode(XmlNodeType.Element, "TYPE", null);
                            newxzmxx_xxlx1.InnerText = "PB";
                            newzcmxx.AppendChild(newxzmxx_xxlx1);

                            XmlNode newxzmxx_file = xddd.CreateNode(XmlNodeType.Element, "FILE", null);
                            newxzmxx_file.InnerText = filename;
                            newzcmxx.AppendChild(newxzmxx_file);

                            //yxqz
                            AddChildNode(xddd, newzcmxx, "YXQZ", null);

                            zcm.AppendChild(newzcmxx);

                            SoftUtil.doLog(SoftUtil._WSSB.ToString(), SoftUtil._AUTOCONFIG_LWZC);
                        }
                    }
                }
            }
            // All ZCMXXX entries added in this pass reach the file only through this single save
            // after the loop.
            xddd.Save(userpath + "\\user.xml");
                
        }

        /// <summary>
        /// A null value leaves the element with no text child, which is how an empty ZCMX later
        /// marks a user as unregistered.
        /// </summary>
        private static void AddChildNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            if (value != null)
            {
                node.InnerText = value;
            }
            parentNode.AppendChild(node);
        }

        /// <summary>
        /// Both values receive the same URL. The array reports, in order, whether RZSubServer and
        /// YSSubServer were found and set.
        /// </summary>
        public static bool[] setRZServer()
        {
            //设置实时认证服务器
            bool iss = setRZSubServer("RZSubServer", "http://203.0.113.15:9001");
            bool iy = setRZSubServer("YSSubServer", "http://203.0.113.15:9001");

            return new bool[2] {iss,iy};
        }

        /// <summary>
        /// Only an existing value is overwritten: the machine key is checked first, then the
        /// VirtualStore copy under the current user. If the value is in neither place, nothing is
        /// created and false is returned.
        /// </summary>
        private static bool setRZSubServer(string keyname, string url)
        {
            bool sflag = false;
            //查询服务器所在注册表的位置
            if (RegUtil.IsRegeditExist(RegUtil.TYPE_LOCALMACHINE, "SOFTWARE\\WLRZ_c_P", keyname))
            {
                RegUtil.SetValueToRegedit(RegUtil.TYPE_LOCALMACHINE, "SOFTWARE\\WLRZ_c_P", "" + keyname, "" + url);
                sflag = true;
            }
            else if (RegUtil.IsRegeditExist(RegUtil.TYPE_CURRENTUSER, "Software\\Classes\\VirtualStore\\MACHINE\\SOFTWARE\\WLRZ_C_P", keyname))
            {
                RegUtil.SetValueToRegedit(RegUtil.TYPE_CURRENTUSER, "Software\\Classes\\VirtualStore\\MACHINE\\SOFTWARE\\WLRZ_C_P", "" + keyname, "" + url);
                sflag = true;
            }
            else
            {
                sflag = false;
            }

            return sflag;
        }
    }
}
