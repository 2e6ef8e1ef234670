/*
 * Waits for a tax code, then loads a DLL and either shows a window type from it or invokes a
 * method on it. On Loaded, initTax takes a code from SysInfo.jspInfo's jsp or skp entry according
 * to lx. With a code, or with lx None, it calls initDll; otherwise it subscribes to OnAllInfo and
 * jspInfo_OnUpdate retries on each update. initDll loads the assembly on a background thread,
 * builds an SCJS XML argument, closes this window, and starts the control on the application
 * dispatcher. A load failure shows the error grid, whose button runs initTax again.
 */
using System;
using System.Threading;
using System.Windows;
using britenex.Model;
using britenex.pojo;
using britenex.pojo.Dll;
using britenex.Utils;
using britenex.Utils.Dll;
using MahApps.Metro.Controls;

namespace britenex.Content.pub.LoadDll {
    /// <summary>
    ///     W_main.xaml 的交互逻辑
    /// </summary>
    public partial class W_main : MetroWindow {
        public delegate void ComplateDelegate(DllInfo tmp, string taxcode);

        private britenex.pojo.Dll.DllInfo dllinfo;

        private LX lx;

        private PLX plx;

        /// <summary>
        /// Starts as the constructor value. initTax and jspInfo_OnUpdate overwrite it with a code
        /// from SysInfo.jspInfo that matches lx.
        /// </summary>
        private string taxcode;

        /// <summary>
        /// XML fragment placed inside SCJS ahead of the taxcode element. When null or empty, only
        /// the taxcode element is sent.
        /// </summary>
        private string args;

        private ComplateDelegate onComplateDelegate;

        public W_main() {
            InitializeComponent();
        }

        public W_main(britenex.pojo.Dll.DllInfo _dllInfo, string _args, string _TaxCode, LX _lx, PLX _Plx, ComplateDelegate _onComplateDelegate) {
            dllinfo = _dllInfo;
            lx = _lx;
            plx = _Plx;
            args = _args;
            onComplateDelegate = _onComplateDelegate;
            taxcode = _TaxCode;
            InitializeComponent();
            // A window closed while initTax still waits for a tax code stops listening to OnAllInfo.
            Closed += (sender, e) => SysInfo.jspInfo.OnAllInfo -= jspInfo_OnUpdate;
        }

        private void W_main_OnLoaded(object sender, RoutedEventArgs e) {
            initTax();
        }

