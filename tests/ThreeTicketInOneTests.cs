using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Md5Sign;
using Microsoft.Win32;
using ThreeTicketInOne;
using ThreeTicketInOne.Model;
using ThreeTicketInOne.pojo;
using ThreeTicketInOne.Utils;
using ThreeTicketInOne.Utils.DownLoad;
using Xunit;

namespace Tests
{
    [Collection("StandIn")]
    public class ThreeTicketInOneTests
    {
        readonly StandIn standIn;

        public ThreeTicketInOneTests(StandIn standIn)
        {
            this.standIn = standIn;
            WsFunc.WebService = (sid, body) => "<SCJS sid=\"" + sid + "\"><head/><body>" + body + "</body></SCJS>";
            WsFunc.IsDebug = false;
        }

        /// <summary>A zip served by the stand-in: returns its URL, the MD5 of the zip in the file.</summary>
        string ServeZip(string name, out string md5)
        {
            string file = Path.Combine(StandIn.DataDir, name);
            using (var zip = new ZipOutputStream(File.Create(file)))
            {
                zip.PutNextEntry(new ZipEntry("bin/a.txt"));
                byte[] data = System.Text.Encoding.UTF8.GetBytes("package");
                zip.Write(data, 0, data.Length);
            }
            md5 = Sign.GetMd5(file);
            Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "down"));
            return standIn.Server.BaseUrl + "files/" + name;
        }

        [Fact]
        public void DoDownChecksAndUnzipsThePackage()
        {
            string md5;
            string url = ServeZip("good.zip", out md5);
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);

            DownUtils.DoDown(url, target, md5, "", "");

            Assert.Equal("package", File.ReadAllText(Path.Combine(target, "bin", "a.txt")));
            Assert.False(File.Exists(Path.Combine(target, "good.zip")));
        }

        [Fact]
        public void DoDownWithWrongMd5GivesErrorXmlThatParses()
        {
            string md5;
            string url = ServeZip("bad.zip", out md5);
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);

            var e = Assert.Throws<Exception>(() => DownUtils.DoDown(url, target, "0BAD", "", ""));

            var doc = new XmlDocument();
            doc.LoadXml("<SCJS>" + e.Message + "</SCJS>");
            Assert.Equal("-5", doc.SelectSingleNode("SCJS/code").InnerText);
            Assert.Contains("下载文件校验错误", doc.SelectSingleNode("SCJS/msg").InnerText);
            Assert.False(File.Exists(Path.Combine(target, "bad.zip")));
            Assert.False(File.Exists(Path.Combine(target, "bin", "a.txt")));
        }

        [Fact]
        public void FileQueueResumesAPartialFileAndRaisesOnComplate()
        {
            File.WriteAllText(Path.Combine(StandIn.DataDir, "queued.bin"), "0123456789");
            var fi = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "queued.bin"));
            Directory.CreateDirectory(fi.DirectoryName);
            File.WriteAllText(fi.FullName + ".z", "ABCDE");
            var done = new ManualResetEvent(false);
            object[] seen = null;
            FileQueue.ComplateDelegate onComplate = (f, u, obj, wp, soft) => { seen = new[] { obj, wp, soft }; done.Set(); };
            FileQueue.OnComplate += onComplate;

            FileQueue.Queue(fi, standIn.Server.BaseUrl + "files/queued.bin", "wp", "obj", null, "soft");

            Assert.True(done.WaitOne(10000));
            FileQueue.OnComplate -= onComplate;
            Assert.Equal(new object[] { "obj", "wp", "soft" }, seen);
            Assert.Equal("ABCDE56789", File.ReadAllText(fi.FullName));
            Assert.False(File.Exists(fi.FullName + ".z"));
        }

        [Fact]
        public void EntrySetsTheHooksAndTakesTheOldTaxcodeOfAnEligibleCustomer()
        {
            standIn.Server.ThreeTicketCustomers["91510100TT0001"] = new[] { "743", "510100OLD0001" };
            WsFunc.WebService = null;
            SysInfo.OldTaxcode = null;
            Func<string, string, string> ws = (sid, body) => "<SCJS sid=\"" + sid + "\"><head/><body>" + body + "</body></SCJS>";

            new ThreeTicketMain(new Dictionary<string, object>
            {
                { "ws", ws },
                { "isDebug", "False" },
                { "args", "<DALVARIA><taxcode>91510100TT0001</taxcode><kpno>0</kpno></DALVARIA>" }
            });

            Assert.Same(ws, WsFunc.WebService);
            Assert.Equal("91510100TT0001", SysInfo.Taxcode);
            Assert.Equal("510100OLD0001", SysInfo.OldTaxcode);
        }

        /// <summary>Runs SQL on an install's invoicing database, by the name DataTrans gives it, and gives the number of its invoices (XXFP).
        /// Under Mono a connection turns the name's '\' into '/', an ATTACH doesn't: the attached (old) one is made as ATTACH reads it.</summary>
        static long Kp(string dir, string code, string sql, bool attached = false)
        {
            using (var conn = new SQLiteConnection("Data Source=" + dir + "\\" + code + ".0\\bin\\cc3268.dll;ToFullPath=" + !attached + ";Password=YOUR_DB_PASSWORD;"))
            {
                conn.Open();
                new SQLiteCommand(sql, conn).ExecuteNonQuery();
                return (long)new SQLiteCommand("select count(*) from XXFP", conn).ExecuteScalar();
            }
        }

        [Fact]
        public void TheOldTaxcodesDataMovesOnlyOnce()
        {
            const string fwkp = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\fwkp.exe\\";
            const string mx = "FPZL,FPDM,FPHM,FPMXXH,XSDJBH,FPHXZ,JE,SLV,SE,SPMC,SPSM,GGXH,JLDW,SL,DJ,HSJBZ,SPBH,DJMXXH";
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), code = "915101" + Guid.NewGuid().ToString("N").Substring(0, 8), old = "510100" + code.Substring(6); // Mono keeps registry names in lower case
            string tables = "create table BM_KH(BM,MC,JM,SJBM,KJM,SH,DZDH,JWBZ,YHZH,YJDZ,BZ,YSKM,DQBM,DQMC,DQKM,SFZJY,WJ);"
                + "create table BM_SP(BM,MC,JM,SJBM,KJM,SLV,SPSM,GGXH,JLDW,DJ,HSJBZ,XSSRKM,YJZZSKM,XSTHKM,HYSY,SPZL,WJ,SPSX,XTHASH,ISHIDE,XTCODE);"
                + "create table QX_YHXX(DM,MM,CJSJ,CJYH,ZSXM,LXDH,BZ,ISADMIN);create table XTSWXX(QYBH,QYMC,ZCLX,KPXE,BSRQ,BSRPHF,YHZH,FRDB,YYDZ,DHHM,JYZS,KJZG);"
                + "create table XXFP(FPZL,FPDM,FPHM,KPJH,XSDJBH,SLV,SPSM,GFMC,GFSH,GFDZDH,GFYHZH,XFMC,XFSH,XFDZDH,XFYHZH,XSBM,SPBH,YDXS,JMBBH,MW,KPRQ,SSYF,HJJE,HJSE,ZYSPMC,JZPZHM,BZ,KPR,SKR,FHR,DYBZ,QDBZ,GFBH,HZTZDH,ZFBZ,BSBZ,XFBZ,JYM,BSQ,XZBZ,PZLB,PZHM,PZYWH,PZZT,PZRQ,HXM,SYH,SBBZ,YYSBZ,WKBZ,DJBZ,CM,DLGRQ,KHYHMC,KHYHZH,TYDH,QYD,ZHD,XHD,MDD,YYZZH,HYBM,XFDZ,XFDH,JQBH,SCCJMC,YSHWXX,BSZT,SIGN,ZFRQ,WSPZHM,LZDMHM,BSCS,PZWLYWH,BSRZ,DZSYH,KPSXH);"
                + "create table XXFP_MX(" + mx + ");create table XXFP_XHQD(" + mx + ",MXXH,MXYH);";
            foreach (string c in new[] { code, old })
            {
                Directory.CreateDirectory(Path.Combine(dir, c + ".0", "bin")); // cc3268.dll's, as DataTrans names it
                Directory.CreateDirectory(Path.Combine(dir, c + ".0", "Bin")); // AQJRDZ.txt's, as MakeConfigXml names it (a case-sensitive file system)
                Directory.CreateDirectory(Path.Combine(dir, c + ".0", "Config", "Common"));
                Directory.CreateDirectory(Path.Combine(dir, c + ".0", "Config", "Print"));
                File.WriteAllText(Path.Combine(dir, c + ".0", "Config", "Print", "PrinterManager.xml"), c); // the new install has its own
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(fwkp + c + ".0"))
                    k.SetValue("Path", dir + "\\" + c + ".0");
            }
            Kp(dir, old, tables.Replace("SFZJY,WJ)", "SFZJY)") + "insert into XXFP(FPHM) values('1');", true); // BM_KH without WJ: the copy fails
            Kp(dir, code, tables + "create table SYS_CONFIG(NAME,VALUE);insert into XXFP(FPHM) values('0');");
            File.WriteAllText("DZDZ.Configure.XML", "dzdz");
            File.WriteAllText(Path.Combine(dir, code + ".0", "Config", "Common", "DZDZ.Configure.XML"), "");
            standIn.Server.ThreeTicketCustomers[code] = new[] { "743", old };
            Func<string, string, string> ws = (sid, body) => "<SCJS sid=\"" + sid + "\"><head/><body>" + body + "</body></SCJS>";
            var args = new Dictionary<string, object> { { "ws", ws }, { "isDebug", "False" }, { "args", "<DALVARIA><taxcode>" + code + "</taxcode><kpno>0</kpno></DALVARIA>" } };
            try
            {
                SysInfo.IsThreeInOne = 0;
                Assert.ThrowsAny<Exception>(() => new ThreeTicketMain(args));
                Assert.Equal(1, Kp(dir, code, "select 1;")); // the new install's invoice stays
                Kp(dir, old, "alter table BM_KH add WJ;", true);
                new ThreeTicketMain(args);
                Assert.Equal(2, Kp(dir, code, "insert into XXFP(FPHM) values('2');")); // the moved invoice and one issued since
                Assert.Equal(old, File.ReadAllText(Path.Combine(dir, code + ".0", "Config", "Print", "PrinterManager.xml")));
                Assert.Equal("dzdz", File.ReadAllText(Path.Combine(dir, code + ".0", "Config", "Common", "DZDZ.Configure.XML")));

                new ThreeTicketMain(args);
                Assert.Equal(2, Kp(dir, code, "select 1;"));
                SysInfo.IsThreeInOne = 0; // the next run: the mark in the new install's Config.xml
                new ThreeTicketMain(args);
                Assert.Equal(2, Kp(dir, code, "select 1;"));
            }
            finally
            {
                SysInfo.IsThreeInOne = 0;
                File.Delete("DZDZ.Configure.XML");
                Registry.LocalMachine.DeleteSubKeyTree(fwkp + code + ".0", false);
                Registry.LocalMachine.DeleteSubKeyTree(fwkp + old + ".0", false);
            }
        }

        [Fact]
        public void GetCustLevelIsZeroForOtherLevelsAndFailsForUnknownTaxcode()
        {
            standIn.Server.ThreeTicketCustomers["91510100TT0002"] = new[] { "700", "510100OLD0002" };

            Assert.Equal(0, CheckUtil.GetCustLevel("91510100TT0002"));
            Assert.Equal(-999, CheckUtil.GetCustLevel("91510100NOBODY"));
        }
    }
}
