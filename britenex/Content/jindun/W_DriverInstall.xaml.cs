/*
 * A window listing installable packages. Two menu buttons choose which SoftUtil list fills the
 * button area, with one UC_DriverButton per Soft entry. On load it builds the menu and shows list
 * index 1 (scannerList) as the default.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using britenex.pojo;
using britenex.Utils;
using MahApps.Metro.Controls;
using britenex.Model;
using ThreeTicketInOne.Pojo;

#endregion

namespace britenex.Content.jindun
{
    /// <summary>
    ///     Interaction logic for W_DriverInstall.xaml
    /// </summary>
    public partial class W_DriverInstall : MetroWindow
    {
        public static int TYPE_CARDREADER = 0;
        public static int TYPE_SCANNER = 1;
        /// <summary>
        /// menuButton_OnMenuButtonItemDownEvent matches on these exact strings, so renaming a label
        /// here means changing its case there too.
        /// </summary>
        private readonly string[] MenuList = {"基础配置", "扫描/读卡"};

        public W_DriverInstall() {
            InitializeComponent();
        }

        private void InitMenu() {
            for (var i = 0; i < MenuList.Length; i++) {
                var menu = MenuList[i];
                var ucMenu = new UC_MenuButton();
                ucMenu.lbl_menu.Content = menu;
                ucMenu.OnMenuButtonItemDownEvent += menuButton_OnMenuButtonItemDownEvent;
                menuContainer.Children.Add(ucMenu);
            }
        }

        private void menuButton_OnMenuButtonItemDownEvent(object obj) {
            var menuButton = obj as UC_MenuButton;
            if (menuButton != null)
                switch (menuButton.lbl_menu.Content.ToString()) {
                    case "基础配置":
                        InitialButton(1);
                        break;
                    case "扫描/读卡":
                        InitialButton(0);
                        break;
                }
        }

        private void InitialButton(int device) {
            // Clearing first makes each menu click replace the previous buttons instead of
            // appending to them. Any index other than 1 falls back to driverList.
            buttonContainer.Children.Clear();
            var currentList = new List<Soft>();
            switch (device) {
                case 0:
                    currentList = SoftUtil.driverList;
                    break;
                case 1:
                    currentList = SoftUtil.scannerList;
                    break;
                default:
                    currentList = SoftUtil.driverList;
                    break;
            }
            foreach (Soft item in currentList)
            {
                UC_DriverButton ucSoftButton = new UC_DriverButton(item);
                // Only the caption comes from softName. The whole Soft goes to the button, which
                // uses it for its download or launch decision.
                ucSoftButton.softname.Content = item.softName;
                buttonContainer.Children.Add(ucSoftButton);
                Console.WriteLine("动态添加完成：" + ucSoftButton.softname);
            }
        }

        private void W_DriverInstall_OnLoaded(object sender, RoutedEventArgs e) {
            InitMenu();
            InitialButton(1);
        }
    }
}
