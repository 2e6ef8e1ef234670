using System.Windows;
using britenex.Model;
using MahApps.Metro.Controls;

namespace britenex.Content.user
{
    /// <summary>
    /// 当前登录用户与盘的信息
    /// </summary>
    public partial class W_UserInfo : MetroWindow
    {
        public W_UserInfo()
        {
            InitializeComponent();
            var user = SysInfo.jspInfo.UserInfo;
            txt_taxcode.Text = "登录税号：" + (user != null ? user.taxcode : string.Empty);
            txt_jsp.Text = "金税盘：" + SysInfo.jspInfo.jsp.TaxCode;
            txt_skp.Text = "税控盘：" + SysInfo.jspInfo.skp.TaxCode;
            txt_product.Text = "产品：" + (user != null && user.ProductList != null ? string.Join(",", user.ProductList) : string.Empty);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
