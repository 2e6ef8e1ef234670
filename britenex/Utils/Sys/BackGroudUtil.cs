/*
 * Runs a single background worker that polls stored pm messages and launches the dll each one
 * names. A background thread, started once by DoBackGround, fetches messages in the DB or
 * network-error states every 60 seconds, passes those marked EXE to DoExe, and refreshes the
 * message panels that GetTmessageByShow names. DoExe lets only one dll per message type run at a
 * time through the NowType counter. DoDll loads the dll and either shows its window on the UI
 * dispatcher or calls it directly. Every outcome goes through ResultRefresh, which records the
 * status code via MqUtil and in the message table and, for SHOW messages, also tips the user,
 * marks or deletes the row and refreshes the panel.
 */
using britenex.Content.pub;
using britenex.Model;
using britenex.pojo.Dll;
using britenex.pojo.Pm;
using britenex.Utils.DataBase;
using britenex.Utils.Dll;
using britenex.Utils.DllManager;
using britenex.Utils.PmManager;
using britenex.Utils.Sys;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;
using System.Windows;

namespace britenex.Utils.Sys
{
    class BackGroudUtil
    {
        /// <summary>
        /// Created eagerly when the class is first used; the private constructor keeps every caller
        /// on this one instance through GetInstance.
        /// </summary>
        private static readonly BackGroudUtil Instance = new BackGroudUtil();

        /// <summary>
        /// 定时器启动线程
        /// </summary>
        private Thread ThreadBackGround;

        /// <summary>
        /// 数据库实例
        /// </summary>
        DbUtil dbUtil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);

        /// <summary>
        /// dll执行标准,key 为功能名，value为数量，每个功能dll只支持一个开启
        /// </summary>
        private Dictionary<string, int> NowType = new Dictionary<string, int>();
       
        private BackGroudUtil()
        {

        }
        public static BackGroudUtil GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// 开启后台处理go
        /// </summary>
        /// <param name="waittime">定时器时间(ms)</param>
        public void DoBackGround(long waittime)
        {
            // Only the first call creates and starts the polling thread; later calls leave the
            // running loop as it is.
            if (ThreadBackGround == null)
            {
                ThreadBackGround = new Thread(() =>
                {
                    while (true)
                    {
                        // A failed pass (database or server) is skipped; polling goes on.
                        try
                        {
                            // The two status codes are joined into one quoted, comma-separated
                            // string; codes A and B would give 'A','B'.
                            List<Pm> list = PmUtil.GetTmessageByStatus("'" + MqUtil.STATUS_DB + "','" + MqUtil.STATUS_DLL_NETWORK + "'");
                            Console.WriteLine("当前后他队列数：" + list.Count);
                            foreach (Pm pm in list)
                            {
                                // Only messages whose Way is EXE are run here; others fetched in
                                // the same pass are left as they are.
                                if (pm.Way == "EXE")
                                {
                                    DoExe(pm);
                                }
                            }

                            // Each returned type gets a queued UI refresh of its panel in the same
                            // pass.
                            List<string> type = PmUtil.GetTmessageByShow();
                            foreach (string t in type)
                            {
                                DoShow(t);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                        // The pause is a fixed 60000 ms after every pass, whether the pass
                        // finished or threw.
                        Thread.Sleep(60000);

                    }
                    
                });
                // As a background thread it does not keep the process alive once the foreground
                // threads end.
                ThreadBackGround.IsBackground = true;
                ThreadBackGround.Start();
            }
        }

        /// <summary>
        /// 执行一次求
        /// </summary>
        /// <param name="titlehashcode">hash code</param>
        public void ExeShow(string titlehashcode)
        {
            try
            {
                // Runs one message chosen by title hash through the same DoExe path the polling
                // loop uses, on the caller's thread.
                Pm pm = PmUtil.GetPm(titlehashcode);
                DoExe(pm);
            }
            catch (Exception)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// 统一处理pm框架消息
        /// </summary>
        public void DoExe(Pm pm)
        {


            // A count of 0 means no dll of this type is running, and a type seen for the first
            // time is added with 1. For example, with two messages of type T in one pass, the
            // first adds T=1 and runs, and the second sees 1 and is only marked STATUS_RECEVICE. T
            // goes back to 0 when a DoDll outcome resets it.
            if (NowType.ContainsKey(pm.Type))
            {
                if (NowType[pm.Type] == 0)
                {
                    NowType[pm.Type]++;
                    if (pm.Method == "dll")
                    {
                        DoDll(pm);
                    }
                }
                else
                {
                    // While the type is busy, the message is recorded with STATUS_RECEVICE instead
                    // of being run.
                    ResultRefresh(pm, MqUtil.STATUS_RECEVICE);
                }
            }
            else


            {
                NowType.Add(pm.Type, 1);
                if (pm.Method == "dll")
                {
                    DoDll(pm);
                }
            }
        }

        /// <summary>
        /// 处理更新ui
        /// </summary>
        /// <param name="type"></param>
        public void DoShow(string type)
        {
            UC_ShowMsg uc_mesg = null;
            // BeginInvoke only queues the work, so this can be called from the polling thread. The
            // panel lookup and Refresh run later on the UI thread, and if no panel is found for
            // the type, the refresh is skipped.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                uc_mesg = ControlsSearchHelper.GetChildObject<UC_ShowMsg>(Application.Current.MainWindow, type);
                if (uc_mesg != null)
                {
                    uc_mesg.Refresh();
                }
            }));
        }

