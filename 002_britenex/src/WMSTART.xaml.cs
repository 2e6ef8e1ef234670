using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Content.message;
using britenex.Content.pub;
using MahApps.Metro.Controls;

namespace britenex
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public partial class WMSTART : MetroWindow
    {
        /// <summary>
        /// 正在打开一个功能(防止重复点击)
        /// </summary>
        public static bool isRuning = false;

        /// <summary>
        /// 各页的内容，键为页标题
        /// </summary>
        public static Dictionary<string, Grid> _items = new Dictionary<string, Grid>();

        /// <summary>
        /// 税务服务页标题
        /// </summary>
        public static string _item_header_ssfw = "税务服务";

        public WMSTART()
        {
            InitializeComponent();
            foreach (TabItem item in tabs.Items)
            {
                _items[item.Header.ToString()] = item.Content as Grid;
            }
        }

        private void FixHistory_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FixHistory.MsgIn = 0;
            new W_CheckXM().ShowDialog();
        }

        private void PayFwfFwsk_Click(object sender, RoutedEventArgs e)
        {
            Flyout.IsOpen = false;
            new Utils.TileManager.TileManager().PayFwfFwsk();
        }

        private void PayFwfWssb_Click(object sender, RoutedEventArgs e)
        {
            Flyout.IsOpen = false;
            new Utils.TileManager.TileManager().PayFwfWssb();
        }

        private void PayFwfQdzs_Click(object sender, RoutedEventArgs e)
        {
            Flyout.IsOpen = false;
            new Utils.TileManager.TileManager().PayFwfQdzs();
        }

        private void PayFwfJD_Click(object sender, RoutedEventArgs e)
        {
            Flyout.IsOpen = false;
            new Utils.TileManager.TileManager().PayFwfJD();
        }
    }
}
