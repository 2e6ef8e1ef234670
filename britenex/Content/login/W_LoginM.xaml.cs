/*
 * Runs a small registration window that shows one of several grids at a time and resizes itself to
 * fit. The user enters a tax code and an 11-character phone number. SendCode posts them to a web
 * service on a background thread, parses the nested XML reply, stores the returned verification
 * code in RevCode and sends UI changes back through the Dispatcher. The isLoad flag blocks the
 * panel toggle while a request is running. A one-second DispatcherTimer counts js down before the
 * code button is re-enabled. The code the user types is checked against RevCode before the
 * password pair is accepted.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using britenex.Utils;
using MahApps.Metro.Controls.Dialogs;

namespace britenex.Content.login
{
    /// <summary>
    /// W_LoginM.xaml 的交互逻辑
    /// </summary>
    public partial class W_LoginM : MetroWindow
    {
        private string MESSAGEERROR = "数据校验错误";
        /// <summary>
        /// Matches an optional leading minus, digits and an optional decimal fraction. The phone
        /// check adds an exact length of 11, so "12345678901" passes and "1234567890" (10
        /// characters) fails.
        /// </summary>
        private Regex regex = new Regex("^(-)?\\d+(\\.\\d+)?$");
        /// <summary>
        /// Ticks once a second after a successful send. Its Tick handler is attached once in
        /// OnLoaded, and the timer is stopped in OnUnloaded.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        private string SidSendCode = "SCJS_GARMEDEX_USER_YZ";
        /// <summary>
        /// Seconds left before the code button is re-enabled. It is set to 30 on a successful send
        /// and decremented by timer_Tick.
        /// </summary>
        private int js = 0;
        /// <summary>
        /// True while a send request runs on the worker thread. While it is set,
        /// ButtonBaseRegister_OnClick returns early, so the panels are not swapped under a pending
        /// result.
        /// </summary>
        private bool isLoad = false;
        /// <summary>
        /// Verification code returned by the service, written on the worker thread. Empty means no
        /// code has been received yet.
        /// </summary>
        private string RevCode = string.Empty;
        /// <summary>
        /// The last validated tax code and phone are kept so ButtonBaseSendRely_OnClick can resend
        /// without reading the text boxes again.
        /// </summary>
        private string TaxCode = string.Empty;
        private string Phone = string.Empty;
        private string Pwd = string.Empty;

        public W_LoginM()
        {
            InitializeComponent();
        }

        private void W_LoginM_OnLoaded(object sender, RoutedEventArgs e)
        {

            GridLogin.Visibility = Visibility.Visible;
            GridRegister.Visibility = Visibility.Hidden;
            GridSendCode.Visibility = Visibility.Hidden;
            GridRegisterUser.Visibility = Visibility.Hidden;

            // Starts at the login panel height; the toggle switches the height between 200 and
            // 300.
            Height = 200;

            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += timer_Tick;
        }

        private void ButtonBaseRegister_OnClick(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                return;
            }

            // If the send-code or register-user panel is showing, GridLogin is hidden, so a click
            // returns to the login panel.
            if (this.GridLogin.Visibility == Visibility.Hidden)
            {
                GridLogin.Visibility = Visibility.Visible;
                GridRegister.Visibility = Visibility.Hidden;
                GridSendCode.Visibility = Visibility.Hidden;
                GridRegisterUser.Visibility = Visibility.Hidden;
            }
            else if (this.GridLogin.Visibility == Visibility.Visible)
            {
                GridLogin.Visibility = Visibility.Hidden;
                GridRegister.Visibility = Visibility.Visible;
                GridSendCode.Visibility = Visibility.Hidden;
                GridRegisterUser.Visibility = Visibility.Hidden;
            }

            // Title, height and button text follow the panel state just chosen above.
            if (this.GridLogin.Visibility == Visibility.Visible)
            {
                this.Title = "用户登陆";
                Height = 200;
                TitleBtnContent.Text = "注册";
            }
            else
            {
                this.Title = "用户注册";
                Height = 300;
                TitleBtnContent.Text = "登陆";
            }
        }

        private void ButtonBasePhoneCode_OnClick(object sender, RoutedEventArgs e)
        {

            var taxcode = TextBoxRegTaxcode.Text;
            var phone = TextBoxRegPhone.Text;

            // The tax code only has to be non-blank; the untrimmed text is what gets stored.
            if (string.IsNullOrEmpty(taxcode.Trim()))
            {
                DialogManager.ShowMessageAsync(this, MESSAGEERROR, "请输入税号");
                return;
            }

            // The trimmed phone must be exactly 11 characters and match the numeric regex.
            if (string.IsNullOrEmpty(phone.Trim()) || phone.Trim().Length != 11 || (!regex.IsMatch(phone.Trim())))
            {
                DialogManager.ShowMessageAsync(this, MESSAGEERROR, "请输入正确的手机号码");
                return;
            }
            this.TaxCode = taxcode;
            this.Phone = phone;
            this.SendCode();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Trace: with js=30, successive ticks show 29 down to 0. The tick after it reaches 0
            // stops the timer and restores the button.
            if (js <= 0)
            {
                var dt = sender as DispatcherTimer;
                if (dt != null)
                {                 
                     dt.Stop();
                     ButtonCode.Content = "获取验证码";
                     ButtonCode.IsEnabled = true;
                     return;
                }
            }
            else
            {
                js--;
                ButtonCode.Content = "剩余：" + js + "秒";
            }
        }

        private void SendCode()
        {
            GridLogin.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Hidden;
            GridSendCode.Visibility = Visibility.Visible;
            // Shows the loading state of the send-code panel until the worker reports back.
            GridSendCodeLoading.Visibility = Visibility.Visible;
            GridSendCodeError.Visibility = Visibility.Hidden;
            GridRegisterUser.Visibility = Visibility.Hidden;
            isLoad = true;
            var th = new Thread(() =>
            {
                try
                {
                    var SR = new System.Text.StringBuilder();
                    // The tax code is XML-escaped. The phone is appended as-is and only reaches
                    // this point after the numeric check.
                    SR.Append("<taxcode>").Append(System.Security.SecurityElement.Escape(TaxCode)).Append("</taxcode>");
                    SR.Append("<phone>").Append(Phone).Append("</phone>");
                    var result = NetUtil.DoWs(SidSendCode, SR.ToString());
                    var xd = new System.Xml.XmlDocument();
                    xd.LoadXml(result);
                    // A successful reply has code "0" under /SCJS. body/mx holds a second XML
                    // document as text, which is re-parsed into the same XmlDocument to read CV.
                    if (xd.SelectSingleNode("/SCJS/code").InnerText == "0")
                    {
                        var jg = xd.SelectSingleNode("/SCJS/body/mx").InnerText;
                        xd.LoadXml(jg);
                        if (xd.SelectSingleNode("/SCJS/CV") != null)
                        {
                            RevCode = xd.SelectSingleNode("/SCJS/CV").InnerText;   
                            // This lambda runs on a worker thread, so control changes must be
                            // posted to the dispatcher.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    GridLogin.Visibility = Visibility.Hidden;
                                    GridRegister.Visibility = Visibility.Visible;
                                    GridSendCode.Visibility = Visibility.Hidden;
                                    GridRegisterUser.Visibility = Visibility.Hidden;
                                    isLoad = false;

                                    ButtonCode.IsEnabled = false;
                                    // Starts the 30-second countdown that keeps the code button
                                    // disabled.
                                    js = 30;
                                    timer.Start();
                                }));
                        }
                        else
                        {
                            throw new Exception("参数异常");
                        }
                    }
                    else
                    {
                        // For a non-zero code, the service's msg text becomes the exception
                        // message shown in the error tooltip.
                        throw new Exception(xd.SelectSingleNode("/SCJS/msg").InnerText);
                    }
                }
                catch (Exception e)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridLogin.Visibility = Visibility.Hidden;
                        GridRegister.Visibility = Visibility.Hidden;
                        GridSendCode.Visibility = Visibility.Visible;
                        GridSendCodeLoading.Visibility = Visibility.Hidden;
                        GridSendCodeError.Visibility = Visibility.Visible;
                        GridRegisterUser.Visibility = Visibility.Hidden;
                        isLoad = false;

                        // The error text goes on the label's tooltip, not its content. If no Label
                        // is returned, the message is not shown.
                        Label lb = ControlsSearchHelper.GetChildObject<Label>(GridSendCodeError, "");
                        if (lb != null)
                        {
                            lb.ToolTip = e.Message;
                        }
                    }));
                }
            }) ;
            // As a background thread, it does not keep the process alive if the window closes
            // mid-request.
            th.IsBackground = true;
            th.Start();
        }

        private void W_LoginM_OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.timer.Stop();
        }

        private void ButtonBaseRegisterUser_OnClick(object sender, RoutedEventArgs e)
        {
            var recCode = TextBoxRecCode.Text;
            var pass = PasswordBox.Password;
            var passq = PasswordBoxQ.Password;

            // The match is exact and case-sensitive, with no trimming. While RevCode is empty
            // every input is rejected, so a code must have been received first.
            if (string.IsNullOrEmpty(this.RevCode) || recCode != this.RevCode)
            {
                DialogManager.ShowMessageAsync(this, MESSAGEERROR, "验证码不正确");
                return;
            }

            if (pass != passq)
            {
                DialogManager.ShowMessageAsync(this, MESSAGEERROR, "两次输入的密码不一致");
                return;
            }
            // The password is kept only after both the code check and the match check pass.
            Pwd = pass;
        }

        private void ButtonBaseSendRely_OnClick(object sender, RoutedEventArgs e)
        {
            // Resends with the TaxCode and Phone saved by the last successful validation, skipping
            // the text-box checks.
            this.SendCode();
        }

        private void RegisterUser()
        {
            GridLogin.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Hidden;
            GridSendCode.Visibility = Visibility.Hidden;
            GridRegisterUserLoading.Visibility = Visibility.Visible;
            GridRegisterUserError.Visibility = Visibility.Hidden;
            GridRegisterUser.Visibility = Visibility.Visible;
            isLoad = true;
            var th = new Thread(() =>
                {

                });
            th.IsBackground = true;
            th.Start();
        }
    }
}
