/*
 * Hosts the operation screen. The constructor copies host arguments into the static pojo.WsFunc
 * and pojo.SendInfo holders and clears the static CheckDetails and ColAttributes properties. It
 * then builds the child controls and stacks them in the operation panel. When UC_EnginerOperation
 * raises CommitEvent, local SQLite data is processed, SendInfo is turned into XML, and the XML is
 * posted under sid on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using GarmedexCommunication;
using Operation.Content;
using MahApps.Metro.Controls;
using Operation.Utils;

namespace Operation
{
    /// <summary>
    /// UC_Main.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Main : UserControl
    {
        /// <summary>
        /// Child controls built in the constructor. The collection and check controls are kept in
        /// pojo.SendInfo instead of fields.
        /// </summary>
        UC_Dispatch uc_Dispatch;
        UC_Finish uc_Finish;
        UC_ActiveDispatch uc_Active;
        UC_UserInfo uc_Userinfo;
        UC_EnginerOperation uc_EnginerOperation;

        public UC_Main()
        {
            InitializeComponent();
            
        }

        public UC_Main(Dictionary<string, object> args)
        {
            InitializeComponent();

            // Runs before anything else so the local database is checked before any child control
            // is created.
            OperationSQLiteHelper.check_database();

            if (args.ContainsKey("args"))
            {
                // taxcode and userid are read from the extracted rcvxml, but bh is read from the
                // raw "args" text.
                pojo.WsFunc.rcvxml = XmlUtil.GetRcvXmlStr(args["args"] as string);
                pojo.SendInfo.taxcode = XmlUtil.GetInfo(pojo.WsFunc.rcvxml, "taxcode");
                pojo.SendInfo.userid = XmlUtil.GetInfo(pojo.WsFunc.rcvxml, "userid");
                pojo.WsFunc.bh = XmlUtil.GetInfo(args["args"] as string, "id");
            }


            if (args.ContainsKey("ws"))
            {
                pojo.WsFunc.ws = args["ws"] as Func<string, string, string>;
            }

            if (args.ContainsKey("isDebug"))
            {
                pojo.WsFunc.isDebug = Convert.ToBoolean(args["isDebug"] as string);
            }

            if (args.ContainsKey("win"))
            {
                pojo.WsFunc.Window = args["win"] as MetroWindow;
            }


            if (args.ContainsKey("tip"))
            {
                pojo.WsFunc.TipAction = args["tip"] as Action<string>;
            }

            if (args.ContainsKey("finish"))
            {
                pojo.WsFunc.FinishAction = args["finish"] as Action<string>;
            }

            // Calls SetValue with a null target, which works only for static properties. This
            // clears values that an earlier UC_Main in the same process left in these static
            // holders.
            pojo.SendInfo.passvieservice = string.Empty;
            foreach (Type t in new[] { typeof(pojo.CheckDetails), typeof(pojo.ColAttributes) })
                foreach (System.Reflection.PropertyInfo p in t.GetProperties())
                    p.SetValue(null, null);

            try
            {
                // Needs rcvxml and ws to be set already, so the argument handling above must come
                // first.
                uc_Dispatch = new UC_Dispatch(pojo.WsFunc.rcvxml, pojo.WsFunc.ws);

                pojo.SendInfo.UcCollection = new UC_Collection();
                pojo.SendInfo.UcCheck = new UC_Check();

                uc_Active = new UC_ActiveDispatch();

                uc_Userinfo = new UC_UserInfo();
                uc_EnginerOperation = new UC_EnginerOperation();
                uc_EnginerOperation.CommitEvent += uc_EnginerOperation_CommitEvent;


                // Children appear in the order they are added.
                stackpanel_OperationPanel.Children.Add(uc_Userinfo);
                stackpanel_OperationPanel.Children.Add(uc_Dispatch);
                stackpanel_OperationPanel.Children.Add(uc_Active);
                stackpanel_OperationPanel.Children.Add(pojo.SendInfo.UcCheck);
                stackpanel_OperationPanel.Children.Add(pojo.SendInfo.UcCollection);
                stackpanel_OperationPanel.Children.Add(uc_EnginerOperation);
            }
            catch (Exception ex)
            {
                // A failure part-way through goes on to the host, which tells the user.
                Console.WriteLine("初始化UC_Main时出错，出错信息为： " + ex.StackTrace);
                throw;
            }
        }

        string sid = "DALVARIA_GARMEDEX_GCS_SJCJ";


        /// <summary>
        /// The XML is built on the calling thread, and only the send runs in the background.
        /// </summary>
        void uc_EnginerOperation_CommitEvent()
        {
            pojo.SendInfo.activeservice = "<ACTIVESERVICE>null</ACTIVESERVICE>";
            //3整理数据
            OperationSQLiteHelper.LocalSqliteOperation();
            string sendXml = pojo.SendInfo.getXml();

            //4生成请求xml的字符串
            Thread thread = new Thread(() => SendReport(sendXml))
            {
                IsBackground = true
            };
            thread.Start();
            
        }

        /// <summary>
        /// Wraps the data with the sid request envelope. The service reply is not read.
        /// </summary>
        void SendReport(string sendxml)
        {
            string _req = XmlUtil.BuildReqXml(sid, sendxml);
             GarmedexCommunication.Do.Ws(_req, pojo.WsFunc.isDebug);
        }

        /// <summary>
        /// Accepts every input.
        /// </summary>
        private bool CheckCollectionInput()
        {
            return true;
        }

        /// <summary>
        /// Returns false if any one of the four groups (computer, connection, OS running, printer)
        /// has its solution, suggestion and flag all null. For example, a printer group that is
        /// entirely null fails the check even when the other three groups are filled.
        /// </summary>
        private bool CheckUCCheckInput()
        {
            if (pojo.CheckDetails.ComputerSolution == null
              && pojo.CheckDetails.ComputerSuggestion == null
              && pojo.CheckDetails.ComputerFlag == null)
            {
                return false;
            }
            if (pojo.CheckDetails.ConnectionSolution == null
              && pojo.CheckDetails.ConnectionSuggestion == null
              && pojo.CheckDetails.ConnectionFlag == null)
            {
                return false;
            }
            if (pojo.CheckDetails.OSRunningSolution == null
              && pojo.CheckDetails.OSRunningSuggestion == null
              && pojo.CheckDetails.OSRunningFlag == null)
            {
                return false;
            }
            if (pojo.CheckDetails.PrinterSolution == null
              && pojo.CheckDetails.PrinterSuggestion == null
              && pojo.CheckDetails.PrinterFlag == null)
            {
                return false;
            }
            return true;
        }

    }
}
