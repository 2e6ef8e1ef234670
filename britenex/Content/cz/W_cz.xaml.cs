using System;
using System.IO;
using System.Windows;
using System.Xml;
using britenex.Utils;
using MahApps.Metro.Controls;
using Microsoft.Win32;

namespace britenex.Content.cz
{
    /// <summary>
    /// 重置网上申报密码: 清空申报软件 UserData\user.xml 中该税号用户的密码(PASSWORD)，下次登录重新设置
    /// </summary>
    public partial class W_cz : MetroWindow
    {
        public W_cz()
        {
            InitializeComponent();
            taxcodes.ItemsSource = SoftUtil.getTaxCodeFromWSSB();
            taxcodes.SelectedIndex = 0;
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            string taxcode = taxcodes.SelectedItem as string;
            if (string.IsNullOrEmpty(taxcode))
            {
                DgUtil.showTip(null, "未找到申报软件的用户", DgUtil._ERROR);
                return;
            }
            try
            {
                string file;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SoftUtil.softList[SoftUtil._WSSB].regvalue, false))
                {
                    file = key.GetValue("Path").ToString() + "\\UserData\\user.xml";
                }
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                foreach (XmlNode user in doc.SelectNodes("USERLIST/USER"))
                {
                    XmlNode pwd = user.SelectSingleNode("PASSWORD");
                    if (user.SelectSingleNode("NSRSBH").InnerText == taxcode && pwd != null)
                    {
                        pwd.InnerText = string.Empty;
                    }
                }
                doc.Save(file);
                DgUtil.showTip(null, "密码已重置，请在申报软件中重新设置", DgUtil._INFO);
                this.Close();
            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
                DgUtil.showTip(null, "重置失败", DgUtil._ERROR);
            }
        }
    }
}
