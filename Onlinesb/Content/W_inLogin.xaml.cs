/*
 * Runs the filing entry window. A button sends a product-status request fragment through the
 * shared WsFunc.ws delegate, and a background thread posts a modal W_waiting dialog back onto the
 * UI thread. When that dialog raises openWeb, the hidden hosted browser navigates to the filing
 * page with the tax code and takes the place of the button grid. New windows the page opens are
 * cancelled and shown in W_OtherWindow, unless the address ends in "exe". The remaining buttons
 * open fixed pages outside the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Onlinesb.Utils;
using System.Diagnostics;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Onlinesb.pojo;

namespace Onlinesb.Content
{
    /// <summary>
    /// W_inLogin.xaml 的交互逻辑
    /// </summary>
    public partial class W_inLogin : Window
    {
        /// <summary>
        /// The browser is the WinForms control inside this host; LoadUI attaches the NewWindow3
        /// handler to its ActiveXInstance.
        /// </summary>
        WindowsFormsHost host = new WindowsFormsHost();
        System.Windows.Forms.WebBrowser web = new System.Windows.Forms.WebBrowser();
        /// <summary>
        /// Goes into the status request and is appended as the username query value of the filing
        /// page; the string constructor sets it after LoadUI.
        /// </summary>
        public string taxcode = "";

        public W_inLogin()
        {
            // This constructor skips LoadUI, so the host is never added to Web_Grid and new-window
            // handling is never wired.
            InitializeComponent();
        }

        public W_inLogin(string taxcode)
        {
            this.InitializeComponent();
            LoadUI();
            this.taxcode = taxcode;
        }

        /// <summary>
        /// britenex's loader builds this with DllUtil.GetArgs: "ws" builds the request XML, "isDebug"
        /// picks the test service, "args" is the tax code. The start helper then opens the filing
        /// window for that tax code, so this instance closes as soon as the host shows it.
        /// </summary>
        public W_inLogin(Dictionary<string, object> args)
        {
            WsFunc.ws = args["ws"] as Func<string, string, string>;
            // Converts the string form, e.g. "True" or "false"; a null entry converts to false.
            WsFunc.isDebug = Convert.ToBoolean(args["isDebug"] as string);
            new WaitWindow(args["args"] as string).Show();
            Loaded += (s, e) => Close();
        }

        private delegate void NewWindow3Handler(ref object ppDisp, ref bool Cancel, object dwFlags, string bstrUrlContext, string bstrUrl);

        /// <summary>
        /// Hosts the browser in Web_Grid, hidden until the filing page opens, and hands the browser's
        /// NewWindow3 (DWebBrowserEvents2, dispid 273) to web_NewWindow3 once its ActiveX exists.
        /// </summary>
        private void LoadUI()
        {
            host.Child = web;
            Web_Grid.Children.Add(host);
            Web_Grid.Visibility = System.Windows.Visibility.Hidden;
            Guid events = new Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D");
            // The adapter converts the COM flags argument to uint, and the delegate is kept in h
            // so the same instance can be removed and added again.
            NewWindow3Handler h = (ref object ppDisp, ref bool Cancel, object dwFlags, string bstrUrlContext, string bstrUrl) =>
                web_NewWindow3(ref ppDisp, ref Cancel, Convert.ToUInt32(dwFlags), bstrUrlContext, bstrUrl);
            // Hooking inside Navigating attaches the handler once navigation starts; removing
            // before combining stops repeated navigations from stacking duplicate handlers, so
            // each new window gets one call.
            web.Navigating += (s, e) =>
            {
                System.Runtime.InteropServices.ComEventsHelper.Remove(web.ActiveXInstance, events, 273, h);
                System.Runtime.InteropServices.ComEventsHelper.Combine(web.ActiveXInstance, events, 273, h);
            };
        }

       

        private void web_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
        {
            // Takes the last three characters of the target, e.g. ".../setup.exe" gives "exe"; in
            // that case Cancel stays false and the browser handles the new window itself.
            string str = bstrUrl.Substring(bstrUrl.Length - 3, 3);
            if (str == "exe")
            {

            }
            else
            {
                // Every other address is cancelled in the embedded browser and opened modally in
                // W_OtherWindow, which blocks until that window closes.
                Cancel = true;
                W_OtherWindow _web = new W_OtherWindow(bstrUrl);
                _web.ShowDialog();
            }
        }

        private void Button_Online_Click(object sender, RoutedEventArgs e)
        {

            // The body fragment carries the tax code and fixed values, and WsFunc.ws turns it into
            // the full request. W_waiting then sends the result.
            string funclx = "SCJS_GARMEDEX_PRODUCT_STATUS";
            StringBuilder str_xml = new StringBuilder();
            str_xml.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
            str_xml.Append("<fjh>").Append("0").Append("</fjh>");
            str_xml.Append("<proid>").Append("2701T230901041").Append("</proid>");
            string xml = "";
            xml = WsFunc.ws(funclx, str_xml.ToString());
            // FuncOpenwait only posts to the dispatcher, so the dialog opens after this click
            // handler has returned.
            new System.Threading.Thread(() => FuncOpenwait(xml, taxcode)) { IsBackground = true }.Start();
        }

        public void FuncOpenwait(string xml, string taxcode)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                W_waiting _ww = new W_waiting(xml, taxcode);
                // Subscribing before ShowDialog means a handler is attached by the time W_waiting
                // raises openWeb on status N.
                _ww.openWeb += new W_waiting.OpenWebDelegate(w_wait_openWeb);
                _ww.ShowDialog();
            }));
        }

        private void w_wait_openWeb()
        {
            string url = "http://203.0.113.40:8099/js3q/readme_sc.jsp";
            string demo_url = "http://dianzishenbao.sc-n-tax.gov.cn:7001/js3q/readme_sc.jsp";
            Frame frame = new Frame();
            // The tax code is appended as the username value, e.g. tax code 123 gives
            // ...readme_sc.jsp?username=123. The hosted browser then loads the same address.
            frame.Source = new Uri(demo_url + "?username=" + taxcode);
            Grid.Children.Add(frame);
            web.Navigate(frame.Source);
            // Swaps the views: the browser grid becomes visible and the button grid, including the
            // Frame just added to it, is hidden.
            Web_Grid.Visibility = System.Windows.Visibility.Visible;
            this.Grid.Visibility = System.Windows.Visibility.Hidden;
        }
       

        private void Button_Finance_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://www.sc-n-tax.gov.cn/TaxWeb/read.go?_template=688&id=1932030";
            // Process.Start with an http address hands it to the shell, which opens it in the
            // default browser.
            Process.Start(url);
        }

        private void Button_Life_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://www.sc-n-tax.gov.cn/TaxWeb/read.go?_template=688&id=1932028";
            Process.Start(url);
        }

        private void Button_Architecture_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://www.sc-n-tax.gov.cn/TaxWeb/read.go?_template=688&id=1932026";
            Process.Start(url);
        }

        private void Button_Realty_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://www.sc-n-tax.gov.cn/TaxWeb/read.go?_template=688&id=1932019";
            Process.Start(url);
        }
    }
}
