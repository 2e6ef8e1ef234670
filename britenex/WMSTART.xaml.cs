using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Content.message;
using britenex.Content.pub;
using britenex.Model;
using britenex.Utils;
using Hardcodet.Wpf.TaskbarNotification;
using MahApps.Metro.Controls;
using ThreeTicketInOne.Pojo;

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
            InitBtn();
            InitSoftList();
        }

        /// <summary>
        /// Model/BtnInfo 的按钮: Tag 为其 Soft，单击经 MainUtil.Open 按 softLx 打开
        /// </summary>
        private void InitBtn()
        {
            foreach (Soft soft in BtnInfo.BtnMap.Values)
            {
                UC_MY_BTN btn = new UC_MY_BTN { TextIn = soft.softName, ImgIn = soft.softIco, Tag = soft, ToolTip = soft.softDesc };
                btn.PreviewMouseLeftButtonUp += (sender, e) =>
                {
                    if (!isRuning)
                    {
                        isRuning = true;
                        MainUtil.Open(sender);
                    }
                    else
                    {
                        SysInfo.tb.ShowBalloonTip("金穗服务云平台", "请勿点击过快", BalloonIcon.Info);
                    }
                };
                BtnPanel.Children.Add(btn);
            }
        }

        /// <summary>
        /// 税务工具列表(SoftListBox 能安装的 register 与 dll 项): 已安装(GetSoftDir 的路径存在)为 E，
        /// 已下载为 I，其余 D (SoftListBox 据此下载、安装或打开)
        /// </summary>
        private void InitSoftList()
        {
            List<Soft> list = new List<Soft>();
            foreach (Soft soft in SoftUtil.softList.Values)
            {
                if (!soft.softEx.Equals("register") && !soft.softEx.Equals("dll"))
                {
                    continue;
                }
                try
                {
                    soft.KhPath = SoftUtil.GetSoftDir(soft);
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                    soft.KhPath = null;
                }
                soft.isExists = soft.KhPath != null && (Directory.Exists(soft.KhPath) || File.Exists(soft.KhPath)) ? "E"
                    : File.Exists(soft.softDir + "\\" + soft.softFileName) ? "I" : "D";
                list.Add(soft);
            }
            softListBox.SourcesIn = list;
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
