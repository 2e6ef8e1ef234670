using System;
using System.Threading;
using System.Windows;
using System.Xml;
using britenex.Utils;
using MahApps.Metro.Controls;

namespace britenex.Content.tax.sb.zcm
{
    /// <summary>
    /// 查询网上申报软件的注册码 (WsUtil.ZCM)
    /// </summary>
    public partial class W_zcm : MetroWindow
    {
        public W_zcm()
        {
            InitializeComponent();
            taxcodes.ItemsSource = SoftUtil.getTaxCodeFromWSSB();
            taxcodes.SelectedIndex = 0;
        }

        private void Query_Click(object sender, RoutedEventArgs e)
        {
            string taxcode = taxcodes.Text;
            if (string.IsNullOrEmpty(taxcode))
            {
                DgUtil.showTip(null, "请输入税号", DgUtil._ERROR);
                return;
            }
            btn_query.IsEnabled = false;
            new Thread(() =>
            {
                string text = Query(taxcode);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    txt_zcm.Text = text;
                    btn_query.IsEnabled = true;
                }));
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 请求 &lt;DALVARIA&gt;&lt;taxcode/&gt;&lt;/DALVARIA&gt;，响应 DALVARIA/code、msg、zcm
        /// </summary>
        private static string Query(string taxcode)
        {
            try
            {
                string req = XmlUtil.BuildElement("DALVARIA", XmlUtil.BuildElement("taxcode", taxcode));
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(ServerUtil.AesDecrypt(WsUtil.doWs(req, WsUtil.ZCM), ServerUtil.publicKey));
                if (doc.SelectSingleNode("DALVARIA/code").InnerText == "0")
                {
                    return doc.SelectSingleNode("DALVARIA/zcm").InnerText;
                }
                return doc.SelectSingleNode("DALVARIA/msg").InnerText;
            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
                return "查询失败，请重试";
            }
        }
    }
}
