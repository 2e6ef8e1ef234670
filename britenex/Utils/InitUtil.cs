/*
 * Prepares the application at startup. It fills the shared PathInfo and SysInfo settings, creates
 * the working folders, and creates the SQLite and DbUtil tables that are missing. It checks the
 * version of an external DLL, and registers any local tax codes not yet stored in t_user with a
 * remote service. check_dir must run before check_database, because check_database builds its file
 * path from PathInfo.DbPath, which only check_dir sets. The file also holds a test routine that
 * subscribes to ActiveMQ and shows each received text in a dialog on the UI thread.
 */
using britenex.pojo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml;
using ThreeTicketInOne.Pojo;

namespace britenex.Utils
{
    class InitUtil
    {
        #region 检查版本
        /// <summary>
        /// Sets the system IP in SysInfo, then compares the DLL version read by initDll with one
        /// expected value. If the DLL is absent, initDll returns null and nothing else happens.
        /// </summary>
        public static void check()
        {
            //设置系统ip

            britenex.Model.SysInfo.Ip = "000.000.000.000";
            string curver = null;

            curver = initDll(SoftUtil._FPGL);
            if (curver != null)
            {
                // Only an exact string match keeps the file. Any other version string, including a
                // longer form of the same number, leads to deletion.
                if (!curver.Equals("3.0.0.2"))
                {
                    try
                    {
                        File.Delete(Directory.GetCurrentDirectory() + "\\JsyFunDllExtension.dll");

                    }
                    catch (Exception e)
                    {
                        // A failed delete is only written to the console, so startup goes on with
                        // the mismatched DLL still in place.
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }
        #endregion

        #region 初始化目录
        /// <summary>
        /// Every path is built from the current working directory, so starting the program from
        /// another folder moves all of these locations.
        /// </summary>
        public static void check_dir()
        {
            // 初始化路径
            britenex.Model.PathInfo.SwPath = Directory.GetCurrentDirectory() + "\\pfile\\sw";
            britenex.Model.PathInfo.ZcPath = Directory.GetCurrentDirectory() + "\\pfile\\zc";
            britenex.Model.PathInfo.UpPath = Directory.GetCurrentDirectory() + "\\upload";
            britenex.Model.PathInfo.XmlPath = Directory.GetCurrentDirectory() + "\\xml";
            britenex.Model.PathInfo.NewsPath = Directory.GetCurrentDirectory() + "\\newsPage";
            britenex.Model.PathInfo.DownPath = Directory.GetCurrentDirectory() + "\\down";

            // DbPath is the working directory itself rather than a subfolder; the database file is
            // placed there directly.
            britenex.Model.PathInfo.DbPath = Directory.GetCurrentDirectory();
            britenex.Model.PathInfo.TempPath = Directory.GetCurrentDirectory()+ "\\_tmp";
       

            //文件文件目录是否存在。不存在，则创建
                string curPath = Directory.GetCurrentDirectory()+"\\pfile";
                
                // Each folder is created only when it is missing, so calling this again leaves
                // existing folders and their contents alone.
                if (!Directory.Exists(britenex.Model.PathInfo.TempPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.TempPath);
                }

                if (!Directory.Exists(curPath))
                {
                    Directory.CreateDirectory(curPath);
                }

                if (!Directory.Exists(britenex.Model.PathInfo.UpPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.UpPath);
                }
                if (!Directory.Exists(britenex.Model.PathInfo.SwPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.SwPath);
                }
                if (!Directory.Exists(britenex.Model.PathInfo.ZcPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.ZcPath);
                }
                if (!Directory.Exists(britenex.Model.PathInfo.XmlPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.XmlPath);
                }
                if (!Directory.Exists(britenex.Model.PathInfo.NewsPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.NewsPath);
                }
                if (!Directory.Exists(britenex.Model.PathInfo.DownPath))
                {
                    Directory.CreateDirectory(britenex.Model.PathInfo.DownPath);
                }
        }
        #endregion

        #region 判断数据库是否存在，如果不存在，则创建一个数据库文件
        public static void check_database()
        {

            string dbpath = britenex.Model.PathInfo.DbPath+"\\garmedex.dll";
            bool isexist_db = false;
            // The flag becomes true only when the database file is absent, so the block below runs
            // only on first creation.
            if (!File.Exists(dbpath))
            {
                isexist_db = true;
            }
            if (isexist_db == true)
            {
                if (britenex.Model.SysInfo.isDebug == true)
                {
                    Console.WriteLine("数据库文件不存在！");
                }

                // After creating the empty file, a connection is opened and closed once with the
                // shared connection string, before any table work starts.
                System.Data.SQLite.SQLiteConnection.CreateFile(dbpath);
                System.Data.SQLite.SQLiteConnection newconn = new System.Data.SQLite.SQLiteConnection(SQLiteHelper.conn_str);
                newconn.Open();
                newconn.Close();
            }

            // Each of the seven tables is created only if isExistTable reports it missing, and
            // each creation is logged. Existing tables are left as they are, so a second call
            // creates nothing.
            using (var conn = new System.Data.SQLite.SQLiteConnection(SQLiteHelper.conn_str))
            {
                //创建t_zcfg表
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.ZCFG_TABLE_NAME)){
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_ZCFG_CREATE, null);
                    LogUtil.wr("表"+SQLiteHelper.ZCFG_TABLE_NAME+"已创建");
                }

                //创建t_ywlx表
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.YWLX_TABLE_NAME))
                {
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_YWLX_CREATE, null);
                    LogUtil.wr("表" + SQLiteHelper.YWLX_TABLE_NAME + "已创建");
                }

