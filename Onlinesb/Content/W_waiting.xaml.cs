/*
 * Shows a waiting dialog while a prepared request is sent on a background thread, then reads the
 * reply on the UI thread. Code 0 with inner status N raises openWeb and closes the dialog, and
 * status E shows an expiry notice. Code -999 or any exception shows a network message with a retry
 * button, and any other code shows the server's msg text. Retry resends the same stored request.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Onlinesb.Utils;
using System.Xml;

namespace Onlinesb.Content
{
    /// <summary>
    /// W_waiting.xaml 的交互逻辑
    /// </summary>
    public partial class W_waiting : Window
    {
        public delegate void OpenWebDelegate();
        /// <summary>
        /// The owner subscribes before ShowDialog; the event is raised only when the inner status
        /// is N.
        /// </summary>
        public event OpenWebDelegate openWeb;

        private string xml = "";
        private string taxcode = "";
        public W_waiting()
        {
            InitializeComponent();
        }

        

        public W_waiting(string xml,string taxcode)
        {
            this.InitializeComponent();
            this.xml = xml;
            this.taxcode = taxcode;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The network call runs off the UI thread so the dialog keeps rendering; the result
            // comes back through Dispatcher.BeginInvoke.
            new System.Threading.Thread(() => FuncThread(xml,taxcode)) { IsBackground = true }.Start();
        }

        public void FuncThread(string xml,string taxcode)
        {
            // Blocking send of the stored request; isDebug from WsFunc chooses the test service.
            string rcvXml = GarmedexCommunication.Do.Ws(xml,pojo.WsFunc.isDebug);
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // Resets to the spinner state first, so a retry after a failure starts without the
                // old message or retry button.
                Grid_waitring.Visibility = System.Windows.Visibility.Visible;
                TextBlock_wait.Visibility = System.Windows.Visibility.Hidden;
                Button_again.Visibility = System.Windows.Visibility.Hidden;
                Label_wxts.Visibility = System.Windows.Visibility.Hidden;
                try
                {
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(rcvXml);
                    string rcvCode = xd.SelectSingleNode("/SCJS/code").InnerText;
                    if (rcvCode == "0")//openWeb--Dialog太暴力了自动关闭
                    { 
                        string mx = xd.SelectSingleNode("/SCJS/body/mx").InnerText;
                        // The text of mx is itself an XML document, so the same XmlDocument is
                        // reloaded with it, e.g. <SCJS><status>N</status></SCJS>.
                        xd.LoadXml(mx);
                        string status = xd.SelectSingleNode("/SCJS/status").InnerText;
                        if (status == "N")
                        { 
                        // openWeb runs before Close, so W_inLogin has switched to the browser view
                        // by the time its modal call returns.
                        openWeb();
                        this.Close();
                        }
                        else if (status == "E")
                        {
                            Grid_waitring.Visibility = System.Windows.Visibility.Hidden;
                            TextBlock_wait.Visibility = System.Windows.Visibility.Visible;
                            Label_wxts.Visibility = System.Windows.Visibility.Visible;
                            TextBlock_wait.Text = "  已过期！请续费！";
                        }
                    }
                    else if (rcvCode == "-999")
                    { 
                        // Code -999 is the only reply code that offers a retry; expiry and server
                        // messages do not.
                        Grid_waitring.Visibility = System.Windows.Visibility.Hidden;
                        TextBlock_wait.Visibility = System.Windows.Visibility.Visible;
                        Label_wxts.Visibility = System.Windows.Visibility.Visible;
                        TextBlock_wait.Text = "  网络错误！请检查网络！";
                        Button_again.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        // For any other code the server's msg text is shown as it stands.
                        string rcvMsg = xd.SelectSingleNode("/SCJS/msg").InnerText;
                        Grid_waitring.Visibility = System.Windows.Visibility.Hidden;
                        TextBlock_wait.Visibility = System.Windows.Visibility.Visible;
                        Label_wxts.Visibility = System.Windows.Visibility.Visible;
                        TextBlock_wait.Text = rcvMsg;
                    }
                }
                catch (Exception ex)
                {
                    // A reply that will not parse, or one with a missing code, mx, status or msg
                    // element, ends up here and gets the retry button.
                    Grid_waitring.Visibility = System.Windows.Visibility.Hidden;
                    TextBlock_wait.Visibility = System.Windows.Visibility.Visible;
                    Label_wxts.Visibility = System.Windows.Visibility.Visible;
                    TextBlock_wait.Text = "  通信失败！网络异常！";

                    Button_again.Visibility = System.Windows.Visibility.Visible;

                }
            }));
        }

        private void Button_again_Click(object sender, RoutedEventArgs e)
        {
            // Retry reuses the xml and taxcode saved by the constructor, so exactly the same
            // request is sent again.
            new System.Threading.Thread(() => FuncThread(xml,taxcode)) { IsBackground = true }.Start();
        }

    }
}
