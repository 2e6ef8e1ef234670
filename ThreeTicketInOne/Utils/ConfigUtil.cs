using System.IO;
using System.Text;
using ThreeTicketInOne.Model;
using ThreeTicketInOne.Pojo;

namespace ThreeTicketInOne.Utils
{
    class ConfigUtil
    {
        /// <summary>
        /// jspInfo.path must be the install folder itself, since Bin and Config are resolved under
        /// it.
        /// </summary>
        public static void MakeConfigXml(JspInfo jspInfo)
        {
            #region 生成AQJRDZ.txt

            // Overwrites any existing file. A missing Bin folder makes StreamWriter throw.
            using (var aqjrdz = new StreamWriter(jspInfo.path + "\\Bin\\AQJRDZ.txt"))
            {
                //生产地址
                string head = "https://fpsjb.sc-n-tax.gov.cn:7001";
                aqjrdz.WriteLine(head);
                aqjrdz.Close();
            }

            #endregion

            #region 生成Config.xml

            // Every value is Base64 of UTF-16LE text, the form MakeXMLNode produces. The literal
            // values below are already stored in that form.
            StringBuilder xmlConfig = new StringBuilder();
            xmlConfig.Append("<Config>");
            xmlConfig.Append(MakeXMLNode("Language", "zh-CN"));
            xmlConfig.Append(MakeXMLNode("MAIN_PATH", jspInfo.path));
            xmlConfig.Append(MakeXMLNode("MAIN_CODE", jspInfo.taxcode));
            xmlConfig.Append(MakeXMLNode("MAIN_MACHINE", jspInfo.machine));
            xmlConfig.Append(MakeXMLNode("MAIN_ORGCODE", jspInfo.orgcode));
            xmlConfig.Append(MakeXMLNode("MAIN_VER", jspInfo.version));
            xmlConfig.Append(MakeXMLNode("MAIN_DBVER", jspInfo.dbversion));
            xmlConfig.Append("<MAIN_UI value=\"QwBMAEkARQBOAFQA\" />");
            xmlConfig.Append("<恢复数据库路径 value=\"\" />");
            xmlConfig.Append("<Login_B9DCC0EDD4B1 value=\"\" />");
            xmlConfig.Append("<Login_UserID value=\"YQBkAG0AaQBuAA==\" />");
            xmlConfig.Append("<Login_UserName value=\"oXsGdFhUMQA=\" />");
            xmlConfig.Append("<Login_IsAdmin value=\"VAByAHUAZQA=\" />");
            xmlConfig.Append("<启用停用发票转凭证接口 value=\"MAA=\" />");
            //数据备份路径
            xmlConfig.Append(MakeXMLNode("数据备份路径", @"c:\开票软件数据备份\" + jspInfo.taxcode + "-" + jspInfo.machine));
            //每月月初备份数据
            xmlConfig.Append("<每月月初备份数据 value=\"MQA=\" />");
            //程序每次运行结束备份数据
            xmlConfig.Append("<程序每次运行结束备份数据 value=\"MAA=\" />");
            //上一次间隔时间备份日期
            xmlConfig.Append("<上一次间隔时间备份日期 value=\"MgAwADEANgAtADAANQAtADEAMwA=\" />");
            //间隔一定时间备份类型-天或者月
            xmlConfig.Append("<间隔一定时间备份类型-天或者月 value=\"KVk=\" />");
            xmlConfig.Append("<FullInstall value=\"MAA=\" />");
            xmlConfig.Append("<SjqySuccess value=\"MQA=\" />");
            xmlConfig.Append("<MAIN_TAXTRATE value=\"MAAuADEANwAsADAALgAxADMALAAwAC4AMQAxACwAMAAuADAANgAsADAALgAwADQALAAwAC4AMAAzACwAMAAuADAANQA=\" />");
            xmlConfig.Append("<MAIN_FORMSTYLE value=\"TwBMAEQA\" />");
            xmlConfig.Append("<MDIForm_OldNavButton value=\"TQBlAG4AdQAuAFgAdABzAHoA\" />");
            xmlConfig.Append("</Config>");
            // Overwrites the file. Encoding.UTF8 makes the writer emit a byte order mark.
            using (var config = new StreamWriter(jspInfo.path + "\\Config\\Common\\Config.xml",
                false,
                Encoding.UTF8))
            {
                config.WriteLine(xmlConfig.ToString());
                config.Close();
            }

            // Runs only after Config.xml has been written.
            CopyConfigFile(jspInfo);
            #endregion

        }

        /// <summary>
        /// 复制税控、大厅、超时警告等基础配置文件并覆盖到新的统一信用代码的正程序的findex文件夹内
        /// </summary>
        public static void CopyConfigFile(JspInfo jspInfo)
        {
            // Existing targets are overwritten.
            if (File.Exists(Directory.GetCurrentDirectory() + "\\DZDZ.Configure.XML"))
                File.Copy(Directory.GetCurrentDirectory() + "\\DZDZ.Configure.XML", jspInfo.path + "\\Config\\Common\\DZDZ.Configure.XML", true);

            if (File.Exists(Directory.GetCurrentDirectory() + "\\Kzyf.Configure.XML"))
                File.Copy(Directory.GetCurrentDirectory() + "\\Kzyf.Configure.XML", jspInfo.path + "\\Config\\Common\\Kzyf.Configure.XML", true);

            //迁移缓存中的打印机设置文件
            var newPath = jspInfo.path.Substring(0,jspInfo.path.LastIndexOf("\\"));
            // Parent folders of both installs. The folder names are rebuilt from SysInfo, so it
            // must still hold both codes.
            var oldPath = jspInfo.oldpath.Substring(0, jspInfo.oldpath.LastIndexOf("\\"));
            var path_old = oldPath + "\\" + SysInfo.OldTaxcode + "." + SysInfo.Kpno + "\\Config\\Print\\PrinterManager.xml";
            var path_new = newPath + "\\" + SysInfo.Taxcode + "." + SysInfo.Kpno + "\\Config\\Print\\PrinterManager.xml";

            if (File.Exists(path_old))
            {
                File.Copy(path_old,path_new, true);
            }
        }

        /// <summary>
        /// The key becomes the element name unescaped. A null value throws ArgumentNullException.
        /// Example: "zh-CN" gives 10 UTF-16 bytes, which encode to 16 Base64 characters.
        /// </summary>
        public static string MakeXMLNode(string key, string value)
        {
            byte[] byteValue = Encoding.Unicode.GetBytes(value);
            string sValue = System.Convert.ToBase64String(byteValue);

            return "<" + key + " value=\"" + sValue + "\" />";
        }
    }
}
