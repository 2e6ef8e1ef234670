/*
 * A topmost toast that slides in from the right edge of the work area to the bottom-right corner
 * and slides back out. ShowIt sets the message, starts a ten-second close timer and plays the show
 * storyboard. The timer, the close button or either text link plays the hide storyboard. Hovering
 * stops the timer and replays the show animation, and leaving restarts the timer, so the toast
 * stays up while under the mouse.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using britenex.Model;

namespace britenex.Content.message
{
    /// <summary>
    /// W_Popup.xaml 的交互逻辑
    /// </summary>
    public partial class W_Popup : Window
    {
        /// <summary>
        /// The work area's right edge, used both as the off-screen starting Left and as the hide
        /// target.
        /// </summary>
        private double _screenWidth;
        /// <summary>
        /// Each handler stops this timer before hiding, so it fires at most once per start.
        /// </summary>
        private DispatcherTimer _timerClose;
        private Storyboard _storyboardShow;
        private Storyboard _storyboardHide;

        public W_Popup()
        {
            InitializeComponent();
            init();
        }

        private void init()
        {
            this.Topmost = true;
            _timerClose = new DispatcherTimer();
            _timerClose.Interval = TimeSpan.FromSeconds(10);
            _timerClose.Tick += timerClose_Tick;

            // Example: with a work area right of 1920 and a Width of 300, the window starts at
            // Left 1920, just off screen. It shows at 1620 after 0.5 s and returns to 1920 in 0.3
            // s. Width and Height come from the XAML loaded just before.
            _screenWidth = SystemParameters.WorkArea.Right;
            this.Left = _screenWidth;
            this.Top = SystemParameters.WorkArea.Bottom - this.Height;

            _storyboardShow = new Storyboard();
            DoubleAnimationUsingKeyFrames showAni = new DoubleAnimationUsingKeyFrames();
            // The single key frame has no start value, so the animation runs from the current
            // Left. Replaying it on hover works from any mid-slide position.
            EasingDoubleKeyFrame showStart = new EasingDoubleKeyFrame(_screenWidth - this.Width, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5)));
            showAni.KeyFrames.Add(showStart);
            _storyboardShow.Children.Add(showAni);
            Storyboard.SetTarget(showAni, this);
            Storyboard.SetTargetProperty(showAni, new PropertyPath(Window.LeftProperty));

            _storyboardHide = new Storyboard();
            DoubleAnimationUsingKeyFrames hideAni = new DoubleAnimationUsingKeyFrames();
            // Hiding only moves the window off screen; it is never closed here. The storyboard
            // holds its end value, so ShowIt can slide the same window in again.
            EasingDoubleKeyFrame hideStart = new EasingDoubleKeyFrame(_screenWidth, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.3)));
            hideAni.KeyFrames.Add(hideStart);
            _storyboardHide.Children.Add(hideAni);
            Storyboard.SetTarget(hideAni, this);
            Storyboard.SetTargetProperty(hideAni, new PropertyPath(Window.LeftProperty));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _timerClose.Stop();
            _storyboardHide.Begin();
        }

        private void timer_Tick(object sender, EventArgs e)
        {

            _timerClose.Start();
            _storyboardShow.Begin();
        }

        public void ShowIt()
        {
            _timerClose.Start();
            AddMessage("检测到您开票环境异常，已自动修复");
            _storyboardShow.Begin();
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            _timerClose.Stop();
            _storyboardHide.Begin();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            _timerClose.Stop();
            _storyboardShow.Begin();
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restarting gives a full ten seconds from the moment the mouse leaves.
            _timerClose.Start();
        }

        public void AddMessage(string msg)
        {
            this.msg.Text = msg;
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _timerClose.Stop();
            _storyboardHide.Begin();
        }

        /// <summary>
        /// The toast starts hiding, then the history window opens modally, so this handler blocks
        /// until that window closes.
        /// </summary>
        private void TextBlock_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            _timerClose.Stop();
            _storyboardHide.Begin();
            W_CheckXM history = new W_CheckXM();
            history.Owner = Application.Current.MainWindow;
            history.ShowDialog();
        }
    }
}
