/*
 * Fetches a WSDL document over HTTP, generates a SOAP client proxy from it, compiles that proxy in
 * memory and calls its service method with AES-encrypted request XML. DoWs is the public entry
 * point. On its first call it builds the assembly, from the test URL in debug mode or otherwise by
 * trying the configured lines in turn, and keeps it in the shared static assembly field for later
 * calls. Failures travel as exceptions whose message is a code, and DoWs turns them into one of
 * two SCJS error replies that carry the exception text. CurrLine records which line produced the
 * working assembly.
 */
using britenex.Model;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;


namespace britenex.Utils
{
    class NetUtil
    {
        /// <summary>
        /// webservice方法名
        /// </summary>
        private static readonly String method = "doService";
        /// <summary>
        /// webservice命名空间
        /// </summary>
        private static String @namespace = "com.scjs.garmedex.webservice";
        /// <summary>
        /// webservice程序集
        /// </summary>
        static Assembly assembly = null;
        /// <summary>
        /// webservice类名
        /// </summary>
        private static readonly string classname = "GarmedexWsImpl";
        /// <summary>
        /// Exception message meaning the WSDL could not be downloaded or parsed; DoWs matches this
        /// exact text to pick the network error reply.
        /// </summary>
        public static String CODE_NETWORK_ERROR = "-999";
        /// <summary>
        /// Exception message meaning the generated proxy failed to compile; DoWs sends it to the
        /// generic code error reply.
        /// </summary>
        public static String CODE_COM_ERROR = "-1";
        /// <summary>
        /// Maps a line key to its WSDL URL; the static constructor fills it, and the dictionary
        /// overload of InitWebService tries the entries in the dictionary's enumeration order.
        /// </summary>
        static Dictionary<string, string> UrlList = new Dictionary<string, string>();
        public static string LineCloud = "_0";
        public static string LineMicro = "_1";
        /// <summary>
        /// Key of the line whose WSDL compiled, set by the dictionary overload; it stays empty in
        /// debug mode.
        /// </summary>
        public static string CurrLine = string.Empty;
        /// <summary>
        /// Read from the executable's config file at type initialization; if the key is absent,
        /// .Value throws and the NetUtil type cannot be initialized.
        /// </summary>
        private static readonly string Url = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["NetWsdlUrl"].Value;
        private static readonly string UrlTest = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["NetWsdlTestUrl"].Value;
        //网络错误中断
        public static string WS_ERROR_NETWORK_XML = "<SCJS><code>-999</code><msg>网络异常,请检查网络环境！</msg><services/></SCJS>";
        /// <summary>
        /// Reply template for every failure except the network code, including errors from
        /// GetWebService; both templates carry code -999 and differ only in msg.
        /// </summary>
        public static string WS_ERROR__CODE_XML = "<SCJS><code>-999</code><msg>webservice编译</msg><services/></SCJS>";
        /// <summary>
        /// 动态调用webservice,在客户端需要
        /// </summary>
        /// <param name="url"></param>
        public static Assembly InitWebService(String url)
        {
            try
            {
                ServiceDescriptionImporter sdi = null;
                try
                {
                    // Proxy is set to null so the download does not go through a system proxy.
                    WebClient wc = new WebClient();
                    wc.Proxy = null;
                    Stream stream = wc.OpenRead(url);
                    ServiceDescription sd = ServiceDescription.Read(stream);

                    sdi = new ServiceDescriptionImporter();
                    sdi.AddServiceDescription(sd, "", "");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw new System.Exception(CODE_NETWORK_ERROR);
                }
                // The generated proxy classes go into the namespace held in @namespace, so
                // GetWebService can look them up by full name.
                CodeNamespace cn = new CodeNamespace(@namespace);
                CodeCompileUnit ccu = new CodeCompileUnit();
                ccu.Namespaces.Add(cn);
                sdi.Import(cn, ccu);
                Microsoft.CSharp.CSharpCodeProvider csc = new Microsoft.CSharp.CSharpCodeProvider();
                CompilerParameters cp = new CompilerParameters();
                cp.GenerateExecutable = false;
                // The assembly is built in memory with no DLL written out, and the four references
                // are the ones the generated SOAP proxy code compiles against.
                cp.GenerateInMemory = true;
                cp.ReferencedAssemblies.Add("System.dll");
                cp.ReferencedAssemblies.Add("System.XML.dll");
                cp.ReferencedAssemblies.Add("System.Web.Services.dll");
                cp.ReferencedAssemblies.Add("System.Data.dll");
                CompilerResults cr = csc.CompileAssemblyFromDom(cp, ccu);
                if (cr.Errors.HasErrors)
                {
                    // Every compiler error is joined into one log entry, and the thrown exception
                    // carries only CODE_COM_ERROR.
                    System.Text.StringBuilder errmsg = new System.Text.StringBuilder();
                    foreach (CompilerError ce in cr.Errors)
                    {
                        errmsg.Append(ce.ToString());
                        errmsg.Append(Environment.NewLine);
                    }
                    Console.WriteLine("=========编译webserivce错误：" + errmsg);
                    LogUtil.wr(errmsg.ToString());
                    throw new System.Exception(CODE_COM_ERROR);
                }
                // The result is stored in the shared field as well as returned, so a direct call
                // also primes DoWs.
                return assembly = cr.CompiledAssembly;
            }
            catch (Exception e)
            {
                Console.WriteLine("========NetUtil错误=======");
                Console.WriteLine(e);
                // Rewrapping keeps the message, so the code from the inner throws reaches DoWs,
                // but the original stack trace is lost.
                throw new System.Exception(e.Message);
            }

        }
        /// <summary>
        /// Tries each URL in turn and returns the first compiled assembly, with its key saved in
        /// CurrLine. remainingUrls is a copy that loses an entry on each failure, and an exception
        /// is rethrown only when the last entry fails. For example, if "_0" throws -999 and "_1"
        /// compiles, CurrLine becomes "_1"; if both fail, the message from "_1" is rethrown. An
        /// empty dictionary skips the loop and returns the current field value.
        /// </summary>
        static Assembly InitWebService(Dictionary<string, string> Urls)
        {
            Dictionary<string, string> remainingUrls = new Dictionary<string, string>();
            foreach (var item in Urls.Keys)
            {
                remainingUrls.Add(item, Urls[item]);
            }
            foreach (var item in Urls.Keys)
            {
                try
                {
                    assembly = InitWebService(Urls[item]);
                    CurrLine = item;
                    if (assembly != null)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    remainingUrls.Remove(item);
                    if (remainingUrls.Count < 1)
                    {
                        throw new Exception(e.Message);
                    }
                }
            }
            return assembly;
        }
        /// <summary>
        /// Runs after the static field initializers, so Url has already been read; the micro URL is
        /// read straight from the config file here.
        /// </summary>
        static NetUtil()
        {

            UrlList.Add(LineCloud, Url);
            UrlList.Add(LineMicro, System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["NetWsdlMicroUrl"].Value);
        }

