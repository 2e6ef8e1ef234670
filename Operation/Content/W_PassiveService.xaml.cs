/*
 * Shows the dispatch record for SendInfo.taxcode and SendInfo.userid and lets the user confirm or
 * rewrite its fault description and its solution. Loading the window runs init, which shows the
 * wait panel, clears both choice flags and starts a background thread for findPDXX. That thread
 * sends the request, parses the reply and hands the results to the UI thread through
 * Dispatcher.BeginInvoke, where readMem restores earlier choices. The radio handlers set gz_bz and
 * fa_bz, and the finish handler checks them before GetFinish writes the PASSVIESERVICE XML to
 * SendInfo.passvieservice, the same shape that readMem reads back.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Operation.pojo;

namespace Operation.Content
{
    /// <summary>
    /// W_PassiveService.xaml 的交互逻辑
    /// </summary>
    public partial class W_PassiveService : MetroWindow
    {
        /// <summary>
        /// 成功执行标志位
        /// </summary>
        private readonly int BZ_YZ = 0;//成功执行标志位
        /// <summary>
        /// Flag value for a text the user marks as not matching. readMem restores the typed text
        /// only for this value, and finish requires that text to be non-blank.
        /// </summary>
        private readonly int BZ_BYZ = 1;//不成功

        /// <summary>
        /// Passed unchanged to WsFunc.ws together with the request body on every load.
        /// </summary>
        private string sid = "DALVARIA_GARMEDEX_CRM_USER_TICKET";//sid

        /// <summary>
        /// 故障描述成功或者失败标志位
        /// </summary>
        private int gz_bz = -1;

        /// <summary>
        /// 解除描述成功或者失败标志位
        /// </summary>
        private int fa_bz = -1;


        public W_PassiveService()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Wraps the body in a CDATA section; taxcode and userid are inserted as given and the
        /// product id is fixed. For taxcode T and userid U the result is
        /// &lt;![CDATA[&lt;DALVARIA&gt;&lt;userid&gt;U&lt;/userid&gt;&lt;productid&gt;729&lt;/productid&gt;&lt;taxcodes&gt;&lt;taxcode&gt;T&lt;/taxcode&gt;&lt;/taxcodes&gt;&lt;/DALVARIA&gt;]]&gt;.
        /// </summary>
        private string buildRequestXml(string taxcode, string userid)
        {
            var requestXml = new StringBuilder();

            requestXml.Append("<![CDATA[<DALVARIA>");
            requestXml.Append("<userid>").Append(userid).Append("</userid>");
            requestXml.Append("<productid>").Append("729").Append("</productid>");
            requestXml.Append("<taxcodes>").Append("<taxcode>").Append(taxcode).Append("</taxcode>").Append("</taxcodes>");
            requestXml.Append("</DALVARIA>]]>");

            return requestXml.ToString();
        }

        /// <summary>
        /// Called on load and from the reload handler. The flags are cleared so that a choice made
        /// before a reload no longer counts until readMem or a radio click sets it again.
        /// </summary>
        private void init()
        {
            mainGrid.Visibility = System.Windows.Visibility.Hidden;
            waitGrid.Visibility = System.Windows.Visibility.Visible;
            erroGrid.Visibility = System.Windows.Visibility.Hidden;
            noneGrid.Visibility = System.Windows.Visibility.Hidden;
            zishuhj.Visibility = System.Windows.Visibility.Hidden;
            zishujj.Visibility = System.Windows.Visibility.Hidden;
            gz_bz = -1;
            fa_bz = -1;
            // The service call runs off the UI thread; IsBackground lets the process exit without
            // waiting for it.
            new Thread(() =>
            {
                findPDXX();

            })
            {
                IsBackground = true
            }.Start();
        }

        private void findPDXX()
        {
            try
            {
                // The result of WsFunc.ws goes to GarmedexCommunication.Do.Ws. An exception here
                // or during parsing skips to the error panel below.
                var requestXml = Operation.pojo.WsFunc.ws(sid, buildRequestXml(SendInfo.taxcode, SendInfo.userid));
                var resultXml = GarmedexCommunication.Do.Ws(requestXml, WsFunc.isDebug);


                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(resultXml);

                // Only code "0" takes the success path; any other code skips the return and shows
                // erroGrid. A missing code node throws and ends the same way.
                String code = xmlDoc.SelectSingleNode("DALVARIA/code").InnerText;

                if (code.Equals("0"))
                {

                    // The text of mx is itself an XML document, so it is reloaded into the same
                    // XmlDocument, which the UI lambda then reads.
                    var mx = xmlDoc.SelectSingleNode("DALVARIA/body/mx").InnerText;

                    xmlDoc.LoadXml(mx);


                    // Controls may only be changed on the UI thread. By the time the lambda is
                    // queued, the captured xmlDoc already holds the inner document.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            // Each lookup must find its element. A missing one throws, and the
                            // catch shows noneGrid instead of a partly filled form.
                            pd_no.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/dispatch_id").InnerText;

                            pd_name.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/cust_name").InnerText;

                            pd_taxcode.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/taxcode").InnerText;

                            govern_person.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/govern_person").InnerText;

                            service_person.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/service_person").InnerText;

                            bz_question.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/question_content").InnerText;



                            bz_answer.Text = xmlDoc.SelectSingleNode("DALVARIA/DISPATCH_INFO/question_answer").InnerText;

                            mainGrid.Visibility = System.Windows.Visibility.Visible;
                            waitGrid.Visibility = System.Windows.Visibility.Hidden;
                            erroGrid.Visibility = System.Windows.Visibility.Hidden;
                            noneGrid.Visibility = System.Windows.Visibility.Hidden;


                            //故障描述
                            readMem(pd_no.Text);

                        }
                        catch (Exception ex)
                        {
                            mainGrid.Visibility = System.Windows.Visibility.Hidden;
                            waitGrid.Visibility = System.Windows.Visibility.Hidden;
                            erroGrid.Visibility = System.Windows.Visibility.Hidden;
                            noneGrid.Visibility = System.Windows.Visibility.Visible;
                        }

                    }));
                    // Returning here means the error dispatch below runs only for a code other
                    // than "0" or for an exception.
                    return;
                }
            }
            catch (Exception e)
            { }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                mainGrid.Visibility = System.Windows.Visibility.Hidden;
                waitGrid.Visibility = System.Windows.Visibility.Hidden;
                erroGrid.Visibility = System.Windows.Visibility.Visible;
                noneGrid.Visibility = System.Windows.Visibility.Hidden;
            }));
        }

        /// <summary>
        /// 工单描述
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HjText_Box_change(object sender, TextChangedEventArgs e)
        {
            // The counter shows the length before trimming. Assigning the 140-character substring
            // raises TextChanged again, so pasting 150 characters shows 150/140 and then 140/140.
            var textbox = (TextBox)sender;

            this.zishuhj.Content = "当前字数" + textbox.Text.Length + "/140";
            if (textbox.Text.Length > 140)
            {
                textbox.Text = textbox.Text.Substring(0, 140);
            }

        }
        /// <summary>
        /// 解决方案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JjText_Box_change(object sender, TextChangedEventArgs e)
        {
            // Same 140-character limit and counter, applied to the solution box.
            var textbox = (TextBox)sender;

            this.zishujj.Content = "当前字数" + textbox.Text.Length + "/140";
            if (textbox.Text.Length > 140)
            {
                textbox.Text = textbox.Text.Substring(0, 140);
            }

        }

        /// <summary>
        /// Escapes the text for XML, so readMem reads it back as typed.
        /// </summary>
        public string toreplace(string str)
        {
            return System.Security.SecurityElement.Escape(str);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="_no"></param>
        private void readMem(String _no)
        {
            // With nothing saved, the defaults set by init stay in place.
            if (String.IsNullOrEmpty(SendInfo.passvieservice))
            {
                return;
            }
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(SendInfo.passvieservice);
            // An empty <PASSVIESERVICE></PASSVIESERVICE>, which SendInfo.getXml writes when
            // nothing was saved, has no no node and ends here.
            var noNode = xmlDocument.SelectSingleNode("PASSVIESERVICE/no");
            if (noNode == null)
            {
                return;
            }
             String no= noNode.InnerText;
            // A record saved for another dispatch is ignored, so both flags stay -1 and the user
            // must choose again.
            if (no == _no) {

                #region
                // Int32.Parse throws on a missing or non-numeric bz. The exception reaches the
                // catch in findPDXX's UI lambda, which shows noneGrid.
                int savedGzBz = Int32.Parse(xmlDocument.SelectSingleNode("PASSVIESERVICE/gz/bz").InnerText);

                // Only BZ_BYZ restores the typed text. Any other number, such as 0, selects the
                // matching choice and keeps the service's own text visible.
                if (savedGzBz==BZ_BYZ)
                {
                    lr_question.Text = xmlDocument.SelectSingleNode("PASSVIESERVICE/gz/ms").InnerText;
                    ms_byz.IsChecked = true;
                    gz_bz = BZ_BYZ;
                    bz_question.Visibility = System.Windows.Visibility.Hidden;
                    lr_question.Visibility = System.Windows.Visibility.Visible;
 
                }
                else
                {
                    ms_yz.IsChecked = true;
                    gz_bz = BZ_YZ;
                    bz_question.Visibility = System.Windows.Visibility.Visible;
                    lr_question.Visibility = System.Windows.Visibility.Hidden;
                }
                #endregion

                #region

                // Same restore logic for the solution, read from fa instead of gz.
                int savedFaBz =Int32.Parse( xmlDocument.SelectSingleNode("PASSVIESERVICE/fa/bz").InnerText);

                if (savedFaBz == BZ_BYZ)
                {
                    lr_answer.Text = xmlDocument.SelectSingleNode("PASSVIESERVICE/fa/ms").InnerText;
                    fa_byz.IsChecked = true;
                    fa_bz = BZ_BYZ;
                    bz_answer.Visibility = System.Windows.Visibility.Hidden;
                    lr_answer.Visibility = System.Windows.Visibility.Visible;
                    

                }
                else
                {
                    fa_yz.IsChecked = true;
                    fa_bz = BZ_YZ;
                    bz_answer.Visibility = System.Windows.Visibility.Visible;
                    lr_answer.Visibility = System.Windows.Visibility.Hidden;
                    
                }
                #endregion


            }
        }

        /// <summary>
        /// The choice says the text matches: the service's question is shown and the editable box
        /// and its counter are hidden. Text already typed in lr_question is kept, and GetFinish
        /// still saves it.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            bz_question.Visibility = System.Windows.Visibility.Visible;
            lr_question.Visibility = System.Windows.Visibility.Hidden;
            zishuhj.Visibility = System.Windows.Visibility.Hidden;
            gz_bz = BZ_YZ;
        }

        /// <summary>
        /// The choice says the text does not match: the editable box and its counter are shown in
        /// place of the service text.
        /// </summary>
        private void ButtonBase_OnClicklr(object sender, RoutedEventArgs e)
        {
            bz_question.Visibility = System.Windows.Visibility.Hidden;
            lr_question.Visibility = System.Windows.Visibility.Visible;
            zishuhj.Visibility = System.Windows.Visibility.Visible;
            gz_bz = BZ_BYZ;
        }

        /// <summary>
        /// Matching choice for the solution, mirroring the question handler above.
        /// </summary>
        private void Fa_yz_OnClick(object sender, RoutedEventArgs e)
        {
            bz_answer.Visibility = System.Windows.Visibility.Visible;
            lr_answer.Visibility = System.Windows.Visibility.Hidden;
            zishujj.Visibility = System.Windows.Visibility.Hidden;
            fa_bz = BZ_YZ;
        }

        /// <summary>
        /// Non-matching choice for the solution: the user's own box and its counter become visible.
        /// </summary>
        private void Fa_byz_OnClick(object sender, RoutedEventArgs e)
        {
            bz_answer.Visibility = System.Windows.Visibility.Hidden;
            lr_answer.Visibility = System.Windows.Visibility.Visible;
            zishujj.Visibility = System.Windows.Visibility.Visible;
            fa_bz = BZ_BYZ;
        }

        /// <summary>
        /// Reloads the record from the service through init.
        /// </summary>
        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            init();
       }


        /// <summary>
        /// Closing here leaves SendInfo.passvieservice as it was.
        /// </summary>
        private void UIElement_OnPreviewMouseLeftButtonDown_exit(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The checks run in order: both choices made, then typed text present for each choice that
        /// needs it. The first check that fails shows its message and stops.
        /// </summary>
        private void ButtonBase_OnClick_finish(object sender, RoutedEventArgs e)
        {
            if (gz_bz == -1)
            {
                // ShowMessageAsync is not awaited, so the handler returns while the dialog shows
                // and the window stays open for correction.
                DialogManager.ShowMessageAsync(this, "提示", "请确认呼叫描述是否与实际情况一致", MessageDialogStyle.Affirmative, new MetroDialogSettings
                {
                    AffirmativeButtonText = "确定",
                });
                return;
            }

            if (fa_bz == -1)
            {
                DialogManager.ShowMessageAsync(this, "提示", "请确认解决方案是否与实际情况一致", MessageDialogStyle.Affirmative, new MetroDialogSettings
                {
                    AffirmativeButtonText = "确定",
                });
                return;
            }
            // Trim makes whitespace-only text count as empty.
            if (gz_bz == BZ_BYZ && lr_question.Text.Trim().Length < 1)
            {
                DialogManager.ShowMessageAsync(this, "提示", "请完善故障描述", MessageDialogStyle.Affirmative, new MetroDialogSettings
                {
                    AffirmativeButtonText = "确定",
                });
                return;
            }
            if (fa_bz == BZ_BYZ && lr_answer.Text.Trim().Length < 1)
            {
                DialogManager.ShowMessageAsync(this, "提示", "请完善解决方案", MessageDialogStyle.Affirmative, new MetroDialogSettings
                {
                    AffirmativeButtonText = "确定",
                });
                return;
            }
            // Saving only updates SendInfo.passvieservice; TipAction is invoked only when it is
            // set.
            GetFinish();
            if (Operation.pojo.WsFunc.TipAction!=null)
            {
                Operation.pojo.WsFunc.TipAction("保存成功！");
            }
            Close();
        }


        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void W_PassiveService_OnLoaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        /// <summary>
        /// Both ms elements hold the current box text even for a BZ_YZ choice, whose text readMem
        /// ignores. With pd_no 88, gz_bz 1, fa_bz 0 and question a&lt;b, the output begins
        /// &lt;PASSVIESERVICE&gt;&lt;no&gt;88&lt;/no&gt;&lt;gz&gt;&lt;bz&gt;1&lt;/bz&gt;&lt;ms&gt;a&amp;lt;b&lt;/ms&gt;&lt;/gz&gt;&lt;fa&gt;&lt;bz&gt;0&lt;/bz&gt;.
        /// </summary>
        private void GetFinish()
        {
            string gztext = toreplace(lr_question.Text);
            string jjwttext = toreplace(lr_answer.Text);

            StringBuilder passviceXml = new StringBuilder();
            passviceXml.Append("<PASSVIESERVICE>");
            passviceXml.Append("<no>");
            // readMem compares this value with the next dispatch id to decide whether to restore
            // the record.
            passviceXml.Append(pd_no.Text);
            passviceXml.Append("</no>");
            passviceXml.Append("<gz>");
            passviceXml.Append("<bz>");
            passviceXml.Append(gz_bz);
            passviceXml.Append("</bz>");
            passviceXml.Append("<ms>");
            passviceXml.Append(gztext);
            passviceXml.Append("</ms>");
            passviceXml.Append("</gz>");

            passviceXml.Append("<fa>");
            passviceXml.Append("<bz>");
            passviceXml.Append(fa_bz);
            passviceXml.Append("</bz>");
            passviceXml.Append("<ms>");
            passviceXml.Append(jjwttext);
            passviceXml.Append("</ms>");
            passviceXml.Append("</fa>");

            passviceXml.Append("</PASSVIESERVICE>");

            // Replaces any earlier record, so only the last finished dispatch is kept.
            SendInfo.passvieservice= passviceXml.ToString();
        }
    }
}
