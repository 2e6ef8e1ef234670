/*
 * Runs a tray-only updater: it hands a hidden tray icon to DgUtil for balloon messages, hooks
 * crash logging and exit cleanup, kills older copies of itself, deletes leftover .q files from the
 * working directory, then starts the background update loop in Run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Hardcodet.Wpf.TaskbarNotification;
using GarmedexUpdate.Utils;

namespace GarmedexUpdate {
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App:Application {

    TaskbarIcon tb=new TaskbarIcon();

    protected override void OnStartup(StartupEventArgs e) {

      // DgUtil.showTip reads this static icon, so it must be set before Run.Check starts the loop
      // that shows tips.
      DgUtil.tb=tb;

      DgUtil.tb.Icon=new System.Drawing.Icon(Application.GetResourceStream(new Uri("pack://application:,,,/aisinoicon.ico")).Stream);
      DgUtil.tb.Visibility=Visibility.Collapsed;

      //未知异常处理
      DispatcherUnhandledException+=new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

      //程序退出处理
      App.Current.Exit+=new ExitEventHandler(Current_Exit);

      //去除重复的升级程序
      Process curProcess=Process.GetCurrentProcess();
      Process[] processes=Process.GetProcessesByName(curProcess.ProcessName);
      foreach(Process proc in processes) {
        if(proc.Id!=curProcess.Id) {
          // A non-positive difference means the other copy started no later than this one, so
          // older copies are killed and the newest instance keeps running.
          if((proc.StartTime-curProcess.StartTime).TotalMilliseconds<=0) {
            proc.Kill();
            proc.WaitForExit();
          }
        }
      }

      //去除副本文件
      DirectoryInfo _dir=new DirectoryInfo(Directory.GetCurrentDirectory());
      FileInfo[] files=_dir.GetFiles();
      foreach(FileInfo file in files) {
        // Run.Clone renames replaced files to names ending in .q; they are removed here on the
        // next start.
        if(file.Extension==".q") {
          File.Delete(file.FullName);
        }
      }

      new Run().Check();

      base.OnStartup(e);
    }

    private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
      DgUtil.showTip(null, "升级程序异常！", DgUtil._ERROR);
      LogUtil _log=LogUtil.newInstall();
      _log.wr(e.Exception.Message);
      e.Handled=true;
    }

    private void Current_Exit(object sender, ExitEventArgs e) {
      if(tb!=null)
        tb.Dispose();
    }
  }
}
