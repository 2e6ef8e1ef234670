using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace britenex.Content.pub
{
    /// <summary>
    /// W_Confirm.xaml 的交互逻辑
    /// </summary>
    public partial class W_Confirm : MetroWindow
    {
        /// <summary>
        /// 询问窗口
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="message">内容</param>
        public W_Confirm(string title,string message)
        {
            // The owner is set before the window is shown so the dialog stays over the main
            // window. This needs Application.Current.MainWindow to already exist.
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Title = title;
            msg.Text = message;
        }

        /// <summary>
        /// 是按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_yes_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns this value to the caller, so "yes" gives true.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 否按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_no_Click(object sender, RoutedEventArgs e)
        {
            // A "no" click gives false, the same as closing the window.
            this.DialogResult = false;
            this.Close();
        }
    }
}
