/*
 * A button for one software entry. Clicking it offers to download the package if it is not
 * installed. For an installed entry whose softEx is "register" or "zip", it opens W_JDSTART as a
 * modal dialog over the main window. W_JDSTART reports back through its onActivityResult event,
 * and w_onActivityResult closes the dialog and, for "register" entries only, opens the software.
 */
#region

using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using britenex.Content.pub;
using britenex.Model;
using britenex.pojo;
using britenex.Utils;
using System.Xml.Serialization;
using ThreeTicketInOne.Pojo;

#endregion

namespace britenex.Content.jindun
{
    /// <summary>
    ///     UC_DriverButton.xaml 的交互逻辑
    /// </summary>
    public partial class UC_DriverButton : UserControl
    {
        private Soft _soft;

        public UC_DriverButton(Soft iSoft) {
            InitializeComponent();
            _soft = iSoft;
        }

        private void softname_Click(object sender, RoutedEventArgs e) {
            Console.WriteLine("click:" + _soft.softName);
            DownloadDriver(this);
        }

        #region 下载软件并启动

        private void DownloadDriver(object sender) {
            if (!MainUtil.IsSoftExists(_soft)) {
                bool? showConfirm = DgUtil.showConfirm("下载确认", "你还未安装" + _soft.softName + ",是否下载？");
                if (showConfirm == DgUtil.RESULT_YES) {
                    DownUtil.GetDownloadDriverSource(sender, _soft);
                }
            }
            else
            {
                // Installed entries with any other softEx value do nothing when clicked.
                if (_soft.softEx.Equals("register"))
                {
                    W_JDSTART w = new W_JDSTART(this, this._soft);
                    w.Owner = Application.Current.MainWindow;
                    // The handler is attached before ShowDialog because W_JDSTART starts its work
                    // on load and raises the event without a null check.
                    w.onActivityResult += new W_JDSTART.OnActivityResult(w_onActivityResult);
                    w.ShowDialog();
                }
                else if (_soft.softEx.Equals("zip"))
                {
                    W_JDSTART w = new W_JDSTART(this, this._soft);
                    w.Owner = Application.Current.MainWindow;
                    w.onActivityResult += new W_JDSTART.OnActivityResult(w_onActivityResult);
                    w.ShowDialog();
                }
            }
        }

        private static void w_onActivityResult(object sender, Soft soft, bool isFinish, int index, W_JDSTART _ws) {
            // W_JDSTART raises the event from a background thread, so closing the dialog and
            // opening the software are both posted to the controls' dispatchers.
            _ws.Dispatcher.BeginInvoke(new Action(() => _ws.Close()));
            if (isFinish)
            {
                var ins = sender as UC_DriverButton;
                if (ins != null)
                    ins.Dispatcher.BeginInvoke(new Action(() => {
                        // A "zip" entry needs nothing here, because W_JDSTART has already started
                        // its executable before raising the event.
                        if (soft.softEx.Equals("register"))
                        {
                            SoftUtil.openSoft(soft);
                        }
                    }));
            }
        }

        #endregion
    }
}
