/*
 * Loads a DLL on a background thread while a loading panel is shown, then passes the loaded
 * assembly to a caller-supplied callback. Any failure switches the control to an error panel, and
 * clicking that panel retries with the same DLL info.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using static britenex.Content.pub.Dll.UC_Load;
using System.Reflection;
using System.Threading;
using britenex.pojo.Dll;
using britenex.Utils.DllManager;

namespace britenex.Content.pub.Dll
{
    /// <summary>
    /// UC_Load.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Load : UserControl
    {
        public delegate void ComplateDelegate(Assembly assembly);

        /// <summary>
        /// Set only by the two-argument constructor, so with the parameterless one a load would
        /// never call back.
        /// </summary>
        private ComplateDelegate complateDelegate;

        /// <summary>
        /// Kept so the retry click can reload the same DLL.
        /// </summary>
        private DllInfo _dllInfo;
        public UC_Load()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化加载Dll回调
        /// </summary>
        public UC_Load(DllInfo dllInfo,ComplateDelegate _complateDelegate)
        {
            InitializeComponent();
            complateDelegate = _complateDelegate;
            this._dllInfo = dllInfo;
            // Loading starts as soon as the control is constructed.
            load(this._dllInfo);
        }

        /// <summary>
        /// 加载动态库
        /// </summary>
        /// <param name="dllInfo"></param>
        private void load(DllInfo dllInfo)
        {
             // Background thread keeps the UI responsive, and IsBackground stops it from holding
             // the process open on exit.
             new Thread(() => init(dllInfo)) { IsBackground = true }.Start();
        }

        private void init(DllInfo _dllInfolocal)
        {
            change(0);
            try
            {
                DllOperation operation = new DllOperation();

                DllInfo info = operation.LoadDll(_dllInfolocal);
                if (complateDelegate != null)
                {
                     // Runs on the worker thread, not the UI thread, so the callback must marshal
                     // any UI work itself.
                     complateDelegate(info.Assembly);
                }
            }
            catch(Exception e)
            {
                Console.WriteLine("uc_load错误" + e.StackTrace);
                // Catches failures from LoadDll, a null result, or the callback itself, and shows
                // the error panel.
                change(1);
            }
        }

        /// <summary>
        /// 错误重新加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click starts a new load thread, which first switches back to the loading panel.
            load(_dllInfo);
        }

        /// <summary>
        /// 切换展示界面
        /// </summary>
        /// <param name="i">0：loading页面   1：错误页面</param>
        private void change(int i)
        {
            // Values other than 0 and 1 change nothing.
            switch (i)
            {
                case 0:
                    // BeginInvoke is needed because init calls this from the worker thread, and
                    // WPF controls may only be changed on their dispatcher thread.
                    Dispatcher.BeginInvoke(new Action(()=> {
                        Wp.Visibility = Visibility.Visible;
                        error.Visibility = Visibility.Hidden;
                    }));
                    break;
                case 1:
                    Dispatcher.BeginInvoke(new Action(() => {
                        Wp.Visibility = Visibility.Hidden;
                        error.Visibility = Visibility.Visible;
                    }));
                    break;
            }
        }
    }
}
