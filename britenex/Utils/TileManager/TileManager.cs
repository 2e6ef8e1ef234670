using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Reflection;
using System.Windows;
using britenex.pojo;
using britenex.Utils;
using britenex.Model;
using britenex.pojo.Dll;
using britenex.Utils.Dll;
using britenex.Content.Tile;
using System.Collections;

using System.Windows.Threading;
using Microsoft.Win32;

namespace britenex.Utils.TileManager
{
    /// <summary>
    /// Entry points for start-screen tiles; each opens a dialog or loads a plugin assembly and
    /// shows its window.
    /// </summary>
    class TileManager
    {
        //开票
        public void ShowKp()
        {
            global::britenex.Content.fwsk.W_FwskCheck f = new britenex.Content.fwsk.W_FwskCheck();
            f.ShowDialog();
        }
        

        /// <summary>
        /// 进销存
        /// </summary>
        public void ShowOffice()
        {
            if (string.IsNullOrEmpty(SysInfo.LoginId))
            {
                global::britenex.Content.login.W_Login_Main wLogin = new britenex.Content.login.W_Login_Main();
                wLogin.Owner = Application.Current.MainWindow;
                // After login succeeds, the method calls itself again, now taking the Openoffice
                // branch if LoginId has been set.
                wLogin.OnLogin += tax => ShowOffice();

                wLogin.ShowDialog();
            }
            else
            {
                Openoffice();
            }
        }

        private void Openoffice()
        {
            global::britenex.Content.market.office.W_Office_Main f = new britenex.Content.market.office.W_Office_Main();
            // The cast gives null when the main window is not a WMSTART, leaving the dialog
            // without an owner.
            f.Owner = Application.Current.MainWindow as WMSTART;
            f.ShowDialog();
        }

        /// <summary>
        /// 展示增值税网申报
        /// </summary>
        public void ShowZzsWssb()
        {
            // Filing needs a tax code on the logged-in user; otherwise login is shown and the
            // handler reruns this check.
            if (SysInfo.jspInfo.UserInfo != null && !string.IsNullOrEmpty(SysInfo.jspInfo.UserInfo.taxcode))
                LoadSbDll();
            else
            {
                global::britenex.Content.login.W_Login_Main wLogin = new britenex.Content.login.W_Login_Main();
                wLogin.Owner = Application.Current.MainWindow;
                wLogin.OnLogin += wLoginMain_OnLogin;
                wLogin.ShowDialog();
            }
        }

        void wLoginMain_OnLogin(string taxcode)
        {
            ShowZzsWssb();
        }

        private void LoadSbDll()
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT300000";
            // In debug builds the plugin is loaded locally instead of downloaded.
            _dll.IsLoacl = SysInfo.isDebug;
            _dll.Filename = "Onlinesb";
            _dll.NameSpace = "Onlinesb.Content.W_inLogin";
            _dll.Method = "";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("webservice");
            LogUtil.Queue(SoftUtil._YGZSB, "0");
            LoadWindow lw = new Content.Tile.LoadWindow(_dll);
            lw.OnComplate += loadWindow_OnComplate;
            lw.ShowDialog();
        }

