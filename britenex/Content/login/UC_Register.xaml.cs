/*
 * Drives a two-step registration flow: the user enters a tax code and phone number to request a
 * verification code, then enters a password and that code to register. Each network call runs on a
 * background thread through NetUtil.DoWs, parses an XML reply with code and msg nodes, and queues
 * panel changes back through the Dispatcher. The code returned by the first call is kept in
 * RevCode and compared locally before the second call is made. TaxCode and Phone are captured only
 * when a code request passes validation, and registration and both retry buttons reuse them.
 */
using britenex.Utils;
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using britenex.Model;

namespace britenex.Content.login
{
    /// <summary>
    /// UC_Register.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Register : UserControl
    {
        /// <summary>
        /// Ancestor login window found on load. It is null when the control is hosted elsewhere,
        /// and messages then fall back to MessageBox.
        /// </summary>
        private W_Login_Main main;
        /// <summary>
        /// Set only after a code request passes validation, so registration and retries use the tax
        /// code the code was sent for, not the current text box value.
        /// </summary>
        private string TaxCode = string.Empty;
        private string Phone = string.Empty;
        private string Pwd = string.Empty;
        /// <summary>
        /// Verification code taken from the send-code reply. Each request clears it, and the worker
        /// thread writes it.
        /// </summary>
        private string RevCode = string.Empty;
        /// <summary>
        /// Seconds left before the code button is enabled again. It is set to 30 when a code is
        /// sent and counted down by timer_Tick.
        /// </summary>
        private int jg;
        /// <summary>
        /// Holds whichever worker, send-code or register, was started last.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Accepts an optional minus sign, digits and an optional fractional part. Together with
        /// the 11-character length check it filters phone input.
        /// </summary>
        private Regex regex = new Regex(@"^(-)?\d+(\.\d+)?$");

        DispatcherTimer timer = new DispatcherTimer();

        private string SidSendCode = "SCJS_GARMEDEX_USER_YZ";
        private string SidRegisterUser = "SCJS_GARMEDEX_USER_REGISTER";

        public UC_Register()
        {
            InitializeComponent();

            GridLoad.Visibility = Visibility.Visible;
            GridSendCode.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Hidden;


            // One-second ticks drive the countdown shown on the code button.
            timer.Interval = new TimeSpan(0,0,1);
            timer.Tick += new EventHandler(timer_Tick);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Starting from 30, ticks 1 through 30 show 29 down to 0 and the 31st tick stops the
            // timer, so the button stays disabled for about 31 seconds.
            if (jg <= 0)
            {
                // Stops the timer that raised this tick and restores the button text and state.
                DispatcherTimer timer = sender as DispatcherTimer;
                if (timer != null)
                {
                    timer.Stop();
                    ButtonCode.Content = "获取验证码";
                    ButtonCode.IsEnabled = true;
                }
            }
            else
            {
                jg--;
                ButtonCode.Content = "剩余：" + jg + "秒";
            }
        }

        private void ButtonBasePhoneCode_OnClick(object sender, RoutedEventArgs e)
        {
            string taxcode = TextBoxRegTaxcode.Text;
            string phone = TextBoxRegPhone.Text;
            if (string.IsNullOrEmpty(taxcode.Trim()))
            {
                SD("数据校验", "请输入税号");
                return;
            }
            // The trimmed value must be exactly 11 characters and match the numeric regex. For
            // example, 13800138000 passes, while 1380013800 (10 digits) or 138001380ab fails.
            if (string.IsNullOrEmpty(phone.Trim()) || phone.Trim().Length != 11 || !regex.IsMatch(phone.Trim()))
            {
                if (this.main != null)
                    this.main.SD("数据校验", "请输入正确的手机号码");
                else
                    MessageBox.Show("请输入正确的手机号码");
                return;
            }

            TaxCode = taxcode;
            Phone = phone;

            SendCode();
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBaseRegisterUser_OnClick(object sender, RoutedEventArgs e)
        {
            string pwd = PasswordBox.Password;
            string rePwd = PasswordBoxQ.Password;
            string recCode = TextBoxRecCode.Text;

            // Checks the stored field, not the text box, so this fails until a code request has
            // passed validation.
            if (string.IsNullOrEmpty(TaxCode.Trim()))
            {
                SD("数据校验", "请输入税号");
                return;
            }
            // Blank-only passwords are rejected, but the comparison and the stored value use the
            // untrimmed text, so "abc " and "abc" count as different.
            if (string.IsNullOrEmpty(pwd.Trim()) || string.IsNullOrEmpty(rePwd.Trim()))
            {
                SD("数据校验", "请输入密码");
                return;
            }
            if (pwd != rePwd)
            {
                SD("数据校验", "两次输入的密码不一致");
                return;
            }
            // An empty RevCode means no code has been received yet, either because none was
            // requested or because a new request is still pending.
            if (string.IsNullOrEmpty(RevCode) || RevCode != recCode)
            {
                SD("数据校验", "验证码不正确");
                return;
            }



            Pwd = pwd;

            RegisterUser();
        }

        private void UC_Register_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Resolves the hosting login window once the control is loaded; before this, main is
            // null.
            this.main = ControlsSearchHelper.GetParentObject<W_Login_Main>(this,null);
            
        }

        #region 发送验证码

        private void SendCode()
        {
            // Shows the sending panel with its progress part and hides the error part and the
            // register panel until the worker reports back.
            GridSendCode.Visibility = Visibility.Visible;
            GridSendCodeing.Visibility = Visibility.Visible;
            GridSendCodeError.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Hidden;

            // With the previous code cleared, registration can't go ahead with an old code while
            // this request is pending or after it fails.
            RevCode = string.Empty;

            thread = new Thread(() =>
                {


                    try
                    { 
             
                        StringBuilder reqBody = new StringBuilder();
                        // The tax code is free text and is XML-escaped; the phone is appended as
                        // entered after passing the numeric check.
                        reqBody.Append("<taxcode>").Append(SecurityElement.Escape(TaxCode)).Append("</taxcode>");
                        reqBody.Append("<phone>").Append(Phone).Append("</phone>");

                        string req = NetUtil.DoWs(SidSendCode, reqBody.ToString());
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml(req);

                        // SelectSingleNode returns null for a missing node, so a reply without
                        // code or msg throws here and the catch block shows the failure.
                        string code = xmlDocument.SelectSingleNode("/SCJS/code").InnerText;
                        string msg = xmlDocument.SelectSingleNode("/SCJS/msg").InnerText;
                        if (code == "0")
                        {
                            // On success the mx node's text is itself an XML document, loaded into
                            // the same XmlDocument so that /SCJS/CV is looked up in the inner
                            // document.
                            string body = xmlDocument.SelectSingleNode("/SCJS/body/mx").InnerText;
                            xmlDocument.LoadXml(body);
                            // A success reply without a CV node is treated as an error and shown
                            // in the error panel.
                            if (xmlDocument.SelectSingleNode("/SCJS/CV") != null)
                            {
                                RevCode = xmlDocument.SelectSingleNode("/SCJS/CV").InnerText;
                                // Control changes must run on the UI thread, so they are queued
                                // with BeginInvoke.
                                Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        this.GridSendCode.Visibility = Visibility.Hidden;
                                        GridSendCodeing.Visibility = Visibility.Hidden;
                                        GridRegister.Visibility = Visibility.Hidden;
                                        DgUtil.showTip(null, "验证码已发送请注意查收", DgUtil._INFO);
                                        // Starts the 30-second lockout of the code button.
                                        jg = 30;
                                        ButtonCode.IsEnabled = false;
                                        timer.Start();
                                    }));
                            }
                            else throw new Exception("参数异常");
                        }
                        else if (code != "-9999" && code != "-999")
                        {
                            // Any code other than 0, -9999 and -999 is a business error: the
                            // server message is shown and the sending panel closed, with no error
                            // panel.
                            Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.SD("", msg);
                                    GridSendCode.Visibility = Visibility.Hidden;
                                    GridRegisterLoad.Visibility = Visibility.Hidden;
                                    GridRegisterLoad.Visibility = Visibility.Hidden;
                                    GridRegisterError.Visibility = Visibility.Hidden;
                                }));
                        }
                        else
                        {
                            // The codes -9999 and -999 are rethrown so they reach the catch block
                            // and show the error panel.
                            throw new Exception(xmlDocument.SelectSingleNode("/SCJS/msg").InnerText);
                        }
                    }
                    catch (Exception err)
                    {
                        // Every failure path, including parse errors and missing nodes, ends here.
                        // The error part of the sending panel is shown with the message as the
                        // label's tooltip.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.GridSendCode.Visibility = Visibility.Visible;
                                GridSendCodeing.Visibility = Visibility.Hidden;
                                GridSendCodeError.Visibility = Visibility.Visible;
                                GridRegister.Visibility = Visibility.Hidden;
                                Label label = ControlsSearchHelper.GetChildObject<Label>(GridSendCodeError, "");
                                if (label != null)
                                {
                                    label.ToolTip = err.Message;
                                }

                                timer.Stop();
                            }));
                    }
                });
            thread.IsBackground = true;
            thread.Start();
        }
        #endregion

        private void UC_Register_OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonBaseSendRely_OnClick(object sender, RoutedEventArgs e)
        {
            // Retry repeats the request with the stored TaxCode and Phone, without validating them
            // again.
            SendCode();
        }

        /// <summary>
        /// Routes messages to the login window's SD when that window was found, otherwise to a
        /// plain MessageBox that shows only the message text.
        /// </summary>
        private void SD(string title, string msg)
        {
            if (this.main != null)
                this.main.SD(title, msg);
            else
                MessageBox.Show(msg);
        }

        private void ButtonBaseRegisterRely_OnClick(object sender, RoutedEventArgs e)
        {
            // Retry resends registration with the stored tax code, phone and password, skipping
            // the checks in the register click handler.
            RegisterUser();
        }

        #region
        private void RegisterUser()
        {
            // Shows the register panel with its progress part and hides the send-code panel.
            GridSendCode.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Visible;
            GridRegisterLoad.Visibility = Visibility.Visible;
            GridRegisterError.Visibility = Visibility.Hidden;

            // Both requests share the thread field, so the worker aborted here can be a
            // still-running send-code request.
            if (thread != null && thread.ThreadState == ThreadState.Running)
            {
                thread.Abort();
            }

            thread = new Thread(() =>
                {

                    try
                    {

                        StringBuilder reqBody = new StringBuilder();
                        // The tax code and password are XML-escaped, and the password is sent as
                        // entered, untrimmed.
                        reqBody.Append("<taxcode>").Append(SecurityElement.Escape(TaxCode)).Append("</taxcode>");
                        reqBody.Append("<phone>").Append(Phone).Append("</phone>");
                        reqBody.Append("<pwd>").Append(SecurityElement.Escape(Pwd)).Append("</pwd>");

                        string req = NetUtil.DoWs(SidRegisterUser, reqBody.ToString());
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml(req);
                        var msg = xmlDocument.SelectSingleNode("/SCJS/msg").InnerText;
                        string code = xmlDocument.SelectSingleNode("/SCJS/code").InnerText;
                        // On success the server message is shown and, if the login window is
                        // known, it switches to login with the registered tax code.
                        if (code == "0")
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.GridSendCode.Visibility = Visibility.Hidden;
                                GridRegister.Visibility = Visibility.Hidden;
                               
                                this.SD("", msg);
                                if (this.main != null)
                                {
                                    this.main.ShowLoginByTaxCode(TaxCode);
                                }
                            }));
                        }
                        else if (code != "-9999" && code != "-999")
                        {
                            // Business errors close both panels and show the server message.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.GridSendCode.Visibility = Visibility.Hidden;
                                GridRegister.Visibility = Visibility.Hidden;
                                GridRegisterLoad.Visibility = Visibility.Hidden;
                                GridRegisterError.Visibility = Visibility.Hidden;
                                this.SD("", msg);
                            }));
                        }
                        else
                        {
                            // The reserved codes -9999 and -999 go to the catch block, like
                            // transport or parse failures.
                            throw new Exception(msg);
                        }
                    }
                    catch (Exception err)
                    {
                        // Unlike the send-code error, the message goes into the label's content
                        // rather than its tooltip, and the register panel stays visible with its
                        // error part shown.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.GridSendCode.Visibility = Visibility.Hidden;
                                GridRegisterLoad.Visibility = Visibility.Hidden;
                                GridRegisterError.Visibility = Visibility.Visible;
                                Label label = ControlsSearchHelper.GetChildObject<Label>(GridRegisterError, "");
                                if (label != null)
                                {
                                    label.Content = err.Message;
                                }
                            }));
                    }
                });
            thread.IsBackground = true;
            thread.Start();
        }
        #endregion

    }
}
