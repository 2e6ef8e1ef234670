/*
 * Drives a password reset form in two steps: the user enters a tax code and an 11-character phone
 * number to request a verification code, then enters a new password twice along with that code.
 * SendCode and UpdatePassword each run their web service call on a background thread kept in the
 * shared thread field. They post every control change back through the Dispatcher. The code
 * returned by the service is kept in RevCode and compared with the user's entry before
 * UpdatePassword is called. A one-second DispatcherTimer counts down before the code button can be
 * pressed again.
 */
using britenex.Utils;
using britenex.Utils.DataBase;
using Path = System.Windows.Shapes.Path;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Threading;
using System.Xml;
using britenex.Model;

namespace britenex.Content.login
{
    /// <summary>
    /// UC_CH_PW.xaml 的交互逻辑
    /// </summary>
    public partial class UC_CH_PW : UserControl
    {
        /// <summary>
        /// Ancestor login window found on Loaded. It stays null when the control is hosted
        /// elsewhere, and SD then falls back to a MessageBox.
        /// </summary>
        private W_Login_Main main;
        private string TaxCode = string.Empty;
        private string Phone = string.Empty;
        private string Pwd = string.Empty;
        private string RevCode = string.Empty;
        /// <summary>
        /// Seconds left before another code request is allowed. SendCode sets it to 30 on success,
        /// and timer_Tick counts it down.
        /// </summary>
        private int jg = 0;
        /// <summary>
        /// Accepts an optional leading minus, digits, and an optional dot-and-digits part. The
        /// phone check pairs it with an exact length of 11.
        /// </summary>
        Regex regex = new Regex("^(-)?\\d+(\\.\\d+)?$");
        /// <summary>
        /// Ticks once per second (interval set in the constructor) while the resend countdown runs.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Shared by SendCode and UpdatePassword, so UpdatePassword can see and abort whichever
        /// worker was started last.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Service identifiers passed as the first argument to NetUtil.DoWs, one for sending the
        /// code and one for updating the password.
        /// </summary>
        private string SidSendCode = "SCJS_GARMEDEX_PWD_YZM";
        private string SidUpdatePwd = "SCJS_GARMEDEX_PWD_UPDATE";

        public UC_CH_PW()
        {
            InitializeComponent();
            // Starts on GridLoad with the send and reset panels hidden. The timer is only wired
            // here and is started later by a successful SendCode.
            GridLoad.Visibility = Visibility.Visible;
            GridSendCode.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Hidden;
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += timer_Tick;
        }


