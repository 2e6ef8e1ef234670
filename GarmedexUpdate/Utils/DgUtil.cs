/*
 * Shows a balloon message from the shared tray icon on the WPF dispatcher thread, so callers on
 * background threads can use it.
 */
using System;
using System.Windows;
using Hardcodet.Wpf.TaskbarNotification;

namespace GarmedexUpdate.Utils {
  class DgUtil {

    public static readonly int _INFO=0;

    public static readonly int _ERROR=1;

    public static readonly int _WARNING=2;

    static public TaskbarIcon tb { get; set; }

    static public void showTip(string title, string msg, int lx) {

      string _title="";

      if(title==null) {
        _title="示例升级中心";
      }
      else {
        _title=title;
      }

      BalloonIcon _icon=BalloonIcon.None;

      // The kind codes 1 and 2 both give the Warning icon; any other value leaves no icon.
      switch(lx) {
        case 0:
          _icon=BalloonIcon.Info;
          break;
        case 1:
          _icon=BalloonIcon.Warning;
          break;
        case 2:
          _icon=BalloonIcon.Warning;
          break;
      }

      Application.Current.Dispatcher.BeginInvoke(new System.Action(
          () => {
            // The icon stays collapsed between tips and is made visible only while the balloon is
            // raised.
            tb.Visibility=Visibility.Visible;
            tb.ShowBalloonTip(_title, msg, _icon);
            tb.Visibility=Visibility.Collapsed;
          }
      ));
    }
  }
}