        /// <summary>
        /// 处理dll
        /// </summary>
        /// <param name="pm"></param>
        public void DoDll(Pm pm)
        {
            pojo.Pm._DllInfo info = pm.DllInfo;
            if (info == null)
            {
                // Without dll information nothing is loaded, and the message is recorded as an
                // argument error.
                ResultRefresh(pm, MqUtil.STATUS_ERROR_ARGS);
                return;
            }
            try
            {
                // The start status is reported before loading, so a failure from here on reaches
                // the outer catch.
                MqUtil.PmRecevice(pm.Xh, MqUtil.STATUS_EXE_START);
                //构建dll实例
                DllInfo dllinfo = new DllInfo();

                dllinfo.Id = info._id;
                // IsLoacl follows the debug flag, so LoadDll receives the same mode that chooses
                // the settings below.
                dllinfo.IsLoacl = SysInfo.isDebug;

                //本地模拟Dll
                if (SysInfo.isDebug)
                {
                    // In debug mode, two ids get a fixed file name, entry class, function list and
                    // windowed surface. Any other id reaches LoadDll with only Id and IsLoacl set.
                    if (dllinfo.Id == "XTPJ0001")
                    {

                        dllinfo.Filename = "ServiceRate";
                        dllinfo.NameSpace = "ServiceRate.MainWindow";
                        dllinfo.extlist = new List<Ext>();
                        dllinfo.Funlist = new List<string>();
                        dllinfo.Funlist.Add("comm");
                        dllinfo.Funlist.Add("tip");
                        dllinfo.surface = "true";
                    }
                    else if (dllinfo.Id == "XTXPS01") // XpsReader
                    {
                        dllinfo.Filename = "XpsReader";
                        dllinfo.NameSpace = "XpsReader.MainWindow"; 
                        dllinfo.extlist = new List<Ext>();
                        dllinfo.Funlist = new List<string>();
                        dllinfo.Funlist.Add("comm");
                        dllinfo.Funlist.Add("tip");
                        dllinfo.Funlist.Add("down");
                        dllinfo.surface = "true";
                    }
                }

                //执行dll
                DllOperation dllOpertaion = new DllOperation();
                // The info returned by LoadDll is used from here on; its surface and Assembly
                // choose the branch below.
                dllinfo = dllOpertaion.LoadDll(dllinfo);

               
                //有界面的dll
                if (dllinfo.surface == "true")
                {
                    try
                    {
                        // GetType returns null for an unknown class name, and CreateInstance then
                        // throws on null, which the inner catch turns into a missing window.
                        Type dlltype = dllinfo.Assembly.GetType(dllinfo.NameSpace);
                        //反射调用主类
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A type not found or a constructor that throws is reported as no instance below.
                            Window win = null;
                            try
                            {
                                // The entry class receives one constructor argument built by
                                // DllUtil.GetArgs; "as Window" also yields null for a type that is
                                // not a Window.
                                win = Activator.CreateInstance(dlltype, new object[] { DllUtil.GetArgs(dllinfo, info._args) }) as Window;
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                            if (win != null)
                            {
                                win.Owner = Application.Current.MainWindow;
                                // ShowDialog blocks this dispatcher callback until the window
                                // closes, so the NowType slot for this type stays taken while the
                                // window is open.
                                bool? isOk = win.ShowDialog();
                                // A null or true dialog result counts as finished; only false is
                                // recorded as an execution error.
                                if (!isOk.HasValue || isOk.Value)
                                {
                                    ResultRefresh(pm, MqUtil.STATUS_EXE_FINISH);
                                }
                                else
                                {
                                    ResultRefresh(pm, MqUtil.STATUS_EXE_DO_ERROR);
                                }
                                // Clearing the count lets the next message of this type run.
                                if (NowType.ContainsKey(pm.Type))
                                {
                                    NowType[pm.Type] = 0;
                                }

                            }
                            else
                            {
                                if (NowType.ContainsKey(pm.Type))
                                {
                                    NowType[pm.Type] = 0;
                                }
                                // Covers both a constructor that threw and a type that is missing
                                // or is not a Window.
                                ResultRefresh(pm, MqUtil.STATUS_DLL_INSTANCE);
                            }

                        }));
                    }
                    catch (Exception ex)
                    {
                        if (NowType.ContainsKey(pm.Type))
                        {
                            NowType[pm.Type] = 0;
                        }
                        string code = MqUtil.STATUS_EXE_ERROR;
                        // A message shorter than three characters is used as the status code
                        // itself; "E1" would be stored as E1, while a longer message falls back to
                        // STATUS_EXE_ERROR.
                        if (ex.Message.Length < 3)
                        {
                            code = ex.Message;
                        }
                        ResultRefresh(pm, code);
                    }
                }
                //无界面
                else
                {
                    try
                    {
                        // Runs synchronously on the calling thread, so the type stays busy until
                        // the call returns.
                        DllUtil.ExeDll(dllinfo, DllUtil.GetArgs(dllinfo, info._args));
                        ResultRefresh(pm, MqUtil.STATUS_EXE_FINISH);
                        if (NowType.ContainsKey(pm.Type))
                        {
                            NowType[pm.Type] = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (NowType.ContainsKey(pm.Type))
                        {
                            NowType[pm.Type] = 0;
                        }
                        // The message "执行dll错" maps to STATUS_EXE_ERROR; any other exception
                        // message is stored as the status code as it stands.
                        string code = ex.Message == "执行dll错" ? MqUtil.STATUS_EXE_ERROR : ex.Message;
                        ResultRefresh(pm, code);
                    }

                }
            }
            catch (Exception ex)
            {
                // Failures before the dll is dispatched, such as reporting the start status, debug
                // setup or loading, are recorded as STATUS_DLL_NETWORK. That is one of the two
                // statuses the polling loop queries, so the message is fetched again on a later
                // pass.
                if (NowType.ContainsKey(pm.Type))
                {
                    NowType[pm.Type] = 0;
                }
                Console.WriteLine(ex);
                ResultRefresh(pm, MqUtil.STATUS_DLL_NETWORK);
            }
        }

        private void ResultRefresh(Pm pm, string code)
        {
            // The code goes to MqUtil first and is then written to the row with the same title
            // hash.
            MqUtil.PmRecevice(pm.Xh, code);
            string updateSql = "update " + DbInfo.TableNameMessage + " set status=@status where titlehash=@titlehash";
            int n = dbUtil.ExecuteNonQuery(SysInfo.db_name, updateSql, new SQLiteParameter[] { new SQLiteParameter("@status", code), new SQLiteParameter("@titlehash", pm.Titlehash) });
            Console.WriteLine("=========后台队列========");
            Console.WriteLine("=========xh:" + pm.Xh);
            Console.WriteLine("=========状态更新为" + code);
            Console.WriteLine("=========更新记录数：" + n);
            // Only messages shown to the user get the follow-up tip, row change and panel refresh.
            if (pm.Way == "SHOW")
            {
                string sql = string.Empty;
                // These four failure codes show an error tip and delete the row outright.
                if (code == MqUtil.STATUS_EXE_ERROR || code == MqUtil.STATUS_ERROR_ARGS || code == MqUtil.STATUS_EXE_DO_ERROR || code == MqUtil.STATUS_DLL_INSTANCE)
                {
                    DgUtil.showTip(null, "参数异常,Code=" + code, DgUtil._ERROR);
                    sql = "delete from " + DbInfo.TableNameMessage + " where Titlehash=@titlehash";
                }
                else if (code == MqUtil.STATUS_DLL_NETWORK)
                {
                    // On a network failure, the row is kept but marked as read.
                    DgUtil.showTip(null, "网络异常，请重试", DgUtil._ERROR);
                    sql = "update " + DbInfo.TableNameMessage + " set read='Y' where Titlehash=@titlehash";
                }
                else if (code == MqUtil.STATUS_EXE_FINISH)
                {
                    // A finished message is deleted when its Opt is del; otherwise it is marked as
                    // read.
                    if (pm.Opt == "del")
                    {
                        sql = "delete from " + DbInfo.TableNameMessage + " where Titlehash=@titlehash";

                    }
                    else
                    {
                        sql = "update " + DbInfo.TableNameMessage + " set read='Y' where Titlehash=@titlehash";
                    }
                }
                // Any other code, such as STATUS_RECEVICE, leaves sql empty, so no second
                // statement runs and the panel is not refreshed.
                if (!string.IsNullOrEmpty(sql))
                {
                    dbUtil.ExecuteNonQuery(SysInfo.db_name, sql, new SQLiteParameter[] { new SQLiteParameter("@titlehash", pm.Titlehash) });
                    // Queues a refresh of the panel for this message's type so the changed row is
                    // shown.
                    DoShow(pm.Type);
                    Console.WriteLine("=============更新SHOW:" + pm.Title);
                }
            }
        }
    }
}
