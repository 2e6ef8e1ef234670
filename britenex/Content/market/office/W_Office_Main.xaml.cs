using System.Windows;
using britenex.Content.Service;
using MahApps.Metro.Controls;

namespace britenex.Content.market.office
{
    /// <summary>
    /// 办公用品商城: 税控电脑、税控打印机
    /// </summary>
    public partial class W_Office_Main : MetroWindow
    {
        public W_Office_Main()
        {
            InitializeComponent();
        }

        private void Computer_Click(object sender, RoutedEventArgs e)
        {
            S_Helper.ShoppingComputer();
        }

        private void Printer_Click(object sender, RoutedEventArgs e)
        {
            S_Helper.ShoppingPrinter();
        }
    }
}
