using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Md5Sign;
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

        [Fact]
        public void GetCustLevelIsZeroForOtherLevelsAndFailsForUnknownTaxcode()
        {
            standIn.Server.ThreeTicketCustomers["91510100TT0002"] = new[] { "700", "510100OLD0002" };

            Assert.Equal(0, CheckUtil.GetCustLevel("91510100TT0002"));
            Assert.Equal(-999, CheckUtil.GetCustLevel("91510100NOBODY"));
        }
    }
}
