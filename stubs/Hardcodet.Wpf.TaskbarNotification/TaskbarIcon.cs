// Stand-in for Hardcodet.Wpf.TaskbarNotification (not served): the tray icon and its balloon tips,
// handed on to the Windows Forms NotifyIcon of .NET Framework; only the members the programs call.
using System;
using System.Windows;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon { None, Info, Warning, Error }

    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        readonly System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();

        public System.Drawing.Icon Icon
        {
            get { return notifyIcon.Icon; }
            set { notifyIcon.Icon = value; notifyIcon.Visible = Visibility == Visibility.Visible; }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
                notifyIcon.Visible = Visibility == Visibility.Visible;
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            notifyIcon.ShowBalloonTip(5000, title, message, (System.Windows.Forms.ToolTipIcon)symbol);
        }

        public void CloseBalloon()
        {
            notifyIcon.Visible = false;
            notifyIcon.Visible = Visibility == Visibility.Visible;
        }

        public void ResetBalloonCloseTimer()
        {
        }

        public void Dispose()
        {
            notifyIcon.Dispose();
        }
    }
}
