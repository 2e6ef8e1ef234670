/*
 * This window submits a product order to a remote service on a background thread and, on success,
 * loads a payment assembly and shows its window as a dialog. On load it describes the payment
 * assembly in _payDll and calls DoOrder, which resets the panels and starts OrderUpdate.
 * OrderUpdate posts the order XML, checks the reply code, and on "0" fills payDictionary from the
 * nested order XML before calling LoadDll. LoadDll creates the payment type on the UI thread with
 * payDictionary, so both fields must be set before it runs. Each panel change made from the worker
 * goes through Dispatcher.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using britenex.pojo.Dll;
using britenex.pojo.Pay;
using britenex.Utils;
using britenex.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using britenex.Utils.Dll;
using britenex.Utils.DllManager;
using MahApps.Metro.Controls;

namespace britenex.Content.pay.order
{
    /// <summary>
    /// W_OrderUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class W_OrderUpdate : MetroWindow
    {
        /// <summary>
        /// Service id passed to NetUtil.DoWs with each order post.
        /// </summary>
        private string _sid = "SCJS_GARMEDEX_PAY_ORDER_COMMIT";
        /// <summary>
        /// Set only by the two-argument constructor. With the parameterless one it stays null,
        /// GetOrderXml throws inside the worker, and the catch shows the error panel.
        /// </summary>
        private List<Product> _list;
        private Thread thread;
        private DllInfo _payDll;
        /// <summary>
        /// Built on the worker by OrderUpdate, then read on the UI thread as the payment window's
        /// constructor argument.
        /// </summary>
        private Dictionary<string,object> payDictionary;
        private String taxcode;
        public W_OrderUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tax code reaches the payment window as the "taxcode" entry of payDictionary.
        /// </summary>
        public W_OrderUpdate(List<Product> list,string _tx)
        {
            this._list = list;
            this.taxcode = _tx;
            
            // The fields are set before InitializeComponent, so they are in place when Loaded
            // fires and starts the order.
            InitializeComponent();
        }

        /// <summary>
        /// Retry restarts the whole flow, so the order is posted again rather than only the
        /// assembly being reloaded.
        /// </summary>
        private void ButtonBaseDllReply_OnClick(object sender, RoutedEventArgs e)
        {
            DoOrder();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each product becomes one detail element. The wrapper carries hj, the running sum of
        /// UnitPrice, and the login id. For example, prices 10 and 5.5 give hj="15.5". An empty
        /// list gives hj="0" and no detail children.
        /// </summary>
        private string GetOrderXml(List<Product> list)
        {
            double je = 0;
            StringBuilder sb = new StringBuilder();
            foreach (var p in list)
            {
                sb.Append("<detail>");
                sb.Append("<id>").Append(p.Pid).Append("</id>");
                sb.Append("<price>").Append(p.UnitPrice).Append("</price>");
                sb.Append("<sl>").Append(p.SL).Append("</sl>");
                sb.Append("<bz>").Append(p.Bz).Append("</bz>");
                sb.Append("<spkz>").Append(p.Spkz).Append("</spkz>");
                sb.Append("</detail>");
                // If a price cannot be converted, the exception rises into OrderUpdate's catch and
                // the error panel is shown.
                je += Convert.ToDouble(p.UnitPrice);
            }
            StringBuilder bd = new StringBuilder();
            bd.Append("<details hj=\"" + je + "\" userid=\"" + SysInfo.LoginId + "\">");
            bd.Append(sb);
            bd.Append("</details>");
            return bd.ToString();
        }

        private void W_OrderUpdate_OnLoaded(object sender, RoutedEventArgs e)
        {
            _payDll = new DllInfo();
            // NameSpace is the full type name that LoadDll looks up in the loaded assembly.
            _payDll.Id = "XT400000";
            _payDll.IsLoacl = SysInfo.isDebug;
            _payDll.Filename = "JSPay";
            _payDll.NameSpace = "JSPay.Content.W_Main";
            _payDll.extlist = new List<Ext>();
            _payDll.Funlist = new List<string>();
            _payDll.Funlist.Add("comm");
            _payDll.Funlist.Add("loginid");
            // The first order attempt starts as soon as the window has loaded.
            DoOrder();
        }

        /// <summary>
        /// 提交订单
        /// </summary>
        private void DoOrder()
        {
            // The previous worker is aborted while it is still alive. A new worker is started
            // either way.
            if (thread != null)
            {
                if(thread.IsAlive)
                {
                    thread.Abort();
                    thread = null;
                }
            }
            // Panels are reset to the submitting state, which also hides any error panel left by
            // an earlier attempt.
            GridDll.Visibility = Visibility.Hidden;
            GridOrderUpdate.Visibility = Visibility.Visible;
            GridOrder.Visibility = Visibility.Visible;
            GridOrderError.Visibility = Visibility.Hidden;

            thread = new Thread(OrderUpdate);
            // A background thread does not keep the process alive after the window closes.
            thread.IsBackground = true;
            thread.Start();
           
        }

        /// <summary>
        /// 远端下单
        /// </summary>
        private void OrderUpdate()
        {
            try
            {
                string post = GetOrderXml(_list);
                // The web service call blocks only the worker thread.
                string result = NetUtil.DoWs(_sid, post);
                var xdoc = new XmlDocument();
                xdoc.LoadXml(result);
                // If the path is missing, SelectSingleNode returns null and InnerText throws, so a
                // malformed reply ends in the catch.
                var code = xdoc.SelectSingleNode("SCJS/code").InnerText;
                if (code == "0")
                {
                    // The text of mx is itself an XML document, so the same XmlDocument is
                    // reloaded with it. The order id, the total and the url attribute must all be
                    // present.
                    var sbody = xdoc.SelectSingleNode("SCJS/body/mx").InnerText;
                    xdoc.LoadXml(sbody);
                    string id = xdoc.SelectSingleNode("order/id").InnerText;
                    string je = xdoc.SelectSingleNode("order/total").InnerText;
                    string url = xdoc.SelectSingleNode("order").Attributes["url"].Value;
                    Console.WriteLine(id);
                    Console.WriteLine(je);
                    Console.WriteLine(url);

                    //重组参数
                    payDictionary = DllUtil.GetArgs(_payDll, "");
                    // Dictionary.Add throws if GetArgs already returned one of these keys, and
                    // that exception also ends in the catch.
                    payDictionary.Add("id", id);
                    payDictionary.Add("je", je);
                    payDictionary.Add("url", url);
                    payDictionary.Add("taxcode", taxcode);
                    //加载页面
                    LoadDll();
                }
                else
                {
                    // For a non-zero code, the order grid stays visible and the error panel
                    // replaces the progress panel.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridDll.Visibility = Visibility.Hidden;
                        GridOrderUpdate.Visibility = Visibility.Hidden;
                        GridOrder.Visibility = Visibility.Visible;
                        GridOrderError.Visibility = Visibility.Visible;
                    }));
                    Console.WriteLine(result);

                }
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                // An unreadable or incomplete reply shows the order error panel, as a failed code does.
                Console.WriteLine(e);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    GridOrderUpdate.Visibility = Visibility.Hidden;
                    GridOrderError.Visibility = Visibility.Visible;
                }));
            }
        }

        /// <summary>
        /// Only a live worker is aborted here. A worker that has already reached LoadDll may
        /// still queue a window after the unload.
        /// </summary>
        private void W_OrderUpdate_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (thread != null)
            {
                if (thread.IsAlive)
                {
                    thread.Abort();
                }
            }
        }

        private void LoadDll()
        {
            // LoadDll runs on the worker thread. This queued action shows the loading panel while
            // the assembly loads synchronously here.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                GridDll.Visibility = Visibility.Visible;
                GridOrder.Visibility = Visibility.Hidden;
                GridDllLoad.Visibility = Visibility.Visible;
                GridDllError.Visibility = Visibility.Hidden;
            }));
            try
            {
                DllOperation _do = new DllOperation();
                DllInfo loadedDll = _do.LoadDll(_payDll);
                // Both checks throw so that the catch below shows the DLL error panel.
                if (loadedDll.Assembly == null)
                {
                    throw new Exception("加载控件失败-文件为空");
                }
                Type type = loadedDll.Assembly.GetType(_payDll.NameSpace);
                if (type == null)
                {
                    throw new Exception("加载控件失败-type为空");
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Activator needs a constructor taking the dictionary. This action runs on the
                    // UI thread, outside the catch below. If the type is not a Window, nothing is
                    // shown and the loading panel stays.
                    var payWindow = Activator.CreateInstance(type, payDictionary) as Window;
                    if (payWindow != null)
                    {
                        payWindow.Owner = this;
                        // ShowDialog blocks until the payment window closes, and only then is this
                        // window closed.
                        payWindow.ShowDialog();
                        this.Close();
                    }
                }));
            }
            catch (Exception)
            {
                // A load or type lookup failure swaps the loading panel for the DLL error panel.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    GridDll.Visibility = Visibility.Visible;
                    GridOrder.Visibility = Visibility.Hidden;
                    GridDllLoad.Visibility = Visibility.Hidden;
                    GridDllError.Visibility = Visibility.Visible;
                }));
            }
        }
    }
}