        private void initDll() {
            // Unsubscribing first keeps later OnAllInfo updates from starting a second load.
            SysInfo.jspInfo.OnAllInfo -= jspInfo_OnUpdate;
            // Grid changes go through the Dispatcher because initDll is also reached from the
            // OnAllInfo handler, not only from UI events.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                GridLoadDll.Visibility = Visibility.Visible;
                GridLoadDllError.Visibility = Visibility.Hidden;
                GridLoadTax.Visibility = Visibility.Hidden;
            }));
            new Thread(() =>
            {
                try
                {
                    Utils.DllManager.DllOperation operation = new Utils.DllManager.DllOperation();
                    DllInfo loadedDll = operation.LoadDll(dllinfo);
                    // NameSpace is used as the full type name. A name that does not resolve gives
                    // null, and the later CreateInstance or GetMethod then fails inside the
                    // dispatcher catch.
                    Type type = loadedDll.Assembly.GetType(loadedDll.NameSpace);
                    string _args ;
                    if (string.IsNullOrEmpty(args))
                    {
                        // For example, taxcode "123" with empty args gives
                        // "<SCJS><taxcode>123</taxcode></SCJS>", while args "<a>1</a>" gives
                        // "<SCJS><a>1</a><taxcode>123</taxcode></SCJS>".
                        _args = "<SCJS><taxcode>" + taxcode + "</taxcode></SCJS>";
                    }
                    else
                    {
                        _args = "<SCJS>" + args + "<taxcode>" + taxcode + "</taxcode></SCJS>";
                    }
                    Dispatcher.BeginInvoke(new Action(delegate() {
                        // This window closes first. The control is then queued separately on the
                        // application dispatcher, so it no longer depends on this window.
                        Close();
                        //判断类型
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                // LOAD expects a Window subclass whose constructor takes the
                                // object from DllUtil.GetArgs; it is shown modally, owned by the
                                // main window. RUN uses the parameterless constructor and calls
                                // the public method named by dllinfo.Method, taken from the
                                // original dllinfo rather than loadedDll.
                                if (plx == PLX.LOAD)
                                {
                                    Window win =
                                        Activator.CreateInstance(type, new object[] { DllUtil.GetArgs(loadedDll, _args) }) as Window;
                                    win.Owner = Application.Current.MainWindow;
                                    win.ShowDialog();
                                }
                                else if (plx == PLX.RUN)
                                {
                                    Object o = Activator.CreateInstance(type);
                                    System.Reflection.MethodInfo method = type.GetMethod(dllinfo.Method);
                                    method.Invoke(o, new object[] { DllUtil.GetArgs(loadedDll, _args) });
                                }
                            }
                            catch (Exception e)
                            {
                                // By this point this window is already closed, so errors are only
                                // logged and shown as a tip.
                                LogUtil.e(e);
                                DgUtil.showTip(null, "控件异常!请上传error.log",DgUtil._ERROR);
                            }
                        }));
                    }));
                }
                catch
                {
                    // A failure while loading the DLL or resolving the type leaves this window
                    // open with the error grid, from which the button can retry.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridLoadDll.Visibility = Visibility.Hidden;
                        GridLoadTax.Visibility = Visibility.Hidden;
                        GridLoadDllError.Visibility = Visibility.Visible;
                    }));
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// When lx is All and both entries have codes, the jsp code wins because it is checked
        /// first.
        /// </summary>
        private void initTax() {
            GridLoadDll.Visibility = Visibility.Hidden;
            GridLoadDllError.Visibility = Visibility.Hidden;
            GridLoadTax.Visibility = Visibility.Visible;
            if ((!string.IsNullOrEmpty(SysInfo.jspInfo.jsp.TaxCode)) && (lx == LX.JSP || lx == LX.All))
            {
                taxcode = SysInfo.jspInfo.jsp.TaxCode;
            }
            else if ((!string.IsNullOrEmpty(SysInfo.jspInfo.skp.TaxCode)) && (lx == LX.Skp || lx == LX.All))
            {
                taxcode = SysInfo.jspInfo.skp.TaxCode;
            }
            // LX.None proceeds without any tax code. Otherwise a code from the constructor is kept
            // when neither entry supplies one.
            if (!string.IsNullOrEmpty(taxcode) || lx == LX.None)
            {
                initDll();
            }
            else
            {
                // With no code yet, loading waits until OnAllInfo reports one.
                SysInfo.jspInfo.OnAllInfo += jspInfo_OnUpdate;
            }
        }

        private void jspInfo_OnUpdate(JspInfo jspInfo)
        {
            // Here an entry counts only when its Status is "I", a condition initTax does not
            // check.
            if ((jspInfo.jsp.Status == "I") && !string.IsNullOrEmpty(jspInfo.jsp.TaxCode) && (lx == LX.JSP || lx == LX.All))
            {
                taxcode = jspInfo.jsp.TaxCode;
            }
            else if ((jspInfo.skp.Status == "I") && !string.IsNullOrEmpty(jspInfo.skp.TaxCode) && (lx == LX.Skp || lx == LX.All))
            {
                taxcode = jspInfo.skp.TaxCode;
            }

            // Still no code, so the window stays subscribed and waits for the next update.
            if (string.IsNullOrEmpty(taxcode))
            {
                return;
            }
            initDll();
        }

        /// <summary>
        /// Retry from the error grid, running the whole tax-code check again.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e) {
            initTax();
        }
    }
}
