// Stand-in services of the plug-ins Onlinesb (product status) and Operation (the engineer's
// on-site session). State: DataDir/operation.xml (<operation> with <employee userid name/>,
// <product taxcode proid expiry="yyyy-MM-dd"/>, <jbxx> and <DISPATCH_INFO> records keyed by their
// <taxcode>), read on each call, and the sessions opened here with what their commits collected. A login and a leave push the engineer window its
// next step (DoMain, DoFinish) as britenex's push messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace WsServer
{
    public partial class Server
    {
        class OperationSession
        {
            public string Taxcode, Userid, Report, Collected;
            public bool Left;
        }

        readonly Dictionary<string, OperationSession> operationSessions = new Dictionary<string, OperationSession>();
        int operationCount;

        XmlDocument OperationData()
        {
            XmlDocument data = new XmlDocument();
            string file = Path.Combine(DataDir, "operation.xml");
            data.LoadXml(File.Exists(file) ? File.ReadAllText(file) : "<operation/>");
            return data;
        }

        /// <summary>A body sent as CDATA text holds its own document.</summary>
        static XmlDocument OperationInner(XmlDocument req)
        {
            XmlDocument inner = new XmlDocument();
            inner.LoadXml(req.DocumentElement.SelectSingleNode("body").InnerText);
            return inner;
        }

        /// <summary>status N while the tax code's product has not expired, E after.</summary>
        string SCJS_GARMEDEX_PRODUCT_STATUS(XmlDocument req)
        {
            XmlElement product = OperationData().SelectSingleNode("operation/product[@taxcode='" + Field(req, "taxcode").Replace("'", "") + "' and @proid='" + Field(req, "proid").Replace("'", "") + "']") as XmlElement;
            if (product == null)
                return Reply(req, "-1", "该税号未开通此产品", "");
            string status = DateTime.Parse(product.GetAttribute("expiry")) < DateTime.Today ? "E" : "N";
            return Reply(req, "0", "", "<mx>" + SecurityElement.Escape("<SCJS><status>" + status + "</status></SCJS>") + "</mx>");
        }

        /// <summary>Opens a session for the tax code; its id comes back in msg.</summary>
        string DALVARIA_GARMEDEX_OPERATION(XmlDocument req)
        {
            string taxcode = Field(req, "taxcode");
            if (taxcode == "")
                return Reply(req, "-1", "税号为空", "");
            string id = "OP" + (++operationCount).ToString("D6");
            operationSessions[id] = new OperationSession { Taxcode = taxcode };
            return "<DALVARIA><code>0</code><msg><id>" + id + "</id></msg><body></body></DALVARIA>";
        }

        /// <summary>The engineer logs into a session by employee number: -2 for an unknown one.</summary>
        string DALVARIA_GARMEDEX_OPERATION_LOGIN_BY_USER(XmlDocument req)
        {
            OperationSession session;
            if (!operationSessions.TryGetValue(Field(req, "id"), out session))
                return Reply(req, "-1", "操作编号不存在", "");
            XmlElement employee = OperationData().SelectSingleNode("operation/employee[@userid='" + Field(req, "userid").Replace("'", "") + "']") as XmlElement;
            if (employee == null)
                return Reply(req, "-2", "员工号错误", "");
            session.Userid = Field(req, "userid");
            OperationPush(Field(req, "id"), "DoMain", "<SCJS><id>" + Field(req, "id") + "</id><userid>" + session.Userid + "</userid><userName>"
                + SecurityElement.Escape(employee.GetAttribute("name")) + "</userName><taxcode>" + session.Taxcode + "</taxcode></SCJS>");
            return Reply(req, "0", "登录成功", "");
        }

        /// <summary>The customer's basic information, as a jbxx element inside mx.</summary>
        string DALVARIA_GARMEDEX_CRM_JBXX(XmlDocument req)
        {
            XmlNode jbxx = OperationData().SelectSingleNode("operation/jbxx[taxcode='" + Field(req, "taxcode").Replace("'", "") + "']");
            if (jbxx == null)
                return Reply(req, "-1", "未找到纳税人信息", "");
            return Reply(req, "0", "", "<mx>" + jbxx.OuterXml + "</mx>");
        }

        /// <summary>The tax codes' work orders, as a document in mx (no DISPATCH_INFO when there is none).</summary>
        string DALVARIA_GARMEDEX_CRM_USER_TICKET(XmlDocument req)
        {
            XmlDocument data = OperationData();
            string orders = "";
            foreach (XmlNode taxcode in OperationInner(req).SelectNodes("//taxcodes/taxcode"))
                foreach (XmlNode order in data.SelectNodes("operation/DISPATCH_INFO[taxcode='" + taxcode.InnerText.Replace("'", "") + "']"))
                    orders += order.OuterXml;
            return Reply(req, "0", "", "<mx>" + SecurityElement.Escape("<DALVARIA>" + orders + "</DALVARIA>") + "</mx>");
        }

        /// <summary>Takes the session's report; mx gives back the session id and the engineer for the QR code.</summary>
        string SCJS_GARMEDEX_OPERATION_FINISH(XmlDocument req)
        {
            XmlDocument report = OperationInner(req);
            OperationSession session;
            if (!operationSessions.TryGetValue(Text(report, "//id"), out session) || session.Userid == null)
                return Reply(req, "-1", "操作编号不存在或工程师未登录", "");
            XmlNode mx = report.SelectSingleNode("//mx");
            session.Report = mx == null ? "" : mx.InnerXml;
            return Reply(req, "0", "", "<mx>" + SecurityElement.Escape("<SCJS><id>" + Text(report, "//id") + "</id><userid>" + session.Userid + "</userid></SCJS>") + "</mx>");
        }

        /// <summary>The engineer's commit (UC_Main): keeps what was collected (mx) with the session it names.</summary>
        string DALVARIA_GARMEDEX_GCS_SJCJ(XmlDocument req)
        {
            OperationSession session;
            if (!operationSessions.TryGetValue(Field(req, "id"), out session))
                return Reply(req, "-1", "操作编号不存在", "");
            session.Collected = req.SelectSingleNode("SCJS/body/mx").InnerXml;
            return Reply(req, "0", "", "");
        }

        /// <summary>The engineer leaves a finished session by employee number: -2 once already left.</summary>
        string SCJS_GARMEDEX_OPERATION_LEAVE_BY_USER(XmlDocument req)
        {
            OperationSession session;
            if (!operationSessions.TryGetValue(Field(req, "id"), out session) || session.Report == null)
                return Reply(req, "-1", "操作未提交，", "");
            if (session.Left)
                return Reply(req, "-2", "已离开", "");
            if (session.Userid != Field(req, "userid"))
                return Reply(req, "-1", "员工号错误，", "");
            session.Left = true;
            OperationPush(Field(req, "id"), "DoFinish", "<SCJS><id>" + Field(req, "id") + "</id></SCJS>");
            return Reply(req, "0", "离开成功", "");
        }

        /// <summary>Engineer commands waiting to be pushed: session id (the push's xh) → the message.</summary>
        readonly Dictionary<string, string> operationPushes = new Dictionary<string, string>();

        /// <summary>
        /// The engineer command that follows a login or a leave, pending until britenex replies to it: britenex hands
        /// it to the method of the engineer window titled with the session id, with the args it reads (SCJS/dll/args).
        /// </summary>
        void OperationPush(string id, string method, string args)
        {
            string dll = "<SCJS><dll><args>" + SecurityElement.Escape(args) + "</args></dll></SCJS>";
            operationPushes[id] = "<SCJS><message><type/><name>" + method + "</name><dll>" + SecurityElement.Escape(dll) + "</dll></message></SCJS>";
            bxReplies.Remove(id);
        }
    }
}
