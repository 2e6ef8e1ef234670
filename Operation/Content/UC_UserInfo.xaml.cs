/*
 * Fetches the basic information for SendInfo.taxcode and opens an information window with it. The
 * click handler shows a modal waiting window while a background thread sends the request. The
 * reply is handled back on the UI thread, where it fills the shared static BaseInformation fields,
 * closes the waiting window and opens W_Information. The information window's Themessage event
 * drives the count badge through Sendmessage.
 */
using Operation.pojo;
using Operation.Utils;
using System;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using GarmedexCommunication;

namespace Operation.Content
{
    /// <summary>
    /// UC_UserInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UC_UserInfo : UserControl
    {
        /// <summary>
        /// Service id handed to XmlUtil.BuildReqXml together with the taxcode body.
        /// </summary>
        private static string sid = "DALVARIA_GARMEDEX_CRM_JBXX";
        public UC_UserInfo()
        {
            InitializeComponent();
            // Each field is reset to empty on construction, and Func fills only empty fields, so
            // creating this control discards values left by earlier instances.
            BaseInformation.taxcode = "";
            BaseInformation.bankName = "";
            BaseInformation.bankCode = "";
            BaseInformation.mc = "";
            BaseInformation.khhjzh = "";
            BaseInformation.smAddr = "";
            BaseInformation.lxr = "";
            BaseInformation.tel = "";
            BaseInformation.mobile = "";
            BaseInformation.fzrMc = "";
            BaseInformation.fzrPhone = "";
        }

        private void button_UserInfo_Click(object sender, RoutedEventArgs e)
        {
            W_waiting w_wait = new W_waiting();
            // The web call runs off the UI thread so the waiting dialog stays responsive, and
            // IsBackground keeps this thread from holding the process open.
            Thread td = new Thread(() => 
            {
                Func(w_wait);
            });
            td.IsBackground = true;
            td.Start();
            // ShowDialog runs a modal loop, and the callback that Func queues with BeginInvoke can
            // only run inside it because this handler still holds the UI thread, so w_wait.Close,
            // when it runs, comes after the dialog is shown.
            w_wait.ShowDialog();
        }

        private void Func(W_waiting w_wait)
        {
            // Escaping keeps characters such as < or & from breaking the request body.
            string _xml = "<taxcode>" + SecurityElement.Escape(SendInfo.taxcode) + "</taxcode>";
            string xml = XmlUtil.BuildReqXml(sid, _xml);
            string result = Do.Ws(xml, WsFunc.isDebug);

            Thread.Sleep(TimeSpan.FromSeconds(1.0));
            
            // Everything below touches windows and controls, so it runs on this control's thread;
            // any exception inside, such as a reply that is not XML, reaches the catch, which
            // still closes the waiting window.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new ThreadStart(() =>
            {
                try
                {
                    Console.WriteLine(result);
                    XmlDocument rcvXml = new XmlDocument();
                    rcvXml.LoadXml(result);

                    string resule_code = rcvXml.SelectSingleNode("DALVARIA/code").InnerText;
                    if (resule_code.Equals("0"))
                    {
                        result = rcvXml.SelectSingleNode("DALVARIA/body/mx").InnerXml;
                        // The jbxx element is cut out of the mx markup by position and reparsed
                        // alone, so the queries below are rooted at /jbxx. For
                        // "<jbxx><mc>A</mc></jbxx>" the start is 0 and the closing tag is at 16,
                        // giving length 16 - 0 + 7 = 23, the whole string; without <jbxx>, IndexOf
                        // gives -1 and Substring throws into the catch.
                        int xmlBeginLocation = result.IndexOf("<jbxx>");
                        int xmlEndLocation = result.IndexOf("</jbxx>");
                        result = result.Substring(xmlBeginLocation, xmlEndLocation - xmlBeginLocation + "</jbxx>".Length);
                        rcvXml.LoadXml(result);
                        // A field is overwritten only when null, the literal "null" or empty, and
                        // null is tested first so Equals is never called on a null reference.
                        if (BaseInformation.taxcode == null || BaseInformation.taxcode.Equals("null") || BaseInformation.taxcode.Equals(""))
                        {
                            BaseInformation.taxcode = rcvXml.SelectSingleNode("/jbxx/taxcode").InnerText;
                        }


                        if (BaseInformation.mc == null || BaseInformation.mc.Equals("null") || BaseInformation.mc.Equals(""))
                        {
                            BaseInformation.mc = rcvXml.SelectSingleNode("/jbxx/mc").InnerText;
                        }
                        
                        // The test is on khhjzh but the writes go to bankName and bankCode, so
                        // these two are refreshed on every successful reply while khhjzh stays
                        // empty.
                        if (BaseInformation.khhjzh == null || BaseInformation.khhjzh.Equals("null") || BaseInformation.khhjzh.Equals(""))
                        {
                            BaseInformation.bankName = rcvXml.SelectSingleNode("/jbxx/bankName").InnerText;
                            BaseInformation.bankCode = rcvXml.SelectSingleNode("/jbxx/bankCode").InnerText;
                        }

                        if (BaseInformation.fzrMc == null || BaseInformation.fzrMc.Equals("null") || BaseInformation.fzrMc.Equals(""))
                        {
                            // InnerXml is read for both fzr fields, so entity-escaped characters
                            // inside them stay escaped instead of being decoded as InnerText
                            // would.
                            BaseInformation.fzrMc = rcvXml.SelectSingleNode("/jbxx/fzrMC").InnerXml;
                        }
                        if (BaseInformation.fzrPhone == null || BaseInformation.fzrPhone.Equals("null") || BaseInformation.fzrPhone.Equals(""))
                        {
                            BaseInformation.fzrPhone = rcvXml.SelectSingleNode("/jbxx/fzrPhone").InnerXml;
                        }


                        if (BaseInformation.smAddr == null || BaseInformation.smAddr.Equals("null") || BaseInformation.smAddr.Equals(""))
                        {
                            BaseInformation.smAddr = rcvXml.SelectSingleNode("/jbxx/smAddr").InnerText;
                        }

                        if (BaseInformation.lxr == null || BaseInformation.lxr.Equals("null") || BaseInformation.lxr.Equals(""))
                        {
                            BaseInformation.lxr = rcvXml.SelectSingleNode("/jbxx/lxr").InnerText;
                        }

                        if (BaseInformation.tel == null || BaseInformation.tel.Equals("null") || BaseInformation.tel.Equals(""))
                        {
                            BaseInformation.tel = rcvXml.SelectSingleNode("/jbxx/tel").InnerText;
                        }

                        if (BaseInformation.mobile == null || BaseInformation.mobile.Equals("null") || BaseInformation.mobile.Equals(""))
                        {
                            BaseInformation.mobile = rcvXml.SelectSingleNode("/jbxx/mobile").InnerText;
                        }
                        
                        w_wait.Close();
                        W_Information w = new W_Information();
                        w.Themessage += Sendmessage;
                        w.ShowDialog();
                    }
                    else
                    {
                        MessageBox.Show("获取数据失败");
                        Console.WriteLine("获取数据失败");
                        w_wait.Close();

                        string message = "";
                        W_Information w = new W_Information(message);
                        w.Themessage += Sendmessage;
                        w.ShowDialog();
                    }
                }
                catch (Exception er)
                {
                    // A failure is only logged, and the windows are switched the same way as on a
                    // non-zero code.
                    Console.WriteLine("Func:" + er.StackTrace);
                    w_wait.Close();

                    string message = "";
                    W_Information w = new W_Information(message);
                    w.Themessage += Sendmessage;
                    w.ShowDialog();
                }

            }));
     
        }

        /// <summary>
        /// Handler for W_Information.Themessage: "0" hides the badge and clears its text, and any
        /// other string is shown in the badge.
        /// </summary>
        private void Sendmessage(string str)
        {
            if (str.Equals("0"))
            {
                this.image_listNumberCircle.Visibility = Visibility.Hidden;
                this.text_listNumber.Text = "";
            }
            else
            {
                this.text_listNumber.Text = str;
                this.image_listNumberCircle.Visibility = Visibility.Visible;
            }
        }

    }
}
