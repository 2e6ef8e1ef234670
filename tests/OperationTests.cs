using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Xml;
using GarmedexCommunication;
using Onlinesb.Utils;
using Operation.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Operation's jobs as their requests go out (XmlUtil.BuildReqXml is the host's "ws") and as the controls
    /// read the replies.
    /// </summary>
    [Collection("StandIn")]
    public class OperationTests
    {
        static XmlDocument Ws(string sid, string body)
        {
            XmlDocument reply = new XmlDocument();
            reply.LoadXml(Do.Ws(XmlUtil.BuildReqXml(sid, body), false));
            return reply;
        }

        static XmlDocument Mx(XmlDocument reply)
        {
            XmlDocument mx = new XmlDocument();
            mx.LoadXml(reply.SelectSingleNode("*/body/mx").InnerText);
            return mx;
        }

        static void Seed()
        {
            File.WriteAllText(Path.Combine(StandIn.DataDir, "operation.xml"), "<operation><employee userid='1001' name='张工'/>"
                + "<jbxx><taxcode>510100000000001</taxcode><mc>成都某公司</mc><bankName>交通银行</bankName><bankCode>301</bankCode><fzrMC>王五</fzrMC>"
                + "<fzrPhone>139</fzrPhone><smAddr>成都</smAddr><lxr>李四</lxr><tel>028</tel><mobile>138</mobile></jbxx>"
                + "<DISPATCH_INFO><dispatch_id>PD001</dispatch_id><cust_name>成都某公司</cust_name><taxcode>510100000000001</taxcode><govern_person>赵</govern_person>"
                + "<service_person>钱</service_person><question_content>打印机卡纸</question_content><question_answer>更换驱动</question_answer></DISPATCH_INFO></operation>");
        }

        /// <summary>UC_Login: the session id in msg, then the login by employee number against it.</summary>
        static string Login(string taxcode, string userid)
        {
            XmlDocument reply = Ws("DALVARIA_GARMEDEX_OPERATION", "<taxcode>" + taxcode + "</taxcode>");
            Assert.Equal("0", reply.SelectSingleNode("DALVARIA/code").InnerText);
            string id = reply.SelectSingleNode("DALVARIA/msg/id").InnerText;
            reply = Ws("DALVARIA_GARMEDEX_OPERATION_LOGIN_BY_USER", "<id>" + id + "</id><userid>" + userid + "</userid>");
            Assert.Equal("0", reply.SelectSingleNode("DALVARIA/code").InnerText);
            return id;
        }

        [Fact]
        public void LoginByEmployeeNumberKnowsTheEmployees()
        {
            Seed();
            Login("510100000000001", "1001");
            XmlDocument reply = Ws("DALVARIA_GARMEDEX_OPERATION", "<taxcode>510100000000001</taxcode>");
            string id = reply.SelectSingleNode("DALVARIA/msg/id").InnerText;
            reply = Ws("DALVARIA_GARMEDEX_OPERATION_LOGIN_BY_USER", "<id>" + id + "</id><userid>9999</userid>");
            Assert.Equal("-2", reply.SelectSingleNode("DALVARIA/code").InnerText);
        }

        [Fact]
        public void BasicInformationAndWorkOrderOfTheTaxCode()
        {
            Seed();
            XmlDocument reply = Ws("DALVARIA_GARMEDEX_CRM_JBXX", "<taxcode>510100000000001</taxcode>");
            Assert.Equal("0", reply.SelectSingleNode("DALVARIA/code").InnerText);
            string mx = reply.SelectSingleNode("DALVARIA/body/mx").InnerXml;
            XmlDocument jbxx = new XmlDocument();
            jbxx.LoadXml(mx.Substring(mx.IndexOf("<jbxx>"), mx.IndexOf("</jbxx>") - mx.IndexOf("<jbxx>") + "</jbxx>".Length));
            Assert.Equal("成都某公司", jbxx.SelectSingleNode("/jbxx/mc").InnerText);

            reply = Ws("DALVARIA_GARMEDEX_CRM_USER_TICKET", "<![CDATA[<DALVARIA><userid>1001</userid><productid>729</productid>"
                + "<taxcodes><taxcode>510100000000001</taxcode></taxcodes></DALVARIA>]]>");
            Assert.Equal("PD001", Mx(reply).SelectSingleNode("DALVARIA/DISPATCH_INFO/dispatch_id").InnerText);
        }

        [Fact]
        public void FinishThenLeaveByEmployeeNumber()
        {
            Seed();
            string id = Login("510100000000001", "1001");
            // UC_Main's arguments as britenex's W_Main builds them after the login push.
            string args = "<SCJS><id>" + id + "</id><args><![CDATA[<SCJS><userid>1001</userid><userName>张工</userName>"
                + "<taxcode>510100000000001</taxcode></SCJS>]]></args></SCJS>";
            string rcvxml = XmlUtil.GetRcvXmlStr(args);
            Assert.Equal("510100000000001", XmlUtil.GetInfo(rcvxml, "taxcode"));
            Assert.Equal("1001", XmlUtil.GetInfo(rcvxml, "userid"));
            Assert.Equal(id, XmlUtil.GetInfo(args, "id"));

            // SendInfo.getXml inside UC_EnginerOperation's <SCJS>, wrapped again by UC_Finish.
            string report = "<SCJS><id>" + id + "</id><taxcode>510100000000001</taxcode><userid>1001</userid><mx><USERINFO></USERINFO></mx></SCJS>";
            XmlDocument reply = Ws("SCJS_GARMEDEX_OPERATION_FINISH", "<![CDATA[<SCJS>" + report + "</SCJS>]]>");
            Assert.Equal("0", reply.SelectSingleNode("//SCJS/code").InnerText);
            Assert.Equal(id, Mx(reply).SelectSingleNode("//SCJS/id").InnerText);
            Assert.Equal("1001", Mx(reply).SelectSingleNode("//SCJS/userid").InnerText);

            string leave = "<id>" + id + "</id><userid>1001</userid>";
            Assert.Equal("-1", Ws("SCJS_GARMEDEX_OPERATION_LEAVE_BY_USER", "<id>" + id + "</id><userid>1002</userid>").SelectSingleNode("SCJS/code").InnerText);
            Assert.Equal("0", Ws("SCJS_GARMEDEX_OPERATION_LEAVE_BY_USER", leave).SelectSingleNode("SCJS/code").InnerText);
            Assert.Equal("-2", Ws("SCJS_GARMEDEX_OPERATION_LEAVE_BY_USER", leave).SelectSingleNode("SCJS/code").InnerText);
        }

        [Fact]
        public void CollectBlobReadsBackAsUcCollectionReadsIt()
        {
            OperationSQLiteHelper.check_database();
            OperationSQLiteHelper.check_database();
            string collect = "<COLLECT><Basicinformation><Productone>开票</Productone></Basicinformation></COLLECT>";
            using (SQLiteConnection conn = new SQLiteConnection(OperationSQLiteHelper.conn_str))
            {
                conn.Open();
                new SQLiteCommand("delete from " + OperationSQLiteHelper.ENGINEROPERATION_TABLE_NAME, conn).ExecuteNonQuery();
                // LocalSqliteOperation's insert as UC_Main's commit handler calls it (the method itself names WPF types).
                SQLiteCommand insert = new SQLiteCommand("insert into " + OperationSQLiteHelper.ENGINEROPERATION_TABLE_NAME + " (BH,TAXCODE,USERID,COLLECT) values (@bh,@taxcode,@userid,@collect)", conn);
                insert.Parameters.AddWithValue("@bh", "OP000001");
                insert.Parameters.AddWithValue("@taxcode", "510100000000001");
                insert.Parameters.AddWithValue("@userid", "1001");
                insert.Parameters.AddWithValue("@collect", Encoding.UTF8.GetBytes(collect));
                insert.ExecuteNonQuery();
            }
            using (SQLiteDataReader dr = OperationSQLiteHelper.ExecuteReader(OperationSQLiteHelper.conn_str, "select COLLECT from " + OperationSQLiteHelper.ENGINEROPERATION_TABLE_NAME))
            {
                Assert.True(dr.Read());
                byte[] blobsbuffer = new byte[dr.GetBytes(0, 0, null, 0, int.MaxValue)];
                dr.GetBytes(0, 0, blobsbuffer, 0, blobsbuffer.Length);
                Assert.Equal(collect, Encoding.UTF8.GetString(blobsbuffer));
                Assert.False(dr.Read());
            }
        }
    }
}
