using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Xml;
using britenex.pojo;

namespace britenex.Utils
{
    /// <summary>
    /// 打印机: 本机打印机、驱动名，开票软件的打印配置文件(Config\Print\PrinterManager.xml)，系统时间
    /// </summary>
    class PrinterUtil
    {
        [DllImport("kernel32.dll")]
        private static extern bool SetLocalTime(ref SystemTime lpSystemTime);

        /// <summary>
        /// 默认打印机名称
        /// </summary>
        public static string DefaultPrinter
        {
            get { return new PrinterSettings().PrinterName; }
        }

        /// <summary>
        /// 本机打印机列表
        /// </summary>
        public static List<string> GetLocalPrinters()
        {
            List<string> list = new List<string>();
            foreach (string name in PrinterSettings.InstalledPrinters)
            {
                list.Add(name);
            }
            return list;
        }

        /// <summary>
        /// 打印机驱动名称，未找到时为空串
        /// </summary>
        public static string getPrinterDriverName(string printername)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, DriverName FROM Win32_Printer"))
                {
                    foreach (ManagementObject printer in searcher.Get())
                    {
                        if (string.Equals(printer["Name"] as string, printername, StringComparison.OrdinalIgnoreCase))
                        {
                            return printer["DriverName"] as string ?? string.Empty;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogUtil.e(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// 没有打印配置文件时建一个空的
        /// </summary>
        public static void setPrintConfigFile(string file)
        {
            if (!File.Exists(file))
            {
                setPrinterParameter(new Printer() { printername = string.Empty, dbwz = string.Empty }, file);
            }
        }

        /// <summary>
        /// 配置中已有打印机
        /// </summary>
        public static bool IsPrinterHasBeenConfig(string file)
        {
            return !string.IsNullOrEmpty(getPrinterParameter(file).printername);
        }

        /// <summary>
        /// 读打印配置，没有配置文件或配置项时为空串
        /// </summary>
        public static Printer getPrinterParameter(string file)
        {
            Printer p = new Printer() { printername = string.Empty, dbwz = string.Empty };
            if (File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                p.printername = doc.SelectSingleNode("printer/printername")?.InnerText ?? string.Empty;
                p.dbwz = doc.SelectSingleNode("printer/dbwz")?.InnerText ?? string.Empty;
            }
            return p;
        }

        /// <summary>
        /// 写打印配置
        /// </summary>
        public static void setPrinterParameter(Printer p, string file)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("printer");
            doc.AppendChild(root);
            root.AppendChild(doc.CreateElement("printername")).InnerText = p.printername ?? string.Empty;
            root.AppendChild(doc.CreateElement("dbwz")).InnerText = p.dbwz ?? string.Empty;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            doc.Save(file);
        }

        /// <summary>
        /// 将系统时间设为服务器时间
        /// </summary>
        public static bool TimeSync(SystemTime sTime)
        {
            try
            {
                return SetLocalTime(ref sTime);
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                return false;
            }
        }
    }
}
