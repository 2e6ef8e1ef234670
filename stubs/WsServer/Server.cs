// Stand-in for the company's web service, which can't be reached: a small SOAP server on 127.0.0.1.
// It answers doService (AES with the shared "AesKey" setting) by the request's sid, each service a
// method of this partial class named after its sid in a Services.*.cs file, and serves the files of
// its data folder under /files/ with Range support.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace WsServer
{
    public partial class Server
    {
        public const string Ns = "http://webservice.garmedex.scjs.com/";
        readonly HttpListener listener = new HttpListener();
        public readonly string BaseUrl;
        public readonly string DataDir;

        public Server(int port, string dataDir)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            listener.Prefixes.Add(BaseUrl);
        }

        public static void Main(string[] args)
        {
            Server server = new Server(int.Parse(args[0]), args.Length > 1 ? args[1] : "data");
            server.Start();
            Console.WriteLine("stand-in web service on " + server.BaseUrl + ", files from " + server.DataDir);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                if (ctx.Request.HttpMethod == "POST")
                    Soap(ctx);
                else if (ctx.Request.Url.AbsolutePath.StartsWith("/files/"))
                    ServeFile(ctx, Path.Combine(DataDir, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.Substring(7))));
                else if (ctx.Request.Url.Query.ToLower().Contains("wsdl"))
                    Send(ctx, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(Wsdl(ctx.Request.Url)));
                else
                    Send(ctx, 404, "text/plain", new byte[0]);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch { }
            }
        }

        /// <summary>A document/literal call: the operation is the body's element, its argument the first child.</summary>
        void Soap(HttpListenerContext ctx)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.Load(ctx.Request.InputStream);
            XmlElement call = null;
            foreach (XmlNode n in envelope.DocumentElement.ChildNodes)
                if (n.LocalName == "Body")
                    call = n.SelectSingleNode("*") as XmlElement;
            XmlNode arg = call.SelectSingleNode("*");
            object result = Operation(call.LocalName, arg == null ? "" : arg.InnerText);
            // An operation answering an XmlNode (an .asmx method) puts it in <opResult>, as such a service does.
            string ret = result is XmlNode ? "<ns:" + call.LocalName + "Result>" + ((XmlNode)result).OuterXml + "</ns:" + call.LocalName + "Result>"
                : "<return>" + SecurityElement.Escape((string)result) + "</return>";
            string reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<ns:" + call.LocalName + "Response xmlns:ns=\"" + call.NamespaceURI + "\">" + ret
                + "</ns:" + call.LocalName + "Response></soap:Body></soap:Envelope>";
            Send(ctx, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(reply));
        }

        /// <summary>doService, or an operation that a Services.*.cs file answers under its own name.</summary>
        object Operation(string name, string arg)
        {
            if (name == "doService")
                return MakeResource.Utils.AesEncrypt(DoService(MakeResource.Utils.AesDecrypt(arg)));
            MethodInfo op = GetType().GetMethod("Op_" + name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (op == null)
                throw new InvalidOperationException("no operation " + name);
            return op.Invoke(this, new object[] { arg });
        }

        public string DoService(string xml)
        {
            XmlDocument req = new XmlDocument();
            req.LoadXml(xml);
            string sid = req.DocumentElement.GetAttribute("sid");
            MethodInfo service = GetType().GetMethod(sid, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (service == null)
                return Reply(req, "-1", "unknown service " + sid, "");
            lock (this)
                return (string)service.Invoke(this, new object[] { req });
        }

        /// <summary>The reply: its root is the sid's prefix (DALVARIA_… gives DALVARIA), body is inner XML.</summary>
        public static string Reply(XmlDocument req, string code, string msg, string body)
        {
            string sid = req.DocumentElement.GetAttribute("sid");
            string root = sid.Contains("_") ? sid.Substring(0, sid.IndexOf('_')) : req.DocumentElement.Name;
            return "<" + root + "><code>" + code + "</code><msg>" + SecurityElement.Escape(msg) + "</msg><body>" + body + "</body></" + root + ">";
        }

        /// <summary>The text of an element of the request's body, or "" when it has none.</summary>
        public static string Field(XmlDocument req, string name)
        {
            return Text(req.DocumentElement, "body//" + name);
        }

        /// <summary>The text of the node at xpath under n, or "" when there is none.</summary>
        public static string Text(XmlNode n, string xpath)
        {
            XmlNode f = n.SelectSingleNode(xpath);
            return f == null ? "" : f.InnerText;
        }

        /// <summary>The MD5 of a file or stream, 32 upper-case hex characters (as Md5Sign gives it).</summary>
        static string Md5Of(string file)
        {
            using (FileStream f = File.OpenRead(file))
                return Md5Of(f);
        }

        static string Md5Of(Stream s)
        {
            using (MD5 m = MD5.Create())
                return BitConverter.ToString(m.ComputeHash(s)).Replace("-", "");
        }

        void ServeFile(HttpListenerContext ctx, string path)
        {
            if (!File.Exists(path))
            {
                Send(ctx, 404, "text/plain", new byte[0]);
                return;
            }
            byte[] all = File.ReadAllBytes(path);
            long from = 0;
            string range = ctx.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
                from = long.Parse(range.Substring(6).Split('-')[0]);
            if (from > 0)
                ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (all.Length - 1) + "/" + all.Length);
            byte[] part = new byte[Math.Max(0, all.Length - from)];
            Array.Copy(all, from, part, 0, part.Length);
            Send(ctx, from > 0 ? 206 : 200, "application/octet-stream", part);
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }
    }
}
