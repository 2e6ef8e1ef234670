/*
 * Sends a request XML to one operation of a web-service proxy, chosen by an integer code. doWs
 * encrypts the XML with ServerUtil.AesEncrypt and the public key, calls the matching
 * GarmedexWsImpl method, and returns that method's string unchanged. If the call throws, doWs logs
 * the exception and returns the encrypted form of a fixed error XML with code -999, so callers
 * receive an encrypted string on both paths. The public static int fields are the codes callers
 * pass as method.
 */
using britenex.pojo;
using System;

namespace britenex.Utils
{
    /// <summary>
    /// The codes are plain mutable static ints that doWs compares by value down an if-chain. They
    /// must stay distinct: if two codes shared a value, only the first matching branch would ever
    /// run.
    /// </summary>
    class WsUtil
    {
        /// <summary>
        /// 0登录
        /// </summary>
        public static int LOGIN = 0;

        /// <summary>
        /// 1注册
        /// </summary>
        public static int REGISTER = 1;

        /// <summary>
        /// 2下载
        /// </summary>
        public static int FILE = 2;

        /// <summary>
        /// 3前三条数据
        /// </summary>
        public static int TOPNEWS = 3;

        /// <summary>
        /// 4新闻
        /// </summary>
        public static int NEWS = 4;

        /// <summary>
        /// 5软件版本信息
        /// </summary>
        public static int SOFT = 5;

        /// <summary>
        /// 6一键求助
        /// </summary>
        public static int YCFW_GPID = 6;

        /// <summary>
        /// 7操作日志
        /// </summary>
        public static int LOG = 7;

        /// <summary>
        /// 8财务
        /// </summary>
        public static int FINANCIAL = 8;

        /// <summary>
        /// 9IT
        /// </summary>
        public static int IT = 9;

        /// <summary>
        /// 12风火轮-打印配置
        /// </summary>
        public static int HWCONFIG = 12;

        /// <summary>
        /// 13云备份
        /// </summary>
        public static int CLOUDBACKUP = 13;

        /// <summary>
        /// 14云还原
        /// </summary>
        public static int CLOUDRESTORE = 14;

        /// <summary>
        /// 15同步时间
        /// </summary>
        public static int TIMESYNC = 15;

        /// <summary>
        /// 16备份控制卡密钥
        /// </summary>
        public static int BACKKPBM = 16;

        /// <summary>
        /// Code 17 routes to findFwf.
        /// </summary>
        public static int FWF = 17;

        /// <summary>
        /// 18查询企业信息
        /// </summary>
        public static int JBXX = 18;

        /// <summary>
        /// 19查询政策码
        /// </summary>
        public static int ZCM = 19;

        /// <summary>
        /// 20购买
        /// </summary>
        public static int ORDER = 20;

        /// <summary>
        /// 21购买
        /// </summary>
        public static int ORDERQR = 21;

        /// <summary>
        /// 22应急检验
        /// </summary>
        public static int YJJY = 22;

        /// <summary>
        /// Code 99 routes to the general doService operation.
        /// </summary>
        public static int NEW_WS = 99;

        /// <summary>
        /// Code 23 selects the proxy method of the same name, ws.doCrmPro.
        /// </summary>
        public static int doCrmPro = 23;

        /// <summary>
        /// doWs returns this, after encryption, when a call throws; code -999 marks the network
        /// failure for whoever parses the reply.
        /// </summary>
        public static string WS_ERROR_XML = "<SCJS><code>-999</code><msg>网络异常,请检查网络环境！</msg><services/></SCJS>";

        /// <summary>
        /// Code 100 routes to pmOnLine.
        /// </summary>
        public static int PM_ONLINE = 100;

        /// <summary>
        /// A code with no branch, such as 10, 11 or any unknown value, makes no call and returns
        /// the empty string rather than the error XML.
        /// </summary>
        public static string doWs(string xml, int method)
        {
            string result = "";
            // Each request gets a new proxy instance, and the using block disposes of it on every
            // path.
            using (WsServicePublic.GarmedexWsImpl ws = new WsServicePublic.GarmedexWsImpl())
            {
                // Only exceptions thrown inside this try are caught, including those from
                // encryption. An exception thrown while constructing the proxy in the using
                // statement reaches the caller.
                try
                {
                    if (method == REGISTER)
                    {
                        // Each branch encrypts the same way and differs only in the proxy method;
                        // for example, REGISTER (1) sends the encrypted XML to doReg.
                        result = ws.doReg((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == LOGIN)
                    {
                        result = ws.doLogin((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == FILE)
                    {
                        result = ws.doFileN((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == TOPNEWS)
                    {
                        result = ws.findTopXX((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == NEWS)
                    {
                        result = ws.findXX((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == SOFT)
                    {
                        result = ws.findSoftInfo((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == YCFW_GPID)
                    {
                        result = ws.findYcfwGpID((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == BACKKPBM)
                    {
                        result = ws.backKpBm((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == CLOUDBACKUP)
                    {
                        result = ws.doBack((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == CLOUDRESTORE)
                    {
                        result = ws.restorePrint((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == LOG)
                    {
                        result = ws.KhdLog((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == FINANCIAL)
                    {
                        result = ws.doFinancial((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == IT)
                    {
                        result = ws.doIt((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == TIMESYNC)
                    {
                        result = ws.syncTime((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == FWF)
                    {
                        result = ws.findFwf((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == JBXX)
                    {
                        result = ws.findJbxx((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == HWCONFIG)
                    {
                        result = ws.getPrintConfig((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == ZCM)
                    {
                        result = ws.findZcm((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == ORDER)
                    {
                        result = ws.findOrder((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == ORDERQR)
                    {
                        result = ws.QrOrder((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == YJJY)
                    {
                        result = ws.doYJJY((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                    else if (method == PM_ONLINE)
                    {
                        result = ws.pmOnLine((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }else if(method == NEW_WS)
                    {
                        result = ws.doService((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }else if(method == doCrmPro)
                    {
                        result = ws.doCrmPro((ServerUtil.AesEncrypt(xml, ServerUtil.publicKey)));
                    }
                }
                catch (Exception e)
                {
                    LogUtil.e(e);
                    // The reply has already been logged, so the caller sees only the -999 error
                    // XML, encrypted like a request.
                    result = getError();
                }
            }
            return result;
        }

        private static string getError()
        {
            // Encrypts the error XML with the same key used for requests, and does so again on
            // each call.
            return ServerUtil.AesEncrypt(WS_ERROR_XML, ServerUtil.publicKey);
        }
    }
}
