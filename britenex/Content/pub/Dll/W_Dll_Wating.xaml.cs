/*
 * Reads a DLL id and its argument text from an XML string, looks up that DLL's information, and
 * reports the outcome through caller-supplied callbacks. The arguments constructor takes the XML
 * and the two callbacks from a dictionary. Loading the window then starts a background thread that
 * runs LoadAss. LoadAss parses the XML, calls DllUtil._GetDllInfo, and passes this window, the
 * result and the argument text to the complete callback. Any failure goes to the error callback
 * with this window instead.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Xml;
using MahApps.Metro.Controls;
using britenex.Model;
using britenex.pojo.Dll;
using britenex.Utils;
using britenex.Utils.Dll;

namespace britenex.Content.pub.Dll {
    /// <summary>
    ///     W_Dll_Wating.xaml 的交互逻辑
    /// </summary>
    public partial class W_Dll_Wating : MetroWindow {
        /// <summary>
        /// Receives this window under "win" together with the exception. When null, failures are
        /// only surfaced when SysInfo.isDebug is set.
        /// </summary>
        private ErrorDelegate errorDelegate;

        private ComplateDelegate complateDelegate;

        /// <summary>
        /// Should hold SCJS/dll/id and SCJS/dll/args. It stays null if args has no "xml" entry or
        /// that entry is not a string.
        /// </summary>
        private string Xml;

        public W_Dll_Wating() {
            InitializeComponent();
        }

        /// <summary>
        /// Every key is optional, and an entry of the wrong type becomes null through the as-cast.
        /// Owner is set to the main window before InitializeComponent runs.
        /// </summary>
        public W_Dll_Wating(Dictionary<string, object> args) {
            if (args.ContainsKey("xml")) {
                Xml = args["xml"] as string;
            }
            if (args.ContainsKey("complete")) {
                complateDelegate = args["complete"] as ComplateDelegate;
            }
            if (args.ContainsKey("error")) {
                errorDelegate = args["error"] as ErrorDelegate;
            }
            Owner = Application.Current.MainWindow;
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the background thread started in W_W_Dll_Wating_OnLoaded, so both callbacks are
        /// invoked off the UI thread and must dispatch any UI work themselves.
        /// </summary>
        private void LoadAss() {
            string dllid;
            string dllargs;
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Xml);
                // A missing node makes SelectSingleNode return null, so reading InnerText throws.
                // That lands in the catch below just as malformed XML does, and reports the fixed
                // message rather than the real cause.
                dllid = xml.SelectSingleNode("SCJS/dll/id").InnerText;
                dllargs = xml.SelectSingleNode("SCJS/dll/args").InnerText;
            }
            catch (Exception e)
            {
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(e);
                    DgUtil.showTip(null, "参数错误", DgUtil._ERROR);
                }
                if (errorDelegate != null)
                {
                    var  args = new Dictionary<string, object>();
                    args.Add("win",this);
                    errorDelegate(args,new Exception("参数错误"));
                }
                // Returning here means the complete callback never runs after a parse failure.
                return;
            }

            try
            {
                // The catch below covers exceptions from the lookup and also exceptions thrown
                // inside complateDelegate itself; both are routed to errorDelegate.
                DllInfo dllInfo = DllUtil._GetDllInfo(dllid);
                if(complateDelegate!=null)
                {
                    var args = new Dictionary<string, object>();
                    args.Add("win", this);
                    args.Add("dllinfo", dllInfo);
                    args.Add("args", dllargs);
                    complateDelegate(args);
                }
            }
            catch (Exception e)
            {
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(e);
                    DgUtil.showTip(null, e.Message, DgUtil._ERROR);
                }
                if (errorDelegate != null)
                {
                    var args = new Dictionary<string, object>();
                    args.Add("win", this);
                    errorDelegate(args, e);
                }
            }
        }

        private void W_Dll_Wating_OnLoaded(object sender, RoutedEventArgs e) {
            Thread t = new Thread(() =>
            {
                LoadAss();
            });
            // As a background thread it does not keep the process alive if the application exits
            // during the lookup.
            t.IsBackground = true;
            t.Start();
        }

        public delegate void ErrorDelegate(Dictionary<string, object> obj, Exception e);

        public delegate void ComplateDelegate(Dictionary<string, object> obj);
    }
}
