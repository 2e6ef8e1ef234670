/*
 * Lets the user build a list of software names and hand them back to whoever subscribed to
 * ElseSoftEvent. Names typed into the text box are added to the list view one at a time. Commit
 * turns the list into a string of <SoftName> elements and raises the event once. The window then
 * closes itself.
 */
#region

using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;

#endregion

namespace Operation.Content
{
    /// <summary>
    ///     W_ElseSoft.xaml 的交互逻辑
    /// </summary>
    public partial class W_ElseSoft : MetroWindow
    {
        public W_ElseSoft()
        {
            InitializeComponent();
        }

        #region 软件服务推荐事件

        /// <summary>
        /// Receives the XML fragment built on commit: one &lt;SoftName&gt; element per list entry,
        /// in list order.
        /// </summary>
        public delegate void ElseSoftHandler(string _ElseSoftXml);

        public event ElseSoftHandler ElseSoftEvent;

        #endregion

        private void button_clear_Click(object sender, RoutedEventArgs e)
        {
            listview_ElseSoftList.Items.Clear();
        }

        private void button_add_Click(object sender, RoutedEventArgs e)
        {
            // Only the empty string is rejected, so duplicates and whitespace-only names are still
            // added.
            if (watertb_ElseSoftName.Text != string.Empty && watertb_ElseSoftName.Text != null)
                listview_ElseSoftList.Items.Add(watertb_ElseSoftName.Text);
        }

        private void button_commit_Click(object sender, RoutedEventArgs e)
        {
            string _ElseSoftName = "";
            //组装信息
            StringBuilder sb_ElseSoftInfo = new StringBuilder();

            for (int i = 0; i < listview_ElseSoftList.Items.Count; i++)
            {
                // Ampersands are escaped first so that the "&" inside later "&lt;" and "&gt;"
                // entities is not escaped a second time.
                _ElseSoftName = listview_ElseSoftList.Items[i].ToString().Replace("&", "&amp;").Replace("<", "&lt;");
                _ElseSoftName = _ElseSoftName.Replace(">", "&gt;");
                sb_ElseSoftInfo.Append("<SoftName>").Append(_ElseSoftName).Append("</SoftName>");
            }

            // Subscribers get the fragment before the window closes; "a<b" arrives as
            // "<SoftName>a&lt;b</SoftName>".
            ElseSoftEvent(sb_ElseSoftInfo.ToString());

            Close();
        }

        /// <summary>
        /// The button state is rechecked because DragMove only works while the left button is held.
        /// </summary>
        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
