/*
 * Content for the tray icon's balloon (SysInfo.tb). It keeps the balloon open while hovered and
 * offers two text links: one closes the balloon, the other also opens the W_CheckXM history
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Model;

namespace britenex.Content.message
{
    /// <summary>
    /// UC_PopUp.xaml 的交互逻辑
    /// </summary>
    public partial class UC_PopUp : UserControl
    {
        public UC_PopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            System.Console.WriteLine("鼠标进入");
            // Entering resets the balloon's auto-close timer so it stays up while being read;
            // nothing happens when no tray icon is set.
            if (SysInfo.tb != null)
            {
                System.Console.WriteLine("鼠标进入:ResetBalloonCloseTimer");
                SysInfo.tb.ResetBalloonCloseTimer();
            }
                
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving closes the balloon at once instead of letting the timer run out.
            if (SysInfo.tb != null)
            {
                System.Console.WriteLine("鼠标离开:ResetBalloonCloseTimer");
                SysInfo.tb.CloseBalloon();
            }
                
        }

        
        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SysInfo.tb.CloseBalloon();
        }

        private void TextBlock_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            SysInfo.tb.CloseBalloon();
            // The balloon closes first, then W_CheckXM opens non-modally; its constructor makes
            // the main window its owner.
            W_CheckXM history = new W_CheckXM();
            history.Show();
        }
    }
}
