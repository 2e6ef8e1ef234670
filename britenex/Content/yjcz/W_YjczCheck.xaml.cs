/*
 * Ends running processes of a fixed name, asks a web service for a descriptor of one executable
 * (download URL, two MD5 digests, folder and file name), and launches that file if its local
 * copy's MD5 matches. On a mismatch or missing file, a second background thread downloads it,
 * re-hashes it, and either launches it or shows the error grid. Work runs off the UI thread, so
 * every control change and the launch itself are queued through Dispatcher.BeginInvoke. The retry
 * button reruns the whole sequence.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Xml;
using britenex.pojo.YJCZ;
using ThreeTicketInOne.Utils.DownLoad;
using britenex.Utils;
using Md5Sign;
using britenex.Model;

namespace britenex.Content.yjcz
{
    /// <summary>
    /// W_YjczCheck.xaml 的交互逻辑
    /// </summary>
    public partial class W_YjczCheck : MetroWindow
    {
        /// <summary>
        /// 开票软件更新，加入到启动流程
        /// </summary>
        public W_YjczCheck()
        {
            InitializeComponent();
        }

        private void W_YjczCheck_OnLoaded(object sender, RoutedEventArgs e)
        {
            new Thread(() => { FuncOpen(); })
            {
                IsBackground = true
            }.Start();
        }

        /// <summary>
        /// Any exception from the kill, the web call, directory creation or hashing ends in the
        /// catch, which logs it and switches to the error grid.
        /// </summary>
        public void FuncOpen()
        {
            
            
            // Resets to the progress view so a retry from the error grid shows progress again;
            // BeginInvoke does not wait, so the steps below run alongside it.
            this.Dispatcher.BeginInvoke(new Action(() => {
                Label_Name.Content = "文件检测中，请稍后...";
                GridCheck.Visibility = Visibility.Visible;
                GridError.Visibility = Visibility.Hidden;

            }));
            //获取开票软件信息xml
            
            try
            {
                // Running instances are ended before their file may be deleted or replaced; an
                // exception here aborts the whole check through the catch.
                foreach (Process process in Process.GetProcessesByName("Aisino.Framework.Startup"))
                {
                    process.Kill();
                }
                string xml = NetUtil.DoWs("SCJS_GARMEDEX_FWSK_SSBM", "<id>KPYJCZ001</id>");
                // Null covers a non-zero reply code or a path outside the base folder, where
                // GetyjczInfo has already shown the error grid, and a parse exception, which it
                // only logs; in every case nothing more happens here.
                YjczInfo Yjcz = GetyjczInfo(xml);
                if (Yjcz != null)
                {
                    // Paths hang off the current directory, e.g. C:\app with filedir "kp" and
                    // filename "a.exe" gives C:\app\kp\a.exe.
                    String path = System.IO.Directory.GetCurrentDirectory() + "\\" + Yjcz.filedir + "\\" + Yjcz.filename;
                    String dir = System.IO.Directory.GetCurrentDirectory() + "\\" + Yjcz.filedir;


                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);

                    }
                    if (System.IO.File.Exists(path))
                    {
                        // string.Equals is ordinal and case-sensitive, so the served digest must
                        // match GetMd5's output letter for letter.
                        if (Md5Sign.Sign.GetMd5(path).Equals(Yjcz.fileMd5))
                        {
                            // Both the launch and the close are queued on the same dispatcher, so
                            // the process starts before the window closes.
                            StartFile(Yjcz);
                            this.Dispatcher.BeginInvoke(new Action(() => { this.Close(); }));
                        }
                        else
                        {
                            System.IO.File.Delete(path);
                            this.Dispatcher.BeginInvoke(new Action(() => {
                                Label_Name.Content = "下载开票软件中，请稍后...";                                

                            }));
                            // FuncOpen's thread ends after starting this one; FuncDown reports its
                            // own outcome.
                            new Thread(() => { FuncDown(Yjcz); })
                            {
                                IsBackground = true
                            }.Start();
                        }

                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => {
                            Label_Name.Content = "下载开票软件中，请稍后...";

                        }));
                        new Thread(() => { FuncDown(Yjcz); })
                        {
                            IsBackground = true
                        }.Start();
                    }

                }

            }
            catch (Exception ex)
            {
                    if(Model.SysInfo.isDebug)
                    DgUtil.showTip(null, "与服务器通信异常", DgUtil._ERROR);
                LogUtil.e(ex);
                this.Dispatcher.BeginInvoke(new Action(() => { GridCheck.Visibility = Visibility.Hidden; GridError.Visibility = Visibility.Visible; }));
            }
        }

        /// <summary>
        /// Downloads into the target folder, then verifies the file against fileMd5, while downMd5
        /// goes to the downloader. On a match it launches and closes; on a mismatch or any
        /// exception it deletes the file and shows the error grid.
        /// </summary>
        public void FuncDown(YjczInfo yjczInfo)
        {
            // Must equal the path FuncOpen checked; the verification assumes the download leaves a
            // file of this name in filedir.
            String path = System.IO.Directory.GetCurrentDirectory() + "\\" + yjczInfo.filedir + "\\"
               + yjczInfo.filename;
            try
            {

                DownUtils.DoDown(yjczInfo.url, System.IO.Directory.GetCurrentDirectory() + "\\" + yjczInfo.filedir, yjczInfo.downMd5,"","");
              

                //下载完成，进行校验
                this.Dispatcher.BeginInvoke(new Action(() => { Label_Name.Content = "下载完成，准备安装..."; }));
                if (Sign.GetMd5(path).Equals(yjczInfo.fileMd5))
                {

                    StartFile(yjczInfo);

                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Close();
                    }));
                }
                else
                {
                    System.IO.File.Delete(path);
                    this.Dispatcher.BeginInvoke(new Action(() => {                        
                        Label_Error.Content = "文件校验失败，请重试！";
                        GridCheck.Visibility = Visibility.Hidden;
                        GridError.Visibility = Visibility.Visible;
                    }));
                }




            }
            catch (Exception)
            {
                // File.Delete does nothing when the file is absent, so this also runs after a
                // download that never wrote it.
                System.IO.File.Delete(path);
                this.Dispatcher.BeginInvoke(new Action(() => {                    
                    Label_Error.Content = "文件校验失败，请重试！";
                    GridCheck.Visibility = Visibility.Hidden;
                    GridError.Visibility = Visibility.Visible;
                }));
            }
        }

        /// <summary>
        /// Process.Start runs inside the queued delegate, so its exceptions surface on the UI
        /// thread, not in the caller's try block.
        /// </summary>
        public void StartFile(YjczInfo Yjcz)
        {
            //开票软件
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Process pro = new Process();
                pro.StartInfo.WorkingDirectory = System.IO.Directory.GetCurrentDirectory() + "\\" + Yjcz.filedir;
                pro.StartInfo.FileName = Yjcz.filename;
                GridCheck.Visibility = Visibility.Hidden;
                pro.Start();

            }));
        }
        /// <summary>
        /// The reply is an envelope whose body/mx text is a second XML document. Any missing node
        /// makes InnerText throw, which the catch logs before returning null.
        /// </summary>
        public YjczInfo GetyjczInfo(string xml)
        {
            YjczInfo info = new YjczInfo();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);

                string code = doc.SelectSingleNode("//SCJS/code").InnerText;
                if (code.Equals("0"))
                {
                    string mx = doc.SelectSingleNode("//SCJS/body/mx").InnerText;
                    // LoadXml replaces the whole document, so the following queries read only the
                    // inner descriptor.
                    doc.LoadXml(mx);
                    info.url = doc.SelectSingleNode("//SCJS/URL").InnerText                 ;
                    info.downMd5 = doc.SelectSingleNode("//SCJS/MD5").InnerText;
                    info.filedir = doc.SelectSingleNode("//SCJS/FILE/DIR").InnerText;
                    info.filename = doc.SelectSingleNode("//SCJS/FILE/FILENAME").InnerText;
                    info.fileMd5 = doc.SelectSingleNode("//SCJS/FILE/MD5").InnerText;
                    string baseDir = System.IO.Directory.GetCurrentDirectory();
                    // The first check stops filedir from escaping: base C:\app, filedir "..\x"
                    // gives C:\x\a.exe and fails. The second stops filename from escaping filedir:
                    // filedir "kp", filename "..\b.exe" passes the first but resolves outside
                    // C:\app\kp\.
                    if (IsInsideBase(baseDir, info.filedir + "\\" + info.filename)
                        && IsInsideBase(baseDir + "\\" + info.filedir, info.filename))
                    {
                        return info;
                    }
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                         GridCheck.Visibility = Visibility.Hidden;
                        GridError.Visibility = Visibility.Visible;

                    }));
                return null;


            }
            catch (Exception ex)
            {
                if(SysInfo.isDebug)
                DgUtil.showTip(null, "与服务器通信异常", DgUtil._ERROR);
                LogUtil.e(ex);
                return null;
            }


        }




        private static bool IsInsideBase(string baseDir, string relative)
        {
            // The appended separator stops a sibling such as C:\app2\x from matching the prefix
            // C:\app\.
            string root = Path.GetFullPath(baseDir).TrimEnd('\\') + "\\";
            string full = Path.GetFullPath(root + relative);
            // Windows paths are case-insensitive, so the prefix comparison ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A retry repeats everything, including the process kill and the service call.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            new Thread(() => { FuncOpen(); })
             {
                 IsBackground = true
             }.Start();
        }
    }
}
