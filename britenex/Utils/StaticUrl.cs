/*
 * Holds service addresses and two helpers, one to pick a download address and one to find this
 * client's IP as reported by a remote service. Most of the addresses are read from the
 * executable's appSettings when the class is first used. A missing UrlStr, DownUrls or FileUrl key
 * makes type initialization fail, because Value is read from a null setting.
 */
using System;
using System.Text;
using System.Windows;
using System.Net;
using System.IO;
using System.Windows.Controls;
using britenex.Model;




namespace britenex.Utils
{
    class StaticUrl
    {
        //地址
        public static string UrlStr = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["UrlStr"].Value;

        //支付地址
        public static string UrlPayStr = "http://cloud.platform-service.example:9969";

        /// <summary>
        /// DownUrls is a semicolon-separated list, split once at type initialization.
        /// </summary>
        private static String[] urlList = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["DownUrls"].Value.Split(';');

        public static string FileUrl = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["FileUrl"].Value;


        //消息中间件地址
        public static string ActiveMqUrl = "failover:(tcp://cloud.platform-service.example:6001,tcp://cloud.platform-service.example:6002,tcp://cloud.platform-service.example:6003,tcp://cloud.platform-service.example:6004,tcp://cloud.platform-service.example:6005,tcp://cloud.platform-service.example:6006,tcp://cloud.platform-service.example:6007,tcp://cloud.platform-service.example:6008,tcp://cloud.platform-service.example:6009,tcp://cloud.platform-service.example:6010)?randomize=true";


        public static string FindOneUrl()
        {
            Random rd = new Random();
            // Next(1, 9) gives 1..8, and % 3 maps 3 and 6 to 0, 1, 4 and 7 to 1, and 2, 5 and 8 to
            // 2. So only the first three entries of urlList are picked, and DownUrls needs at
            // least three entries.
            int index = rd.Next(1, 9) % 3;

            Console.WriteLine("随机选择下载地址：" + urlList[index]);

            return urlList[index];
        }


        public static string UrlPay = "/garmedex/order/pay.z";

        public static string GetIP()
        {
            // A value already in SysInfo.Ip is reused unless it is the all-zero placeholder; the
            // looked-up address is returned but not stored back.
            if (britenex.Model.SysInfo.Ip != null && !britenex.Model.SysInfo.Ip.Equals("000.000.000.000")) {
                return britenex.Model.SysInfo.Ip;
            }

                string cip = "000.000.000.000";
            try
            {
                
            WebRequest wr = WebRequest.Create("http://cloud.platform-service.example:8081");
            // Timeout is in milliseconds, so the request gives up after two seconds and the result
            // falls back to the placeholder.
            wr.Timeout = 2000;
            Stream s = wr.GetResponse().GetResponseStream();
            StreamReader sr = new StreamReader(s, System.Text.Encoding.Default);
            string all = sr.ReadToEnd(); //读取网站的数据

            // The address is the text between "IPADDR:[" and the next "]".
            int i = all.IndexOf("IPADDR:[") + 8;
            int j = all.IndexOf("]", i);
            cip = all.Substring(i, j - i);
            sr.Close();
            s.Close();

            // A result longer than 20 characters, or any exception while requesting or parsing,
            // yields the all-zero placeholder.
            if(cip.Length > 20)
            {
                throw new Exception("error");
            }

            }catch(Exception)
            {
                
                cip = "000.000.000.000";

            }


            return cip;
        }


    }



}