        /// <summary>
        /// Each tick with jg above zero decrements it and shows the remaining seconds. Once jg is
        /// zero or less, the tick stops the timer and restores the button. Starting from 30, ticks
        /// 1 to 30 show 29 down to 0, and tick 31 re-enables the button.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            if (jg <= 0)
            {
                System.Windows.Threading.DispatcherTimer T = sender as System.Windows.Threading.DispatcherTimer;
                if (T != null)
                {
                    T.Stop();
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

        /// <summary>
        /// 获取验证码
        /// </summary>
        private void ButtonBasePhoneCode_OnClick(object sender, RoutedEventArgs e)
        {
            string _taxcode = TextBoxRegTaxcode.Text;
            string _phone = TextBoxRegPhone.Text;

            // Only the trimmed text is checked, but the untrimmed text is what gets stored and
            // sent.
            if (string.IsNullOrEmpty(_taxcode.Trim()))
            {
                SD("数据校验", "请输入税号");
                return;
            }
            if (string.IsNullOrEmpty(_phone.Trim()) || _phone.Trim().Length != 11 || !regex.IsMatch(_phone.Trim()))
            {
                if (this.main != null)
                {
                    this.main.SD("数据校验", "请输入正确的手机号码");
                }
                else
                {
                    MessageBox.Show("请输入正确的手机号码");
                }
                return;
            }

            // Stored only after both checks pass. The reset step later validates these stored
            // fields, not the text boxes, so a code must be requested first.
            TaxCode = _taxcode;
            Phone = _phone;

            SendCode();

        }

        /// <summary>
        /// Validates the reset form and then calls UpdatePassword. Both password boxes must be
        /// non-blank after trimming and must match exactly, untrimmed.
        /// </summary>
        private void ButtonBaseRegisterUser_OnClick(object sender, RoutedEventArgs e)
        {
            string _pwd = PasswordBox.Password;
            string _pwdq = PasswordBoxQ.Password;
            string _revCode = TextBoxRecCode.Text;

            if (string.IsNullOrEmpty(TaxCode.Trim()))
            {
                SD("数据校验", "请输入税号");
                return;
            }
            if (string.IsNullOrEmpty(_pwd.Trim()) || string.IsNullOrEmpty(_pwdq.Trim()))
            {
                SD("数据校验", "请输入密码");
                return;
            }
            if (_pwd != _pwdq)
            {
                SD("数据校验", "两次输入的密码不一致");
                return;
            }
            // The entered code must match RevCode exactly. An empty RevCode (no successful send
            // yet, or a send still running) always fails this check.
            if (string.IsNullOrEmpty(RevCode) || RevCode != _revCode)
            {
                SD("数据校验", "验证码不正确");
                return;
            }

            Pwd = _pwd;

            UpdatePassword();

        }



        /// <summary>
        /// Looks up the hosting W_Login_Main so that messages and the switch back to login can go
        /// through it.
        /// </summary>
        private void UC_Register_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.main = ControlsSearchHelper.GetParentObject<W_Login_Main>(this, null);
        }

        /// <summary>
        /// Shows the sending panel, then calls the service on a background thread. Success yields a
        /// nested XML payload that holds the code.
        /// </summary>
        private void SendCode()
        {
            GridSendCode.Visibility = Visibility.Visible;
            GridSendCodeing.Visibility = Visibility.Visible;
            GridSendCodeError.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Hidden;
            // Cleared before the request so that a code from an earlier send cannot pass
            // validation while this one runs or after it fails.
            RevCode = string.Empty;

            thread = new Thread(() =>
            {
                try
                {
                    StringBuilder paramBuilder = new StringBuilder();
                    // The tax code is XML-escaped with SecurityElement.Escape. The phone has
                    // already passed the numeric check.
                    paramBuilder.Append("<taxcode>").Append(SecurityElement.Escape(TaxCode)).Append("</taxcode>");
                    paramBuilder.Append("<phone>").Append(Phone).Append("</phone>");

                    string resul = NetUtil.DoWs(this.SidSendCode, paramBuilder.ToString());

                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(resul);

                    // A missing node makes SelectSingleNode return null, and the
                    // NullReferenceException lands in the catch below like any other failure.
                    string code = xmlDocument.SelectSingleNode("/SCJS/code").InnerText;
                    string msg = xmlDocument.SelectSingleNode("/SCJS/msg").InnerText;

                    if (code == "0")
                    {
                        // On code "0", the text of body/mx is itself an XML document and replaces
                        // the outer one for the next lookup.
                        resul = xmlDocument.SelectSingleNode("/SCJS/body/mx").InnerText;
                        xmlDocument.LoadXml(resul);
                        if (xmlDocument.SelectSingleNode("/SCJS/CV") != null)
                        {
                            // RevCode is written on the worker thread before the UI update is
                            // queued.
                            RevCode = xmlDocument.SelectSingleNode("/SCJS/CV").InnerText;
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                GridSendCode.Visibility = Visibility.Hidden;
                                GridSendCodeing.Visibility = Visibility.Hidden;
                                GridRegister.Visibility = Visibility.Hidden;

                                DgUtil.showTip(null, "验证码已发送请注意查收", DgUtil._INFO);

                                // Starts the 30-second lockout of the code button. The countdown
                                // itself runs in timer_Tick.
                                jg = 30;
                                ButtonCode.IsEnabled = false;
                                timer.Start();
                            }));
                        }
                        else
                        {
                            // A successful reply without CV is treated as a failure and reaches
                            // the error panel in the catch.
                            throw new Exception("参数异常");
                        }

                    }
                    else if (code != "-9999" && code != "-999")
                    {
                        // Any non-zero code other than the two handled by the else branch shows
                        // the service message and closes the panels without the error view.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            SD("", msg);

                            GridSendCode.Visibility = Visibility.Hidden;
                            GridRegisterLoad.Visibility = Visibility.Hidden;
                            GridRegisterLoad.Visibility = Visibility.Hidden;
                            GridRegisterError.Visibility = Visibility.Hidden;
                        }));
                    }
                    else
                    {
                        // Those two codes are rethrown with the service message so that the catch
                        // shows the send error panel.
                        throw new Exception(xmlDocument.SelectSingleNode("/SCJS/msg").InnerText);
                    }

                }
                catch (Exception ex)
                {
                    // Shows the send error panel with the exception text as the tooltip of its
                    // first Label child. The timer is stopped so a failed send never leaves the
                    // button locked.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridSendCode.Visibility = Visibility.Visible;
                        GridSendCodeing.Visibility = Visibility.Hidden;
                        GridSendCodeError.Visibility = Visibility.Visible;
                        GridRegister.Visibility = Visibility.Hidden;

                        Label contentLabel = ControlsSearchHelper.GetChildObject<Label>(GridSendCodeError, "");
                        if (contentLabel != null)
                        {
                            contentLabel.ToolTip = ex.Message;
                        }

                        timer.Stop();
                    }));
                }

            }) { IsBackground = true };
            thread.Start();
        }

        private void UC_Register_OnUnloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Retries with the TaxCode and Phone stored by the last successful validation.
        /// </summary>
        private void ButtonBaseSendRely_OnClick(object sender, RoutedEventArgs e)
        {
            SendCode();
        }

        /// <summary>
        /// Routes a message to the host window when one was found, otherwise to a MessageBox that
        /// shows only msg and drops the title.
        /// </summary>
        private void SD(string title, string msg)
        {
            if (this.main != null)
            {
                this.main.SD(title, msg);
            }
            else
            {
                MessageBox.Show(msg);
            }
        }

        /// <summary>
        /// Retries with the previously validated Pwd, TaxCode and Phone without checking the form
        /// again.
        /// </summary>
        private void ButtonBaseRegisterRely_OnClick(object sender, RoutedEventArgs e)
        {
            UpdatePassword();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        private void UpdatePassword()
        {
            GridSendCode.Visibility = Visibility.Hidden;
            GridRegister.Visibility = Visibility.Visible;
            GridRegisterLoad.Visibility = Visibility.Visible;
            GridRegisterError.Visibility = Visibility.Hidden;
            // Both workers share one field, so a still-running earlier worker (such as a send) is
            // aborted before it is replaced.
            if (thread != null && thread.ThreadState == ThreadState.Running)
            {
                thread.Abort();
            }

            thread = new Thread(() =>
            {
                try
                {
                    StringBuilder paramBuilder = new StringBuilder();
                    paramBuilder.Append("<taxcode>").Append(SecurityElement.Escape(TaxCode)).Append("</taxcode>");
                    paramBuilder.Append("<phone>").Append(Phone).Append("</phone>");
                    // The password is XML-escaped before being placed in the request.
                    paramBuilder.Append("<pwd>").Append(SecurityElement.Escape(Pwd)).Append("</pwd>");
                    string resul = NetUtil.DoWs(this.SidUpdatePwd, paramBuilder.ToString());

                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(resul);
                    string msg = xmlDocument.SelectSingleNode("/SCJS/msg").InnerText;
                    string code = xmlDocument.SelectSingleNode("/SCJS/code").InnerText;

                    if (code == "0")
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           GridSendCode.Visibility = Visibility.Hidden;
                           GridRegister.Visibility = Visibility.Hidden;

                           SD("", msg);

                           // Runs on the UI thread inside the queued action, before the host
                           // switches back to the login view.
                           RefreshDb(TaxCode);
                           if (main != null)
                           {
                               main.ShowLoginByTaxCode(TaxCode);
                           }

                       }));
                    }
                    else if (code != "-9999" && code != "-999")
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GridSendCode.Visibility = Visibility.Hidden;
                            GridRegister.Visibility = Visibility.Hidden;
                            GridRegisterLoad.Visibility = Visibility.Hidden;
                            GridRegisterError.Visibility = Visibility.Hidden;
                            SD("", msg);
                        }));
                    }
                    else
                    {
                        // Same treatment of the two special codes as in SendCode: the service
                        // message becomes the text of the reset error panel.
                        throw new Exception(msg);
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridSendCode.Visibility = Visibility.Hidden;
                        GridRegisterLoad.Visibility = Visibility.Hidden;
                        GridRegisterError.Visibility = Visibility.Visible;

                        // Unlike SendCode's error handling, this puts the message into the label's
                        // Content rather than its tooltip.
                        Label contentLabel = ControlsSearchHelper.GetChildObject<Label>(GridRegisterError, "");
                        if (contentLabel != null)
                        {
                            contentLabel.Content = ex.Message;
                        }
                    }));
                }

            });
            thread.IsBackground = true;
            thread.Start();


        }

        /// <summary>
        /// Sets rem to 'N' for every local user row with this tax code, so UC_Login's startup query
        /// (rem='Y') no longer fills that account's stored password.
        /// </summary>
        private void RefreshDb(string taxcode)
        {
            DbUtil dbUtil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
            dbUtil.ExecuteNonQuery(SysInfo.db_name, "update " + DbInfo.TableNameUser + " set rem='N' where taxcode=@taxcode", new SQLiteParameter[] { new SQLiteParameter("@taxcode", taxcode) });
        }
    }
}
