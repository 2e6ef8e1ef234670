// Stand-in for the britenex side of the company's web service: the SCJS_*/DALVARIA_* services that
// britenex sends through NetUtil.DoWs, and the operations of its WsUtil (Op_*, argument and return AES'd
// with the "AesKey" setting). Answers come from the request and the state kept here: users with their
// passwords and products, the SMS codes issued, the tax codes registered, orders (all unpaid), backups of
// the invoicing software's codes and printer settings, suggestions and logs. Files for download come from
// DataDir (served under /files/): a package <id> of SCJS_GARMEDEX_FWSK_SSBM is the one zip in
// DataDir/ssbm/<id>/ holding the library (with an optional versions.txt, one version a line); a plug-in
// of SCJS_GARMEDEX_DLLINFO is DataDir/dll/<id>.xml with its package DataDir/dll/<filename>.zip; the messages
// pushed to the program (notices, tasks, engineer commands) are DataDir/news/<xh>.xml until a reply for that
// xh comes in. Registration codes of the filing software (GetRegSrc, findZcm) and service fees (BxFee).
// Software packages (findSoftInfo, their MD5) are the files under DataDir/garmedex/, served at /files/garmedex/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

namespace WsServer
{
    public partial class Server
    {
        class BxUser
        {
            public string UserId, Phone, Pwd;
            public Dictionary<string, DateTime> Products = new Dictionary<string, DateTime>();
        }

        readonly Dictionary<string, BxUser> bxUsers = new Dictionary<string, BxUser>();
        /// <summary>SMS codes issued: "taxcode|phone" → code.</summary>
        readonly Dictionary<string, string> bxCodes = new Dictionary<string, string>();
        /// <summary>Tax codes registered by the program's start (SCJS_GARMEDEX_REGISTER) → name.</summary>
        readonly Dictionary<string, string> bxTaxcodes = new Dictionary<string, string>();
        /// <summary>Orders: id → total. No order is ever paid here.</summary>
        readonly Dictionary<string, string> bxOrders = new Dictionary<string, string>();
        /// <summary>Backups: "taxcode|lx" → the uploaded content (SP goods, KH customers, pt printer).</summary>
        readonly Dictionary<string, string> bxBackups = new Dictionary<string, string>();
        readonly Dictionary<string, string> bxGpids = new Dictionary<string, string>();
        readonly Dictionary<string, string> bxReplies = new Dictionary<string, string>();
        readonly List<string> bxLogs = new List<string>();
        readonly Random bxRandom = new Random();

        BxUser BxUserOf(string taxcode)
        {
            BxUser u;
            return bxUsers.TryGetValue(taxcode, out u) ? u : null;
        }

        string SCJS_GARMEDEX_USER_LOGIN(XmlDocument req)
        {
            BxUser u = BxUserOf(Field(req, "taxcode"));
            if (u == null)
                return Reply(req, "1", "用户未注册", "");
            if (u.Pwd != Field(req, "pwd"))
                return Reply(req, "2", "密码错误", "");
            string pid = u.Products.Keys.FirstOrDefault() ?? "";
            return Reply(req, "0", "登录成功", Mx("<SCJS><userid>" + u.UserId + "</userid><jd><id>" + u.UserId + "</id><pid>" + pid + "</pid></jd></SCJS>"));
        }

        /// <summary>Issues an SMS code for the tax code and phone; the program compares it with what the user types.</summary>
        string IssueCode(XmlDocument req)
        {
            string code = bxRandom.Next(100000, 1000000).ToString();
            bxCodes[Field(req, "taxcode") + "|" + Field(req, "phone")] = code;
            return Reply(req, "0", "验证码已发送", Mx("<SCJS><CV>" + code + "</CV></SCJS>"));
        }

        string SCJS_GARMEDEX_USER_YZ(XmlDocument req)
        {
            return BxUserOf(Field(req, "taxcode")) != null ? Reply(req, "1", "该税号已注册", "") : IssueCode(req);
        }

        string SCJS_GARMEDEX_PWD_YZM(XmlDocument req)
        {
            BxUser u = BxUserOf(Field(req, "taxcode"));
            if (u == null || u.Phone != Field(req, "phone"))
                return Reply(req, "1", "税号与手机号不符", "");
            return IssueCode(req);
        }

