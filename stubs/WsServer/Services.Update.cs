// Stand-in for the company's update service (DALVARIA_GARMEDEX_UPDATE_INFO/_REQ/_FINISH), as GarmedexUpdate's Run
// calls it. A package lies in DataDir/update/ as NAME.zip beside NAME.txt, whose key=value lines give
// version, ef, nef and mainexe; NAME is its id. UPDATE_INFO answers the highest version, with the zip's
// MD5; UPDATE_REQ hands out "reqid;url" (url: the zip under /files/) while fewer than UpdateSlots
// requests are open, else "-1;-1"; UPDATE_FINISH releases the reqid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;

namespace WsServer
{
    public partial class Server
    {
        public int UpdateSlots = 10;
        /// <summary>The open download requests: reqid → package id.</summary>
        public readonly Dictionary<string, string> UpdateRequests = new Dictionary<string, string>();
        int lastUpdateRequest;

        string UpdateDir { get { return Path.Combine(DataDir, "update"); } }

        /// <summary>The descriptor of package id (with "id" added), or null when its .txt or .zip is missing.</summary>
        Dictionary<string, string> UpdatePackage(string id)
        {
            string txt = Path.Combine(UpdateDir, id + ".txt");
            if (id == "" || !File.Exists(txt) || !File.Exists(Path.Combine(UpdateDir, id + ".zip")))
                return null;
            Dictionary<string, string> p = new Dictionary<string, string> { { "ef", "" }, { "nef", "" }, { "mainexe", "" }, { "id", id } };
            foreach (string line in File.ReadAllLines(txt).Where(l => l.Contains("=")))
                p[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            return p;
        }

        static string Mx(string inner)
        {
            return "<mx>" + SecurityElement.Escape(inner) + "</mx>";
        }

        string DALVARIA_GARMEDEX_UPDATE_INFO(XmlDocument req)
        {
            Dictionary<string, string> p = !Directory.Exists(UpdateDir) ? null : Directory.GetFiles(UpdateDir, "*.txt")
                .Select(f => UpdatePackage(Path.GetFileNameWithoutExtension(f))).Where(x => x != null)
                .OrderBy(x => new Version(x["version"])).LastOrDefault();
            if (p == null)
                return Reply(req, "1", "no update package", "");
            p["md5"] = Md5Of(Path.Combine(UpdateDir, p["id"] + ".zip"));
            string update = "";
            foreach (string key in new[] { "version", "id", "md5", "ef", "nef", "mainexe" })
                update += "<" + key + ">" + SecurityElement.Escape(p[key]) + "</" + key + ">";
            return Reply(req, "0", "", Mx("<update>" + update + "</update>"));
        }

        string DALVARIA_GARMEDEX_UPDATE_REQ(XmlDocument req)
        {
            string id = Field(req, "id");
            if (UpdatePackage(id) == null)
                return Reply(req, "1", "no update package " + id, "");
            string rs = "-1;-1";
            if (UpdateRequests.Count < UpdateSlots)
            {
                string reqid = (++lastUpdateRequest).ToString();
                UpdateRequests[reqid] = id;
                rs = reqid + ";" + BaseUrl + "files/update/" + Uri.EscapeDataString(id + ".zip");
            }
            return Reply(req, "0", "", Mx("<rs>" + SecurityElement.Escape(rs) + "</rs>"));
        }

        string DALVARIA_GARMEDEX_UPDATE_FINISH(XmlDocument req)
        {
            string reqid = Field(req, "id");
            if (!UpdateRequests.Remove(reqid))
                return Reply(req, "1", "no update request " + reqid, "");
            return Reply(req, "0", "", "");
        }
    }
}
