// Stand-in services of ThreeTicketInOne and UsbDisTaxId, answered from the customers this
// server knows: SCJS_GARMEDEX_CRM_THREE_TICKET gives a tax code's customer level and old tax code,
// SCJS_GARMEDEX_JSP_INFO whether a tax disk's tax code is known. The customers are read on first
// use from DataDir/threeticket.txt, one "taxcode,level,old_taxcode" a line, or set through
// ThreeTicketCustomers.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WsServer
{
    public partial class Server
    {
        Dictionary<string, string[]> threeTicketCustomers;

        /// <summary>The customers known, by tax code: { level, old tax code }.</summary>
        public Dictionary<string, string[]> ThreeTicketCustomers
        {
            get
            {
                lock (this)
                {
                    if (threeTicketCustomers == null)
                    {
                        threeTicketCustomers = new Dictionary<string, string[]>();
                        string file = Path.Combine(DataDir, "threeticket.txt");
                        if (File.Exists(file))
                            foreach (string line in File.ReadAllLines(file))
                            {
                                string[] f = line.Split(',');
                                if (f.Length == 3)
                                    threeTicketCustomers[f[0].Trim()] = new[] { f[1].Trim(), f[2].Trim() };
                            }
                    }
                    return threeTicketCustomers;
                }
            }
        }

        string SCJS_GARMEDEX_CRM_THREE_TICKET(XmlDocument req)
        {
            string[] customer;
            if (!ThreeTicketCustomers.TryGetValue(Field(req, "taxcode"), out customer))
                return Reply(req, "1", "no customer with this tax code", "");
            return Reply(req, "0", "", "<cust_level>" + customer[0] + "</cust_level><old_taxcode>" + customer[1] + "</old_taxcode>");
        }

        string SCJS_GARMEDEX_JSP_INFO(XmlDocument req)
        {
            if (!ThreeTicketCustomers.ContainsKey(Field(req, "taxcode")))
                return Reply(req, "1", "tax code not registered", "");
            return Reply(req, "0", "", "<taxcode>" + Field(req, "taxcode") + "</taxcode><fjh>" + Field(req, "fjh") + "</fjh>");
        }
    }
}