        bool BxCodeIssued(XmlDocument req)
        {
            return bxCodes.Remove(Field(req, "taxcode") + "|" + Field(req, "phone"));
        }

        string SCJS_GARMEDEX_USER_REGISTER(XmlDocument req)
        {
            string taxcode = Field(req, "taxcode");
            if (BxUserOf(taxcode) != null)
                return Reply(req, "1", "该税号已注册", "");
            if (!BxCodeIssued(req))
                return Reply(req, "1", "请先获取验证码", "");
            bxUsers[taxcode] = new BxUser { UserId = (bxUsers.Count + 1).ToString(), Phone = Field(req, "phone"), Pwd = Field(req, "pwd") };
            return Reply(req, "0", "注册成功", "");
        }

        string SCJS_GARMEDEX_PWD_UPDATE(XmlDocument req)
        {
            BxUser u = BxUserOf(Field(req, "taxcode"));
            if (u == null || u.Phone != Field(req, "phone") || !BxCodeIssued(req))
                return Reply(req, "1", "请先获取验证码", "");
            u.Pwd = Field(req, "pwd");
            return Reply(req, "0", "密码修改成功", "");
        }

        /// <summary>The program registers each tax code it finds at start; msg carries the name kept for it.</summary>
        string SCJS_GARMEDEX_REGISTER(XmlDocument req)
        {
            string name = "";
            foreach (XmlNode tc in req.DocumentElement.SelectNodes("body//tc"))
            {
                string taxcode = tc.SelectSingleNode("taxcode").InnerText, mc = tc.SelectSingleNode("mc").InnerText;
                if (!bxTaxcodes.TryGetValue(taxcode, out name) || mc != "")
                    bxTaxcodes[taxcode] = name = mc;
            }
            return Reply(req, "0", name, "");
        }

        string SyncTime(XmlDocument req)
        {
            return Reply(req, "0", "", "<time>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</time>");
        }

        string SCJS_GARMEDEX_SYNCTIME(XmlDocument req) { return SyncTime(req); }

        string DALVARIA_GARMEDEX_SYNCTIME(XmlDocument req) { return SyncTime(req); }

        /// <summary>Service-fee periods of the tax codes and products asked for.</summary>
        /// <summary>The yearly service fee the stand-in asks for a product.</summary>
        public decimal BxFee = 330m;

        /// <summary>The service fees of the tax codes it knows: the product asked for, or (productId empty) each
        /// product the tax code has, due at its end date (today for a product it lacks).</summary>
        string DALVARIA_GARMEDEX_FWF(XmlDocument req)
        {
            StringBuilder b = new StringBuilder();
            foreach (XmlNode tc in req.DocumentElement.SelectNodes("body//tc"))
            {
                string taxcode = tc.SelectSingleNode("taxcode").InnerText, pid = tc.SelectSingleNode("productId").InnerText;
                BxUser u = BxUserOf(taxcode);
                if (u == null && !bxTaxcodes.ContainsKey(taxcode))
                    continue;
                foreach (string p in pid != "" ? new[] { pid } : u == null ? new string[0] : u.Products.Keys.ToArray())
                {
                    DateTime end;
                    if (u == null || !u.Products.TryGetValue(p, out end))
                        end = DateTime.Today;
                    b.Append("<fwf><taxcode>" + taxcode + "</taxcode><pro_id>" + p + "</pro_id><pro_name>" + p + "</pro_name><endtime>" + end.ToString("yyyy-MM-dd")
                        + "</endtime><je>" + BxFee.ToString(CultureInfo.InvariantCulture) + "</je><sl>1</sl><status>available</status></fwf>");
                }
            }
            return Reply(req, "0", "", b.ToString());
        }

