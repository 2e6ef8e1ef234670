/*
 * Hosts a multi-stage operation window whose screens are user controls created by reflection from
 * an assembly that UC_Load loads at run time. On load it finds a tax code, or waits for a device
 * event to supply one, then shows UC_Load. When the assembly arrives, the window swaps controls
 * inside root in a fixed order: UC_Login, then UC_Main after DoMain, then UC_Finish through the
 * finish callback, and it closes in DoFinish. Each stage finds its predecessor by control name.
 * DoMain and DoFinish act only when the XML id matches the window Title, which the login control
 * sets through the setTitle callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using britenex.Model;
using britenex.pojo;
using britenex.Utils;
using MahApps.Metro.Controls;
using britenex.pojo.Dll;
using britenex.Content.pub.Dll;
using System.Reflection;
using Hardcodet.Wpf.TaskbarNotification;

namespace britenex.Content.Operation
{
    /// <summary>
    /// W_Main.xaml 的交互逻辑
    /// </summary>
    public partial class W_Main : MetroWindow
    {
        /// <summary>
        /// These names are given to the created controls, and later stages look controls up by
        /// them, so each swap replaces only the control of the expected stage.
        /// </summary>
        private static readonly string _Login_name = "OperationUC_Login";
        private static readonly string _Main_name = "OperationUC_Main";
        private static readonly string _Finish_name = "OperationUC_finish";
        /// <summary>
        /// Set by the UC_Load completion callback. load_uc refuses to create any control while this
        /// is null.
        /// </summary>
        private Assembly assemblyOperation;
        public W_Main()
        {
            InitializeComponent();
            // Ties this window to the application's main window as its owner.
            this.Owner = Application.Current.MainWindow;
        }
        private string taxcode = string.Empty;
        private string fjh = string.Empty;

        /// <summary>
        /// Tries the tax code sources in order: jsp, then skp, then UserInfo. The first non-empty
        /// one wins, so a jsp code is used even when skp also has one.
        /// </summary>
        private void readTax()
        {
            string taxcode = string.Empty;
            if (!string.IsNullOrEmpty(SysInfo.jspInfo.jsp.TaxCode))
            {
                taxcode = SysInfo.jspInfo.jsp.TaxCode;
            }
            else if (!string.IsNullOrEmpty(SysInfo.jspInfo.skp.TaxCode))
            {
                taxcode = SysInfo.jspInfo.skp.TaxCode;
            }
            else if (SysInfo.jspInfo.UserInfo != null && !string.IsNullOrEmpty(SysInfo.jspInfo.UserInfo.taxcode))
            {
                taxcode = SysInfo.jspInfo.UserInfo.taxcode;
            }
            // With a code already known, the waiting grid is dropped and loading starts at once,
            // without subscribing to the device event.
            if (!string.IsNullOrEmpty(taxcode))
            {
                this.root.Children.Remove(this.ReadTaxCodeGrid);
                initLoad(SysInfo.jspInfo, taxcode);
                return;
            }

            // With no code yet, loading is deferred until OnAllInfo reports a device; load_Login
            // and W_Main_OnClosed remove this handler again.
            SysInfo.jspInfo.OnAllInfo += new JspInfo.AllInfoDelegate(jspInfo_OnUpdate);
        }
        /// <summary>
        /// Starts loading only for a device with status "I" and a non-empty tax code. jsp is
        /// checked before skp, and other reports are ignored.
        /// </summary>
        void jspInfo_OnUpdate(JspInfo jspInfo)
        {
            if (jspInfo.jsp.Status == "I" && !string.IsNullOrEmpty(jspInfo.jsp.TaxCode))
            {
                // Works through the window's dispatcher because root and its children are UI
                // elements owned by that thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.root.Children.Remove(this.ReadTaxCodeGrid);
                    this.initLoad(jspInfo, jspInfo.jsp.TaxCode);
                }));
                return;
            }
            else if (jspInfo.skp.Status == "I" && !string.IsNullOrEmpty(jspInfo.skp.TaxCode))
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.root.Children.Remove(this.ReadTaxCodeGrid);
                    this.initLoad(jspInfo, jspInfo.skp.TaxCode);
                }));
            }
        }

        /// <summary>
        /// Adds a UC_Load control that fetches the "Operation" module. In debug mode IsLoacl is
        /// set, so UC_Load may resolve the module differently; no other setting depends on the
        /// mode. Its callback stores the assembly and continues to the login stage.
        /// </summary>
        public void initLoad(JspInfo jspInfo, string taxcode)
        {
            // 加载模块
            UC_Load.ComplateDelegate func = (assembly) =>
            {
                assemblyOperation = assembly;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // An empty name is passed here, so the lookup finds the loader control by
                        // type rather than by a control name.
                        UC_Load uc_load = ControlsSearchHelper.GetChildObject<UC_Load>(this.root, "");
                        this.root.Children.Remove(uc_load);
                        load_Login(jspInfo, taxcode);
                    }
                    catch (Exception e)
                    {
                        // Any failure while opening the login stage is shown to the user and
                        // closes the window, because no later stage can run without it.
                        DgUtil.showTip(null, e.Message, DgUtil._ERROR);
                        this.Close();
                        if (SysInfo.isDebug)
                        {
                            Console.WriteLine(e.StackTrace);
                        }
                    }
                }));
            };
            DllInfo dll_yd = new DllInfo();
            dll_yd.Id = "XT000002";
            dll_yd.IsLoacl = SysInfo.isDebug;
            dll_yd.Filename = "Operation";
            dll_yd.NameSpace = "";
            dll_yd.Method = "";
            dll_yd.extlist = new List<Ext>();
            dll_yd.Funlist = new List<string>();
            dll_yd.Funlist.Add("webservice");
            this.root.Children.Add(new UC_Load(dll_yd, func));
        }

        public UserControl load_uc(string _type, string _uc_name, string args)
        {
            // This check sits outside the try block, so its message reaches the caller without
            // being wrapped.
            if (this.assemblyOperation == null)
            {
                throw new Exception("控件未加载");
            }
            try
            {
                Type type = assemblyOperation.GetType(_type);
                // The type must have a constructor that takes the single dictionary built by
                // GetArgs. A missing type or constructor ends in the generic error below.
                object uc_obj = Activator.CreateInstance(type, GetArgs(args));
                UserControl uc = uc_obj as UserControl;
                if (uc == null)
                {
                    throw new Exception("未找到控件");
                }
                // Naming the control lets DoMain, DoFinish, GetTilte and the finish action find it
                // in root later.
                uc.Name = _uc_name;
                this.root.Children.Add(uc);
                return uc;
            }
            catch (Exception e)
            {
                if(SysInfo.isDebug){
                    DgUtil.showTip(null,e.Message, DgUtil._ERROR);
                    Console.WriteLine(e.StackTrace);
                }
                throw new Exception("控件加载错误，请上报安装目录下error.log文件！");
            }
        }

        public void load_Login(JspInfo jspInfo, string taxcode)
        {
            try
            {
                Console.WriteLine("窗口关闭移除事件：金穗盘插入事件");
                // Removing with a new delegate instance works because delegates compare equal on
                // target and method. This stops a later device event from loading a second login
                // control.
                SysInfo.jspInfo.OnAllInfo -= new JspInfo.AllInfoDelegate(jspInfo_OnUpdate);
                // Passes the tax code to the login control as a small SCJS XML string.
                string args = "<SCJS><taxcode>" + taxcode + "</taxcode></SCJS>";
                load_uc("Operation.UC_Login", _Login_name, args);
            }
            catch (Exception e)
            {
                if (SysInfo.isDebug)
                {
                    DgUtil.showTip(null, e.Message, DgUtil._ERROR);
                    Console.WriteLine(e.StackTrace);
                }
                throw new Exception("工程师登陆控件加载错误，请上报安装目录下error.log文件！");
            }
        }

        /// <summary>
        /// Builds the contract handed to every loaded control. The dictionary holds a request
        /// builder, a title setter, a debug flag as text, an info-tip action, this window and a
        /// finish action. "args" is added only when the text is not blank.
        /// </summary>
        private Dictionary<string, object> GetArgs(string arg)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("ws", GetWs());
            args.Add("setTitle", GetTilte());
            args.Add("isDebug", SysInfo.isDebug.ToString());
            Action<string> tip = new Action<string>((msg) =>
            {
                DgUtil.showTip(null, msg, DgUtil._INFO);
            });
            args.Add("tip", tip);
            args.Add("win", this);
            if (arg != null && !arg.Trim().Equals(""))
            {
                args.Add("args", arg);
            }
            args.Add("finish", this.GetFinishAction());
            return args;
        }

        /// <summary>
        /// 完成操作模块返回主界面
        /// </summary>
        public void DoFinish(string _xml)
        {
            // Expects XML whose SCJS/dll/args text is itself another XML document. A missing node
            // raises a NullReferenceException, which the catch block reports before closing the
            // window.
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(_xml);
                string _args = xml.SelectSingleNode("SCJS/dll/args").InnerText;
                xml.LoadXml(_args);
                string _id = xml.SelectSingleNode("SCJS/id").InnerText;
                // The id must equal the Title set during login, so a result meant for another
                // operation window is rejected.
                if (_id != this.Title)
                {
                    DgUtil.showTip(null, "操作编号不一致，请重新打开工程师操作窗口", DgUtil._ERROR);
                }
                else
                {
                    // Closing happens only when the finish control is present, which confirms that
                    // the window went through every stage.
                    UserControl uc = ControlsSearchHelper.GetChildObject<UserControl>(this.root, _Finish_name);
                    if (uc != null)
                    {
                        this.root.Children.Remove(uc);
                        this.Close();
                        DgUtil.showTip(null, "工程师操作完成操作成功！", DgUtil._INFO);
                    }
                    else
                    {
                        DgUtil.showTip(null, "登陆控件异常，请关闭工程师操作窗口，重新打开", DgUtil._ERROR);
                    }
                }
            }
            catch (Exception e)
            {
                DgUtil.showTip(null, "加载主模块错误，请上报安装目录下error.log文件！", DgUtil._ERROR);
                this.Close();
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// 登陆完成后加载主界面
        /// </summary>
        public void DoMain(string _xml)
        {
            try
            {
                // Parses the same nested XML layout as DoFinish, but also reads userid, userName
                // and taxcode to pass on to the main control.
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(_xml);
                string _args = xml.SelectSingleNode("SCJS/dll/args").InnerText;
                xml.LoadXml(_args);
                string _id = xml.SelectSingleNode("SCJS/id").InnerText;
                string userid = xml.SelectSingleNode("SCJS/userid").InnerText;
                string userName = xml.SelectSingleNode("SCJS/userName").InnerText;
                string taxcode = xml.SelectSingleNode("SCJS/taxcode").InnerText;
                if (_id != this.Title)
                {
                    DgUtil.showTip(null, "操作编号不一致，请关闭工程师操作窗口，重新打开", DgUtil._ERROR);
                }
                else
                {
                    // The login control must still be present. Once it has been replaced, later
                    // DoMain calls only show an error.
                    UserControl uc = ControlsSearchHelper.GetChildObject<UserControl>(this.root, _Login_name);
                    if (uc != null)
                    {
                        this.root.Children.Remove(uc);
                        load_uc("Operation.UC_Main", _Main_name, buildargs(_id, userid, userName, taxcode));
                    }
                    else
                    {
                        DgUtil.showTip(null, "登陆控件异常，请关闭工程师操作窗口，重新打开", DgUtil._ERROR);
                    }
                }

            }
            catch (Exception e)
            {
                DgUtil.showTip(null, "加载主模块错误，请上报安装目录下error.log文件！", DgUtil._ERROR);
                this.Close();
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Gives loaded controls a function that builds request XML from a service id and a body
        /// through XmlUtil.BuildReqXml.
        /// </summary>
        private Func<string, string, string> GetWs(){
            Func<string, string, string> f = (string sid, string body) =>
            {
                return XmlUtil.BuildReqXml(sid, body);
            };
            return f;
        }

        /// <summary>
        /// The returned action renames the window only while the login control is shown. It also
        /// registers the window in SysInfo.winlist under the new title, so Title becomes the key
        /// that identifies this operation.
        /// </summary>
        private Action<string> GetTilte()
        {
            Action<string> f = (string _title) =>
            {
                UserControl uc = ControlsSearchHelper.GetChildObject<UserControl>(this.root, _Login_name);
                if (uc != null)
                {
                    this.Title = _title;
                    SysInfo.winlist.Add(this.Title, this);
                    if (SysInfo.isDebug)
                    {
                        Console.WriteLine("增加窗口队列：" + this.Title);
                        Console.WriteLine("当前窗口队列winlist长度：" + SysInfo.winlist.Count);
                        DgUtil.showTip(null, "窗口title:" + this.Title + " 增加到队列中", DgUtil._INFO);
                    }
                }
            };
            return f;
        }


        /// <summary>
        /// Runs on every close, including the closes after errors. It detaches the device handler
        /// whether or not it was attached.
        /// </summary>
        private void W_Main_OnClosed(object sender, EventArgs e)
        {
            Console.WriteLine("窗口关闭移除事件：金穗盘插入事件");
            SysInfo.jspInfo.OnAllInfo -= new JspInfo.AllInfoDelegate(jspInfo_OnUpdate);
            W_Main _this = sender as W_Main;
            // The key is checked first, because a window that closed before login never added its
            // title to the list.
            if (SysInfo.winlist.ContainsKey(_this.Title))
            {
                SysInfo.winlist.Remove(_this.Title);
                if (SysInfo.isDebug)
                {
                    Console.WriteLine("移除窗口队列：" + _this.Title);
                    DgUtil.showTip(null, "窗口title:" + _this.Title + " 被移除队列", DgUtil._INFO);
                }
            }
        }

        /// <summary>
        /// Builds the UC_Main input with the user fields inside a CDATA args block. For example, bh
        /// "7" and taxcode "T1" give
        /// "&lt;SCJS&gt;&lt;id&gt;7&lt;/id&gt;&lt;args&gt;&lt;![CDATA[&lt;SCJS&gt;&lt;userid&gt;…&lt;/userid&gt;&lt;userName&gt;…&lt;/userName&gt;&lt;taxcode&gt;T1&lt;/taxcode&gt;&lt;/SCJS&gt;]]&gt;&lt;/args&gt;&lt;/SCJS&gt;".
        /// </summary>
        private string buildargs(string bh, string userid, string userName, string taxcode)
        {
            StringBuilder sble = new StringBuilder();
            sble.Append("<SCJS>");
            sble.Append("<id>").Append(bh).Append("</id>");
            sble.Append("<args>");
            sble.Append("<![CDATA[<SCJS>");
            sble.Append("<userid>").Append(userid).Append("</userid>");
            sble.Append("<userName>").Append(userName).Append("</userName>");
            sble.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
            sble.Append("</SCJS>]]></args>");
            sble.Append("</SCJS>");
            return sble.ToString();
        }

        /// <summary>
        /// The returned action moves from the main stage to the finish stage, passing the XML it
        /// receives straight to UC_Finish. It does nothing if the main control is absent.
        /// </summary>
        private Action<string> GetFinishAction()
        {
            Action<string> f = (string _xml) =>
            {
                UserControl uc = ControlsSearchHelper.GetChildObject<UserControl>(this.root, _Main_name);
                if (uc != null)
                {
                    this.root.Children.Remove(uc);
                    load_uc("Operation.UC_Finish", _Finish_name, _xml);
                }
            };
            return f;
        }

        /// <summary>
        /// Entry point of the stage chain. Any error while reading the tax code or starting the
        /// load is shown, and the window closes.
        /// </summary>
        private void W_Main_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                readTax();
            }
            catch (Exception ex)
            {
                DgUtil.showTip(null, ex.Message, DgUtil._ERROR);
                this.Close();
                if (SysInfo.isDebug)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }
    }
}
