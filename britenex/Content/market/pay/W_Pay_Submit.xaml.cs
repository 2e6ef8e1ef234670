/*
 * Opens a payment page in the browser once the window is built with request XML and a base URL,
 * then waits for the user. The button raises SubmitValuesEvent with a true value and closes the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using britenex.Utils;
using System.Web;
using britenex.pojo;

namespace britenex.Content.market.pay
{
    /// <summary>
    /// W_Pay_Submit.xaml 的交互逻辑
    /// </summary>
    public partial class W_Pay_Submit : Window
    {
        private string reqXml;
        public event SubmitValuesHandler SubmitValuesEvent;
        public delegate void SubmitValuesHandler(object sender, PassValuesEventArgs e);

        private string payUrl;

        public W_Pay_Submit()
        {
            InitializeComponent();
        }

        public W_Pay_Submit(string _reqXml, string _payurl)
        {
            // Both fields are set before doSubmit, which reads them to build the address.
            InitializeComponent();
            this.reqXml = _reqXml;
            this.payUrl = _payurl;
            this.doSubmit();
        }

        private void doSubmit()
        {
            // The address is the base URL, then StaticUrl.UrlPay, then reqXml as given and a
            // fourteen-digit local timestamp.
            SoftUtil.openBrowser(payUrl + StaticUrl.UrlPay + "?reqXml=" + reqXml+"&timestamp="+DateTime.Now.ToString("yyyyMMddHHmmss"));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PassValuesEventArgs args = new PassValuesEventArgs(true);
            // With no subscriber, nothing is raised but the window still closes.
            if (SubmitValuesEvent != null)
            {
                SubmitValuesEvent(this, args);
            }
            this.Close();
        }
    }
}
