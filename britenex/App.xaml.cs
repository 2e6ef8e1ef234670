using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows;
using britenex.Content.pub;
using britenex.Model;
using britenex.Utils;
using britenex.Utils.PushMessage;
using britenex.Utils.RegManager;
using britenex.Utils.Sys;
using Hardcodet.Wpf.TaskbarNotification;
using ThreeTicketInOne.Utils.DownLoad;

namespace britenex
{
    /// <summary>
    /// The start: folders and the local databases first, then the tray icon, then InitRead, which
    /// runs InitUtil.check and raises OnInit; on it the main window WMSTART is shown, InitRead
    /// hidden, and the parts that run beside the screens are started (with the registration of the installed tax codes).
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            InitUtil.check_dir();
            InitUtil.check_database();
            InitUtil.check_table();
            SysInfo.tb = new TaskbarIcon { Icon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location) };
            InitRead.OnInit += InitRead_OnInit;
            new InitRead();
        }

        private void InitRead_OnInit(bool isOk, Window win)
        {
            InitRead.OnInit -= InitRead_OnInit;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                WMSTART main = new WMSTART();
                MainWindow = main;
                main.Closed += (sender, args) => Shutdown();
                main.Show();
                win.Hide();
                StartParts();
            }));
        }

        /// <summary>
        /// UsbDisTaxId's tax-disk watcher (its hooks: the request builder, debug flag, and jspInfo taking its
        /// reports), the background handling of pushed tasks, and the poll for push messages.
        /// </summary>
        private void StartParts()
        {
            // 下载队列的完成处理: 工具/驱动包(SoftUtil.FileDownFinish)，文档(XpsViewer)
            FileQueue.OnComplate += SoftUtil.FileDownFinish;
            FileQueue.OnXpsComplate += XpsViewer.FileQueue_OnXpsComplate;
            FileQueue.OnXpsError += (obj, e) =>
            {
                if (obj is System.Windows.Controls.DocumentViewer)
                    XpsViewer.FileQueue_OnXpsError(obj, e);
            };
            ThreeTicketInOne.pojo.WsFunc.WebService = XmlUtil.BuildReqXml;
            ThreeTicketInOne.pojo.WsFunc.IsDebug = SysInfo.isDebug;
            ThreeTicketInOne.pojo.WsFunc.UsbAction = SysInfo.jspInfo.UsbAction;
            UsbDisTaxId.Utils.UsbWatcher watcher = usbWatcher = new UsbDisTaxId.Utils.UsbWatcher();
            watcher.Load();
            new Thread(() =>
            {
                try
                {
                    watcher.CheckInit();
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                }
            }) { IsBackground = true }.Start();
            // 注册表中记下版本与路径，向服务端登记本机已装开票软件的税号(t_user)
            new Thread(() =>
            {
                try
                {
                    RegManager.initReg();
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                }
                InitUtil.initFwsk();
            }) { IsBackground = true }.Start();
            BackGroudUtil.GetInstance().DoBackGround(60000);
            new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        PushMessage.GetPushMessage();
                    }
                    catch (Exception e)
                    {
                        LogUtil.e(e);
                    }
                    Thread.Sleep(10000);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// UsbDisTaxId's watcher started by StartParts; the exit stops it (unLoad)
        /// </summary>
        private UsbDisTaxId.Utils.UsbWatcher usbWatcher;

        protected override void OnExit(ExitEventArgs e)
        {
            if (usbWatcher != null)
            {
                usbWatcher.unLoad();
            }
            SysInfo.tb.Dispose();
            base.OnExit(e);
        }
    }
}
