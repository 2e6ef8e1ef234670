using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using GarmedexCommunication;
using ICSharpCode.SharpZipLib.Zip;
using Md5Sign;
using Xunit;

namespace Tests
{
    /// <summary>
    /// GarmedexUpdate's update job against the stand-in, through the private steps of GarmedexUpdate.Utils.Run that
    /// Mono can compile: a method that names DgUtil (tray tips, WPF) can't, so FindUpdateInfo's reading
    /// and UZip are followed here by hand. The program's folder is a temporary current directory.
    /// </summary>
    [Collection("StandIn")]
    public class UpdateTests : IDisposable
    {
        const string Id = "britenex-9.0.0.1";
        static readonly Assembly Program = Assembly.Load("GarmedexUpdate");
        readonly StandIn standIn;
        readonly string cwd = Directory.GetCurrentDirectory();
        readonly string home = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
        readonly string zip = Path.Combine(StandIn.DataDir, "update", Id + ".zip");
        readonly object run;

        public UpdateTests(StandIn standIn)
        {
            this.standIn = standIn;
            if (Directory.Exists(Path.GetDirectoryName(zip)))
                Directory.Delete(Path.GetDirectoryName(zip), true);
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            File.WriteAllText(Path.ChangeExtension(zip, "txt"), "version=9.0.0.1\nef=main.dll\nnef=britenex.exe\nmainexe=britenex\n");
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
                foreach (string name in new[] { "main.dll", "britenex.exe", "readme.txt" })
                {
                    zs.PutNextEntry(new ZipEntry(name));
                    byte[] data = Encoding.UTF8.GetBytes("new " + name);
                    zs.Write(data, 0, data.Length);
                }
            Directory.CreateDirectory(home);
            File.WriteAllText(Path.Combine(home, "main.dll"), "old main.dll");
            File.WriteAllText(Path.Combine(home, "britenex.exe"), "old britenex.exe");
            File.WriteAllText(Path.Combine(home, "britenex.exe.q"), "older britenex.exe");
            Directory.SetCurrentDirectory(home);
            run = New("GarmedexUpdate.Utils.Run");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(cwd);
            Directory.Delete(home, true);
        }

        static object New(string type)
        {
            return Activator.CreateInstance(Program.GetType(type), true);
        }

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
        }

        static object Get(object o, string name)
        {
            return o.GetType().GetProperty(name).GetValue(o);
        }

        /// <summary>DownLoadUtil.DoDown as Run.download calls it; the downloaded file, or null.</summary>
        static string Download(string url)
        {
            Dictionary<string, object> obj = new Dictionary<string, object> { { "xml", "<DALVARIA><url>" + url + "</url></DALVARIA>" } };
            Call(New("GarmedexUpdate.Utils.DownLoadUtil"), "DoDown", obj);
            return obj.ContainsKey("downfile") ? (string)obj["downfile"] : null;
        }

        [Fact]
        public void UpdateInfoAndRequestComeFromStandIn()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Do.Ws((string)Call(run, "GetRequestXml", "DALVARIA_GARMEDEX_UPDATE_INFO", ""), false));
            Assert.Equal("0", doc.SelectSingleNode("DALVARIA/code").InnerText);
            doc.LoadXml(doc.SelectSingleNode("DALVARIA/body/mx").InnerText);
            Assert.Equal("9.0.0.1", doc.SelectSingleNode("update/version").InnerText);
            Assert.Equal(Sign.GetMd5(zip), doc.SelectSingleNode("update/md5").InnerText);
            Assert.Equal("main.dll|britenex.exe|britenex", doc.SelectSingleNode("update/ef").InnerText + "|"
                + doc.SelectSingleNode("update/nef").InnerText + "|" + doc.SelectSingleNode("update/mainexe").InnerText);

            object info = New("GarmedexUpdate.Pojo.UpdateInfo");
            Call(run, "GetRequestUpdate", doc.SelectSingleNode("update/id").InnerText, info);
            Assert.Equal(standIn.Server.BaseUrl + "files/update/" + Id + ".zip", Get(info, "url"));
            Assert.Equal(Id, standIn.Server.UpdateRequests[(string)Get(info, "reqid")]);
            Call(run, "DoRemove", Get(info, "reqid"));
            Assert.Empty(standIn.Server.UpdateRequests);
        }

        [Fact]
        public void DownloadPassesMd5CheckAndCloneCopiesEfAndNef()
        {
            string file = Download(standIn.Server.BaseUrl + "files/update/" + Id + ".zip");
            Assert.True((bool)Call(run, "checkMd5", file, Sign.GetMd5(zip)));
            string z = (string)run.GetType().GetField("_dir_z", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(run);
            new FastZip().ExtractZip(file, z, null);

            object info = New("GarmedexUpdate.Pojo.UpdateInfo");
            info.GetType().GetProperty("ef").SetValue(info, new[] { "main.dll" });
            info.GetType().GetProperty("nef").SetValue(info, new[] { "britenex.exe" });
            info.GetType().GetProperty("mainExe").SetValue(info, "britenex");
            Call(run, "Clone", z, info);
            Assert.Equal("new main.dll", File.ReadAllText(Path.Combine(home, "main.dll")));
            Assert.False(File.Exists(Path.Combine(home, "z", "main.dll")));
            Assert.Equal("new britenex.exe", File.ReadAllText(Path.Combine(home, "britenex.exe")));
            Assert.Equal("old britenex.exe", File.ReadAllText(Path.Combine(home, "britenex.exe.q")));
            Assert.Single(Directory.GetFiles(home, "britenex.exe?*.q"), f => File.ReadAllText(f) == "older britenex.exe");
        }

        [Fact]
        public void FailedDownloadAndMismatchedMd5AreRefused()
        {
            Assert.Null(Download(standIn.Server.BaseUrl + "files/update/missing.zip"));
            Assert.False((bool)Call(run, "checkMd5", zip, "0"));
            Assert.False((bool)Call(run, "checkMd5", Path.Combine(home, "missing.zip"), Sign.GetMd5(zip)));
        }
    }
}
