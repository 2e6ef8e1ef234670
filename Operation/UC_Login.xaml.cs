/*
 * Shows a QR code for logging in, with an employee-number login as a fallback. Construction reads
 * host delegates and the tax code, then DoInit starts GetInit on a background thread. GetInit asks
 * the web service for an id, keeps it plain in IDNoCert, AES-encrypts it into ID, and hands ID
 * plus CheckKey to makeUrl, which renders the QR image. Worker threads change the UI only through
 * Dispatcher.BeginInvoke, and change() switches between the loading, error and QR panels.
 * DoLoginByUser sends IDNoCert with the typed employee number, and dispatcherTimer, created when
 * the control loads, holds the login button hidden for 15 seconds after a rejected attempt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using MakeResource;
using MessageBox = System.Windows.Forms.MessageBox;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Brushes = System.Drawing.Brushes;
using SystemColors = System.Windows.SystemColors;
using System.Windows.Threading;
using System.Threading;

namespace Operation
{
    /// <summary>
    /// UC_Login.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Login : UserControl
    {
        /// <summary>
        /// Filled from SCJS/taxcode in the "args" XML and sent inside the init request. It stays
        /// empty when the host passes no "args" key.
        /// </summary>
        private string Taxcode = string.Empty;
        /// <summary>
        /// Takes a service id and an inner XML fragment and returns the request text passed to
        /// Do.Ws. Both the init request and the employee-number request go through it.
        /// </summary>
        private Func<string,string,string> buildXmlFunc;
        private Action<string> setTitle;
        /// <summary>
        /// Stays true unless the host passes "isDebug". It is the second argument of every Ws call
        /// here.
        /// </summary>
        private bool isDebug = true;
        /// <summary>
        /// Appended to the encrypted ID before QR encoding, so the QR payload is ID immediately
        /// followed by this text.
        /// </summary>
        private readonly string CheckKey = "alritec1";
        private string ID=string.Empty;
        /// <summary>
        /// The unencrypted id from the init response. It stays empty until an init succeeds, and
        /// while it is empty the employee-number toggle does nothing.
        /// </summary>
        private string IDNoCert=string.Empty;
        /// <summary>
        /// Created in UC_Login_OnLoaded, so the handlers that start or stop it depend on that event
        /// having already run.
        /// </summary>
        private DispatcherTimer dispatcherTimer;

        /// <summary>
        /// Service id for the init request that returns the login id.
        /// </summary>
        private readonly string _sid = "DALVARIA_GARMEDEX_OPERATION";

        /// <summary>
        /// 员工号登陆
        /// </summary>
        private readonly string _sidLoginByUser = "DALVARIA_GARMEDEX_OPERATION_LOGIN_BY_USER";

        public UC_Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each optional key is read with "as", so a value of the wrong type leaves the field null.
        /// "isDebug" must be the string "true" or "false"; a non-string value becomes null, which
        /// Convert.ToBoolean turns into false.
        /// </summary>
        public UC_Login(Dictionary<string, object> args)
        {
            if (args.ContainsKey("ws"))
            {
                buildXmlFunc = args["ws"] as Func<string, string, string>;
            }

            if (args.ContainsKey("setTitle"))
            {
                setTitle = args["setTitle"] as Action<string>;
            }

            if (args.ContainsKey("isDebug"))
            {
                isDebug = Convert.ToBoolean(args["isDebug"] as string);
            }

            // Must run before the "args" block, because that block writes to the l_taxcode label
            // that this call creates.
            InitializeComponent();

            if (args.ContainsKey("args"))
            {
                var inputArgsXml = new XmlDocument();
                var inputArgsXmlText = args["args"] as string;
                Console.WriteLine(inputArgsXmlText);
                inputArgsXml.LoadXml(inputArgsXmlText);
                // Expects a root element SCJS with a taxcode child.
                Taxcode = inputArgsXml.SelectSingleNode("SCJS/taxcode").InnerText;
                // The label is only updated for codes longer than 10 characters. A 15-character
                // code is shown, while a 10-character code leaves the label as the XAML defines
                // it.
                if (Taxcode != null && Taxcode.Length>10)
                
                {
                    l_taxcode.Content = "当前税号: " + Taxcode;
                    
                }
            }
            // Starts the first QR request as soon as the control is built.
            DoInit();
        }

        /// <summary>
        /// Runs on a worker thread. A "0" code leads to the QR panel, any other code or a parse
        /// error leads to the error panel, and every UI change is queued to the dispatcher.
        /// </summary>
        private void GetInit()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                change(0);
            }));
            
            // This call is outside the try, so only the parsing and code check below are caught.
            var output_xml = GarmedexCommunication.Do.Ws(buildXmlFunc(_sid, "<taxcode>"+Taxcode+"</taxcode>"),isDebug);
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(output_xml);
                var _code = doc.SelectSingleNode("DALVARIA/code").InnerText;
                if (_code.Equals("0"))
                {
                    IDNoCert = doc.SelectSingleNode("DALVARIA/msg/id").InnerText;
                    // ID feeds the QR code, while IDNoCert stays plain for DoLoginByUser.
                    ID = MakeResource.Utils.AesEncrypt(IDNoCert);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        makeUrl(ID + CheckKey);
                        // The title receives the plain id read again from the response, not the
                        // encrypted one.
                        setTitle(doc.SelectSingleNode("DALVARIA/msg/id").InnerText);
                    }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        change(1);
                    })); 
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("错误：" + ex.StackTrace);
                // Any failure while reading the response ends in the error panel (state 1).
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    change(1);
                }));
            }


        }

        /// <summary>
        /// Runs on the UI thread, because it sets qr_image.Source and calls change. Failed encoding
        /// leads to the error panel, and success leads to the QR panel.
        /// </summary>
        private void makeUrl(string _id)
        {
            if (_id != null)
            {
                // Each '+' becomes "%2B" before encoding, so "a+b" is encoded as "a%2Bb".
                var url = _id.Replace("+", "%2B");
                var encoder = new QrEncoder(Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.L); //L 7%->2, M 15%->4, Q 25% ->6, H30%->8
                QrCode qrCode;
                // TryEncode returns false when the text cannot be encoded, which leads to the
                // error panel.
                if (encoder.TryEncode(url, out qrCode))
                {
                    // Draws each module as 5 pixels, black on white, with a quiet zone two modules
                    // wide.
                    var render = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                    using (var stream = new MemoryStream())
                    {
                        render.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);

                        var img = new BitmapImage();

                        img.BeginInit();
                        img.StreamSource = stream;
                        // OnLoad makes the image read the whole stream during EndInit, so the
                        // MemoryStream can be disposed when the using block ends. Freeze then
                        // makes the image read-only.
                        img.CacheOption = BitmapCacheOption.OnLoad;
                        img.EndInit();
                        img.Freeze();

                        qr_image.Source = img;
                    }
                    change(2);
                }
                else
                {
                    change(1);
                }
            }
            else
            {
                change(1);
            }
             
        }




        /// <summary>
        /// Renders the same way as the one-argument overload, but encodes _id itself with each '+'
        /// escaped.
        /// </summary>
        private void makeUrl(string _id,string _url)
        {
             var link = _url+"?id=" + _id.Replace("+", "%2B");
                var encoder = new QrEncoder(Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.L); //L 7%->2, M 15%->4, Q 25% ->6, H30%->8
                QrCode qrCode;
                if (encoder.TryEncode(_id.Replace("+", "%2B"), out qrCode))
                {
                    var render = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                    using (var stream = new MemoryStream())
                    {
                        render.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);

                        var img = new BitmapImage();

                        img.BeginInit();
                        img.StreamSource = stream;
                        img.CacheOption = BitmapCacheOption.OnLoad;
                        img.EndInit();
                        img.Freeze();

                        qr_image.Source = img;
                    }
                    change(2);
                }
                else
                {
                    change(1);
                }
        }

        /// <summary>
        /// The web call runs off the UI thread so the control stays responsive. IsBackground stops
        /// the thread from keeping the process alive, and each call starts a new thread.
        /// </summary>
        private void DoInit()
        {

            var thread = new Thread(() =>
            {
                GetInit();
            }) { IsBackground = true };
            thread.Start();
        }

        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Each click repeats the whole init, including a new id and a new QR code.
            DoInit();
        }


        //0-loading,1-error,2-result
        private void change(int i)
        {
            // Values other than 0, 1 and 2 change nothing. Every case hides the employee-number
            // panel.
            switch (i)
            {
                case 0:
                     loading.Visibility = Visibility.Visible;
                    error.Visibility = Visibility.Collapsed;
                    QrRead.Visibility = Visibility.Collapsed;
                    loginByUser.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    loading.Visibility = Visibility.Collapsed;
                    error.Visibility = Visibility.Visible;
                    QrRead.Visibility = Visibility.Collapsed;
                    loginByUser.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    loading.Visibility = Visibility.Collapsed;
                    error.Visibility = Visibility.Collapsed;
                    QrRead.Visibility = Visibility.Visible;
                    loginByUser.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void UC_Login_OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 浏览器员工号登陆
        /// </summary>
        #region 浏览器员工号登陆
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Acts as a one-shot timer: the first tick stops it and shows the button again, 15
            // seconds after Start.
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }
            loginByUserBtn.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Switches between the QR image and the employee-number panel. Clicks are ignored until an
        /// init has supplied an id.
        /// </summary>
        private void login_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IDNoCert == null || IDNoCert.Trim() == "")
            {
                return;
            }

            if (qr_image.Visibility == Visibility.Visible)
            {
                qr_image.Visibility = Visibility.Collapsed;
                loginByUser.Visibility = Visibility.Visible;
                // Opening the panel shows the message label and hides the progress bar left from
                // any earlier attempt.
                loginbyUserError.Visibility = Visibility.Visible;
                loginByUserPb.Visibility = Visibility.Collapsed;
            }
            else
            {
                qr_image.Visibility = Visibility.Visible;
                loginByUser.Visibility = Visibility.Collapsed;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Stopping a running timer keeps a pending tick from showing the button again in the
            // middle of this attempt.
            if (dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }
            // Read here on the UI thread, because WPF controls cannot be read from the worker
            // thread started below.
            var userid = UserId.Text;
            // Whitespace-only input counts as empty. The button is hidden and comes back on the
            // next timer tick, 15 seconds later.
            if (userid.Trim() == "")
            {
                loginByUserBtn.Visibility = Visibility.Collapsed;
                loginbyUserError.Content = "员工号不能为空！请等待15秒后重试！";
                dispatcherTimer.Start();
                return;
            }
            loginByUserPb.Visibility = Visibility.Visible;
            loginByUserBtn.Visibility = Visibility.Collapsed;
            var thread = new Thread(() =>
            {
                DoLoginByUser(userid);
            }) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// 0 shows the QR image and 1 shows the employee-number panel. Both hide the message label.
        /// </summary>
        private void LoginStatus(int i)
        {
            switch (i)
            {
                case 0:
                    qr_image.Visibility = Visibility.Visible;
                    loginByUser.Visibility = Visibility.Collapsed;
                    loginbyUserError.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    qr_image.Visibility = Visibility.Collapsed;
                    loginByUser.Visibility = Visibility.Visible;
                    loginbyUserError.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 员工号登陆
        /// </summary>
        /// <param name="userid"></param>
        private void DoLoginByUser(string userid)
        {
            var input_xml = new StringBuilder();
            input_xml.Append("<id>").Append(IDNoCert).Append("</id>");
            input_xml.Append("<userid>").Append(userid).Append("</userid>");
            var output_xml = GarmedexCommunication.Do.Ws(buildXmlFunc(_sidLoginByUser, input_xml.ToString()),isDebug);
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(output_xml);
                var _code = doc.SelectSingleNode("DALVARIA/code").InnerText;
                // Read before the code check, so a response without a msg node goes to the catch
                // even when the code is "0".
                var _msg = doc.SelectSingleNode("DALVARIA/msg").InnerText;
                if (!_code.Equals("0"))
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // "-2" gets a fixed message, and the button only returns when the
                        // 15-second timer ticks. Any other code shows the server's msg and brings
                        // the button back at once.
                        if (_code == "-2")
                        {
                            loginbyUserError.Content = "员工号错误！请等待15秒后重试！";
                            loginByUserPb.Visibility = Visibility.Collapsed;
                            dispatcherTimer.Start();
                        }
                        else
                        {
                            loginByUserPb.Visibility = Visibility.Collapsed;
                            loginByUserBtn.Visibility = Visibility.Visible;
                            loginbyUserError.Content = _msg;
                        }
                    }));
                    return;
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("错误：" + ex.StackTrace);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    loginByUserPb.Visibility = Visibility.Collapsed;
                    loginByUserBtn.Visibility = Visibility.Visible;
                    loginbyUserError.Content = "系统异常，请关闭窗口重新登陆！";
                }));
            }
        }
        #endregion

        private void UC_Login_OnLoaded(object sender, RoutedEventArgs e)
        {
            // A DispatcherTimer ticks on the UI thread, so its Tick handler can change controls
            // directly.
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = new TimeSpan(0, 0, 15);
            dispatcherTimer.Tick += new EventHandler(this.dispatcherTimer_Tick);
        }
    }
}
