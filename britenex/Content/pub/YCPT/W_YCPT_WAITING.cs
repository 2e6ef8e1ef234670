/*
 * Fetches a gpid for the current taxpayer from a web service while the window is showing, stores
 * it on the User, and passes that User to subscribers of TaxValuesEvent. The request carries only
 * the tax code, and the reply is read as XML. A non-zero reply code falls back to one of two fixed
 * ids. Only a failure closes the window from this code.
 */
using System.Windows;
using britenex.pojo;
using britenex.Model;
using britenex.Utils;
using System;
using System.Threading;
using System.Xml;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ThreeTicketInOne.Pojo;

namespace britenex.Content.pub.YCPT
{
    /// W_YCPT_WAITING.xaml 的交互逻辑
    public partial class W_YCPT_WAITING : Window
    {
        private readonly string _sid = "SCJS_YCFW_GPID";


        public delegate void TaxValuesHandler(object sender, UserValuesEventArgs e);


        public event TaxValuesHandler TaxValuesEvent;

        public W_YCPT_WAITING()
        {
            // The main window is set as Owner before InitializeComponent, so this dialog stays
            // above it.
            Owner = Application.Current.MainWindow;

            InitializeComponent();

            // The lookup runs on a background thread, started once the window is shown, so the
            // caller's TaxValuesEvent handler (attached before ShowDialog) is there to hear it.
            // TaxValuesEvent is therefore raised on that thread, not the UI thread. A reply that
            // cannot be read closes the window with an error tip.
            Loaded += (sender, e) => new Thread(() =>
            {
                try
                {
                    GetGID();
                }
                catch (Exception ex)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Close();
                        DgUtil.showTip(null, "启动远程服务失败！" + ex.Message, DgUtil._ERROR);
                    }));
                }
            }) { IsBackground = true }.Start();
        }

        private void GetGpID()
        {

        }
        private static string[] GpidList = new string[] { "3383", "3364" };
        private void GetGID()
        {
            User u = SoftUtil.findOneTaxcode();
            var b = new StringBuilder();
            // In debug mode a fixed tax code is sent instead of the user's own.
            if (SysInfo.isDebug)
            {
                b.Append(XmlUtil.BuildElement("taxcode", "000000000000000"));
            }
            else
            {
                b.Append(XmlUtil.BuildElement("taxcode", u.taxcode));
            }


            string reply = NetUtil.DoWs(_sid, b.ToString());

            XmlDocument replyDoc = new XmlDocument();
            // With XmlResolver cleared, loading the reply resolves no external entities or DTDs.
            replyDoc.XmlResolver = null;
            replyDoc.LoadXml(reply);


            // If the reply lacks SCJS/code or SCJS/msg, SelectSingleNode returns null and
            // InnerText throws. That exception reaches the catch that closes the window.
            UMessage msg = new UMessage()
            {
                code = replyDoc.SelectSingleNode("SCJS/code").InnerText,
                msg = replyDoc.SelectSingleNode("SCJS/msg").InnerText
            };
            if (msg.code.Equals("0"))
            {
                u.gpid = replyDoc.SelectSingleNode("SCJS/body/gpid").InnerText;
            }
            else
            {
                // random.Next(1, 10) yields 1 to 9, and % 2 maps that to index 0 or 1, so 7 gives
                // index 1 and 4 gives index 0. Odd draws are five of the nine, so index 1 is
                // picked slightly more often.
                Random random = new Random();
                int randomNum = random.Next(1, 10) % 2;
                u.gpid = GpidList[randomNum];
            }


            UserValuesEventArgs tempEvent = new UserValuesEventArgs(u);
            TaxValuesHandler tempHandler = TaxValuesEvent;
            if (tempHandler != null)
                tempHandler(this, tempEvent);

        }
    }
}
