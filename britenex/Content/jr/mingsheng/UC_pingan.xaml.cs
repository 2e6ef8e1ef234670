/*
 * Entry form that prefills the tax code field from SoftUtil.findOneTaxcode(). Its button validates
 * tax code, name and contact in that order, and a dialog reports the first field that is blank.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using britenex.Utils;
using britenex.Model;

namespace britenex.Content.jr.mingsheng
{
    /// <summary>
    /// UC_pingan.xaml 的交互逻辑
    /// </summary>
    public partial class UC_pingan : UserControl
    {
        public UC_pingan()
        {
            InitializeComponent();
            taxcode.Text = SoftUtil.findOneTaxcode().taxcode; 
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A field holding only spaces fails just like an empty one. Each check returns early,
            // so if the tax code is blank, the name and contact are not checked.
            if (taxcode.Text == null || taxcode.Text.Trim().Equals(""))
            {
                DgUtil.showDg("错误！", "请输入企业税号", 0);
                return;
            }
            if (xm.Text == null || xm.Text.Trim().Equals(""))
            {
                DgUtil.showDg("错误！", "请输入姓名", 0);
                return;
            }
            if (lxfs.Text == null || lxfs.Text.Trim().Equals(""))
            {
                DgUtil.showDg("错误！", "请输入联系方式", 0);
                return;
            }
        }
    }
}
