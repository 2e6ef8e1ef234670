using System;
using System.Collections.Generic;
using System.Xml;
using ThreeTicketInOne.Model;
using ThreeTicketInOne.pojo;
using ThreeTicketInOne.Utils;

namespace ThreeTicketInOne
{
    /// <summary>
    /// The entry the host creates with its arguments, as Operation's controls take them: "ws" (the
    /// request builder), "isDebug" ("True"/"False") and "args" (&lt;DALVARIA&gt;&lt;taxcode/&gt;&lt;kpno/&gt;&lt;/DALVARIA&gt;).
    /// When the tax code is eligible and installed, the old tax code's data moves to it, once.
    /// </summary>
    public class ThreeTicketMain
    {
        public ThreeTicketMain(Dictionary<string, object> args)
        {
            if (args.ContainsKey("ws"))
            {
                WsFunc.WebService = args["ws"] as Func<string, string, string>;
            }
            if (args.ContainsKey("isDebug"))
            {
                WsFunc.IsDebug = Convert.ToBoolean(args["isDebug"] as string);
            }
            if (args.ContainsKey("args"))
            {
                var xml = new XmlDocument();
                xml.LoadXml(args["args"] as string);
                SysInfo.Taxcode = xml.SelectSingleNode("*/taxcode").InnerText;
                SysInfo.Kpno = xml.SelectSingleNode("*/kpno").InnerText;
            }

            if (SysInfo.IsThreeInOne == 0
                && CheckUtil.GetCustLevel(SysInfo.Taxcode) == 1
                && CheckUtil.FindCurrentTaxcodeHasInstalledFwkp(SysInfo.Taxcode, SysInfo.Kpno))
            {
                CheckUtil.DataTrans();
            }
        }
    }
}
