/*
 * Shows a service work sheet window and, on submit, leaves an XML summary of it in
 * SendInfo.passvieservice. At load, worksheetxml copies the text boxes into the shared
 * StringBuilder. The submit handler may append replacement question elements for combo boxes set
 * to index 1, then closes the root element, stores the string and closes the window. Rcvxml
 * fetches a work sheet into rcvXml and the text boxes, and the two combo handlers reread or clear
 * the question fields from that same document.
 */
using Operation.pojo;
using Operation.Utils;
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using GarmedexCommunication;

namespace Operation.Content
{
    /// <summary>
    /// WorkSheet.xaml 的交互逻辑
    /// </summary>
    public partial class WorkSheet
    {
        private string sid = "DALVARIA_GARMEDEX_CRM_USER_TICKET";
        /// <summary>
        /// Request body for Rcvxml with user, product and tax code elements, sent as-is inside
        /// CDATA there.
        /// </summary>
        private string _xml = "<DALVARIA><userid>00000000</userid><productid>729</productid><taxcodes><taxcode>000000000000000000</taxcode></taxcodes></DALVARIA>";
        /// <summary>
        /// Built across two calls: worksheetxml opens PASSVIESERVICE at load and the submit handler
        /// closes it, so the content is only well-formed after submit.
        /// </summary>
        public StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Holds the last work sheet loaded by Rcvxml; while it is empty, SelectSingleNode returns
        /// null and the combo handlers fall into their catch.
        /// </summary>
        private XmlDocument rcvXml = new XmlDocument();
        public WorkSheet()
        {
            InitializeComponent();
        }

        private void lb_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void lb_close_MouseMove(object sender, MouseEventArgs e)
        {
            lb_close.Foreground = new SolidColorBrush(Colors.OrangeRed);
        }

        private void lb_close_MouseLeave(object sender, MouseEventArgs e)
        {
            lb_close.Foreground = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// MouseDown fires for any button, and DragMove throws unless the left button is pressed,
        /// which the catch reports in a message box.
        /// </summary>
        private void workSheet_mw_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void cbbx_hjgzms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Index 0 restores the fetched question_content and index 1 clears the box for the
                // user's own text; other indexes leave it unchanged.
                if (cbbx_hjgzms.SelectedIndex == 0)
                {
                    w_worksheet_question_content.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/question_content").InnerText;
                }
                else if (cbbx_hjgzms.SelectedIndex == 1)
                {
                    w_worksheet_question_content.Clear();
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er);
            }
        }

