/*
 * Shows the finish result for an operation. When the control loads, it wraps the request payload
 * and, on a background thread, sends it through the ws delegate and GarmedexCommunication.Do.Ws.
 * It then parses the reply and, on success, renders the returned id as a QR code image. Three
 * grids (errorGrid, LoadGrid, FinishGrid) are toggled so one of them is visible at a time. A
 * second path lets the user send a leave request for the stored ID, with a 15-second timer that
 * re-enables the button after a failure. Every UI change made from a worker thread is queued
 * through Dispatcher.BeginInvoke, because WPF controls may only be touched on their owning thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using MakeResource;
using System.Collections.Generic;
using System.Threading;
using Operation.pojo;

namespace Operation
{
    /// <summary>
    /// UC_Finish.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Finish : UserControl
    {
        /// <summary>
        /// Takes a service id and a payload and returns a string. In DoUpdate and DoUserLeave that
        /// string is handed to GarmedexCommunication.Do.Ws; in the three-argument makeurl it is
        /// AES-encrypted instead. If it is null, DoUpdate sends an empty string, while DoUserLeave
        /// calls it unchecked.
        /// </summary>
        private Func<String, String, String> ws;

        /// <summary>
        /// Passed unchanged to every GarmedexCommunication.Do.Ws call.
        /// </summary>
        private bool isDebug = false;

        /// <summary>
        /// Raw payload taken from args["args"]; UC_Finish_OnLoaded wraps it in a CDATA SCJS
        /// envelope before init sends it.
        /// </summary>
        public String reqXml = String.Empty;

        String _sid = "SCJS_GARMEDEX_OPERATION_FINISH";

        String _sidLeaveUser = "SCJS_GARMEDEX_OPERATION_LEAVE_BY_USER";

        public UC_Finish()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Keys that are absent leave the field defaults in place: ws stays null, isDebug stays
        /// false and reqXml stays empty.
        /// </summary>
        public UC_Finish(Dictionary<String, Object> args)
        {
            if (args.ContainsKey("ws"))
            {
                ws = args["ws"] as Func<String, String, String>;
            }

            if (args.ContainsKey("isDebug"))
            {
                // Convert.ToBoolean on a null string returns false, so a non-string value also
                // gives false, while text other than "true" or "false" (any case) throws a
                // FormatException.
                isDebug = System.Convert.ToBoolean(args["isDebug"] as String);
            }

            if (args.ContainsKey("args"))
            {
                reqXml = args["args"] as String;
            }

            InitializeComponent();
        }


        /// <summary>
        /// Resets the view to loading and runs DoUpdate off the UI thread. IsBackground lets the
        /// process exit even if the request is still pending.
        /// </summary>
        private void init()
        {
            errorGrid.Visibility = Visibility.Hidden;
            LoadGrid.Visibility = Visibility.Visible;
            FinishGrid.Visibility = Visibility.Hidden;


            Thread thread = new Thread((ThreadStart)delegate
            {
                DoUpdate();
            });
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// 修改
        /// </summary>
        private void DoUpdate()
        {
            String wsResult = String.Empty;

            if (ws != null)
            {
                wsResult = ws(_sid, reqXml);
            }


            String rcvXml = GarmedexCommunication.Do.Ws(wsResult, isDebug);

            try
            {
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                // With no resolver, external DTDs and entities referenced by the reply are not
                // fetched.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(rcvXml);

                // SelectSingleNode returns null when the node is missing, so .InnerText throws;
                // the catch below then shows errorGrid.
                String code = xmlDocument.SelectSingleNode("//SCJS/code").InnerText;

                if (code == "0")
                {
                    //所得扫描二维码后的信息id
                    String id2Erweima = xmlDocument.SelectSingleNode("//SCJS/body/mx").InnerText;
                    // The mx text is itself an XML document; loading it replaces the outer reply
                    // in the same XmlDocument, so the following XPaths query the inner one.
                    xmlDocument.LoadXml(id2Erweima);

                    String bh = xmlDocument.SelectSingleNode("//SCJS/id").InnerText;

                    String _userid = xmlDocument.SelectSingleNode("//SCJS/userid").InnerText;

                    // Stored for DoUserLeave, which sends it back with the user id.
                    ID = bh;

                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        UserId.Text = _userid;
                    }));


                    // Called on the worker thread; makeurl queues its own UI work on the
                    // Dispatcher.
                    makeurl(bh);
                }
                else
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        errorGrid.Visibility = Visibility.Visible;
                        LoadGrid.Visibility = Visibility.Hidden;
                        FinishGrid.Visibility = Visibility.Hidden;
                    }));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    errorGrid.Visibility = Visibility.Visible;
                    LoadGrid.Visibility = Visibility.Hidden;
                    FinishGrid.Visibility = Visibility.Hidden;
                }));
            }
        }


        /// <summary>
        /// Builds an &lt;id&gt;/&lt;userid&gt; fragment, passes it through ws with an empty service
        /// id, AES-encrypts the result and appends it to _url as the id query value. It uses
        /// error-correction level M and leaves FinishByUser as it is.
        /// </summary>
        private void makeurl(String _url, String _id, String _userid)
        {
            StringBuilder valStr = new StringBuilder();

            valStr.Append("<id>").Append(_id).Append("</id>");
            valStr.Append("<userid>").Append(_userid).Append("</userid>");

            String msg = String.Empty;
            if (ws != null)
            {
                msg = MakeResource.Utils.AesEncrypt(ws("", valStr.ToString()));
            }

            // Only '+' is escaped, so an encrypted value "ab+c=" yields _url + "?id=ab%2Bc=".
            msg = _url + "?id=" + msg.Replace("+", "%2B");

            QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.M);
            this.Dispatcher.BeginInvoke((Action)(() =>
             {
                 QrCode qrCode;
                 if (qrEncoder.TryEncode(msg, out qrCode))
                 {
                     var renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);

                     // BitmapCacheOption.OnLoad makes EndInit read the whole stream into the
                     // image, so the MemoryStream can be disposed when the using block ends.
                     // Freeze makes the image immutable.
                     using (MemoryStream stream = new MemoryStream())
                     {
                         renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                         var image = new BitmapImage();
                         image.BeginInit();
                         image.StreamSource = stream;
                         image.CacheOption = BitmapCacheOption.OnLoad;
                         image.EndInit(); image.Freeze();
                         qr_image.Source = image;
                     }

                     errorGrid.Visibility = Visibility.Hidden;
                     LoadGrid.Visibility = Visibility.Hidden;
                     FinishGrid.Visibility = Visibility.Visible;
                 }
                 else
                 {
                     errorGrid.Visibility = Visibility.Visible;
                     LoadGrid.Visibility = Visibility.Hidden;
                     FinishGrid.Visibility = Visibility.Hidden;
                 }
             }));
        }

        /// <summary>
        /// Encrypts the id, escapes '+', appends CheckKey and encodes at level L. On success it
        /// also hides FinishByUser so that the QR code is what shows.
        /// </summary>
        private void makeurl(String in_id)
        {
            String msg = MakeResource.Utils.AesEncrypt(in_id);


            // An encrypted value "x+y=" becomes "x%2By=" followed by CheckKey's text.
            msg = msg.Replace("+", "%2B") + CheckKey;

            QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.L);
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                QrCode qrCode;
                if (qrEncoder.TryEncode(msg, out qrCode))
                {
                    var renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);

                    using (MemoryStream stream = new MemoryStream())
                    {
                        renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                        var image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = stream;
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.EndInit(); image.Freeze();
                        qr_image.Source = image;
                    }

                    errorGrid.Visibility = Visibility.Hidden;
                    LoadGrid.Visibility = Visibility.Hidden;
                    FinishGrid.Visibility = Visibility.Visible;

                    FinishByUser.Visibility = Visibility.Hidden;
                }
                else
                {
                    errorGrid.Visibility = Visibility.Visible;
                    LoadGrid.Visibility = Visibility.Hidden;
                    FinishGrid.Visibility = Visibility.Hidden;
                }
            }));
        }


        /// <summary>
        /// Creates the 15-second timer without starting it; only the failure branches of
        /// DoUserLeave start it.
        /// </summary>
        private void UC_Finish_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            reqXml = "<![CDATA[<SCJS>" + reqXml + "</SCJS>]]>";
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 15);
            dispatcherTimer.Tick += dispatcherTimer_Tick;

            init();
        }
        private System.Windows.Threading.DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Acts once per start: it stops the timer, then brings back the leave button in place of
        /// the progress bar.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }

            FinishByUserBtn.Visibility = Visibility.Visible;
            FinishByUserPb.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Empty until DoUpdate succeeds; it is written on the worker thread.
        /// </summary>
        String ID = String.Empty;

        readonly String CheckKey = "alritec2";

        /// <summary>
        /// Re-runs init, which returns to the loading view and repeats the whole request.
        /// </summary>
        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            init();
        }



        /// <summary>
        /// UserId.Text is read here on the UI thread, because the worker thread cannot touch
        /// controls.
        /// </summary>
        private void FinishByUserBtn_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            String userid = UserId.Text;
            FinishByUserPb.Visibility = Visibility.Visible;
            FinishByUserBtn.Visibility = Visibility.Hidden;
            Thread thread = new Thread((ThreadStart)delegate
            {
                DoUserLeave(userid);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Switches between the QR image and the FinishByUser panel. Opening the panel resets it to
        /// the button, with the progress bar hidden.
        /// </summary>
        private void FinishOnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (FinishByUser.Visibility == Visibility.Visible)
            {
                FinishByUser.Visibility = Visibility.Hidden;
                qr_image.Visibility = Visibility.Visible;
            }
            else
            {
                FinishByUser.Visibility = Visibility.Visible;
                qr_image.Visibility = Visibility.Hidden;
                FinishByUserBtn.Visibility = Visibility.Visible;
                FinishByUserPb.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Sends the stored ID and the given userid under _sidLeaveUser. On code "0" no UI change
        /// is made here.
        /// </summary>
        private void DoUserLeave(String userid)
        {
            StringBuilder valStr = new StringBuilder();
            valStr.Append("<id>").Append(ID).Append("</id>");
            valStr.Append("<userid>").Append(userid).Append("</userid>");


            String wsResult = ws(_sidLeaveUser, valStr.ToString());

            String rcvXml = GarmedexCommunication.Do.Ws(wsResult, isDebug);

            try
            {
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(rcvXml);
                // A relative path evaluated from the document node matches a root element named
                // SCJS.
                String _code = xmlDocument.SelectSingleNode("SCJS/code").InnerText;
                String _msg = xmlDocument.SelectSingleNode("SCJS/msg").InnerText;
                if (!_code.Equals("0"))
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // On "-2" the lambda returns early, so the progress bar stays visible and
                        // the timer is not started.
                        if (_code == "-2")
                        {
                            return;
                        }
                        FinishByUserPb.Visibility = Visibility.Hidden;
                        // The appended text asks the user to wait 15 seconds, which matches the
                        // timer interval set in UC_Finish_OnLoaded.
                        FinishByUserError.Content = _msg + "请等待15秒后重试";
                        dispatcherTimer.Start();
                    }));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("错误：" + ex.StackTrace);
                // A failed parse or a missing code/msg node shows a fixed system-error text, which
                // asks the user to close the window and log in again, and starts the retry timer.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    FinishByUserPb.Visibility = Visibility.Hidden;
                    FinishByUserError.Content = "系统异常，请关闭窗口重新登陆！";
                    dispatcherTimer.Start();
                    return;
                }));
            }
        }
    }
}
