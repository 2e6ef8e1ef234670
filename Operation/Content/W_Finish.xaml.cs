/*
 * Requests the finish data and shows it as a QR code. Loading wraps SendInfo.getXml() as the
 * request, then init shows the loading grid and runs DoUpdate on a background thread. DoUpdate
 * calls the service and reads the reply. On code "0" it parses the nested mx XML for url, id and
 * userid and passes them to makeurl. makeurl encrypts id and userid, builds the URL and encodes
 * it. It then renders the QR code on the UI thread. Any other code, or any parse failure, shows
 * the error grid. Clicking the element that handles the mouse-down event starts the whole request
 * again.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using MahApps.Metro.Controls;
using MakeResource;
using Operation.pojo;
using GarmedexCommunication;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Gma.QrCodeNet.Encoding;

#endregion

namespace Operation.Content
{
    /// <summary>
    ///     W_Finish.xaml 的交互逻辑
    /// </summary>
    public partial class W_Finish : MetroWindow
    {
        /// <summary>
        /// Set on load; the CDATA wrapper keeps the inner XML as text when it is embedded in the
        /// service request.
        /// </summary>
        public string reqXml = String.Empty;

        /// <summary>
        /// Service identifier passed as the first argument to WsFunc.ws.
        /// </summary>
        private string _sid = "DALVARIA_GARMEDEX_OPERATION_FINISH";

        public W_Finish()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void W_Finish_OnLoaded(object sender, RoutedEventArgs e)
        {
            reqXml = "<![CDATA[<DALVARIA>" + SendInfo.getXml() + "</DALVARIA>]]>";
            init();
        }

        /// <summary>
        ///     获取完成信息并生成二维码
        /// </summary>
        private void DoUpdate()
        {
            // If no service delegate is set, Do.Ws receives an empty string.
            string resDefXml = string.Empty;
            if (WsFunc.ws != null)
            {
                resDefXml = WsFunc.ws(_sid, reqXml);
            }

            string _sourceText = Do.Ws(resDefXml, WsFunc.isDebug);

            try
            {
                XmlDocument _msgXmlDocumentSource = new XmlDocument();
                // A null resolver stops the parser from fetching external DTDs or entities
                // referenced by the reply.
                _msgXmlDocumentSource.XmlResolver = null;
                _msgXmlDocumentSource.LoadXml(_sourceText);

                // A missing node makes SelectSingleNode return null, which throws here and falls
                // into the catch, showing the error grid.
                string _code = _msgXmlDocumentSource.SelectSingleNode("//DALVARIA/code").InnerText;

                if (_code == "0")
                {
                    string _mx = _msgXmlDocumentSource.SelectSingleNode("//DALVARIA/body/mx").InnerText;
                    // Reloading replaces the outer reply, so the following XPath queries run
                    // against the mx payload.
                    _msgXmlDocumentSource.LoadXml(_mx);

                    string url = _msgXmlDocumentSource.SelectSingleNode("//DALVARIA/url").InnerText;
                    string id = _msgXmlDocumentSource.SelectSingleNode("//DALVARIA/id").InnerText;
                    string userid = _msgXmlDocumentSource.SelectSingleNode("//DALVARIA/userid").InnerText;

                    makeurl(url, id, userid);
                }
                else
                {
                    //读取错误
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        errorGrid.Visibility = Visibility.Visible;
                        LoadGrid.Visibility = Visibility.Hidden;
                        FinishGrid.Visibility = Visibility.Hidden;
                    }));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                //读取错误
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    errorGrid.Visibility = Visibility.Visible;
                    LoadGrid.Visibility = Visibility.Hidden;
                    FinishGrid.Visibility = Visibility.Hidden;
                }));
            }
        }

        private void init()
        {
            errorGrid.Visibility = Visibility.Hidden;
            LoadGrid.Visibility = Visibility.Visible;
            FinishGrid.Visibility = Visibility.Hidden;

            Thread srdThread = new Thread(() => { DoUpdate(); });
            // As a background thread, a pending request does not keep the process alive after the
            // windows close.
            srdThread.IsBackground = true;
            srdThread.Start();
        }

        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts as a retry: resets the grids and starts a fresh request thread.
            init();
        }

        private void makeurl(String _url, String _id, String _userid)
        {
            QrCode qrCode;

            StringBuilder sb = new StringBuilder();
            sb.Append("<id>").Append(_id).Append("</id>");
            sb.Append("<userid>").Append(_userid).Append("</userid>");

            //加密
            string param = string.Empty;
            if (WsFunc.ws != null)
            {
                // The service delegate is called with an empty id, and its result is
                // AES-encrypted.
                param = MakeResource.Utils.AesEncrypt(WsFunc.ws("", sb.ToString()));
            }

            // Only "+" is escaped, so it is not read as a space in the query string; for example a
            // param of "ab+c=" becomes "?id=ab%2Bc=".
            string msg = _url + "?id=" + param.Replace("+", "%2B");

            // Level M error correction trades some capacity for recovery from damaged modules.
            QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.M);

            Dispatcher.BeginInvoke(new Action(() =>
            {
                // TryEncode fails if the URL does not fit in a QR code at this level; the error
                // grid is shown in that case.
                if (qrEncoder.TryEncode(msg, out qrCode))
                {
                    GraphicsRenderer renderer =
                        new GraphicsRenderer(
                            new FixedModuleSize(
                                5/* => magnification factor 'scale', @96dpi equals ~one dpi/dot per module);*/,
                                QuietZoneModules.Two/* => how broad is the mandatory white margin around image/matrix;*/), 
                            System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
                    using (var ms = new MemoryStream())
                    {
                        renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, ms);
                    
                        BitmapImage _bitmapImage = new BitmapImage();
                        _bitmapImage.BeginInit();
                        _bitmapImage.StreamSource = ms;
                        // OnLoad reads the whole stream during EndInit, so the image stays valid
                        // after the MemoryStream is disposed; Freeze makes it read-only.
                        _bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        _bitmapImage.EndInit();
                        _bitmapImage.Freeze();
                        qr_image.Source = _bitmapImage;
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

        private void W_Finish_OnClosed(object sender, EventArgs e)
        {
            Close();
        }
    }
}
