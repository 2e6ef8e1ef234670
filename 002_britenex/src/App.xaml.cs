using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using britenex.Content.pub;
using britenex.Model;
using britenex.Utils;
using Hardcodet.Wpf.TaskbarNotification;

namespace britenex
{
    /// <summary>
    /// The start: folders and the local database first, then the tray icon, then InitRead, which
    /// runs InitUtil.check and raises OnInit; on it the main window WMSTART is shown and InitRead
    /// hidden.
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
            }));
        }

        protected override void OnExit(ExitEventArgs e)
        {
            SysInfo.tb.Dispose();
            base.OnExit(e);
        }
    }
}
