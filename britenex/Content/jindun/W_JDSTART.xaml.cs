/*
 * A dialog that runs one startup task for a Soft on a background thread and reports the result
 * through onActivityResult. For the entry whose regpath equals SoftUtil.JD_KFGL, a second thread
 * first syncs the PC clock with the server. It then checks the service term and writes the
 * resulting date, encrypted, to the tempkey_kfgl file, while KFGL.exe is restarted. For a "zip"
 * entry it only starts the entry's executable. Because the event comes from a worker thread,
 * handlers must marshal to the UI thread themselves.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;
using britenex.Model;
using britenex.pojo;
using britenex.Utils;
using MahApps.Metro.Controls;
using ThreeTicketInOne.Pojo;

#endregion

namespace britenex.Content.jindun
{
    /// <summary>
    ///     W_JDSTART.xaml 的交互逻辑
    /// </summary>
    public partial class W_JDSTART : MetroWindow
    {
        /// <summary>
        /// The handler receives the original sender and Soft, a finished flag (true at every raise
        /// in this class), the item index, and this window so it can close it.
        /// </summary>
        public delegate void OnActivityResult(object sender, Soft soft, bool isFinish, int index, W_JDSTART _wss);

        /// <summary>
        /// Allowed clock drift, in minutes, before TimeSync resets the local time.
        /// </summary>
        private static short min_wc = 5;
        public Soft _soft;
        public int _itemIndex;
        public string _softmethod;
        public object _sender;
        private string PRODUCTID_HOTELSERVICE = "9";
        private string _sid = "SCJS_JDYPT_SERVICELIMIT";
        private Thread t;

        /// <summary>
        /// Win32 SetLocalTime sets the system clock from a local-time SYSTEMTIME. The process needs
        /// the right to change system time.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern Int32 SetLocalTime(ref SystemTime lpSystemTime);

        public W_JDSTART() {
            InitializeComponent();
        }

        public W_JDSTART(object sender, Soft soft) {
            InitializeComponent();
            _sender = new object();
            _sender = sender;
            _soft = new Soft();
            _soft = soft;
            _itemIndex = -999;
        }

        public W_JDSTART(object sender, Soft soft, int itemIndex) {
            InitializeComponent();
            _sender = new object();
            _sender = sender;
            _soft = new Soft();
            _soft = soft;
            _itemIndex = itemIndex;
        }

        public W_JDSTART(object sender, Soft soft, int itemIndex, string softmethod) {
            InitializeComponent();
            _sender = new object();
            _sender = sender;
            _soft = new Soft();
            _soft = soft;
            _itemIndex = itemIndex;
            _softmethod = softmethod;
        }

        public event OnActivityResult onActivityResult;

        private void doServerSync() {
            // The KFGL branch does not raise the event itself; the check thread does that when it
            // finishes. StartKFGL runs here at once, so the service restarts whatever the check
            // finds. An entry matching neither branch never raises the event, so the dialog stays
            // open.
            if (_soft.regpath == SoftUtil.JD_KFGL) {
                StartExpireCheckProcess(PRODUCTID_HOTELSERVICE);
                StartKFGL();
            }
            else if (_soft.softEx == "zip")
            {
                doStartExe(_soft, null);
                
                Thread.Sleep(500);
                onActivityResult(_sender, _soft, true, _itemIndex, this);
            }
        }

        private void StartExpireCheckProcess(string productId) {
            // This runs on its own background thread, so doServerSync goes straight on to
            // StartKFGL without waiting for the network calls.
            var t = new Thread(() => {
                //插入时间同步
                clientTimeSync();
                try {
                    var userInfo = SysInfo.jspInfo.UserInfo;
                    var stationid = userInfo.police_taxcode;
                    // With an empty station id, no request is made, no key file is written and no
                    // tip appears; the event is still raised after the pause.
                    if (!string.IsNullOrEmpty(stationid)) {
                        var sb = new StringBuilder();
                        sb.Append("<STATIONID>").Append(stationid).Append("</STATIONID>");
                        sb.Append("<PRODUCTID>").Append(productId).Append("</PRODUCTID>");
                        var xmlStr = NetUtil.DoWs(_sid, sb.ToString());
                        var xml = new XmlDocument();
                        xml.LoadXml(xmlStr);
                        var umessage = new UMessage();
                        umessage.code = xml.SelectSingleNode("SCJS/code").InnerText;
                        // A reply code other than "0" is handled as a failure and writes the same
                        // fixed date string that the catch blocks write.
                        if (umessage.code == "0") {
                            var flag = xml.SelectSingleNode("SCJS/body/flag").InnerText; //确认标志  0终止 9预警 1正常
                            var title = xml.SelectSingleNode("SCJS/body/title").InnerText;
                            var desc = xml.SelectSingleNode("SCJS/body/desc").InnerText;
                            var isvalid = xml.SelectSingleNode("SCJS/body/isvalid").InnerText; //0无效 1有效
                            // The server time is cut to its yyyy-MM-dd date part, dropping the
                            // time of day. That string is shown in the tips and encrypted into the
                            // key file.
                            var time = Convert.ToDateTime(xml.SelectSingleNode("SCJS/body/time").InnerText)
                                .ToString("yyyy-MM-dd");
                            if (isvalid.Equals("1")) {
                                //将key写到文件
                                WriteTempKey(time);
                                // Flags "0" and "9" show an expired or a warning tip. Any other
                                // flag shows a tip only when SysInfo.isDebug is set.
                                switch (flag) {
                                    case "0":
                                        DgUtil.showTip("服务已过期", "您的服务已于：" + time + "过期\r\n为避免系统无法使用，请尽快续费", 2);
                                        break;
                                    case "9":
                                        DgUtil.showTip("即将过期", "过期时间：" + time, 1);
                                        break;
                                    default:
                                        if (SysInfo.isDebug)
                                            DgUtil.showTip("服务期限" + time, "软件调试信息，请不要在意这些细节", 0);
                                        break;
                                }
                            }
                            else {
                                WriteTempKey("1970-01-01");
                                DgUtil.showTip("用户失效", "用户已失效，将无法使用软件\n请联系我们", 0);
                            }
                        }
                        else
                        {
                            WriteTempKey("1970-01-01");
                            DgUtil.showTip("提示", "无法获取到服务期限", 1);
                        }
                    }
                }
                catch (NullReferenceException) {
                    WriteTempKey("1970-01-01");
                    DgUtil.showTip("提示", "无法获取到服务期限\n请确认您的客户端为最新版本", 1);
                }
                catch (Exception ex) {
                    WriteTempKey("1970-01-01");
                    DgUtil.showTip("提示", "无法获取到服务期限\n" + ex.Message, 1);
                }
                // Reached after each handled outcome, so the dialog is closed whether or not the
                // check succeeded.
                Thread.Sleep(500);
                onActivityResult(_sender, _soft, true, _itemIndex, this);
            });
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        ///     将服务期限加密后写入文本
        /// </summary>
        /// <param name="time"></param>
        private void WriteTempKey(string time) {
            // The old file is removed, then rewritten as one line: the date string encrypted by
            // ServerUtil.AesEncrypt with ServerUtil.publicKey.
            if (File.Exists(Environment.CurrentDirectory + "\\tempkey_kfgl")) {
                File.Delete(Environment.CurrentDirectory + "\\tempkey_kfgl");
            }
            using (var sw = new StreamWriter(Environment.CurrentDirectory + "\\tempkey_kfgl")) {
                sw.WriteLine(ServerUtil.AesEncrypt(time, ServerUtil.publicKey));
                sw.Close();
            }
        }

        private void LoadDebugTempKey() {
            if (File.Exists(Environment.CurrentDirectory + "\\tempkey_kfgl")) {
                using (var sw = new StreamReader(Environment.CurrentDirectory + "\\tempkey_kfgl")) {
                    Console.WriteLine("授权文件读取：" + ServerUtil.AesDecrypt(sw.ReadToEnd(), ServerUtil.publicKey));
                    sw.Close();
                }
            }
        }

        private void clientTimeSync() {
            // A returned year of 1900 is treated as no server time, and the sync is skipped.
            var sTime = XmlUtil.GetSyncTime(NetUtil.DoWs("SCJS_GARMEDEX_SYNCTIME", ""));
            if (sTime.wYear != 1900) {
                try {
                    if (TimeSync(sTime)) {
                        SoftUtil.doLog(SoftUtil._TIME, SoftUtil._AUTOCONFIG);
                        LogUtil.wr("系统时间已与服务器完成同步操作\n" + sTime.wYear + "-" + sTime.wMonth + "-" + sTime.wDay + " "
                                   + sTime.wHour + ":" + sTime.wMinute + ":" + sTime.wSecond);
                    }
                }
                catch (Exception ex) {
                    LogUtil.e(ex);
                }
            }
        }

        private static bool TimeSync(SystemTime sTime) {
            var flag = false;
            try {
                var wtime = new SystemTime();
                wtime.wDay = sTime.wDay;
                wtime.wMonth = sTime.wMonth;
                wtime.wYear = sTime.wYear;
                wtime.wHour = sTime.wHour;
                wtime.wMinute = sTime.wMinute;
                wtime.wSecond = 0;
                wtime.wMilliseconds = 0;
                var ltime = new SystemTime();
                ltime.wYear = (short) DateTime.Now.Year;
                ltime.wMonth = (short) DateTime.Now.Month;
                ltime.wDay = (short) DateTime.Now.Day;
                ltime.wHour = (short) DateTime.Now.Hour;
                ltime.wMinute = (short) DateTime.Now.Minute;
                // With min_wc 5, a server time of 10:12 against a local 10:06 differs by 6
                // minutes, so the clock is set; a local 10:08 differs by 4 and is left alone. Any
                // differing year, month, day or hour sets the clock even for small gaps, such as a
                // server 10:59 against a local 11:01.
                if (wtime.wYear != ltime.wYear || wtime.wMonth != ltime.wMonth || wtime.wDay != ltime.wDay
                    || wtime.wHour != ltime.wHour || Math.Abs(wtime.wMinute - ltime.wMinute) > min_wc) {
                    SetLocalTime(ref wtime);
                    flag = true;
                }
            }
            catch (Exception ex) {
                LogUtil.e(ex);
            }
            return flag;
        }

        private void doStartExe(Soft soft, string[] param) {
            using (var process = new Process()) {
                // The program starts from its softDir folder under the current directory.
                // Disposing the Process object afterwards releases only the component; the started
                // program keeps running.
                process.StartInfo.WorkingDirectory = Environment.CurrentDirectory + "\\" + soft.softDir;
                process.StartInfo.FileName = soft.openfile;
                process.Start();
            }
        }

        //结束原有进程，启动新进程
        private void StartKFGL() {
            // Every running KFGL process is killed and waited for, so the new instance starts
            // alone.
            foreach (var process in Process.GetProcessesByName("KFGL")) {
                process.Kill();
                process.WaitForExit();
            }
            {
                var userInfo = SysInfo.jspInfo.UserInfo;
                // The arguments are the station tax code twice, followed by "0".
                var process = new ProcessStartInfo {
                    WorkingDirectory = Environment.CurrentDirectory,
                    FileName = "KFGL.exe",
                    Arguments = userInfo.police_taxcode + " " + userInfo.police_taxcode + " 0"
                };
                Process.Start(process);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Running the work off the UI thread lets the dialog render during network calls and
            // process starts. The background flag ends the thread with the application.
            t = new Thread(doServerSync);
            t.IsBackground = true;
            t.Start();
        }
    }
}
