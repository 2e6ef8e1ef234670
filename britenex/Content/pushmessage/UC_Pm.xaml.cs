/*
 * Content for a notification balloon shown through the shared SysInfo.tb. Hovering keeps the
 * balloon open. Leaving it, or clicking either text, closes it. The details text also runs the
 * Action stored in the control's Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Model;
using System.Windows.Threading;
using britenex.Utils;

namespace britenex.Content.pushmessage
{
    /// <summary>
    /// UC_Pm.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Pm : UserControl
    {
        public UC_Pm()
        {
            InitializeComponent();
        }
        // 鼠标滑过时，气泡停止关闭
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // Keeps the balloon open while the pointer is over it, until CloseBalloon is called.
            Console.WriteLine("鼠标进入");
            if (SysInfo.tb != null)
            {
                Console.WriteLine("鼠标进入:ResetBalloonCloseTimer");
                SysInfo.tb.ResetBalloonCloseTimer();
            }
        }

        // 移开，气泡恢复关闭时钟
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Unlike the click handlers, this checks SysInfo.tb for null, so leaving does nothing
            // when no balloon host is set.
            if (SysInfo.tb != null)
            {
                Console.WriteLine("鼠标离开:ResetBalloonCloseTimer");
                SysInfo.tb.CloseBalloon();
            }
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // SysInfo.tb must be non-null here.
            SysInfo.tb.CloseBalloon();
        }

        // 查看详情: 关闭气泡，打开消息的内容(Tag 为打开它的 Action，见 NewsManager)
        private void TextBlock_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            SysInfo.tb.CloseBalloon();
            // If Tag is null or not an Action, open is null, so the click only closes the balloon.
            Action open = Tag as Action;
            if (open != null)
            {
                open();
            }
        }
    }
}
