// Stand-in for Hardcodet.Wpf.TaskbarNotification (not served): the tray icon and its balloon tips,
// handed on to the Windows Forms NotifyIcon of .NET Framework (a custom balloon in a WPF Popup); only the members the programs call.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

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

        Popup balloon;
        DispatcherTimer balloonTimer;

        /// <summary>A control as the balloon, at the work area's bottom right, closed after timeout ms.</summary>
        public void ShowCustomBalloon(UIElement balloonContent, PopupAnimation animation, int? timeout)
        {
            CloseBalloon();
            balloonContent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            balloon = new Popup
            {
                Child = balloonContent, PopupAnimation = animation, AllowsTransparency = true, StaysOpen = true,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = SystemParameters.WorkArea.Right - balloonContent.DesiredSize.Width,
                VerticalOffset = SystemParameters.WorkArea.Bottom - balloonContent.DesiredSize.Height,
                IsOpen = true
            };
            if (timeout.HasValue)
            {
                balloonTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout.Value) };
                balloonTimer.Tick += (sender, e) => CloseBalloon();
                balloonTimer.Start();
            }
        }

        public void CloseBalloon()
        {
            notifyIcon.Visible = false;
            notifyIcon.Visible = Visibility == Visibility.Visible;
            ResetBalloonCloseTimer();
            if (balloon != null)
            {
                balloon.IsOpen = false;
                balloon.Child = null;
                balloon = null;
            }
        }

        /// <summary>Keeps the custom balloon open until CloseBalloon.</summary>
        public void ResetBalloonCloseTimer()
        {
            if (balloonTimer != null)
                balloonTimer.Stop();
        }

        public void Dispose()
        {
            notifyIcon.Dispose();
        }
    }
}
