// Stand-in for the maker's payment module JSPay, which can't be had (W_OrderUpdate loads it with the
// order's id, je (total), url and taxcode). No payment is ever made: the order stays unpaid and
// ShowDialog returns false.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace JSPay.Content
{
    public class W_Main : Window
    {
        public W_Main(Dictionary<string, object> args)
        {
            Title = "JSPay";
            Width = 400;
            Height = 200;
            Content = new TextBlock { Text = "订单 " + args["id"] + "，金额 " + args["je"] + "：未支付", Margin = new Thickness(12) };
        }
    }
}