                //创建t_helper注册表
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.HELPER_TABLE_NAME))
                {
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_HELPER_CREATE, null);
                    LogUtil.wr("表" + SQLiteHelper.HELPER_TABLE_NAME + "已创建");
                }



                //创建t_user客户表
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.USER_TABLE_NAME))
                {
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_USER_CREATE, null);
                    LogUtil.wr("表" + SQLiteHelper.USER_TABLE_NAME + "已创建");
                }

                //创建t_backacc客户表
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.KP_BACK_ACC_TABLE_NAME))
                {
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_KP_BACK_ACC_CREATE, null);
                    LogUtil.wr("表" + SQLiteHelper.KP_BACK_ACC_TABLE_NAME + "已创建");
                }
                //旧客户端处理应急卫士采集的表数据   
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.KHD_XX_TABLE_NAME))
                {
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_KHD_XXC_CREATE, null);
                    LogUtil.wr("表" + SQLiteHelper.KHD_XX_TABLE_NAME + "已创建");
                }
                  

                //存储预警短信记录
                if (!SQLiteHelper.isExistTable(conn, SQLiteHelper.MESSAGE_DETAILS))
                {
                    SQLiteHelper.ExecuteNonQuery(conn, SQLiteHelper.SQL_MESSAGE_DETAILS, null);
                    LogUtil.wr("表" + SQLiteHelper.MESSAGE_DETAILS + "已创建");
                } 

            }
        }
        #endregion

        #region 检查DbUtil数据表
        /// <summary>
        /// Creates the tables of DbInfo.TableDictionary that are missing or out of date (isExistTable
        /// drops a table whose columns differ) in the DbUtil store.
        /// </summary>
        public static void check_table()
        {
            britenex.Utils.DataBase.DbUtil db = britenex.Utils.DataBase.DbUtil.GetInstance(britenex.Model.SysInfo.db_name, britenex.Model.SysInfo.db_pass, britenex.Model.SysInfo.db_file);
            foreach (var table in britenex.Model.DbInfo.TableDictionary)
            {
                // Each dictionary value is indexed twice: by TableColumn, cast to a list of column
                // names, and by SqlCreate, cast to the create statement. A value of any other type
                // makes the cast throw.
                if (!db.isExistTable(britenex.Model.SysInfo.db_name, table.Key, (List<string>)table.Value[britenex.Model.DbInfo.TableColumn]))
                {
                    db.ExecuteNonQuery(britenex.Model.SysInfo.db_name, (string)table.Value[britenex.Model.DbInfo.SqlCreate]);
                }
            }
        }
        #endregion

        #region 初始化税控的基本信息
        /// <summary>
        /// Registers each locally found tax code that has no row in t_user. The service is called
        /// once per unknown code, and a row is inserted only when the reply's code is "0".
        /// </summary>
        public static void initFwsk()
        {
            DateTime dt1 = DateTime.Now;

            try
            {

               List<string> ltaxcodes =  SoftUtil.getTaxCode();

                //写数据库，这是税控信息
               foreach (string taxcode in ltaxcodes)
               {
                   // A new connection is opened per tax code and disposed at the end of that
                   // iteration.
                   using (var conn = new System.Data.SQLite.SQLiteConnection(SQLiteHelper.conn_str))
                   {
                       //先从本地查找
                       object count = SQLiteHelper.ExecuteScalar(conn, "select count(*) from t_user where taxcode=@taxcode",
                           new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@taxcode", taxcode) });
                       // A count of zero means the code is unknown locally. Codes already in
                       // t_user cause no network call.
                       if (Convert.ToInt32(count) <= 0)
                       {
                           //向服务器注册服务序列，查看是否存在该服务
                           StringBuilder sb = new StringBuilder();
                           // For a tax code X the request body is
                           // <tcs><tc><taxcode>X</taxcode><mc></mc><lx>1</lx><ly>0</ly></tc></tcs>.
                           // The name is sent empty, and the stored name comes from the reply.
                           sb.Append("<tcs>");
                           sb.Append("<tc>");
                           sb.Append("<taxcode>").Append(taxcode).Append("</taxcode>");
                           sb.Append("<mc>").Append("").Append("</mc>");
                           sb.Append("<lx>").Append("1").Append("</lx>");
                           sb.Append("<ly>").Append("0").Append("</ly>");
                           sb.Append("</tc>");
                           sb.Append("</tcs>");
                           string newr = NetUtil.DoWs("SCJS_GARMEDEX_REGISTER", sb.ToString());
                           XmlDocument xml = new XmlDocument();
                           xml.LoadXml(newr);
                           // The reply must contain SCJS/code and SCJS/msg. If either is missing,
                           // SelectSingleNode yields null and InnerText throws.
                           UMessage msg = new UMessage() { code = xml.SelectSingleNode("SCJS/code").InnerText, msg = xml.SelectSingleNode("SCJS/msg").InnerText };
                           if (msg.code.Equals("0"))
                           {
                               // On success the reply's msg text is the customer name that is
                               // stored with the tax code.
                               string khmc = msg.msg;
                               //如果注册成功，则插入值数据库
                               string sql = "insert into t_user(name,taxcode,zclx) values(@name,@taxcode,'1')";
                               // ExecuteScalar runs the insert here and its result is ignored. The
                               // new row's zclx is fixed to '1'.
                               SQLiteHelper.ExecuteScalar(conn, sql, new System.Data.SQLite.SQLiteParameter[] {
                                   new System.Data.SQLite.SQLiteParameter("@name", khmc),
                                   new System.Data.SQLite.SQLiteParameter("@taxcode", taxcode) });
                           }
                          
                       }
                   }
               }



            }
            catch (Exception e)
            {
                // The try wraps the whole loop, so one failing code, whether from the network, the
                // XML or the database, also skips every code after it.
                LogUtil.e(e);
            }


            DateTime dt2 = DateTime.Now;
            // Elapsed time is measured around the whole registration, including the failed runs,
            // and is logged in milliseconds.
            LogUtil.debug("初始化防伪税控信息耗时：" + (long)(dt2 - dt1).TotalMilliseconds);
        }
        #endregion

            #region 初始化外部dll
        /// <summary>
        /// Only SoftUtil._FPGL is handled. Any other value, or a missing DLL file, returns null.
        /// </summary>
        public static string initDll(int i){            
            string retver = null;
            if (i == SoftUtil._FPGL) {
                string dllpath = Directory.GetCurrentDirectory() + "\\JsyFunDllExtension.dll";
                
                if (File.Exists(dllpath))
                {
                    // 读取dll的版本号
                    System.Diagnostics.FileVersionInfo v = System.Diagnostics.FileVersionInfo.GetVersionInfo(dllpath);
                    // FileVersion is the version string stored in the file's resource, which check
                    // compares as text.
                    retver = v.FileVersion;
                }
            } 

            return retver;
            }
        #endregion
        //临时测试使用
        public static void testMQ()
        {
            // Two connections are created from the same factory. Only the second one gets a client
            // id and a topic consumer.
            Apache.NMS.IConnectionFactory f1 = new Apache.NMS.ActiveMQ.ConnectionFactory("tcp://192.168.88.119:61616");

            Apache.NMS.IConnection conn1 = f1.CreateConnection();
            conn1.Start();
            conn1.CreateSession();


            Apache.NMS.IMessageConsumer consumer = null;

            //持久化，采用唯一标识方法
            Apache.NMS.IConnection conn = f1.CreateConnection();
            // The client id is set before Start, which ActiveMQ requires for the identifier to
            // take effect on the connection.
            conn.ClientId = "firstQueueListener1";
            conn.Start();
            Apache.NMS.ISession s = conn.CreateSession();

            Apache.NMS.IMessageConsumer consumer1 = s.CreateConsumer(new Apache.NMS.ActiveMQ.Commands.ActiveMQTopic("asyncTopic"));

            consumer.Listener += new Apache.NMS.MessageListener(consumer_Listener);
            consumer1.Listener += new Apache.NMS.MessageListener(consumer1_Listener);

        }

        static void consumer1_Listener(Apache.NMS.IMessage message)
        {
            Apache.NMS.ITextMessage msg = message as Apache.NMS.ITextMessage;

            // BeginInvoke queues the dialog onto the WPF UI thread, because listener callbacks
            // come from the messaging client rather than the UI thread. It does not wait for the
            // dialog.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                DgUtil.showDg("群发", msg.Text, 0);
            }));
        }

        static void consumer_Listener(Apache.NMS.IMessage message)
        {
            Apache.NMS.ITextMessage msg = message as Apache.NMS.ITextMessage;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Identical to the topic handler except for the dialog title.
                DgUtil.showDg("队列", msg.Text, 0);
            }));
        }
    }
}
