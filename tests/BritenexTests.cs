using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using britenex.Model;
using britenex.pojo;
using britenex.pojo.Dll;
using britenex.Utils;
using britenex.Utils.DataBase;
using britenex.Utils.Dll;
using britenex.Utils.DllManager;
using britenex.Utils.PmManager;
using britenex.Utils.RegManager;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>britenex's jobs under its screens, against the stand-in server (NetUtil builds its proxy from the WSDL).</summary>
    [Collection("StandIn")]
    public class BritenexTests
    {
        readonly StandIn standIn;

        public BritenexTests(StandIn standIn)
        {
            this.standIn = standIn;
            // NetUtil has the compiler reference "System.XML.dll"; on a case-sensitive file system mcs
            // finds it only beside the process.
            if (!File.Exists("System.XML.dll"))
                File.Copy(typeof(XmlDocument).Assembly.Location, "System.XML.dll");
        }

        static XmlDocument Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        static XmlDocument Mx(XmlDocument reply)
        {
            return Load(reply.SelectSingleNode("SCJS/body/mx").InnerText);
        }

        static string Code(XmlDocument reply)
        {
            return reply.DocumentElement.SelectSingleNode("code").InnerText;
        }

        [Fact]
        public void RegisterLogInAndChangePasswordWithTheCodesTheServerSends()
        {
            string tax = "91" + Guid.NewGuid().ToString("N").Substring(0, 16), user = "<taxcode>" + tax + "</taxcode><phone>13900000000</phone>";
            Assert.NotEqual("0", Code(Load(NetUtil.DoWs("SCJS_GARMEDEX_USER_REGISTER", user + "<pwd>a1</pwd>"))));
            Assert.NotEmpty(Mx(Load(NetUtil.DoWs("SCJS_GARMEDEX_USER_YZ", user))).SelectSingleNode("/SCJS/CV").InnerText);
            Assert.Equal("0", Code(Load(NetUtil.DoWs("SCJS_GARMEDEX_USER_REGISTER", user + "<pwd>a1</pwd>"))));

            XmlDocument login = Load(NetUtil.DoWs("SCJS_GARMEDEX_USER_LOGIN", "<taxcode>" + tax + "</taxcode><pwd>a1</pwd>"));
            Assert.Equal("0", Code(login));
            Assert.NotEmpty(Mx(login).SelectSingleNode("/SCJS/userid").InnerText);
            Assert.NotEqual("0", Code(Load(NetUtil.DoWs("SCJS_GARMEDEX_USER_LOGIN", "<taxcode>" + tax + "</taxcode><pwd>a2</pwd>"))));

            Assert.Equal("0", Code(Load(NetUtil.DoWs("SCJS_GARMEDEX_PWD_YZM", user))));
            Assert.Equal("0", Code(Load(NetUtil.DoWs("SCJS_GARMEDEX_PWD_UPDATE", user + "<pwd>a2</pwd>"))));
            Assert.Equal("0", Code(Load(NetUtil.DoWs("SCJS_GARMEDEX_USER_LOGIN", "<taxcode>" + tax + "</taxcode><pwd>a2</pwd>"))));
        }

        /// <summary>The goods and printer steps of KpUtil.doBack (doBack itself names App.Current, which Mono can't JIT) for an
        /// installed tax code: a goods name with markup characters; printer settings first without any, then with those
        /// written to the invoicing software's PrinterManager.xml; restore and one-key set-up read them.</summary>
        [Fact]
        public void PrinterSettingsBackedUpAreRestoredAndServeTheOneKeySetUp()
        {
            string tax = Guid.NewGuid().ToString("N"), dir = Path.Combine(StandIn.DataDir, "kp" + tax), key = SoftUtil.softMap[SoftUtil._FWSK] + "\\" + tax + ".0";
            Assert.Equal("-999error", XmlUtil.DoRestoreResult(WsUtil.doWs(XmlUtil.DoRestore(tax, "pt"), WsUtil.CLOUDRESTORE)).printername);
            Assert.Equal("-999error", XmlUtil.GetHWConfigMsg("P", NetUtil.DoWs("SCJS_GARMEDEX_PRINT_CONFIG", XmlUtil.HardwareConfigXML(tax, "drv", "fp"))).printername);

            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
                k.SetValue("Path", dir);
            Func<string> back = () => Code(Load(ServerUtil.AesDecrypt(WsUtil.doWs(XmlUtil.DoBack(tax, PrinterUtil.getPrinterParameter(SoftUtil.findFWSKCFGDIR(tax, "0")), "pt"), WsUtil.CLOUDBACKUP), ServerUtil.publicKey)));
            try
            {
                Assert.Equal("0", back());
                Assert.Equal("", XmlUtil.DoRestoreResult(WsUtil.doWs(XmlUtil.DoRestore(tax, "pt"), WsUtil.CLOUDRESTORE)).printername);

                PrinterUtil.setPrinterParameter(new Printer { printername = "HP LaserJet", dbwz = "12" }, SoftUtil.findFWSKCFGDIR(tax, "0"));
                Assert.True(File.Exists(Path.Combine(dir, "Config", "Print", "PrinterManager.xml")));
                Assert.Equal("0", back());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
            Printer restored = XmlUtil.DoRestoreResult(WsUtil.doWs(XmlUtil.DoRestore(tax, "pt"), WsUtil.CLOUDRESTORE));
            Assert.Equal("HP LaserJet", restored.printername);
            Assert.Equal("12", restored.dbwz);

            Printer config = XmlUtil.GetHWConfigMsg("Default", NetUtil.DoWs("SCJS_GARMEDEX_PRINT_CONFIG", XmlUtil.HardwareConfigXML(tax, "drv", "fp")));
            Assert.Equal("Default", config.printername);
            Assert.Equal("12", config.dbwz);

            string copy = Path.Combine(StandIn.DataDir, "cc" + tax + ".dll");
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + copy + ";Password=YOUR_DB_PASSWORD;"))
            {
                c.Open();
                new SQLiteCommand("create table bm_sp(bm,mc,jm,slv,sjbm,kjm,spsm,ggxh,jldw,dj,hsjbz,xssrkm,yjzzskm,xsthkm,hysy,spzl,spsx,wj,xthash,ishide,xtcode);"
                    + "insert into bm_sp(mc) values('A&B <1>')", c).ExecuteNonQuery();
            }
            string obj = ServerUtil.AesDecrypt(Load(KpUtil.getBM_SP(tax, copy)).SelectSingleNode("DALVARIA/service").InnerText, ServerUtil.publicKey);
            Assert.Equal("A&B <1>", Load(obj).SelectSingleNode("obj/sp/mc").InnerText);
        }

        [Fact]
        public void SyncTimeReadsTheServersClock()
        {
            SystemTime t = XmlUtil.GetSyncTime(NetUtil.DoWs("SCJS_GARMEDEX_SYNCTIME", ""));
            Assert.Equal(DateTime.Now.Year, t.wYear);
            Assert.Equal(DateTime.Now.Month, t.wMonth);
        }

        [Fact]
        public void StartCreatesTheEncryptedStoresAndRebuildsAnOutdatedTable()
        {
            PathInfo.DbPath = Directory.GetCurrentDirectory();
            InitUtil.check_database();
            InitUtil.check_table();
            byte[] head = new byte[16];
            using (FileStream f = File.OpenRead(Path.Combine(Directory.GetCurrentDirectory(), "garmedex.dll")))
                f.Read(head, 0, 16);
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(head, 0, 15));
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteHelper.conn_str))
                Assert.True(SQLiteHelper.isExistTable(conn, SQLiteHelper.USER_TABLE_NAME));

            DbUtil db = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
            foreach (string table in DbInfo.TableDictionary.Keys)
                Assert.True(db.isExistTable(SysInfo.db_name, table, (List<string>)DbInfo.TableDictionary[table][DbInfo.TableColumn]));
            Assert.False(db.isExistTable(SysInfo.db_name, DbInfo.TableNameKhd, new List<string> { "id", "extra" }));
            Assert.False(db.isExistTable(SysInfo.db_name, DbInfo.TableNameKhd, null));
            InitUtil.check_table();
            Assert.True(db.isExistTable(SysInfo.db_name, DbInfo.TableNameKhd, null));

            SQLiteDataReader first = db.ExecuteReader(SysInfo.db_name, "select 1"), second = db.ExecuteReader(SysInfo.db_name, "select 2");
            first.Close(); // one list done while another is still read
            Assert.True(second.Read());
            second.Close();
        }

        /// <summary>SQLiteHelper.GetPageSql's pages, newest id first, run by SQLite.</summary>
        [Fact]
        public void PageSqlGivesThePagesNewestFirst()
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                new SQLiteCommand("create table t (id integer primary key, v text); insert into t (v) values ('a'), ('b'), ('c'), ('d'), ('e')", conn).ExecuteNonQuery();
                Func<string, int, string> page = (where, n) =>
                {
                    List<string> ids = new List<string>();
                    using (SQLiteDataReader r = new SQLiteCommand(SQLiteHelper.GetPageSql("t", "id", where, n, 2), conn).ExecuteReader())
                        while (r.Read())
                            ids.Add(r[0].ToString());
                    return string.Join(",", ids);
                };
                Assert.Equal("5,4", page("", 1));
                Assert.Equal("3,2", page(null, 2));
                Assert.Equal("2,1", page("v <> 'd'", 2));
            }
        }

        /// <summary>The start registers the tax codes of the invoicing software with the server and keeps them in t_user.</summary>
        [Fact]
        public void StartRegistersTheInstalledTaxCodes()
        {
            string tax = "92" + Guid.NewGuid().ToString("N").Substring(0, 16);
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(SoftUtil.softMap[SoftUtil._FWSK] + "\\" + tax))
            {
                k.SetValue("code", tax);
                k.SetValue("Path", "/opt/fwkp");
            }
            try
            {
                Assert.Contains(tax, SoftUtil.getTaxCode());
                PathInfo.DbPath = Directory.GetCurrentDirectory();
                InitUtil.check_database();
                InitUtil.initFwsk();
                using (SQLiteConnection conn = new SQLiteConnection(SQLiteHelper.conn_str))
                    Assert.Equal(1, Convert.ToInt32(SQLiteHelper.ExecuteScalar(conn, "select count(*) from t_user where taxcode=@t", new[] { new SQLiteParameter("@t", tax) })));
                Assert.Contains(tax, SoftUtil.getAllTaxcodes());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(SoftUtil.softMap[SoftUtil._FWSK] + "\\" + tax);
            }
        }

        /// <summary>W_Fwsk lists the fees of the tax codes (XmlUtil.GetFwf) and W_OrderUpdate orders the chosen one.</summary>
        [Fact]
        public void ServiceFeesAreListedAndOrdered()
        {
            string tax = "93" + Guid.NewGuid().ToString("N").Substring(0, 16);
            NetUtil.DoWs("SCJS_GARMEDEX_REGISTER", "<tcs><tc><taxcode>" + tax + "</taxcode><mc></mc><lx>1</lx><ly>0</ly></tc></tcs>");
            List<Fwf> fees = XmlUtil.GetFwf(NetUtil.DoWs("DALVARIA_GARMEDEX_FWF", "<tcs><tc>" + XmlUtil.BuildElement("taxcode", tax) + XmlUtil.BuildElement("productId", SoftUtil._FWF_FWSK) + "</tc></tcs>"));
            Assert.Equal(SoftUtil._FWF_FWSK, Assert.Single(fees).pro_id);
            XmlDocument order = Load(NetUtil.DoWs("SCJS_GARMEDEX_PAY_ORDER_COMMIT", "<details><detail><id>" + fees[0].pro_id + "</id><price>" + fees[0].je + "</price><sl>" + fees[0].sl + "</sl></detail></details>"));
            Assert.Equal(decimal.Parse(fees[0].je), decimal.Parse(Mx(order).SelectSingleNode("order/total").InnerText));
        }

        /// <summary>W_SOFTSTART's registration of the filing software (WssbUtil.DoLwzc through GetRegSrc) and W_zcm's look-up of its code.</summary>
        [Fact]
        public void FilingRegistrationCodesAreDownloadedAndLookedUp()
        {
            string tax = "94" + Guid.NewGuid().ToString("N").Substring(0, 16), dir = Path.Combine(StandIn.DataDir, "zcm" + tax);
            Directory.CreateDirectory(dir);
            string code = WssbUtil.DoLwzc(tax, 0, dir, "PB60JS");
            Assert.True(File.Exists(Path.Combine(dir, code)));
            Assert.Null(WssbUtil.DoLwzc(tax, 0, Path.Combine(dir, "none"), "PB60JS")); // not saved where asked
            XmlDocument found = Load(ServerUtil.AesDecrypt(WsUtil.doWs(XmlUtil.BuildElement("DALVARIA", XmlUtil.BuildElement("taxcode", tax)), WsUtil.ZCM), ServerUtil.publicKey));
            Assert.Equal(code, found.SelectSingleNode("DALVARIA/zcm").InnerText);
        }

        /// <summary>A tool package (DownUtil, as U_sbtools and the driver buttons fetch it) lands where SoftUtil.FileDownFinish unpacks it, with the MD5 it is checked against.</summary>
        [Fact]
        public void ToolPackagesDownloadWhereFileDownFinishTakesThem()
        {
            ThreeTicketInOne.Pojo.Soft soft = new ThreeTicketInOne.Pojo.Soft { softUrl = "/soft/t" + Guid.NewGuid().ToString("N"), softFileName = "t.zip" };
            Directory.CreateDirectory(StandIn.DataDir + "/garmedex" + soft.softUrl);
            File.WriteAllText(StandIn.DataDir + "/garmedex" + soft.softUrl + "/t.zip", "pkg");
            ManualResetEvent done = new ManualResetEvent(false);
            object seen = null;
            ThreeTicketInOne.Utils.DownLoad.FileQueue.ComplateDelegate onComplate = (f, u, obj, wp, s) => { if (s == soft) { seen = obj; done.Set(); } };
            ThreeTicketInOne.Utils.DownLoad.FileQueue.OnComplate += onComplate;
            DownUtil.GetDownloadSourceFromUtil(soft);
            Assert.True(done.WaitOne(10000));
            ThreeTicketInOne.Utils.DownLoad.FileQueue.OnComplate -= onComplate;
            Assert.Equal("FROMUTIL", seen);
            Assert.Equal("pkg", File.ReadAllText(SoftUtil._zipTmpDir + "\\" + soft.softFileName));
            Assert.Equal(Md5Sign.Sign.GetMd5(SoftUtil._zipTmpDir + "\\" + soft.softFileName), soft.md5value); // as FileDownFinish checks it
        }

        /// <summary>W_Suggest's feedback and the reply it reads (XmlUtil.GetUMessage; an unreadable reply keeps the default code).</summary>
        [Fact]
        public void FeedbackIsSentAndItsReplyRead()
        {
            Assert.Equal("0", XmlUtil.GetUMessage(NetUtil.DoWs("SCJS_GARMEDEX_YJJY", "<taxcode>95</taxcode><obj>打印机不出纸</obj>"), -1).code);
            Assert.NotEqual("0", XmlUtil.GetUMessage(NetUtil.DoWs("SCJS_GARMEDEX_YJJY", "<taxcode>95</taxcode><obj></obj>"), -1).code);
            Assert.Equal("-1", XmlUtil.GetUMessage("", -1).code);
        }

        [Fact]
        public void InitRegRecordsVersionAndPath()
        {
            Assert.True(RegManager.initReg());
            Assert.Equal(Directory.GetCurrentDirectory(), RegUtil.GetValueFromRegedit(RegUtil.TYPE_LOCALMACHINE, "SOFTWARE\\ExampleVendor\\服务云平台", "PATH"));
            Assert.Equal("", RegUtil.GetValueFromRegedit(RegUtil.TYPE_LOCALMACHINE, "SOFTWARE\\ExampleVendor\\服务云平台", "")); // as U_sbtools reads an unset default
        }

        [Fact]
        public void FindOneUrlPicksAmongTheDownloadServers()
        {
            HashSet<string> seen = new HashSet<string>();
            for (int i = 0; i < 40 && seen.Count < 2; i++)
            {
                seen.Add(StaticUrl.FindOneUrl());
                Thread.Sleep(20);
            }
            Assert.True(seen.Count > 1);
        }

        [Fact]
        public void PluginsTheServerOffersAreDownloadedThenLoaded()
        {
            string name = "Plug" + Guid.NewGuid().ToString("N").Substring(0, 8), src = Path.Combine(StandIn.DataDir, "src" + name), dll = Path.Combine(StandIn.DataDir, "dll");
            Directory.CreateDirectory(src);
            Directory.CreateDirectory(dll);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Md5Sign.dll"), Path.Combine(src, name + ".dll"));
            new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(Path.Combine(dll, name + ".zip"), src, false, null);
            File.WriteAllText(Path.Combine(dll, "XT" + name + ".xml"), "<dll><filename>" + name + "</filename><namespace>Md5Sign.Sign</namespace><method>GetMd5</method>"
                + "<version>" + System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(src, name + ".dll")).FileVersion + "</version><surface>false</surface><fun>webservice</fun></dll>");
            Assert.ThrowsAny<Exception>(() => DllUtil._GetDllInfo("XTNONE"));

            DllInfo info = DllUtil._GetDllInfo("XT" + name);
            Assert.Equal(new List<string> { "webservice" }, info.Funlist);
            try
            {
                Assert.NotNull(new DllOperation().LoadDll(new DllInfo { Id = "XT" + name }).Assembly.GetType(info.NameSpace)); // as a pushed task names it
                File.Delete(Path.Combine(dll, name + ".zip")); // fetched once: the same version loads again without it
                Assert.NotNull(new DllOperation().LoadDll(new DllInfo { Id = "XT" + name }).Assembly);
            }
            finally
            {
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"));
            }
        }

        /// <summary>The start hands UsbDisTaxId's watcher the request builder and jspInfo's UsbAction: the tax disk reaches jspInfo and its listeners.</summary>
        [Fact]
        public void TaxDiskReportsReachJspInfoAndItsListeners()
        {
            standIn.Server.ThreeTicketCustomers["91510100JS0001"] = new[] { "700", "" };
            ThreeTicketInOne.pojo.WsFunc.WebService = XmlUtil.BuildReqXml;
            ThreeTicketInOne.pojo.WsFunc.IsDebug = false;
            ThreeTicketInOne.pojo.WsFunc.UsbAction = SysInfo.jspInfo.UsbAction;
            List<string> seen = new List<string>();
            JspInfo.AllInfoDelegate listener = j =>
            {
                lock (seen)
                {
                    seen.Add(j.jsp.Status + ":" + j.jsp.TaxCode + ":" + j.jsp.Fjh);
                    Monitor.PulseAll(seen);
                }
            };
            SysInfo.jspInfo.OnAllInfo += listener;
            try
            {
                new UsbDisTaxId.Utils.UsbWatcher().DoCheck("91510100JS0001.3", "in");
                lock (seen)
                    while (seen.Count < 2 && Monitor.Wait(seen, 10000)) { }
                Assert.Equal(new[] { "N:91510100JS0001:3", "I:91510100JS0001:3" }, seen);
                new UsbDisTaxId.Utils.UsbWatcher().DoCheck(".", "out");
                Assert.Equal("O", SysInfo.jspInfo.jsp.Status);
                Assert.Equal("", SysInfo.jspInfo.jsp.TaxCode);
            }
            finally
            {
                SysInfo.jspInfo.OnAllInfo -= listener;
            }
        }

        [Fact]
        public void PushedNoticesAreHandedOnAndAcknowledged()
        {
            string xh = "nt" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(StandIn.DataDir, "news"));
            File.WriteAllText(Path.Combine(StandIn.DataDir, "news", xh + ".xml"), "<DALVARIA><news><title>通知</title><method>txt</method><isShow>0</isShow>"
                + "<type>tz</type><url/><handle/><restore/><name/></news></DALVARIA>");
            Func<bool> pending = () => NetUtil.DoWs("DALVARIA_GARMEDEX_PUSHMESSAGE", "<taxcode/>").Contains(xh);
            Assert.True(pending());
            britenex.Utils.PushMessage.PushMessage.GetPushMessage();
            Assert.False(pending());
        }

        /// <summary>Push messages come from the server: a task is stored for BackGroudUtil with status STATUS_DB.</summary>
        [Fact]
        public void PushedTasksAreStoredPendingAndListedByStatus()
        {
            InitUtil.check_table();
            string xh = "pm" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(StandIn.DataDir, "news"));
            File.WriteAllText(Path.Combine(StandIn.DataDir, "news", xh + ".xml"),
                "<SCJS><message><title>更新</title><type>upd</type><method>dll</method><dll><id>XTPJ0001</id><args><a>1</a></args></dll><way>EXE</way><opt>del</opt></message></SCJS>");
            britenex.Utils.PushMessage.PushMessage.GetPushMessage();
            britenex.Utils.PushMessage.PushMessage.GetPushMessage();

            Assert.Single(PmUtil.GetTmessageByStatus("'" + MqUtil.STATUS_DB + "'").FindAll(p => p.Xh == xh));
            britenex.pojo.Pm.Pm pm = PmUtil.GetTmessageByStatus("'" + MqUtil.STATUS_DB + "'").Find(p => p.Xh == xh);
            Assert.Equal("upd", pm.Type);
            Assert.Equal("XTPJ0001", pm.DllInfo._id);
            Assert.Equal("<a>1</a>", pm.DllInfo._args);
            Assert.Empty(PmUtil.GetTmessageByStatus("'" + MqUtil.STATUS_EXE_FINISH + "'").FindAll(p => p.Xh == xh));
            PmUtil.DelTmessage(xh);
            Assert.DoesNotContain(PmUtil.GetTmessageByStatus("'" + MqUtil.STATUS_DB + "'"), p => p.Xh == xh);
        }

        /// <summary>A pushed task without a window runs the plug-in the server offers as BackGroudUtil.DoDll joins them
        /// (LoadDll of the task's id, then DllUtil.ExeDll with the hooks it names); the plug-in's own failure comes back as its own status.</summary>
        [Fact]
        public void PushedTasksWithoutAWindowRunTheOfferedPluginAndReportItsOwnFailure()
        {
            string id = "XT" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(StandIn.DataDir, "dll"));
            File.WriteAllText(Path.Combine(StandIn.DataDir, "dll", id + ".xml"), "<dll><filename>Tests</filename><namespace>Tests.HeadlessPlugin</namespace><method>Run</method><version>"
                + System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(HeadlessPlugin).Assembly.Location).FileVersion + "</version><surface>false</surface><fun>webservice</fun><fun>comm</fun><fun>allinfo</fun></dll>");
            DllInfo info = new DllOperation().LoadDll(new DllInfo { Id = id, IsLoacl = SysInfo.isDebug });
            Assert.Equal("false", info.surface);
            Dictionary<string, object> args = DllUtil.GetArgs(info, "ok"); // the hooks the offer names
            Assert.Equal("S1", Load(((Func<string, string, string>)args["ws"])("S1", "<x/>")).DocumentElement.GetAttribute("sid"));
            Assert.Equal("0", Code(Load(((Func<string, string, string>)args["comm"])("SCJS_GARMEDEX_YJJY", "<taxcode>95</taxcode><obj>x</obj>"))));
            Assert.Same(SysInfo.jspInfo, args["allinfo"]);
            Assert.Equal("ok", DllUtil.ExeDll(info, args));
            Assert.Equal(HeadlessPlugin.Failed, Assert.ThrowsAny<Exception>(() => DllUtil.ExeDll(info, DllUtil.GetArgs(info, "fail"))).Message);
            info.Method = "None";
            Assert.Equal("执行dll错", Assert.ThrowsAny<Exception>(() => DllUtil.ExeDll(info, DllUtil.GetArgs(info, "ok"))).Message);
        }

        /// <summary>Remote help's client id (SoftUtil.findID): with none stored yet, the one in khd_xx.</summary>
        [Fact]
        public void ClientIdIsLookedUpInKhdXx()
        {
            PathInfo.DbPath = Directory.GetCurrentDirectory();
            InitUtil.check_database();
            InitUtil.check_table();
            DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file).ExecuteNonQuery(SysInfo.db_name, "delete from " + DbInfo.TableNameKhd);
            SQLiteHelper.ExecuteNonQuery(SQLiteHelper.conn_str, "delete from khd_xx");
            SQLiteHelper.ExecuteNonQuery(SQLiteHelper.conn_str, "insert into khd_xx (id) values (@id)", new SQLiteParameter("@id", "KHD000000042"));
            Assert.Equal("KHD000000042", SoftUtil.findID());
        }

        /// <summary>WMSTART's buttons (BtnInfo, opened by MainUtil.Open): the disabled 检测与修复 asks for the login as the
        /// disabled 旅客登记 does, and 服务评价 runs the service-rating plug-in, not the purchase cart.</summary>
        [Fact]
        public void DisabledButtonsAskForTheLoginAndServiceRatingRunsItsPlugin()
        {
            Assert.Equal(BtnInfo.BtnMap[SoftUtil.JD_KFGL_DISABLE].softMethod, BtnInfo.BtnMap[SoftUtil.JD_JCXF_DISABLE].softMethod);
            Assert.Equal("ServiceRate", BtnInfo.BtnMap[SoftUtil._FWPJ].dllname);
        }
    }

    /// <summary>A plug-in without a window as the server offers one: DllUtil.ExeDll calls Run with the loader's arguments;
    /// it answers its args, and given "fail" it fails with its own status.</summary>
    public class HeadlessPlugin
    {
        public const string Failed = "24";

        public object Run(Dictionary<string, object> args)
        {
            if ((string)args["args"] == "fail")
                throw new Exception(Failed);
            return args["args"];
        }
    }
}
