/*
 * Backs up a taxpayer's goods and customer code tables and printer settings to a remote service,
 * and restores printer settings from it. It also reads the tax code and machine number through a
 * native library and rewrites an upload address file. DoKpBack and doKpRestore store their
 * arguments in static fields, then start a background thread that runs doBack or doRestore and
 * reads those fields, so a second call made before the worker reads them replaces the values it
 * sees. Progress and failure go out through static events. Each worker clears its own pair of
 * events in finally, so subscribers must attach again before every run.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using britenex.pojo;
using britenex.Model;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Data.SQLite;
using System.Security;

namespace britenex.Utils
{
    public static class KpUtil
    {
        /// <summary>
        /// Each native entry point fills a byte array allocated by the caller; the second argument
        /// is a file path encoded as GBK bytes.
        /// </summary>
        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetRealTaxCode(byte[] taxcode, byte[] path);

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetKpNo(byte[] machineno, byte[] path);

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetAreaCode(byte[] areacode, byte[] path);

        [DllImport("ReadAreaCode.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetOldTaxCode(byte[] oldtaxcode, byte[] path);

        /// <summary>
        /// Values for GetConnectJSDiskParameter's type argument: 0 returns the tax code and machine
        /// number joined by a dot, and 1 returns the tax code alone.
        /// </summary>
        public static int TYPE_TAXCODEANDMACHINECODE = 0;
        public static int TYPE_TAXCODEONLY = 1;

        public delegate void BACKErrorDelegate(object obj,Exception e);
        /// <summary>
        /// Raised on the backup worker thread, not the UI thread, with obj_ and the exception
        /// caught in doBack.
        /// </summary>
        public static event KpUtil.BACKErrorDelegate OnBackError;

        public delegate void BackComplateDelegate(object obj,object pb, int value);
        /// <summary>
        /// Raised after each backup step with value 1 through 7, and with 8 only when all three
        /// uploads report success.
        /// </summary>
        public static event KpUtil.BackComplateDelegate OnBackComplate;

        public delegate void RestoreErrorDelegate(object obj,Exception e);
        /// <summary>
        /// doRestore raises this with a null exception, so handlers cannot read the cause from it.
        /// </summary>
        public static event KpUtil.RestoreErrorDelegate OnRestoreError;


        public delegate void RestoreComplateDelegate(object obj,object pb, int value);
        /// <summary>
        /// doRestore raises this once, with a null pb and value 0.
        /// </summary>
        public static event KpUtil.RestoreComplateDelegate OnRestoreComplate;

        /// <summary>
        /// Inputs handed from DoKpBack to the backup thread; shared static state that every call
        /// overwrites.
        /// </summary>
        public static string taxcode_ = null;
        public static object obj_ = null;
        public static object _pb_ = null;
        /// <summary>
        /// Runs on the thread started by DoKpBack. It locates the database for taxcode_, copies it,
        /// builds the goods and customer XML from the copy, reads the printer settings, uploads all
        /// three and checks the reply codes. Any exception, including the two thrown on purpose
        /// below, is logged and passed to OnBackError.
        /// </summary>
        public static void doBack() {
            try
            {
                string dbpath = SoftUtil.findDBDIR(taxcode_,"0");


                 // The backup folder lives under the process's current directory, not the
                 // executable's, so it moves if the working directory changes.
                 string backpath = Directory.GetCurrentDirectory() + "\\backup";
                 if (!Directory.Exists(backpath))
                 {
                     Directory.CreateDirectory(backpath);
                 }


                 string tempdb = backpath + "\\cc3268.dll";


                 // Each notification sleeps 1500 ms before firing. With handlers attached, a fully
                 // successful run spends 8 × 1.5 = 12 seconds sleeping.
                 if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 1);
                }
                 if (File.Exists(tempdb))
                 {
                     File.Delete(tempdb);
                 }
                 // When the database is missing, a dialog is posted to the UI dispatcher and the
                 // exception below sends control to the catch, which raises OnBackError.
                 if (!File.Exists(dbpath))
                 {
                     App.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         DgUtil.showDg("出错了！","开票软件中不存在当前登录税号！");
                         
                     }));
                     throw new ArgumentNullException("开票软件中不存在当前登录税号！");

                 }
                 // Passing true lets the copy overwrite. The table reads below use this copy and
                 // leave the located database file untouched.
                 File.Copy(dbpath, tempdb, true);
                 if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 2);
                }
                string sp_XML = KpUtil.getBM_SP(taxcode_, tempdb);
                if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 3);
                }
                string kh_XML = KpUtil.getBM_KH(taxcode_, tempdb);
                if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 4);
                }
                // Printer settings are read from the configuration directory found for the same
                // tax code with the same "0" argument.
                Printer p = PrinterUtil.getPrinterParameter(SoftUtil.findFWSKCFGDIR(taxcode_,"0"));

                if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 5);
                }

                // The goods, customers and printer uploads each return an encrypted reply; "0" in
                // DALVARIA/code means success. All three run even if an earlier one failed, and
                // the result is only judged at the end.
                XmlDocument reply = new XmlDocument();
                reply.LoadXml(ServerUtil.AesDecrypt(WsUtil.doWs(sp_XML, WsUtil.BACKKPBM), ServerUtil.publicKey));
                // If the decrypted reply lacks DALVARIA/code, SelectSingleNode returns null and
                // the InnerText access throws, which ends the backup in the catch.
                string spCode = reply.SelectSingleNode("DALVARIA/code").InnerText;
                if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 6);
                }
                // Customers go to the same endpoint as goods; the two payloads differ only in
                // their lx element (SP or KH) and row elements.
                reply.LoadXml(ServerUtil.AesDecrypt(WsUtil.doWs(kh_XML, WsUtil.BACKKPBM), ServerUtil.publicKey));
                string khCode = reply.SelectSingleNode("DALVARIA/code").InnerText;
                LogUtil.wr(p.printername);
                // The printer payload is built by XmlUtil.DoBack with "pt" and sent to a different
                // endpoint from the two table uploads.
                reply.LoadXml(ServerUtil.AesDecrypt(WsUtil.doWs(XmlUtil.DoBack(taxcode_, p, "pt"), WsUtil.CLOUDBACKUP), ServerUtil.publicKey));
                string printerCode = reply.SelectSingleNode("DALVARIA/code").InnerText;
                if (KpUtil.OnBackComplate != null)
                {
                    Thread.Sleep(1500);
                    OnBackComplate(obj_,_pb_, 7);
                }
                // The comparison is exact string equality, so a code such as " 0" or "00" counts
                // as failure and leads to the exception below.
                if (khCode.Equals("0") && spCode.Equals("0") && printerCode.Equals("0"))
                {
                    if (KpUtil.OnBackComplate != null)
                    {
                        Thread.Sleep(1500);
                        OnBackComplate(obj_,_pb_, 8);
                    }
                }
                else
                {
                    throw new ArgumentNullException("备份失败！");
                }
               
               
                
            }
            catch (Exception e)
            {
                LogUtil.e(e);
                if (KpUtil.OnBackError != null)
                {
                    OnBackError(obj_, e);
                }
                
            }
            finally
            {
                // Clearing both events here means handlers attached for this run never fire for
                // the next one, after success or after failure.
                KpUtil.OnBackError = null;
                KpUtil.OnBackComplate = null;
            }
        }

        /// <summary>
        /// Stores the arguments for the worker, starts doBack on a background thread and returns at
        /// once. A null tax code clears the backup events and starts nothing, so no completion or
        /// error is ever reported for that call.
        /// </summary>
        public static void DoKpBack(string taxcode, object obj, object _pb)
        {
            taxcode_ = taxcode;
            obj_ = obj;
            _pb_ = _pb;
            if (taxcode == null)
            {
                KpUtil.OnBackError = null;
            
                KpUtil.OnBackComplate = null;
                return;
            }
            Thread thread = new Thread(doBack);
            // As a background thread, it does not keep the process alive, so exiting the
            // application cuts off a backup that is still running.
            thread.IsBackground = true;
            thread.Start();


        }

        public static string taxcode_restore = null;
        public static object obj_restore = null;
        public static object _pb_restore = null;
        /// <summary>
        /// Sends a restore request for taxcode_restore, parses the reply into a Printer and writes
        /// it into the configuration directory. A null result, or a printer named "-999error", is
        /// thrown as a failure. Success raises OnRestoreComplate. Failures are logged, and
        /// OnRestoreError fires after a further 1.5 second pause.
        /// </summary>
        public static void doRestore() {
            try
            {
                 System.Threading.Thread.Sleep(1500);
                Printer printer = XmlUtil.DoRestoreResult(WsUtil.doWs(XmlUtil.DoRestore(taxcode_restore, "pt"), WsUtil.CLOUDRESTORE));
                if (printer != null)
                {
                    if (printer.printername == "-999error")
                    {
                        throw new ArgumentNullException("恢复失败");
                    }
                    System.Threading.Thread.Sleep(1500);
                    // The settings go to the configuration directory found for the same tax code
                    // and "0" argument that doBack reads them from.
                    PrinterUtil.setPrinterParameter(printer, SoftUtil.findFWSKCFGDIR(taxcode_restore,"0"));
                    if (KpUtil.OnRestoreComplate != null)
                    {
                        OnRestoreComplate(obj_restore,null, 0);
                    }
                }
                else
                {
                    throw new ArgumentNullException("恢复失败");
                }

            }
            catch (Exception e)
            {
                LogUtil.e(e);
                if (KpUtil.OnRestoreError != null)
                {
                    System.Threading.Thread.Sleep(1500);
                    OnRestoreError(obj_restore, null);
                }
            }
            finally
            {
                KpUtil.OnRestoreError = null;
                KpUtil.OnRestoreComplate = null;
            }

        }

        /// <summary>
        /// Works like DoKpBack for restore. A null tax code clears the restore events and returns
        /// without starting a thread.
        /// </summary>
        public static void doKpRestore(string taxcode, object obj, object _pb)
        {
            taxcode_restore = taxcode;
            obj_restore = obj;
            _pb_restore = _pb;
            if (taxcode_restore == null)
            {
                KpUtil.OnRestoreComplate = null;
                KpUtil.OnRestoreError = null;
                return;
            }
            Thread thread = new Thread(doRestore);
            thread.IsBackground = true;
            thread.Start();

        }

        /// <summary>
        /// Calls the native reader twice with the path of JSDiskDLL.dll in the current directory,
        /// once for the tax code and once for the machine number. Each buffer is GBK-decoded and
        /// NUL characters are trimmed from both ends. For tax code T and machine number 001, type 0
        /// returns "T.001" and type 1 returns "T". Other types return a fixed message, and any
        /// exception returns an empty string.
        /// </summary>
        public static string GetConnectJSDiskParameter(int type)
        {
            string result = "";
            try
            {
                string path = Directory.GetCurrentDirectory() + "\\JSDiskDLL.dll";


                // The buffer sizes cap the results at 25 bytes of tax code and 5 bytes of machine
                // number; the int status returned by the native calls is not checked.
                byte[] buffer = new byte[25];
                GetRealTaxCode(buffer, Encoding.GetEncoding("GBK").GetBytes(path));
                StringBuilder taxcodesb = new StringBuilder(Encoding.GetEncoding("GBK").GetString(buffer).Trim('\0'));


                byte[] buffer1 = new byte[5];
                GetKpNo(buffer1, Encoding.GetEncoding("GBK").GetBytes(path));
                StringBuilder machinnosb = new StringBuilder(Encoding.GetEncoding("GBK").GetString(buffer1).Trim('\0'));


                switch (type)
                {
                    case 0:
                        result = taxcodesb + "." + machinnosb;
                        break;
                    case 1:
                        result = taxcodesb.ToString();
                        break;
                    default:

                        result = "未知指令";
                        break;
                }
            }
            catch
            {
                result = ""; 
            }

            return result;
        }

        /// <summary>
        /// Reads bin\AQJRDZ.txt under tax_machinepath. If its trimmed contents differ from url, it
        /// rewrites the file with url and a line break and logs the change through SoftUtil.doLog.
        /// The comparison is exact and case-sensitive, so a url carrying surrounding spaces never
        /// equals the trimmed text and is rewritten on every call. A missing file or any IO error
        /// is swallowed and leaves the file as it was.
        /// </summary>
        public static void SetKpUploadAddress(string url,string tax_machinepath)
        {
            try
            {
                string path = tax_machinepath + "\\bin\\AQJRDZ.txt";
                string currentUrl;
                using (StreamReader sr = new StreamReader(path))
                {
                    currentUrl = sr.ReadToEnd().Trim();
                    sr.Close();
                }
                if (currentUrl != url)
                {
                    using (StreamWriter sr = new StreamWriter(path))
                    {
                        sr.WriteLine(url);
                        sr.Close();
                        SoftUtil.doLog(SoftUtil._FPURL, SoftUtil._AUTOCONFIG);
                    }
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 返回商品备份的xml
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getBM_SP(string taxcode, string path)
        {
            // Field values are XML-escaped. The <obj> part is AES-encrypted as one string and
            // placed inside <service>.
            StringBuilder sb = new StringBuilder();
            using (SQLiteConnection connect = new SQLiteConnection("Data Source=" + path + ";Pooling=false;Password=YOUR_DB_PASSWORD;"))
            {
                connect.Open();
                // Each row of bm_sp becomes one <sp> element with its 21 columns in query order. A
                // NULL column becomes an empty element because DBNull.ToString() is empty. An
                // empty table still yields an encrypted, empty <obj></obj>.
                string sql = "select bm,mc,jm,slv,sjbm,kjm,spsm,ggxh,jldw,dj,hsjbz,xssrkm,yjzzskm,xsthkm,hysy,spzl,spsx,wj,xthash,ishide,xtcode from bm_sp";
                SQLiteCommand cmd = new SQLiteCommand(sql, connect);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {



                    sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    sb.Append("<DALVARIA>");
                    // taxcode is appended as given, without escaping, and fills both the taxcode
                    // and customerId elements.
                    sb.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
                    sb.Append("<customerId>").Append(taxcode).Append("</customerId>");
                    sb.Append("<lx>").Append("SP").Append("</lx>");
                    sb.Append("<service>");
                    StringBuilder sb1 = new StringBuilder();
                    sb1.Append("<obj>");

                    while (reader.Read())
                    {

                        sb1.Append("<sp>");
                        sb1.Append("<bm>").Append(SecurityElement.Escape(reader["bm"].ToString())).Append("</bm>");
                        sb1.Append("<mc>").Append(SecurityElement.Escape(reader["mc"].ToString())).Append("</mc>");
                        sb1.Append("<jm>").Append(SecurityElement.Escape(reader["jm"].ToString())).Append("</jm>");
                        sb1.Append("<slv>").Append(SecurityElement.Escape(reader["slv"].ToString())).Append("</slv>");
                        sb1.Append("<sjbm>").Append(SecurityElement.Escape(reader["sjbm"].ToString())).Append("</sjbm>");
                        sb1.Append("<kjm>").Append(SecurityElement.Escape(reader["kjm"].ToString())).Append("</kjm>");
                        sb1.Append("<spsm>").Append(SecurityElement.Escape(reader["spsm"].ToString())).Append("</spsm>");
                        sb1.Append("<ggxh>").Append(SecurityElement.Escape(reader["ggxh"].ToString())).Append("</ggxh>");
                        sb1.Append("<jldw>").Append(SecurityElement.Escape(reader["jldw"].ToString())).Append("</jldw>");
                        sb1.Append("<dj>").Append(SecurityElement.Escape(reader["dj"].ToString())).Append("</dj>");
                        sb1.Append("<hsjbz>").Append(SecurityElement.Escape(reader["hsjbz"].ToString())).Append("</hsjbz>");
                        sb1.Append("<xssrkm>").Append(SecurityElement.Escape(reader["xssrkm"].ToString())).Append("</xssrkm>");
                        sb1.Append("<yjzzskm>").Append(SecurityElement.Escape(reader["yjzzskm"].ToString())).Append("</yjzzskm>");
                        sb1.Append("<xsthkm>").Append(SecurityElement.Escape(reader["xsthkm"].ToString())).Append("</xsthkm>");
                        sb1.Append("<hysy>").Append(SecurityElement.Escape(reader["hysy"].ToString())).Append("</hysy>");
                        sb1.Append("<spzl>").Append(SecurityElement.Escape(reader["spzl"].ToString())).Append("</spzl>");
                        sb1.Append("<spsx>").Append(SecurityElement.Escape(reader["spsx"].ToString())).Append("</spsx>");
                        sb1.Append("<wj>").Append(SecurityElement.Escape(reader["wj"].ToString())).Append("</wj>");
                        sb1.Append("<xthash>").Append(SecurityElement.Escape(reader["xthash"].ToString())).Append("</xthash>");
                        sb1.Append("<ishide>").Append(SecurityElement.Escape(reader["ishide"].ToString())).Append("</ishide>");
                        sb1.Append("<xtcode>").Append(SecurityElement.Escape(reader["xtcode"].ToString())).Append("</xtcode>");
                        sb1.Append("</sp>");

                    }
                    sb1.Append("</obj>");
                    // Only the inner <obj> text is encrypted; the envelope with taxcode,
                    // customerId and lx stays plain XML.
                    sb.Append(ServerUtil.AesEncrypt(sb1.ToString(), ServerUtil.publicKey));
                    sb.Append("</service>");
                    sb.Append("</DALVARIA>");
                }
                connect.Close();
            }
            return sb.ToString();
        }

        /// <summary>
        /// 返回客户备份的xml
        /// </summary>
        /// <param name="taxcode"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getBM_KH(string taxcode, string path)
        {
            // Builds the same envelope as getBM_SP, but with lx set to KH and one escaped <kh>
            // element per bm_kh row, carrying 17 columns in query order.
            StringBuilder sb = new StringBuilder();
            using (SQLiteConnection connect = new SQLiteConnection("Data Source="+path+";Pooling=false;Password=YOUR_DB_PASSWORD;"))
            {
                
                connect.Open();
                  string sql = "select bm,mc,jm,sjbm,kjm,sh,dzdh,jwbz,yhzh,yjdz,bz,yskm,dqbm,dqmc,dqkm,sfzjy,wj from bm_kh";
                  SQLiteCommand cmd = new SQLiteCommand(sql, connect);
                  using (SQLiteDataReader reader = cmd.ExecuteReader())
                  {
                      sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                      sb.Append("<DALVARIA>");
                      sb.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
                      sb.Append("<customerId>").Append(taxcode).Append("</customerId>");
                      sb.Append("<lx>").Append("KH").Append("</lx>");
                      sb.Append("<service>");
                      StringBuilder sb1 = new StringBuilder();
                      sb1.Append("<obj>");
                      while (reader.Read())
                      {
                          sb1.Append("<kh>");
                          sb1.Append("<bm>").Append(SecurityElement.Escape(reader["bm"].ToString())).Append("</bm>");
                          sb1.Append("<mc>").Append(SecurityElement.Escape(reader["mc"].ToString())).Append("</mc>");
                          sb1.Append("<jm>").Append(SecurityElement.Escape(reader["jm"].ToString())).Append("</jm>");
                          sb1.Append("<sjbm>").Append(SecurityElement.Escape(reader["sjbm"].ToString())).Append("</sjbm>");
                          sb1.Append("<kjm>").Append(SecurityElement.Escape(reader["kjm"].ToString())).Append("</kjm>");
                          sb1.Append("<sh>").Append(SecurityElement.Escape(reader["sh"].ToString())).Append("</sh>");
                          sb1.Append("<dzdh>").Append(SecurityElement.Escape(reader["dzdh"].ToString())).Append("</dzdh>");
                          sb1.Append("<jwbz>").Append(SecurityElement.Escape(reader["jwbz"].ToString())).Append("</jwbz>");
                          sb1.Append("<yhzh>").Append(SecurityElement.Escape(reader["yhzh"].ToString())).Append("</yhzh>");
                          sb1.Append("<yjdz>").Append(SecurityElement.Escape(reader["yjdz"].ToString())).Append("</yjdz>");
                          sb1.Append("<bz>").Append(SecurityElement.Escape(reader["bz"].ToString())).Append("</bz>");
                          sb1.Append("<yskm>").Append(SecurityElement.Escape(reader["yskm"].ToString())).Append("</yskm>");
                          sb1.Append("<dqbm>").Append(SecurityElement.Escape(reader["dqbm"].ToString())).Append("</dqbm>");
                          sb1.Append("<dqmc>").Append(SecurityElement.Escape(reader["dqmc"].ToString())).Append("</dqmc>");
                          sb1.Append("<dqkm>").Append(SecurityElement.Escape(reader["dqkm"].ToString())).Append("</dqkm>");
                          sb1.Append("<sfzjy>").Append(SecurityElement.Escape(reader["sfzjy"].ToString())).Append("</sfzjy>");
                          sb1.Append("<wj>").Append(SecurityElement.Escape(reader["wj"].ToString())).Append("</wj>");
                          sb1.Append("</kh>");
                      }
                      sb1.Append("</obj>");
                      // Encrypted with the same key that getBM_SP uses and that doBack uses to
                      // decrypt replies.
                      sb.Append(ServerUtil.AesEncrypt(sb1.ToString(), ServerUtil.publicKey));
                      sb.Append("</service>");
                      sb.Append("</DALVARIA>");
                  }
                 connect.Close();
            }
            return sb.ToString();
        }
    }
}