        private void cbbx_jjfa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbbx_jjfa.SelectedIndex == 0)
                {
                    w_worksheet_question_answer.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/question_answer").InnerText;
                }
                else if (cbbx_jjfa.SelectedIndex == 1)
                {
                    w_worksheet_question_answer.Clear();
                }
            }
            catch (Exception er)
            {
                Console.WriteLine(er);
            }
        }
        /// <summary>
        /// 读取传过来的XML工作单
        /// </summary>
        /// <param name="sid">接口名</param>
        /// <param name="_xml">数据</param>
        private void Rcvxml(string sid, string _xml)
        {
            // The body is wrapped in a DALVARIA envelope with sid as an attribute and fixed head
            // values, and the payload sits inside CDATA so its markup travels as text.
            StringBuilder reqXml = new StringBuilder();
            reqXml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            reqXml.Append("<DALVARIA sid=\"" + sid + "\">");
            reqXml.Append("<head><khdid>K</khdid><deviceid>d</deviceid><version>v</version><ipaddr>i</ipaddr>");
            reqXml.Append("</head>");
            reqXml.Append("<body>");
            reqXml.Append("<![CDATA[" + _xml + "]]>");
            reqXml.Append("</body>");
            reqXml.Append("</DALVARIA>");
            string xml = reqXml.ToString();

            string result = Do.Ws(xml, WsFunc.isDebug);
            XmlDocument resultXml = new XmlDocument();
            resultXml.LoadXml(result);
            // Only code "0" fills the form; any other code leaves rcvXml and the boxes unchanged,
            // and a reply that is not XML throws to the caller.
            string code = resultXml.SelectSingleNode("DALVARIA/code").InnerText;
            if (code.Equals("0"))
            {
                // InnerText decodes the mx content, so a work sheet sent as escaped text becomes
                // markup that LoadXml can parse.
                string mx = resultXml.SelectSingleNode("DALVARIA/body/mx").InnerText;
                rcvXml.LoadXml(mx);
                w_worksheet_no.Text     = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/dispatch_id").InnerText;
                w_worksheet_name.Text   = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/cust_name").InnerText;
                w_worksheet_taxcode.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/taxcode").InnerText;
                w_worksheet_govern_person.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/govern_person").InnerText;
                w_worksheet_service_person.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/service_person").InnerText;
                w_worksheet_question_content.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/question_content").InnerText;
                w_worksheet_question_answer.Text = rcvXml.SelectSingleNode("DALVARIA/DISPATCH_INFO/question_answer").InnerText;
            }
        }

        private void workSheet_mw_Loaded(object sender, RoutedEventArgs e)
        {
            worksheetxml();
        }

        /// <summary>
        /// Dispatcher.Run starts a message loop on the calling thread and returns only when that
        /// dispatcher shuts down, so this call blocks its thread until then.
        /// </summary>
        private void w_waitingwnd()
        {
            W_waiting w_wait = new W_waiting();
            w_wait.Show();
            System.Windows.Threading.Dispatcher.Run();
        }
        /// <summary>
        /// 拼接员工回传XML
        /// </summary>
        private void worksheetxml()
        {
            // Runs once at Loaded, so it captures what the boxes hold at that moment; each value
            // is escaped, and the question fields get the fixed suffixes (呼叫故障描述一致) and (解决方案一致).
            sb.Append("<PASSVIESERVICE>");            
            sb.Append("<no>");
            sb.Append(SecurityElement.Escape(w_worksheet_no.Text));
            sb.Append("</no>");            
            sb.Append("<name>");
            sb.Append(SecurityElement.Escape(w_worksheet_name.Text));
            sb.Append("</name>");            
            sb.Append("<taxcode>");
            sb.Append(SecurityElement.Escape(w_worksheet_taxcode.Text));
            sb.Append("</taxcode>");            
            sb.Append("<govern_person>");
            sb.Append(SecurityElement.Escape(w_worksheet_govern_person.Text));
            sb.Append("</govern_person>");            
            sb.Append("<service_person>");
            sb.Append(SecurityElement.Escape(w_worksheet_service_person.Text));
            sb.Append("</service_person>");
            sb.Append("<question_content>");
            sb.Append(SecurityElement.Escape(w_worksheet_question_content.Text));
            sb.Append("(呼叫故障描述一致)");
            sb.Append("</question_content>");
            sb.Append("<question_answer>");
            sb.Append(SecurityElement.Escape(w_worksheet_question_answer.Text));
            sb.Append("(解决方案一致)");
            sb.Append("</question_answer>");
        }

        private void w_worksheet_submit_Click(object sender, RoutedEventArgs e)
        {
            // With index 1, a second question_content element is added with the box's current text
            // and (呼叫故障描述不一致), and the load-time element stays, so the output holds both.
            if (cbbx_hjgzms.SelectedIndex == 1)
            {
                sb.Append("<question_content>");
                sb.Append(SecurityElement.Escape(w_worksheet_question_content.Text));
                sb.Append("(呼叫故障描述不一致)");
                sb.Append("</question_content>");
            }
            if (cbbx_jjfa.SelectedIndex == 1)
            {
                sb.Append("<question_answer>");
                sb.Append(SecurityElement.Escape(w_worksheet_question_answer.Text));
                sb.Append("(解决方案不一致)");
                sb.Append("</question_answer>");
            }
            // Closing the root here makes sb well-formed before it is stored.
            sb.Append("</PASSVIESERVICE>");
            SendInfo.passvieservice = sb.ToString();
            this.Close();
        }
    }
}