        /// <summary>
        /// 调用服务端
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string DoWs(String sid, String xml)
        {
            try
            {
                //初始化webservice
                if (assembly == null)
                {
                    Console.WriteLine("==========初始化WebService：开始=======");
                    if (SysInfo.isDebug)
                    {
                        assembly = InitWebService(UrlTest);
                        Console.WriteLine("==========当前线路：测试");
                    }
                    else
                    {
                        assembly = InitWebService(UrlList);
                        Console.WriteLine("==========当前线路："+CurrLine);
                    }
                    Console.WriteLine("==========初始化WebService：完成=======");
                }
                return GetWebService(sid, xml);
            }
            catch (Exception e)
            {
                // At this point only a WSDL failure carries "-999"; compile errors ("-1") and call
                // failures use the code template. The whole exception, stack trace included, is
                // placed in a CDATA section in place of the empty services element.
                if (e.Message == CODE_NETWORK_ERROR)
                {
                    return NetUtil.WS_ERROR_NETWORK_XML.Replace("<services/>", "<services><![CDATA[" + e + "]]></services>");
                }
                else
                {
                    return NetUtil.WS_ERROR__CODE_XML.Replace("<services/>", "<services><![CDATA[" + e + "]]></services>");
                }

            }
        }
        /// <summary>
        /// Builds the request XML, AES-encrypts it, creates the generated GarmedexWsImpl class by
        /// its full name and invokes doService with the ciphertext as its only argument, then
        /// AES-decrypts the string reply.
        /// </summary>
        private static string GetWebService(String sid, String xml)
        {
            var reqxml = XmlUtil.BuildReqXml(sid, xml);

            var txt = ServerUtil.AesEncrypt(reqxml);
            if (assembly != null)
            {
                // GetType is called with throwOnError and ignoreCase both true, so a missing type
                // throws here rather than reaching the null branch.
                Type t = assembly.GetType(@namespace + "." + classname, true, true);
                if (t != null)
                {
                    object obj = Activator.CreateInstance(t);
                    if (obj != null)
                    {
                        MethodInfo mi = t.GetMethod(method);
                        if (mi != null)
                        {
                            string result = mi.Invoke(obj, new object[] { txt }) as string;
                            return ServerUtil.AesDecrypt(result);
                        }
                        else
                        {
                            throw new System.Exception(WS_ERROR__CODE_XML);
                        }
                    }
                    else
                    {
                        throw new System.Exception(WS_ERROR__CODE_XML);
                    }
                }
                else
                {
                    throw new System.Exception(WS_ERROR__CODE_XML);
                }
            }
            else
            {
                throw new System.Exception(WS_ERROR__CODE_XML);
            }
        }
    }
}