        void loadWindow_OnComplate(DllInfo dllInfo)
        {
            if (SysInfo.isDebug)
                Console.WriteLine("加载{0}完成，开始启动", dllInfo.Filename);

            // GetType returns null if the assembly has no type with this name; CreateInstance then
            // throws inside the try below.
            Type type = dllInfo.Assembly.GetType(dllInfo.NameSpace);

            // A placeholder text is passed when no user is logged in.
            string taxcode = SysInfo.jspInfo.UserInfo != null ? SysInfo.jspInfo.UserInfo.taxcode : "未登陆";

            if (SysInfo.isDebug)
            {
                DgUtil.showTip(null, "登陆税号：" + taxcode, DgUtil._INFO);
            }

            // Queued to the dispatcher so the plugin window opens after the loading dialog's
            // handler has returned.
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    try
                    {
                        // The plugin window must have a constructor taking the single argument
                        // built by DllUtil.GetArgs; a non-Window type makes wd null and the call
                        // below throws into the catch.
                        Window wd = Activator.CreateInstance(type, new object[] { DllUtil.GetArgs(dllInfo, taxcode) }) as Window;
                        wd.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        LogUtil.e(ex);

                        DgUtil.showTip(null, "加载申报控件异常，请重试", DgUtil._INFO);
                    }

                })
            );
        }

        //预警查验
        public void ShowYjcz()
        {
            LogUtil.Queue(SoftUtil._YJCZ.ToString(), "3");

            global::britenex.Content.yjcz.W_YjczCheck f = new britenex.Content.yjcz.W_YjczCheck();
            f.ShowDialog();
        }

        //快速开票
        public void FastKp()
        {
            if (string.IsNullOrEmpty(SysInfo.LoginId))
            {
                global::britenex.Content.login.W_Login_Main wLogin = new britenex.Content.login.W_Login_Main();
                wLogin.Owner = Application.Current.MainWindow;

                wLogin.OnLogin += tax => FastKp();
                wLogin.ShowDialog();
            }
            else
            {
                OpenFastKp();
            }
        }

        private void OpenFastKp()
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT500003";
            _dll.IsLoacl = false;
            _dll.Filename = "DemoInser";
            _dll.NameSpace = "DemoInser.MainWindow";
            _dll.Method = "";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("comm");
            _dll.Funlist.Add("loginid");

            LoadWindow lw = new Content.Tile.LoadWindow(_dll);
            lw.OnComplate += lw_OnComplate;
            lw.ShowDialog();
        }

        #region 查询平台
        public void ShowCx()
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT500002";
            _dll.IsLoacl = false;
            _dll.Filename = "QueryPlatform";
            _dll.NameSpace = "QueryPlatform.MainWindow";
            _dll.Method = "";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("webservice");
            _dll.Funlist.Add("down");
            _dll.Funlist.Add("dll");

            LogUtil.Queue(SoftUtil._CXPT, "0");

            LoadWindow lw = new Content.Tile.LoadWindow(_dll);
            lw.OnComplate += lw_OnComplate;
            lw.ShowDialog();
        }

        void lw_OnComplate(DllInfo dllInfo)
        {
            if(SysInfo.isDebug)
            Console.WriteLine("加载{0}完成，开始启动", dllInfo.Filename);

            // Unlike loadWindow_OnComplate, failures here have no try/catch and surface from the
            // dispatcher callback.
            Type type = dllInfo.Assembly.GetType(dllInfo.NameSpace);
            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {
                    Window wd = Activator.CreateInstance(type, new object[] { DllUtil.GetArgs(dllInfo,"") }) as Window;
                    wd.ShowDialog();
                }
            ));
        }
        #endregion

        

        /// <summary>
        /// 电子发票查验
        /// </summary>
        public void OpenDtax()
        {
            britenex.Content.Dtax.W_Main w = new Content.Dtax.W_Main();
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }

        void dzfp_OnComplate(DllInfo dllInfo)
        {
            if (SysInfo.isDebug)
                Console.WriteLine("加载{0}完成，开始启动", dllInfo.Filename);

            Type type = dllInfo.Assembly.GetType(dllInfo.NameSpace);

            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
            {
                // The plugin here is a Windows Forms form built from a string array argument.
                System.Windows.Forms.Form form = Activator.CreateInstance(type, new object[] { 
                    new string[]{"910000000000000000"}
                }) as System.Windows.Forms.Form;
                form.ShowDialog();
            }
            ));
        }

        #region 四税名片管理
        public void OpenSsbmManager()
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT700000";
            _dll.IsLoacl = SysInfo.isDebug;
            _dll.Filename = "SsbmManager";
            _dll.NameSpace = "SsbmManager.Content.Main.W_Main";
            _dll.Method = "";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("webservice");
            _dll.Funlist.Add("down");
            // Loaded through the shared loader window with an empty second argument and no tax
            // code.
            britenex.Content.pub.LoadDll.W_main w = new Content.pub.LoadDll.W_main(_dll, "", null, 
                Content.pub.LoadDll.LX.JSP, Content.pub.LoadDll.PLX.LOAD, null);
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }
        #endregion

        #region 技术服务缴费
        /// <summary>
        /// 技术服务费缴费
        /// </summary>
        public void PayFwf()
        {
            if (string.IsNullOrEmpty(SysInfo.LoginId))
            {
                global::britenex.Content.login.W_Login_Main wLogin = new britenex.Content.login.W_Login_Main();
                wLogin.Owner = Application.Current.MainWindow;
                // Registers a retry after login, then returns; payment opens only on the second
                // call.
                wLogin.OnLogin += delegate(string tax)
                {
                    PayFwf();
                };

                wLogin.ShowDialog();
                return;
            }
            else
            {
                OpenFwf();
            }
        }

        private void OpenFwf()
        {
            // The payment flyout exists only on the WMSTART main window; other main windows do
            // nothing.
            if (Application.Current.MainWindow as WMSTART != null)
            {
                var wd = Application.Current.MainWindow as WMSTART;
                wd.Flyout.Header = "请选择缴费项目";
                wd.Flyout.Width = 300;
                wd.Flyout.IsOpen = true;
            }
        }
        #endregion
        #region 发票受控
        /// <summary>
        /// 出具完税证明的服务费
        /// </summary>
        public void PayFwfFwsk()
        {
            britenex.Content.market.fwf.fwsk.W_Fwsk f = new Content.market.fwf.fwsk.W_Fwsk(SoftUtil._FWF_FWSK);
            f.Owner = Application.Current.MainWindow;
            f.ShowDialog();
        }
        #endregion
        #region 无税申报
        /// <summary>
        /// 无税申报的服务费
        /// </summary>
        public void PayFwfWssb()
        {
            britenex.Content.market.fwf.fwsk.W_Fwsk f = new Content.market.fwf.fwsk.W_Fwsk(SoftUtil._FWF_WSSB);
            f.Owner = Application.Current.MainWindow;
            f.ShowDialog();
        }
        #endregion
        #region 清单征收
        /// <summary>
        /// 清单征收的服务费
        /// </summary>
        public void PayFwfQdzs()
        {
            britenex.Content.market.fwf.fwsk.W_Fwsk f = new Content.market.fwf.fwsk.W_Fwsk(SoftUtil._FWF_QDZS);
            f.Owner = Application.Current.MainWindow;
            f.ShowDialog();
        }
        #endregion
        #region 金蝶缴费
        /// <summary>
        /// 金蝶软件缴费
        /// </summary>
        public void PayFwfJD()
        {
            britenex.Content.market.fwf.fwsk.W_Fwsk f = new Content.market.fwf.fwsk.W_Fwsk(SoftUtil.JD_KFGL);
            f.Owner = Application.Current.MainWindow;
            f.ShowDialog();
        }
        #endregion


        /// <summary>
        /// 修改密码
        /// </summary>
        public void ModPwd()
        {
            britenex.Content.fwsk.W_SelectTaxCode w = new britenex.Content.fwsk.W_SelectTaxCode();
            w.Owner = Application.Current.MainWindow;
            // The selected tax code is passed on to load the password reset plugin.
            w.OnLogin += new britenex.Content.login.W_Login_Main.LoginDelegate(taxCode_OnLogin);
            w.ShowDialog();
        }

        void taxCode_OnLogin(string taxcode)
        {
            LoadModPwddll(taxcode);
        }

        /// <summary>
        /// 加载修改密码dll
        /// </summary>
        /// <param name="taxcode"></param>
        private void LoadModPwddll(string taxcode)
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT700002";
            _dll.IsLoacl = SysInfo.isDebug;
            _dll.Filename = "ResetaxPw";
            _dll.NameSpace = "ResetaxPw.MainWindow";
            _dll.Method = "MainWindow";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            _dll.Funlist.Add("webservice");
            // Unlike OpenSsbmManager, this passes null as the second argument and the tax code as
            // the third.
            britenex.Content.pub.LoadDll.W_main w = new Content.pub.LoadDll.W_main(_dll, null, taxcode
                , Content.pub.LoadDll.LX.None, Content.pub.LoadDll.PLX.LOAD, null);
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }

        /// <summary>
        /// 工程师操作: 打开工程师窗口(Content/Operation/W_Main)；其后的指令经推送消息(MqUtil → OperationUtils)到达
        /// </summary>
        public void ShowOperation()
        {
            new britenex.Content.Operation.W_Main().Show();
        }

        /// <summary>
        /// 三票合一: 金税盘的税号与分机号交 ThreeTicketInOne 的入口(ThreeTicketInOne.ThreeTicketMain)
        /// </summary>
        public void ShowThreeTicket()
        {
            DllInfo _dll = new DllInfo();
            _dll.Id = "XT300001";
            _dll.IsLoacl = true;
            _dll.Filename = "ThreeTicketInOne";
            _dll.NameSpace = "ThreeTicketInOne.ThreeTicketMain";
            _dll.Method = "";
            _dll.extlist = new List<Ext>();
            _dll.Funlist = new List<string>();
            string args = "<DALVARIA><taxcode>" + SysInfo.jspInfo.jsp.TaxCode + "</taxcode><kpno>" + SysInfo.jspInfo.jsp.Fjh + "</kpno></DALVARIA>";
            new System.Threading.Thread(() =>
            {
                try
                {
                    _dll = new DllManager.DllOperation().LoadDll(_dll);
                    Activator.CreateInstance(_dll.Assembly.GetType(_dll.NameSpace), GetArgs(args));
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                    DgUtil.showTip(null, "三票合一失败", DgUtil._ERROR);
                }
            }) { IsBackground = true }.Start();
        }

        private Func<string, string, string> GetWs()
        {
            // Wraps a service id and body into request XML; the result is returned, not sent.
            Func<string, string, string> ws = (string sid, string body) =>
            {
                return XmlUtil.BuildReqXml(sid, body);
            };
            return ws;
        }

        private Dictionary<string, object> GetArgs(string arg)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("ws", GetWs());
            dic.Add("isDebug", SysInfo.isDebug.ToString());
            // This delegate is built but never added to the dictionary.
            Action<string> show = (string msg) =>
            {
                DgUtil.showTip(null, msg, DgUtil._INFO);
            };
            dic.Add("args", arg);
            return dic;
        }
    }
}