        /// <summary>The service period of a station's product: flag 0 expired, 9 within 30 days, 1 valid.</summary>
        string SCJS_JDYPT_SERVICELIMIT(XmlDocument req)
        {
            BxUser u = bxUsers.Values.FirstOrDefault(x => x.UserId == Field(req, "STATIONID"));
            DateTime end;
            if (u == null || !u.Products.TryGetValue(Field(req, "PRODUCTID"), out end))
                return Reply(req, "0", "", "<flag>0</flag><title>用户失效</title><desc/><isvalid>0</isvalid><time>1970-01-01</time>");
            string flag = end < DateTime.Today ? "0" : end < DateTime.Today.AddDays(30) ? "9" : "1";
            return Reply(req, "0", "", "<flag>" + flag + "</flag><title>服务期限</title><desc/><isvalid>1</isvalid><time>" + end.ToString("yyyy-MM-dd") + "</time>");
        }

        /// <summary>A pay order for the products; its total is computed here. The order stays unpaid.</summary>
        string SCJS_GARMEDEX_PAY_ORDER_COMMIT(XmlDocument req)
        {
            decimal total = 0;
            foreach (XmlNode d in req.DocumentElement.SelectNodes("body//detail"))
                total += decimal.Parse(d.SelectSingleNode("price").InnerText, CultureInfo.InvariantCulture)
                    * decimal.Parse(d.SelectSingleNode("sl").InnerText, CultureInfo.InvariantCulture);
            if (total <= 0)
                return Reply(req, "1", "订单为空", "");
            string id = DateTime.Now.ToString("yyyyMMddHHmmss") + bxOrders.Count.ToString("D4");
            bxOrders[id] = total.ToString(CultureInfo.InvariantCulture);
            return Reply(req, "0", "", Mx("<order url=\"" + BaseUrl + "garmedex/order/pay.z\"><id>" + id + "</id><total>" + bxOrders[id] + "</total></order>"));
        }

