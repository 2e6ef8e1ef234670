/*
 * Holds the sections of the request as static properties and assembles them into one XML string.
 * Each section is filled by its own screen, as W_PassiveService.GetFinish does for passvieservice.
 * getXml refreshes checkinfo and collect from the two user controls, fills any missing section
 * with an empty root element, and wraps everything in id, taxcode, userid and mx elements.
 */
using System;
using System.Text;
using Operation.Content;

namespace Operation.pojo
{
    class SendInfo
    {
        //质量检查
        public static String checkinfo { set; get; }

        //用户信息维护
        public static String userinfo { set; get; }

        //被动服务记录
        public static String passvieservice { set; get; }

        //主动服务记录
        public static String activeservice { set; get; }

        //用户需求以及回访记录
        public static String collect { set; get; }


        public static string taxcode { set; get; }

        public static string userid { set; get; }


        public static UC_Collection UcCollection { set; get; }
        public static UC_Check UcCheck { set; get; }

        /// <summary>
        /// UcCheck and UcCollection must be set before calling. A null or empty userinfo,
        /// passvieservice or activeservice is replaced in the static field itself, so later readers
        /// such as W_PassiveService.readMem see the empty element instead of null.
        /// </summary>
        public static string getXml()
        {
            checkinfo = UcCheck.SendCheckInfoModular();
            collect = UcCollection.SendCollectionModular();
            if (userinfo == string.Empty || userinfo==null)
            {
                userinfo = "<USERINFO></USERINFO>";
            }
            if (passvieservice == string.Empty || passvieservice == null)
            {
                passvieservice = "<PASSVIESERVICE></PASSVIESERVICE>";
            }
            if (activeservice == string.Empty || activeservice == null)
            {
                activeservice = "<ACTIVESERVICE></ACTIVESERVICE>";
            }

            // The result has no single root element: id, taxcode, userid and mx follow one
            // another, and mx holds the five sections joined in this order.
            StringBuilder requestXml = new StringBuilder();
            requestXml.Append("<id>").Append(WsFunc.bh).Append("</id>");
            requestXml.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
            requestXml.Append("<userid>").Append(userid).Append("</userid>");
            requestXml.Append("<mx>")
            .Append(userinfo + passvieservice + activeservice + checkinfo + collect)
            .Append("</mx>");


            return requestXml.ToString();
        }
    }
}
