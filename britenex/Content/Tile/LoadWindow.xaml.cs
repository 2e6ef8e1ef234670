using britenex.Model;
using britenex.pojo.Dll;
using britenex.Utils.DllManager;
using MahApps.Metro.Controls;
using System;
using System.Threading;
using System.Windows;
namespace britenex.Content.Tile
{
    /// <summary>
    /// LoadWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoadWindow : MetroWindow
    {
        public delegate void ComplateDelegate(DllInfo dllInfo);
        public event ComplateDelegate OnComplate;
        DllInfo _dllInfo;

        /// <summary>
        /// 主页面加载事件
        /// </summary>
        public LoadWindow()
        {
            InitializeComponent();
            // The owner is null when the main window is not a WMSTART, and then CenterOwner has no
            // owner to center on.
            this.Owner = System.Windows.Application.Current.MainWindow as WMSTART;
        }

        /// <summary>
        /// 启动测试的构造事件
        /// </summary>
        /// <param name="dllInfo"></param>
        public LoadWindow(DllInfo dllInfo)
        {
            // Set before InitializeComponent, so _dllInfo is ready before Loaded can start the
            // load.
            _dllInfo = dllInfo;
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow as WMSTART;
        }

        /// <summary>
        /// 切换数据
        /// </summary>
        /// <param name="state">
        /// 0->显示加载 
        /// 1->显示错误 
        /// </param>
        private void change(int state)
        {
            switch (state)
            {
                case 0:
                    GridLoad.Visibility = Visibility.Visible;
                    GridError.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    GridLoad.Visibility = Visibility.Hidden;
                    GridError.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        {
            change(0);
            Thread thread = new Thread(() =>
            {
                // Waits one second before loading, which also gives the loading view time to
                // appear.
                Thread.Sleep(1000);
                try
                {
                    this.Loading(_dllInfo);
                }
                catch (Exception e)
                {
                    if (SysInfo.isDebug)
                    {
                        Console.WriteLine($@"loadWindow错误：{e}");
                    }
                    // The error view is switched on the UI thread. Retry calls init again, which
                    // first restores the loading view.
                    this.Dispatcher.BeginInvoke(new Action(() => change(1)));
                }
            })
            { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// 当窗口加载完毕时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.init();
        }
        /// <summary>
        /// 重试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.init();
        }

        /// <summary>
        /// 开始加载
        /// </summary>
        private void Loading(DllInfo dllInfo)
        {
            //加载dll
            DllOperation dllOper = new DllOperation();
            DllInfo info = dllOper.LoadDll(dllInfo);

            //进入主页面
            if (OnComplate != null)
            {
                // Runs on the background thread, not the UI thread, so handlers must marshal any
                // UI work through a Dispatcher. An exception thrown here is caught in init and
                // shows the error view, before the close below is queued.
                OnComplate(info);
            }

            //关闭窗口
            this.Dispatcher.BeginInvoke(new Action(() => this.Close()));
        }

    }
}