        /// <summary>A file package from DataDir/ssbm/&lt;id&gt;/: its URL, MD5, versions and where it goes.</summary>
        string SCJS_GARMEDEX_FWSK_SSBM(XmlDocument req)
        {
            string id = Field(req, "id"), dir = Path.Combine(DataDir, "ssbm", id);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) != "versions.txt") : null;
            if (id.Contains("..") || file == null)
                return Reply(req, "1", "未找到" + id, "");
            string md5 = Md5Of(file), name = Path.GetFileName(file), versions = Path.Combine(dir, "versions.txt"), lib, libMd5;
            // FILE: the library in the package (DownUtils unzips the package into DIR and deletes it)
            using (ZipArchive zip = new ZipArchive(File.OpenRead(file)))
            {
                ZipArchiveEntry entry = zip.Entries.First(e => e.Name != "");
                lib = entry.FullName;
                using (Stream st = entry.Open())
                    libMd5 = Md5Of(st);
            }
            StringBuilder v = new StringBuilder();
            if (File.Exists(versions))
                foreach (string line in File.ReadAllLines(versions).Where(l => l.Trim() != ""))
                    v.Append("<VERSION>" + SecurityElement.Escape(line.Trim()) + "</VERSION>");
            return Reply(req, "0", "", Mx("<SCJS><URL>" + BaseUrl + "files/ssbm/" + id + "/" + Uri.EscapeDataString(name) + "</URL><MD5>" + md5 + "</MD5><VERSIONS>" + v
                + "</VERSIONS><FILE><DIR>" + id + "</DIR><FILENAME>" + SecurityElement.Escape(lib) + "</FILENAME><MD5>" + libMd5 + "</MD5></FILE></SCJS>"));
        }

        /// <summary>A plug-in the server offers: DataDir/dll/&lt;id&gt;.xml (&lt;dll&gt; with filename, namespace, method,
        /// version, surface, fun…), with the md5 and url of its package DataDir/dll/&lt;filename&gt;.zip added.</summary>
        string SCJS_GARMEDEX_DLLINFO(XmlDocument req)
        {
            string id = Field(req, "id"), path = Path.Combine(DataDir, "dll", id + ".xml");
            if (id.Contains("..") || !File.Exists(path))
                return Reply(req, "1", "未找到控件" + id, "");
            XmlDocument dll = new XmlDocument();
            dll.Load(path);
            string zip = dll.SelectSingleNode("dll/filename").InnerText + ".zip";
            XmlElement md5 = dll.CreateElement("md5"), url = dll.CreateElement("url");
            md5.InnerText = File.Exists(Path.Combine(DataDir, "dll", zip)) ? Md5Of(Path.Combine(DataDir, "dll", zip)) : "";
            url.InnerText = BaseUrl + "files/dll/" + Uri.EscapeDataString(zip);
            dll.DocumentElement.AppendChild(md5);
            dll.DocumentElement.AppendChild(url);
            return Reply(req, "0", "", dll.DocumentElement.OuterXml);
        }

        /// <summary>The printer settings (dbwz) last backed up by doBack for the tax code.</summary>
        string SCJS_GARMEDEX_PRINT_CONFIG(XmlDocument req)
        {
            string stored;
            if (!bxBackups.TryGetValue(Field(req, "taxcode") + "|pt", out stored))
                return Reply(req, "1", "无打印配置", "");
            XmlDocument obj = new XmlDocument();
            obj.LoadXml(MakeResource.Utils.AesDecrypt(stored));
            return Reply(req, "0", "", "<dbwz>" + SecurityElement.Escape(obj.SelectSingleNode("obj/dbwz").InnerText) + "</dbwz>");
        }

        /// <summary>The remote-help group of the tax code, given out in turn and kept.</summary>
        string SCJS_YCFW_GPID(XmlDocument req)
        {
            string taxcode = Field(req, "taxcode"), gpid;
            if (!bxGpids.TryGetValue(taxcode, out gpid))
                bxGpids[taxcode] = gpid = (bxGpids.Count % 2 + 1).ToString();
            return Reply(req, "0", "", "<gpid>" + gpid + "</gpid>");
        }

        string Logged(XmlDocument req)
        {
            bxLogs.Add(req.OuterXml);
            return Reply(req, "0", "", "");
        }

        string SCJS_GARMEDEX_YJJY(XmlDocument req) { return Field(req, "obj") == "" ? Reply(req, "1", "内容为空", "") : Logged(req); }

        string SCJS_GARMEDEX_LOG(XmlDocument req) { return Logged(req); }

        string DALVARIA_GARMEDEX_LOG(XmlDocument req) { return Logged(req); }

        string SCJS_GARMEDEX_JSPQ_ERROR(XmlDocument req) { return Logged(req); }

        /// <summary>Notices in DataDir/news not yet answered, each as sent to the program (xh = file name), then the
        /// engineer commands of Services.Operation not yet answered.</summary>
        string DALVARIA_GARMEDEX_PUSHMESSAGE(XmlDocument req)
        {
            StringBuilder b = new StringBuilder();
            string dir = Path.Combine(DataDir, "news");
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, "*.xml").Where(f => !bxReplies.ContainsKey(Path.GetFileNameWithoutExtension(f))))
                    b.Append("<message><xh>" + Path.GetFileNameWithoutExtension(f) + "</xh>" + Mx(File.ReadAllText(f)) + "</message>");
            foreach (KeyValuePair<string, string> p in operationPushes.Where(p => !bxReplies.ContainsKey(p.Key)))
                b.Append("<message><xh>" + p.Key + "</xh>" + Mx(p.Value) + "</message>");
            return Reply(req, "0", "", b.ToString());
        }

        string DALVARIA_GARMEDEX_PUSHMESSAGE_REPLY(XmlDocument req)
        {
            bxReplies[Field(req, "xh")] = Field(req, "mx");
            return Reply(req, "0", "", "");
        }

        // britenex's WsUtil operations: the argument is AES'd; the reply, rooted DALVARIA, too.
        static string BxReply(string code, string msg, string body)
        {
            return MakeResource.Utils.AesEncrypt("<DALVARIA><code>" + code + "</code><msg>" + SecurityElement.Escape(msg) + "</msg><body>" + body + "</body></DALVARIA>");
        }

        static XmlDocument BxRequest(string arg)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(MakeResource.Utils.AesDecrypt(arg));
            return doc;
        }

        static string BxText(XmlDocument doc, string name)
        {
            return Text(doc, "//" + name);
        }

        /// <summary>Backs up the invoicing software's goods (lx SP) or customers (lx KH) of a tax code.</summary>
        public string Op_backKpBm(string arg)
        {
            XmlDocument doc = BxRequest(arg);
            lock (this)
                bxBackups[BxText(doc, "taxcode") + "|" + BxText(doc, "lx")] = doc.DocumentElement.SelectSingleNode("service").InnerXml;
            return BxReply("0", "备份成功", "");
        }

        /// <summary>Backs up the printer settings of a tax code: the request's service (its AES'd obj).</summary>
        public string Op_doBack(string arg)
        {
            XmlDocument doc = BxRequest(arg);
            lock (this)
                bxBackups[BxText(doc, "taxcode") + "|pt"] = BxText(doc, "service");
            return BxReply("0", "备份成功", "");
        }

        /// <summary>Returns the printer settings doBack stored for the tax code, as its service.</summary>
        public string Op_restorePrint(string arg)
        {
            string stored;
            lock (this)
                if (!bxBackups.TryGetValue(BxText(BxRequest(arg), "taxcode") + "|pt", out stored))
                    return BxReply("1", "无备份", "");
            return MakeResource.Utils.AesEncrypt("<DALVARIA><code>0</code><msg></msg><service>" + stored + "</service></DALVARIA>");
        }

        public string Op_syncTime(string arg)
        {
            return BxReply("0", "", "<time>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</time>");
        }

        /// <summary>findSoftInfo: the software served for download (DataDir/garmedex/&lt;url&gt;, as britenex's DownUtil
        /// fetches it): the MD5 of the package the request's url names.</summary>
        public string Op_findSoftInfo(string arg)
        {
            string url = BxText(BxRequest(arg), "url"), file = Path.Combine(DataDir, "garmedex", url.TrimStart('/'));
            if (url.Contains("..") || !File.Exists(file))
                return BxReply("1", "未找到" + url, "");
            return BxReply("0", "", "<soft><url>" + SecurityElement.Escape(url) + "</url><md5>" + Md5Of(file) + "</md5></soft>");
        }

        /// <summary>Registration codes of the filing software: tax code → code, issued by DownloadRegFile.</summary>
        readonly Dictionary<string, string> bxZcms = new Dictionary<string, string>();

        /// <summary>GetRegSrc.DownloadRegFile(taxcode, lx, mno): the tax code's registration file, named by its code
        /// (issued on the first call), its content Base64'd.</summary>
        public XmlNode Op_DownloadRegFile(string taxcode)
        {
            string code;
            lock (this)
                if (!bxZcms.TryGetValue(taxcode, out code))
                    bxZcms[taxcode] = code = taxcode.Length.ToString("D2") + bxRandom.Next(10000000, 100000000);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<r><FileName>" + code + "</FileName><FileInfo>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(taxcode + "," + code)) + "</FileInfo></r>");
            return doc.DocumentElement;
        }

        /// <summary>W_zcm's look-up (findZcm): the registration code issued for the tax code.</summary>
        public string Op_findZcm(string arg)
        {
            string code;
            lock (this)
                if (!bxZcms.TryGetValue(BxText(BxRequest(arg), "taxcode"), out code))
                    return MakeResource.Utils.AesEncrypt("<DALVARIA><code>1</code><msg>该税号未注册</msg></DALVARIA>");
            return MakeResource.Utils.AesEncrypt("<DALVARIA><code>0</code><msg></msg><zcm>" + code + "</zcm></DALVARIA>");
        }

        /// <summary>The CRM: gives a tax code a product until CHARGE_END_DATE. Answers in plain text, as the
        /// caller reads it: S when the product is new to the tax code, E2 when it already has it.</summary>
        public string Op_doCrmPro(string arg)
        {
            XmlDocument doc = BxRequest(arg);
            string taxcode = BxText(doc, "CUST_TAX_CODE"), pid = BxText(doc, "PRODUCT_ID");
            lock (this)
            {
                BxUser u = BxUserOf(taxcode);
                if (u == null)
                    bxUsers[taxcode] = u = new BxUser { UserId = (bxUsers.Count + 1).ToString() };
                if (u.Products.ContainsKey(pid))
                    return "E2";
                u.Products[pid] = DateTime.Parse(BxText(doc, "CHARGE_END_DATE"));
                return "S";
            }
        }
    }
}
