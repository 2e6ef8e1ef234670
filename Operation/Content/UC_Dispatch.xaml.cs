/*
 * A WPF user control whose dispatch button fetches a work order from a remote service and shows it
 * in a work sheet window. Clicking dispatch opens a modal waiting window while a background thread
 * pauses one second, creates the WorkSheet on the UI dispatcher, and calls Rcvxml. Rcvxml wraps a
 * fixed XML payload in a request envelope, sends it through Do.Ws and parses the reply. On reply
 * code "0" it loads the nested XML into dispatchDoc and copies its DISPATCH_INFO fields into the
 * work sheet. The thread then queues closing the waiting window and showing the work sheet
 * modally.
 */
using Operation.pojo;
using System;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Threading;
using WPF.DazzleUI2;
using System.Windows.Threading;
using System.Data;
using Gma.QrCodeNet.Encoding;
using System.Text;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Operation.Content;
using System.Collections.Generic;
using GarmedexCommunication;
using MahApps.Metro.Controls;
using Gma.QrCodeNet.Encoding.Windows;


namespace Operation.Content
{
    /// <summary>
    /// UC_Dispatch.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Dispatch : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Has no columns until GetDataTable runs; adding a column name that already exists throws,
        /// so GetDataTable can run only once per instance.
        /// </summary>
        private DataTable data = new DataTable("MyDataTable");

        private List<Details> list_details = new List<Details>();

        private String sid = "SCJS_GARMEDEX_CRM_USER_TICKET";

        /// <summary>
        /// Sent unchanged inside a CDATA section by Rcvxml, so it must not contain "]]&gt;" or the
        /// section would end early.
        /// </summary>
        private String _xml = "<SCJS>" +
            "<userid>10000000</userid>" +
            "<productid>729</productid>" +
            "<taxcodes>" +
            "<taxcode>000000000000000000</taxcode>" +
            "</taxcodes>" +
            "</SCJS>";

        public StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Shared across dispatch requests; each successful reply replaces its whole content
        /// through LoadXml.
        /// </summary>
        System.Xml.XmlDocument dispatchDoc = new XmlDocument();

        public UC_Dispatch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化并传参
        /// </summary>
        /// <param name="_xml">传参xml</param>
        /// <param name="_ws">发送xml的方法</param>
        public UC_Dispatch(String _xml, Func<String, String, String> _ws)
        {
            InitializeComponent();
        }


        private DataTable GetDataTable()
        {
            data.Columns.Add(new DataColumn("公司税号", typeof(String)));
            data.Columns.Add(new DataColumn("公司名称", typeof(String)));
            data.Columns.Add(new DataColumn("错误描述", typeof(String)));
            return data;
        }

        /// <summary>
        /// Needs GetDataTable to have run first, since each row supplies three values in column
        /// order: tax code, customer name, question content.
        /// </summary>
        private void AddToDataGrid(List<Operation.pojo.Details> _list_dtl)
        {
            foreach (var item in _list_dtl)
            {
                data.Rows.Add(item.taxcode, item.cust_name, item.question_content);
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        static ThreadStart threadStart;


        private void Func(String _xml, Func<String, String, String> _ws)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button_Dispatch_Click(object sender, RoutedEventArgs e)
        {
            W_waiting wait = new W_waiting();
            new Thread(() =>
            {
                this.OpenWorkSheet(wait);

            })
            { IsBackground = true }.Start();
            // ShowDialog blocks here but still pumps messages, so the callback queued by OpenWorkSheet
            // runs and closes this window.
            wait.ShowDialog();
        }
        private void button_PassiveService_Click(object sender, RoutedEventArgs e)
        {

            W_PassiveService passive = new W_PassiveService();

            passive.ShowDialog();

        }

        private void OpenWorkSheet(W_waiting w_wait)
        {
            // This runs on the worker thread, and so does the request; the windows are UI objects,
            // so all work on them is handed to the dispatcher.
            Thread.Sleep(TimeSpan.FromSeconds(1));
            // Created through the UI dispatcher so the window belongs to the UI thread, which is
            // why Rcvxml later sets its fields through ws.Dispatcher.
            WorkSheet ws = this.Dispatcher.Invoke(() => new WorkSheet());
            try
            {
                Rcvxml(sid, _xml, ws);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            // Queued after the try/catch, so the waiting window closes and the work sheet opens
            // whether or not Rcvxml threw.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)delegate
            {
                w_wait.Close();
                ws.ShowDialog();
            });
        }

        private void Rcvxml(String sid, String _xml, WorkSheet ws)
        {

            string version = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            string msg = "";

            System.Text.StringBuilder head = new System.Text.StringBuilder();
            head.Append(version);
            // The envelope carries the sid as an attribute of the root, a fixed head block, and
            // the payload in the body.
            head.Append("<SCJS sid=\"" + sid + "\">");
            head.Append("<head><khdid>K</khdid><deviceid>d</deviceid><version>v</version><ipaddr>i</ipaddr>");
            head.Append("</head>");
            head.Append("<body>");
            head.Append("<![CDATA[" + _xml + "]]>");
            head.Append("</body>");
            head.Append("</SCJS>");
            msg = head.ToString();


            // The reply must be well-formed XML; otherwise LoadXml below throws an XmlException
            // that OpenWorkSheet catches.
            String result = Do.Ws(msg, WsFunc.isDebug);


            System.Xml.XmlDocument xd = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the reply are not
            // fetched.
            xd.XmlResolver = null;

            xd.LoadXml(result);

            // SelectSingleNode returns null when a node is missing, so reading InnerText throws;
            // the catch in OpenWorkSheet then shows the work sheet unfilled or partly filled.
            string code = xd.SelectSingleNode("SCJS/code").InnerText;

            // Any other code leaves the work sheet empty, yet OpenWorkSheet still shows it.
            if (code.Equals("0"))
            {

                // The mx node holds XML as text, so it is parsed a second time; for example, mx
                // text "<SCJS><DISPATCH_INFO><dispatch_id>7</dispatch_id>…" sets the sheet number
                // to 7.
                string message = xd.SelectSingleNode("SCJS/body/mx").InnerText;
                dispatchDoc.XmlResolver = null;
                dispatchDoc.LoadXml(message);

                // The work sheet's fields are filled on its dispatcher; a failure there comes back
                // to the caller.
                ws.Dispatcher.Invoke(() =>
                {
                    // Fields are set in order; if one path is missing, the fields above it stay
                    // filled and the rest stay empty.
                    ws.w_worksheet_no.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/dispatch_id").InnerText;
                    ws.w_worksheet_name.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/cust_name").InnerText;
                    ws.w_worksheet_taxcode.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/taxcode").InnerText;
                    ws.w_worksheet_govern_person.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/govern_person").InnerText;
                    ws.w_worksheet_service_person.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/service_person").InnerText;
                    ws.w_worksheet_question_content.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/question_content").InnerText;
                    ws.w_worksheet_question_answer.Text = dispatchDoc.SelectSingleNode("SCJS/DISPATCH_INFO/question_answer").InnerText;
                });


            }
        }

    }
}
