/*
 * Feedback window that takes up to 140 characters of text. A submit with at least 5 characters,
 * made while SysInfo.user is null, takes the first tax code from SoftUtil.getAllTaxcodes. It then
 * locks the form, shows the wait panel and posts the text on a background thread. That thread
 * reads only _tx and _nr, which are filled on the UI thread before it starts. It reports back
 * through the Dispatcher, where init makes the form editable again whatever the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using britenex.Utils;
using britenex.pojo;
using britenex.Content.pub;
using britenex.Model;
using Hardcodet.Wpf.TaskbarNotification;
using ThreeTicketInOne.Pojo;

namespace britenex.Content.Service
{
    /// <summary>
    /// 金穗云平台-意见建议反馈窗体
    /// </summary>
    public partial class W_Suggest : Window
    {

        /// <summary>
        /// Service id handed to NetUtil.DoWs when the suggestion is posted.
        /// </summary>
        private readonly string _sid = "SCJS_GARMEDEX_YJJY";
        private string _tx;
        private string _nr;

        public W_Suggest()
        {
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.init();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void nr_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The count is shown before truncation. Pasting 150 characters first shows 150/140;
            // setting Text then fires this handler again, which shows 140/140.
            label_fontcount.Content = "当前字数：" + nr.Text.Length + "/140";
            if (nr.Text.Length > 140)
            {
                nr.Text = nr.Text.Substring(0,140);
            }
        }

        private void bt_login_Click(object sender, RoutedEventArgs e)
        {
            if (nr.Text.Length < 5)
            {
                SysInfo.tb.ShowBalloonTip("四川金穗服务云平台", "字数少于5个", BalloonIcon.Error);
            }
            else
            {
                if (SysInfo.user == null)
                {
                    List<string> taxcodes = SoftUtil.getAllTaxcodes();
                    if (taxcodes != null && taxcodes.Count > 0)
                    {
                        _tx = taxcodes[0];
                        btn_submit.Visibility = Visibility.Collapsed;
                        this.nr.IsReadOnly = true;
                        this.wait_p.Visibility = Visibility.Visible;
                        // The text is copied here because the worker thread must not read the
                        // TextBox, which belongs to the UI thread.
                        _nr = nr.Text;
                        new Thread(submitSuggestion) { IsBackground = true }.Start();
                    }
                    else
                    {
                        SysInfo.tb.ShowBalloonTip("四川金穗服务云平台", "为了及时联系您，请先注册后再提交", BalloonIcon.Error);
                    }
                }
                
            }
        }

        private void init()
        {
            btn_submit.Visibility = Visibility.Visible;
            this.nr.IsReadOnly = false;
            this.wait_p.Visibility = Visibility.Collapsed;
        }

        private void submitSuggestion()
        {
            // Fixed two-second pause before the request, while the wait panel stays visible.
            Thread.Sleep(2000);
            StringBuilder sb = new StringBuilder();
            // SecurityElement.Escape turns characters such as <, & and quotes into XML entities,
            // so the values cannot break the hand-built XML.
            sb.Append("<taxcode>").Append(SecurityElement.Escape(_tx)).Append("</taxcode>");
            sb.Append("<obj>").Append(SecurityElement.Escape(_nr)).Append("</obj>");
            UMessage umessage = XmlUtil.GetUMessage(NetUtil.DoWs(_sid, sb.ToString()), -1);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only code "0" counts as success. The text is cleared only then, so after a
                // failure the same text can be submitted again.
                if (umessage.code.Equals("0"))
                {
                    this.init();
                    nr.Text = "";
                    DgUtil.showTip(null, "提交成功，我们将尽快处理", DgUtil._INFO);
                }
                else
                {
                    this.init();
                    DgUtil.showTip(null, "网络异常，请重试", DgUtil._ERROR);
                }
            }));
        }

        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("点击");
        }
    }
}
