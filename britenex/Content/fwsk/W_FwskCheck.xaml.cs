/*
 * Runs a staged check in a WPF window before it starts an external program. The window first gets
 * a tax code and an `fjh` value, from the shared `SysInfo.jspInfo` data, from its `OnAllInfo`
 * event, or from a registry-based list the user picks from after a 10-second wait. `Check` then
 * runs on a background thread and steps through registry setup, the `ssbm` library download and
 * import, clock sync and printer setup. It ends by launching `MainExecute.exe`. Each stage posts
 * its panel and label changes to the UI through the `Dispatcher`. The stages share the `KPUrl`
 * field, the timer and the static event subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;
using Md5Sign;
using MahApps.Metro.Controls;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using britenex.Model;
using britenex.pojo;
using britenex.pojo.FWSK;
using britenex.Utils;
using ThreeTicketInOne.Utils.DownLoad;
using britenex.Utils.Fwsk;
using Microsoft.Win32;

namespace britenex.Content.fwsk
{
    /// <summary>
    /// W_FwskCheck.xaml 的交互逻辑
    /// </summary>
    public partial class W_FwskCheck : MetroWindow
    {
        /// <summary>
        /// Status texts shown in `Label_Name` while each stage runs.
        /// </summary>
        private static readonly string READCARD = "请插入金税盘";
        private static readonly string CHECKKP = "检查开票环境中,请稍后...";
        private static readonly string CHECKREGISTER = "检查注册表中,请稍后...";
        private static readonly string CHECKPRINT = "检查打印机参数中,请稍后...";
        private static readonly string CHECKKPURL = "检查开票上传参数中,请稍后...";
        private static readonly string CHECKTIME = "检查开票电脑时钟中,请稍后...";
        private static readonly string CHECKSSBM = "检查税收编码中,请稍后...";
        private static readonly string KPOpenFile = "MainExecute.exe";
        /// <summary>
        /// Ten-second fallback timer. It is started only when the identifiers are not yet known,
        /// and it is stopped by either the tick or `Check`.
        /// </summary>
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Base directory returned by `SoftUtil.findFWSKBASE` in `Check`. `Startkp` and the manual
        /// start button read it later, and an empty value makes `Startkp` fail.
        /// </summary>
        private string KPUrl = string.Empty;
        /// <summary>
        /// Pause in milliseconds that `Check` inserts between stages on the background thread.
        /// </summary>
        private int _waittime = 500;
        public W_FwskCheck()
        {
            this.InitializeComponent();
            // The `as` cast leaves `Owner` null when the main window is not a `WMSTART`.
            this.Owner = Application.Current.MainWindow as WMSTART;
        }

        private void W_FwskCheck_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The timer is only created and wired here. `ReadTaxCard` decides whether to start it.
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 10);
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            ReadTaxCard();
        }
        /// <summary>
        /// Fallback used when no complete card info arrived within 10 seconds. It drops the event
        /// handler so a late event cannot start a second check. It then offers the registry subkey
        /// names for manual selection, or shows the not-installed panel when there are none.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.dispatcherTimer.Stop();
            britenex.Model.SysInfo.jspInfo.OnAllInfo -= jspInfo_OnUpdate;
            // Each entry is expected to look like "taxcode.fjh"; `SkipCheck_OnClick` splits it on
            // the dot.
            List<string> lists = findTaxcodelist();
            if (lists.Count>0)
            {
                
                this.Dispatcher.BeginInvoke(new Action(() => 
                {
                    this.CbTaxCodeList.ItemsSource = lists;
                    this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSkip.Visibility = System.Windows.Visibility.Visible;
                    // Preselecting the first entry lets the skip button work without the user
                    // choosing an item.
                    this.CbTaxCodeList.SelectedIndex=0;
                    
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
               {
                   this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                   this.GridNoInstall.Visibility = System.Windows.Visibility.Visible;
                   this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                   this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                   this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
               }));
            }
        }

        void test()
        {

        }
        /** 读金税盘参数 **/
        private void ReadTaxCard()
        {
            // `IsKpOpen` ends the matching processes and returns false, so execution continues to
            // the checking view below.
            if (IsKpOpen())
            {
                this.GridOpen.Visibility = System.Windows.Visibility.Visible;
                this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
            this.GridCheck.Visibility = System.Windows.Visibility.Visible;
            this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
            this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
            this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
            this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
            this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
            this.Label_Name.Content = READCARD;
            // When both identifiers are already present, the check starts at once. Otherwise the
            // window waits for the event or for the timer, whichever comes first.
            if (!string.IsNullOrEmpty(SysInfo.jspInfo.jsp.TaxCode)
                && !string.IsNullOrEmpty(SysInfo.jspInfo.jsp.Fjh)
                )
            {
                // `Check` blocks on network calls and sleeps, so it runs on a background thread.
                // `IsBackground` keeps that thread from holding the process open after the app
                // exits.
                new Thread(() => 
                {
                    Check(SysInfo.jspInfo.jsp.TaxCode, SysInfo.jspInfo.jsp.Fjh,false);
                }) { IsBackground = true }.Start();
            }
            else
            {
                this.Label_Name.Content = READCARD;
                // `jspInfo_OnUpdate` is the first path and `dispatcherTimer_Tick` is the fallback.
                // Each one removes this handler, so at most one of them starts a check.
                britenex.Model.SysInfo.jspInfo.OnAllInfo += jspInfo_OnUpdate;
                dispatcherTimer.Start();
            }
        }

        private void jspInfo_OnUpdate(JspInfo jspInfo)
        {
            // Acts only on status "I" with both identifiers present; other updates are ignored and
            // the subscription stays. The first complete event unsubscribes, so it starts one check.
            if (jspInfo.jsp.Status == "I" &&
                !string.IsNullOrEmpty(jspInfo.jsp.TaxCode)
                 && !string.IsNullOrEmpty(jspInfo.jsp.Fjh))
            {
                britenex.Model.SysInfo.jspInfo.OnAllInfo -= jspInfo_OnUpdate;
                // The background thread is created from the UI queue, so `Check`, which touches
                // `dispatcherTimer`, starts after pending UI work.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {

                    new Thread(() => 
                    {
                        Check(jspInfo.jsp.TaxCode, jspInfo.jsp.Fjh,false);
                    }) { IsBackground = true }.Start();
                }));
            }
        }

        /// <summary>
        /// Runs the whole sequence on a background thread. The order is registry, `ssbm` import,
        /// clock sync, printer setup, then launch. `isSkip` is true only when the identifiers came
        /// from the manual registry list; in that case an extra `DoWs` call is sent before the
        /// printer step.
        /// </summary>
        private void Check(string taxcode, string fjh,bool isSkip)
        {
            // Stopping the timer here keeps the 10-second fallback from replacing the UI once a
            // check is under way.
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Label_Name.Content = CHECKKP;
            }));
            // Removing a handler that is not subscribed is a no-op for C# events, so this is
            // harmless on every entry path.
            britenex.Model.SysInfo.jspInfo.OnAllInfo -= jspInfo_OnUpdate;
            KPUrl = SoftUtil.findFWSKBASE(taxcode, fjh);
            // An empty base directory means no installation was found for this tax code and `fjh`,
            // so the remaining stages are skipped.
            if (!string.IsNullOrEmpty(KPUrl))
            {
                CheckRegister();
                Thread.Sleep(_waittime);
                CheckSSBM(taxcode, fjh);
                Thread.Sleep(_waittime);
                Thread.Sleep(_waittime);
                ClientTimeSync();
                if (isSkip)
                {
                    NetUtil.DoWs("SCJS_GARMEDEX_JSPQ_ERROR", "");
                }
                // `PrinterInitial` returns true only when it has just applied new printer
                // parameters. In that case the print-position panel stays open and the user starts
                // the program with the button. In every other case, including when no config
                // directory was found, the program launches immediately.
                if (!PrinterInitial(taxcode, fjh))
                {
                    Thread.Sleep(_waittime);
                    Startkp(KPUrl, KPOpenFile);
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridNoInstall.Visibility = System.Windows.Visibility.Visible;
                    this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
                }));
            }
        }

        /** 检查开票是否打开 **/
        private bool IsKpOpen()
        {
            // Ends every running process with this name, then reports false so the caller always
            // proceeds with the check.
            foreach (Process proc in Process.GetProcessesByName("Aisino.Framework.Startup"))
            {
                proc.Kill();
            }
            return false;
        }

        /** 检查开票注册表信息 **/
        private void CheckRegister()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GridCheck.Visibility = System.Windows.Visibility.Visible;
                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
                this.Label_Name.Content = CHECKREGISTER;

            }));
            // A log entry is written only when `doRegisterFwsk` reports that it changed something.
            if (DbUpdateSlove.doRegisterFwsk())
            {
                SoftUtil.doLog(SoftUtil._KPREGVERSION, SoftUtil._AUTOCONFIG);
            }
        }

        /** 检查开票自动定位 **/
        private bool PrinterInitial(string itaxcode, string fjh)
        {
            // Stays false unless server-supplied printer parameters were written to the config.
            bool isOk = false;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GridCheck.Visibility = System.Windows.Visibility.Visible;
                this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
                this.Label_Name.Content = CHECKPRINT;
            }));
            // An empty config directory means no installation was found. The method shows the
            // not-installed panel and returns false.
            string kpcofig = SoftUtil.findFWSKCFGDIR(itaxcode, fjh);
            if (!string.IsNullOrEmpty(kpcofig))
            {
                try
                {
                    // Failures here are swallowed, so the configured-check below still runs.
                    PrinterUtil.setPrintConfigFile(kpcofig);
                }
                catch { }

                // When the printer is already configured, nothing is fetched and false is
                // returned, so `Check` launches the program directly.
                if (!PrinterUtil.IsPrinterHasBeenConfig(kpcofig))
                {
                    try
                    {
                        string DefaultPrintName=string.Empty,
                            driverName=string.Empty;
                        // `Invoke`, unlike the `BeginInvoke` calls, blocks this thread until the
                        // UI thread has read the default printer, because both values are needed
                        // to build the request XML. The earlier queued panel update runs first.
                        this.Dispatcher.Invoke(new Action(()=>
                        {
                            DefaultPrintName = PrinterUtil.DefaultPrinter;
                            driverName = PrinterUtil.getPrinterDriverName(PrinterUtil.DefaultPrinter);
                        }));
                        // The driver name is lowercased before it is sent, so the server sees one
                        // spelling regardless of how Windows reports it.
                        string xml = XmlUtil.HardwareConfigXML(itaxcode, driverName.ToLower(), "fp");
                        string sxml = NetUtil.DoWs("SCJS_GARMEDEX_PRINT_CONFIG", xml);
                        Printer printer = XmlUtil.GetHWConfigMsg(DefaultPrintName, sxml);
                        // A null result or a printer name equal to "-999error" leaves `isOk`
                        // false, so the program is launched without applying new parameters.
                        if(printer!=null&&printer.printername!= "-999error")
                        {
                            PrinterUtil.setPrinterParameter(printer, kpcofig);
                            isOk = true;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                                this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                                this.GridPrint.Visibility = System.Windows.Visibility.Visible;
                                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                                // Shows the paper-guide position `dbwz` returned by the server.
                                // The user must set this before starting the program with the
                                // button.
                                this.PrintDw.Text ="请将打印机挡板调整至："+ printer.dbwz;
                            }));
                            LogUtil.Queue(SoftUtil._ONEKEYCONFIG, SoftUtil._AUTOCONFIG);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        // The dialog appears only in debug mode. The exception is always logged
                        // and swallowed, and the method returns false.
                        if (SysInfo.isDebug)
                        {
                            DgUtil.showTip(null, "自动定位异常,请上报error.log文件", DgUtil._ERROR);
                        }
                        LogUtil.e(ex);
                    }
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridNoInstall.Visibility = System.Windows.Visibility.Visible;
                    this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }));
            }
            return isOk;
        }

        private void SetKpUrl(string path)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                this.GridCheck.Visibility = System.Windows.Visibility.Visible;
                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                this.Label_Name.Content = CHECKKPURL;
                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
            }));
            KpUtil.SetKpUploadAddress("https://fpsjb.sc-n-tax.gov.cn:7001",path);
        }

        /** 检查开票时间 **/
        private void ClientTimeSync()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                this.GridCheck.Visibility = System.Windows.Visibility.Visible;
                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                this.Label_Name.Content = CHECKTIME;
                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
            }));
            // Fetches the server time through `XmlUtil.GetSyncTime`. When the returned year is
            // 1900, the local clock is left untouched.
            SystemTime syst = XmlUtil.GetSyncTime(NetUtil.DoWs("SCJS_GARMEDEX_SYNCTIME", ""));
            if (syst.wYear != 1900)
            {
                try
                {
                    // The log entry is written only when `PrinterUtil.TimeSync` reports success.
                    // Any exception is logged and does not stop `Check`.
                    if (PrinterUtil.TimeSync(syst))
                    {
                        SoftUtil.doLog(SoftUtil._TIME, SoftUtil._AUTOCONFIG);
                    }
                }
                catch (Exception ex)
                {
                    if (SysInfo.isDebug)
                    {
                        DgUtil.showTip(null, "检测开票时钟异常", DgUtil._ERROR);
                    }
                    LogUtil.e(ex);
                }
            }
        }

        private void CheckSSBM(string taxcode, string fjh)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                this.GridCheck.Visibility = System.Windows.Visibility.Visible;
                this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbm.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                this.GridSkip.Visibility = System.Windows.Visibility.Collapsed;
                this.Label_Name.Content = CHECKSSBM;

            }));
            // The local version is compared against the server's `VERSIONS` list. When that list
            // does not contain it, nothing is downloaded or imported.
            string fswkver = SoftUtil.findFWSKVersion(taxcode, fjh);
            string content = NetUtil.DoWs("SCJS_GARMEDEX_FWSK_SSBM", "<id>KPSSBM001</id>");
            try
            {
                // `GetSsbmInfo` throws on a non-"0" code or missing nodes. The catch below turns
                // any such failure into the `GridSsbm` panel plus a 2-second pause, and `Check`
                // then continues with the next stage.
                Ssbm ssbm = GetSsbmInfo(content);
                // The download directory is relative to the process's current directory, the same
                // base that `IsDownSsbm` uses.
                string SsbmDir = Directory.GetCurrentDirectory() + "\\" + ssbm.SsbmInfo.Dir;
                if (ssbm.Versions.Contains(fswkver))
                {
                    // The download runs only when the local copy is missing or its MD5 differs.
                    // Otherwise the existing file is imported as is.
                    if (IsDownSsbm(ssbm))
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.Label_Name.Content = "下载税收编码库中，请稍后...";
                        }));
                        DownUtils.DoDown(ssbm.Url, SsbmDir, ssbm.Md5, "", "");
                    }
                    string fswkPath = SoftUtil.findFWSKBASE(taxcode, fjh) + "\\Bin\\cc3268.dll";
                    var su = new SsbmUtil();
                    this.Dispatcher.BeginInvoke(new Action(()=>
                    {
                        this.Label_Name.Content= "税收编码更新中，请稍后...";
                    }));
                    // The import always runs for a supported version, whether or not a download
                    // just took place.
                    su.StartImport(fswkPath,SsbmDir+"\\"+ssbm.SsbmInfo.Filename);
                }
            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.GridOpen.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridCheck.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridNoInstall.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridPrint.Visibility = System.Windows.Visibility.Collapsed;
                    this.GridSsbm.Visibility = System.Windows.Visibility.Visible;
                    this.GridSsbmUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }));
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Progress callback that copies the import progress values and message into the progress
        /// bar and text on the UI thread.
        /// </summary>
        private void SsbmUtil_OnImportFinishEvent(int ProgressMax, int ProgressCur, string message)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ssbm_content.Text = message;
                ssbm_pb.Value = ProgressCur;
                ssbm_pb.Maximum = ProgressMax;
            }));
        }
        private void W_FwskCheck_OnClosed(object sender, EventArgs e)
        {
            // `SysInfo.jspInfo` is shared static state. Removing the handler stops later updates
            // from reaching this closed window.
            britenex.Model.SysInfo.jspInfo.OnAllInfo -= jspInfo_OnUpdate;

        }

        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /** 开票软件 **/
        private void Startkp(string path, string openfile)
        {
            // The window close is queued before the launch attempt, so it closes even if the
            // launch fails.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
            try
            {
                // The field is checked, not the `path` parameter. The method is called with
                // `KPUrl` in every case, so they match.
                if (string.IsNullOrEmpty(KPUrl))
                {
                    throw new Exception("-999:开票路径为空");
                }
                // The working directory is the parent of the base directory. For example,
                // "D:\kp\base" gives "D:\kp", and `openfile` is started from there.
                DirectoryInfo di = new DirectoryInfo(path);
                di = di.Parent;
                string ssdir = di.FullName;
                DgUtil.showTip(null, "检测完成启动开票软件，请稍后!", DgUtil._INFO);
                Process proc = new Process();
                proc.EnableRaisingEvents = true;
                proc.StartInfo.WorkingDirectory = ssdir;
                proc.StartInfo.FileName = openfile;
                proc.Start();
            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
                LogUtil.wr(KPUrl);
                DgUtil.showTip(null, "启动失败", DgUtil._ERROR);
            }
        }

        /// <summary>
        /// Parses a two-level reply. The outer `SCJS` document must have code "0", and its
        /// `body/mx` text is itself XML that is parsed again. Any other code throws. A missing node
        /// makes `SelectSingleNode` return null, so `InnerText` throws.
        /// </summary>
        private Ssbm GetSsbmInfo(string xml)
        {
            Ssbm ssbm = new Ssbm();
            ssbm.Versions = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            string code = doc.SelectSingleNode("//SCJS/code").InnerText;
            if (code == "0")
            {
                string body = doc.SelectSingleNode("//SCJS/body/mx").InnerText;
                // Reusing `doc` replaces the outer document, so only the inner paths are read
                // after this point.
                doc.LoadXml(body);
                ssbm.Md5 = doc.SelectSingleNode("//SCJS/MD5").InnerText;
                ssbm.Url = doc.SelectSingleNode("//SCJS/URL").InnerText;
                XmlNodeList VERSIONS = doc.SelectNodes("//SCJS/VERSIONS/VERSION");
                foreach (XmlNode node in VERSIONS)
                {
                    ssbm.Versions.Add(node.InnerText);
                }
                ssbm.SsbmInfo = new SsbmInfo();
                ssbm.SsbmInfo.Dir = doc.SelectSingleNode("//SCJS/FILE/DIR").InnerText;
                ssbm.SsbmInfo.Filename = doc.SelectSingleNode("//SCJS/FILE/FILENAME").InnerText;
                ssbm.SsbmInfo.Md5 = doc.SelectSingleNode("//SCJS/FILE/MD5").InnerText;
            }
            else
            {
                throw new Exception("读取税收编码失败");
            }
            return ssbm;
        }
        /// <summary>
        /// Returns true when a download is needed. That covers a missing directory, which it
        /// creates; a missing file; or a file whose MD5 differs, which it deletes first. It returns
        /// false only when the file exists and its MD5 equals the server value. `Equals` is an
        /// exact ordinal comparison, so the letter case of the hex digits must match.
        /// </summary>
        private bool IsDownSsbm(Ssbm ssbm)
        {
            string SsbmDir = Directory.GetCurrentDirectory() + "\\" + ssbm.SsbmInfo.Dir;
            if (!Directory.Exists(SsbmDir))
            {
                Directory.CreateDirectory(SsbmDir);
                return true;
            }
            else
            {
                string SsbmPath = Directory.GetCurrentDirectory() + "\\" + ssbm.SsbmInfo.Dir + "\\" + ssbm.SsbmInfo.Filename;
                if (!File.Exists(SsbmPath))
                {
                    return true;
                }
                else
                {
                    if (!Sign.GetMd5(SsbmPath).Equals(ssbm.SsbmInfo.Md5))
                    {
                        File.Delete(SsbmPath);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Manual start after the printer-position panel, using the base directory that `Check`
        /// stored.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Startkp(KPUrl, KPOpenFile);
        }

        private void SkipCheck_OnClick(object sender, RoutedEventArgs e)
        {
            // Splits the selected "taxcode.fjh" entry on '.'. For example, "A1.0" yields tax code
            // "A1" and `fjh` "0".
            string tc_fj = this.CbTaxCodeList.SelectedItem.ToString();
            string[] tmp = tc_fj.Split('.');
            new Thread(() =>
            {
                Check(tmp[0], tmp[1], true);
            }) { IsBackground = true }.Start();

        }

        private string findTaxcode()//寻找注册表
        {
            try
            {
                RegistryKey hkml = Registry.LocalMachine;
                using (RegistryKey software = hkml.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App paths\fwkp.exe", false))
                {
                    if (software != null)
                    {
                        //获取该子项名称的字符串数组（子项名称）。
                        string[] subkeyname = software.GetSubKeyNames();

                        foreach (string keyname in subkeyname)
                        {
                            return keyname;
                        }
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Lists the subkey names under the registry key as candidate "taxcode.fjh" entries. The
        /// list is empty when the key is absent, and it is returned empty or partly filled after a
        /// logged exception.
        /// </summary>
        private List<string> findTaxcodelist()
        {
            List<string> list = new List<string>();
            try
            {
                RegistryKey hkml = Registry.LocalMachine;
                using (RegistryKey software = hkml.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App paths\fwkp.exe", false))
                {
                    if (software != null)
                    {
                        //获取该子项名称的字符串数组（子项名称）。
                        string[] subkeyname = software.GetSubKeyNames();

                        foreach(var subkey in subkeyname)
                        {
                            list.Add(subkey);
                        }
                    }
                }
                return list;
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                return list;
            }
        }
    }
}
