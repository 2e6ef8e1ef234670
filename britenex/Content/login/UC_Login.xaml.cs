/*
 * Handles the login form. On load, a background thread fills the fields from the first local
 * SQLite user row marked rem='Y', unless a tax code is already present. Submitting validates the
 * inputs and runs DoLogin on another thread. On a success code, DoLogin parses the nested XML
 * reply and sets SysInfo.LoginId and SysInfo.jspInfo.UserInfo. It then writes the password and
 * remember flag to the local table through refreshDb and hands control to the host window's
 * LoginFinish. The SetLoginUser overloads let the host fill the form and abort the startup read so
 * it cannot overwrite their values.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using britenex.Model;
using britenex.pojo;
using britenex.Utils;
using britenex.Utils.DataBase;

namespace britenex.Content.login
{
    /// <summary>
    /// UC_Login.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Login : UserControl
    {
        private string TaxCode;
        private string Pwd;
        private string IsRem = string.Empty;
        private W_Login_Main main;
        private DbUtil dbUtil;
        /// <summary>
        /// Kept so that SetLoginUser can abort the startup read of remembered credentials.
        /// </summary>
        private Thread threadReadTaxCode;
        /// <summary>
        /// Service identifier passed to NetUtil.DoWs for the login call.
        /// </summary>
        private string SidLogin = "SCJS_GARMEDEX_USER_LOGIN";
        public UC_Login()
        {
            InitializeComponent();
            TaxCode = string.Empty;
            Pwd = string.Empty;

            GridLoginLoad.Visibility = Visibility.Hidden;

            dbUtil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            string _code = TextBoxCode.Text;
            string _pwd = TextBoxPass.Password;

            // Unlike the reset form, these checks do not trim, so whitespace-only input passes.
            if (string.IsNullOrEmpty(_code))
            {
                SD("提示", "请输入税号");
                return;
            }
            if (string.IsNullOrEmpty(_pwd))
            {
                SD("提示", "请输入密码");
                return;
            }
            TaxCode = _code;
            Pwd = _pwd;

            // An indeterminate (null) checkbox counts as checked, so the credentials are
            // remembered.
            if (CheckBoxRem.IsChecked ?? true)
            {
                IsRem = "Y";
            }
            else
            {
                IsRem = "N";
            }

            DoLogin();

        }

        private void UC_Login_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.main = ControlsSearchHelper.GetParentObject<W_Login_Main>(this, null);

            // A tax code already filled, for example by SetLoginUser before loading, suppresses
            // the automatic fill.
            if (!string.IsNullOrEmpty(TextBoxCode.Text))
            {
                return;
            }

            threadReadTaxCode = new Thread(() =>
            {
                try
                {
                    // Only the first rem='Y' row returned is used, and the reader's values are
                    // read later inside the queued UI action.
                    SQLiteDataReader reader = dbUtil.ExecuteReader(SysInfo.db_name, "select taxcode,pass,rem from " + DbInfo.TableNameUser + " where rem='Y'", null);
                    if (reader.HasRows && reader.Read())
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           TextBoxCode.Text = reader["taxcode"].ToString();
                           TextBoxPass.Password = reader["pass"].ToString();

                           bool chk = reader["rem"].ToString() == "Y";
                           CheckBoxRem.IsChecked = chk;

                       }));
                    }
                }
                catch (Exception ex)
                {
                    // A failed read is logged and reported, and the form stays empty.
                    LogUtil.e(ex);
                    DgUtil.showTip(null, "初始化登陆信息失败", DgUtil._ERROR);
                }

            }) { IsBackground = true };
            threadReadTaxCode.Start();


        }

        /// <summary>
        /// Sends messages to the host window when one was found, otherwise to a MessageBox that
        /// shows only msg.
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
        /// The loading overlay stays visible until one of the three queued UI actions hides it:
        /// success, service error or exception.
        /// </summary>
        private void DoLogin()
        {
            GridLoginLoad.Visibility = Visibility.Visible;

            new Thread(() =>
            {

                try
                {

                    StringBuilder paramBuilder = new StringBuilder();
                    paramBuilder.Append("<taxcode>").Append(SecurityElement.Escape(TaxCode)).Append("</taxcode>");
                    // Both values are XML-escaped before being placed into the request.
                    paramBuilder.Append("<pwd>").Append(SecurityElement.Escape(Pwd)).Append("</pwd>");
                    string resul = NetUtil.DoWs(SidLogin, paramBuilder.ToString());

                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(resul);
                    string code = xmlDocument.SelectSingleNode("/SCJS/code").InnerText;
                    string msg = xmlDocument.SelectSingleNode("/SCJS/msg").InnerText;


                    if (code == "0")
                    {
                        // As in the reset flow, body/mx holds a second XML document. Here it
                        // supplies userid, jd/id and jd/pid.
                        resul = xmlDocument.SelectSingleNode("SCJS/body/mx").InnerText;
                        xmlDocument.LoadXml(resul);
                        SysInfo.LoginId = xmlDocument.SelectSingleNode("/SCJS/userid").InnerText;
                        string qx_id = xmlDocument.SelectSingleNode("/SCJS/jd/id").InnerText;
                        string product_id = xmlDocument.SelectSingleNode("/SCJS/jd/pid").InnerText;

                        // login sucess

                        DgUtil.showTip(null, "用户：" + TaxCode + "登陆成功", DgUtil._INFO);
                        // Runs on the worker thread before UserInfo is set. Its own failures are
                        // logged and do not stop the login.
                        refreshDb();


                        // The jd/id value goes into police_taxcode, and the single jd/pid value
                        // becomes the only ProductList entry.
                        SysInfo.jspInfo.UserInfo = new User() { taxcode = this.TaxCode, password = this.Pwd, rem = IsRem, police_taxcode = qx_id, ProductList = new List<string>() { product_id } };


                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GridLoginLoad.Visibility = Visibility.Hidden;

                            // Assumes the host window was found on Loaded, because this call has
                            // no null check.
                            this.main.LoginFinish(TaxCode);
                        }));

                    }
                    else
                    {
                        // Any non-zero code shows the service message and leaves the form open for
                        // another attempt.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           GridLoginLoad.Visibility = Visibility.Hidden;
                           SD("", msg);

                       }));
                    }
                }
                catch (Exception ex)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       GridLoginLoad.Visibility = Visibility.Hidden;
                       SD("错误", ex.Message);
                   }));

                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Upserts the local credential row for TaxCode. An existing row gets pass and rem updated.
        /// If that update touched more than one row (for example 2 duplicates, eff=2), all rows for
        /// the tax code are deleted and a single one is inserted. If no row is found, or the scalar
        /// is not a string, a new row is inserted.
        /// </summary>
        private void refreshDb()
        {
            try
            {
                string code = dbUtil.ExecuteScalar(SysInfo.db_name, "select taxcode from " + DbInfo.TableNameUser + " where taxcode=@taxcode", new SQLiteParameter[] { new SQLiteParameter("@taxcode", TaxCode) }) as string;
                if (code != null)
                {
                    int eff = dbUtil.ExecuteNonQuery(SysInfo.db_name, "update " + DbInfo.TableNameUser + " set pass=@pass ,  rem=@rem where taxcode=@taxcode", new SQLiteParameter[] { new SQLiteParameter("@pass", Pwd), new SQLiteParameter("@rem", IsRem), new SQLiteParameter("@taxcode", TaxCode) });
                    if (eff > 1)
                    {
                        dbUtil.ExecuteNonQuery(SysInfo.db_name, "delete from " + DbInfo.TableNameUser + " where taxcode=@taxcode", new SQLiteParameter[] { new SQLiteParameter("@taxcode", TaxCode) });
                        dbUtil.ExecuteNonQuery(SysInfo.db_name, "insert into " + DbInfo.TableNameUser + " (taxcode,pass,rem) values (@taxcode,@pass,@rem)", new SQLiteParameter[] { new SQLiteParameter("@taxcode", TaxCode), new SQLiteParameter("@pass", Pwd), new SQLiteParameter("@rem", IsRem) });
                    }
                }
                else
                {
                    dbUtil.ExecuteNonQuery(SysInfo.db_name, "insert into " + DbInfo.TableNameUser + " (taxcode,pass,rem) values (@taxcode,@pass,@rem)", new SQLiteParameter[] { new SQLiteParameter("@taxcode", TaxCode), new SQLiteParameter("@pass", Pwd), new SQLiteParameter("@rem", IsRem) });
                }

            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
                DgUtil.showTip(null, "更新登陆信息失败", DgUtil._ERROR);
            }
        }

        /// <summary>
        /// Replaces the flyout content with a fresh UC_User_List on every press, so the list is
        /// rebuilt each time it opens. Nothing happens without a host window.
        /// </summary>
        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.main != null)
            {
                this.main.GridUserList.Children.Clear();
                this.main.GridUserList.Children.Add(new UC_User_List());
                this.main.Flyout.IsOpen = true;
            }

        }

        /// <summary>
        /// Fills only the tax code and clears the password and remember box, which suits an account
        /// whose stored password was just reset.
        /// </summary>
        public void SetLoginUser(string taxcode)
        {
            if (threadReadTaxCode != null && threadReadTaxCode.IsAlive)
            {
                threadReadTaxCode.Abort();
            }

            TextBoxCode.Text = taxcode;
            TextBoxPass.Password = "";
            CheckBoxRem.IsChecked = false;
        }

        /// <summary>
        /// Restores the stored password only when the user's rem flag is exactly "Y". Any other
        /// value clears the password and unchecks the box.
        /// </summary>
        public void SetLoginUser(User user)
        {

            if (threadReadTaxCode != null && threadReadTaxCode.IsAlive)
            {
                threadReadTaxCode.Abort();
            }

            TextBoxCode.Text = user.taxcode;
            if (user.rem == "Y")
            {
                TextBoxPass.Password = user.password;
                CheckBoxRem.IsChecked = true;
            }
            else
            {
                TextBoxPass.Password = "";
                CheckBoxRem.IsChecked = false;
            }
        }
    }
}
