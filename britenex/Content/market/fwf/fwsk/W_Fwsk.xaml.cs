using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using britenex.Content.pay.order;
using britenex.pojo;
using britenex.Utils;
using MahApps.Metro.Controls;

namespace britenex.Content.market.fwf.fwsk
{
    /// <summary>
    /// 服务费: 查询本机各税号某产品(或全部产品)的服务费，选中一项下单缴费
    /// </summary>
    public partial class W_Fwsk : MetroWindow
    {
        private readonly string productId;

        public W_Fwsk() : this(string.Empty)
        {
        }

        public W_Fwsk(string _productId)
        {
            productId = _productId;
            InitializeComponent();
        }

        private void W_Fwsk_OnLoaded(object sender, RoutedEventArgs e)
        {
            new Thread(() =>
            {
                // 请求与 QDZSUtil 相同: tcs/tc(taxcode, productId)
                StringBuilder stb = new StringBuilder();
                stb.Append("<tcs>");
                foreach (string taxcode in SoftUtil.getAllTaxcodes())
                {
                    stb.Append("<tc>");
                    stb.Append(XmlUtil.BuildElement("taxcode", taxcode));
                    stb.Append(XmlUtil.BuildElement("productId", productId));
                    stb.Append("</tc>");
                }
                stb.Append("</tcs>");
                List<Fwf> list = XmlUtil.GetFwf(NetUtil.DoWs("DALVARIA_GARMEDEX_FWF", stb.ToString()));
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ring.IsActive = false;
                    lst.ItemsSource = list;
                }));
            }) { IsBackground = true }.Start();
        }

        private void Pay_Click(object sender, RoutedEventArgs e)
        {
            Fwf f = lst.SelectedItem as Fwf;
            if (f == null)
            {
                DgUtil.showTip(null, "请选择缴费项目", DgUtil._ERROR);
                return;
            }
            var products = new List<pojo.Pay.Product>()
            {
                new pojo.Pay.Product() { Pid = f.pro_id, UnitPrice = f.je, SL = f.sl, Bz = f.bz }
            };
            W_OrderUpdate w = new W_OrderUpdate(products, f.taxcode);
            w.Owner = this;
            w.ShowDialog();
        }

        private void W_Fwsk_OnClosed(object sender, EventArgs e)
        {
            WMSTART.isRuning = false;
        }
    }
}
