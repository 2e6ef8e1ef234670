/*
 * Static helpers around System.Data.SQLite for one password-protected database file in the working
 * directory. They cover table names with their create statements, execute methods overloaded by
 * connection string, open connection or transaction, a parameter cache, a table-existence check
 * and a paging query builder. Every execute method goes through PrepareCommand, which opens the
 * connection if needed and attaches the text, the transaction and the parameters. Overloads taking
 * a connection string own and dispose their connection, except ExecuteReader, which hands it to
 * the returned reader. Overloads taking a connection or transaction leave it open for the caller.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections;
using System.IO;
using System.Text;
using britenex.Utils;


namespace britenex.Utils
{
    public  static class SQLiteHelper
    {
        /// <summary>
        /// The dbzq  数据库密码
        /// </summary>
        public static readonly string dbzq = "<DB_PASSWORD>";

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static readonly string conn_str  = "Data Source ="+Directory.GetCurrentDirectory()+"/garmedex.dll;Pooling=true;Password="+dbzq + ";";

       /// <summary>
        /// 政策表
       /// </summary>
        public static readonly string ZCFG_TABLE_NAME= "zcfg";
        /// <summary>
        /// SQLite accepts declared types such as Counter, NUMBER and VARCHAR as free type names and
        /// derives column affinity from them, so these statements are not checked against a fixed
        /// type list.
        /// </summary>
        public static readonly string SQL_ZCFG_CREATE = "create table " + ZCFG_TABLE_NAME + " (ID Counter primary key,G_ID NUMBER,LX VARCHAR,TITLE VARCHAR,FBSJ DateTime,PATH VARCHAR,TAXCODE VARCHAR)";


        /// <summary>
        /// 码表
        /// </summary>
        public static readonly string MBXX_TABLE_NAME = "mbxx";
        public static readonly string SQL_MBXX_CREATE = "create table " + MBXX_TABLE_NAME + " (ID Counter primary key,MB_ID VARCHAR,MB_PID VARCHAR,MB_MC VARCHAR,PATH VARCHAR)";

       /// <summary>
       /// 发布消息
       /// </summary>
        public static readonly string FBXX_TABLE_NAME = "fbxx";
        public static readonly string SQL_FBXX_CREATE = "create table " + FBXX_TABLE_NAME + " (ID Counter primary key,G_ID NUMBER,MC VARCHAR,CONTENT VARCHAR,FBSJ DateTime,BTIME VARCHAR,ETIME VARCHAR,DH VARCHAR,LXR VARCHAR,STATUS VARCHAR,READCOUNT NUMBER,TAXCODE VARCHAR)";

       /// <summary>
        /// 业务类型
       /// </summary>
        public static readonly string YWLX_TABLE_NAME = "ywlx";
        public static readonly string SQL_YWLX_CREATE = "create table " + YWLX_TABLE_NAME + " (ID Counter primary key,G_ID NUMBER,MC VARCHAR,CP VARCHAR,DZ VARCHAR,DH VARCHAR,HY VARCHAR,STATUS VARCHAR,READCOUNT NUMBER,TAXCODE VARCHAR)";

        /// <summary>
        /// 帮助表
        /// </summary>
        public static readonly string HELPER_TABLE_NAME = "t_helper";
        public static readonly string SQL_HELPER_CREATE = "create table " + HELPER_TABLE_NAME + " (ID Counter primary key,TAXCODE VARCHAR,INTRO VARCHAR)";

        /// <summary>
        /// 用户表
        /// </summary>
        public static readonly string USER_TABLE_NAME = "t_user";
        public static readonly string SQL_USER_CREATE = "create table " + USER_TABLE_NAME + " (TAXCODE VARCHAR primary key,NAME VARCHAR,ZCLX VARCHAR)";

        /// <summary>
        /// 开票授权表
        /// </summary>
        public static readonly string KP_BACK_ACC_TABLE_NAME = "kp_back_accredit";
        public static readonly string SQL_KP_BACK_ACC_CREATE = "create table " + KP_BACK_ACC_TABLE_NAME + " (TAXCODE VARCHAR primary key,ACCREDITBZ VARCHAR)";

        /// <summary>
        /// 客户端信息表
        /// </summary>
        public static readonly string KHD_XX_TABLE_NAME = "khd_xx";
        public static readonly string SQL_KHD_XXC_CREATE = "create table " + KHD_XX_TABLE_NAME + " (ID VARCHAR primary key)";

        /// <summary>
        /// 消息表
        /// </summary>
        public static readonly string MESSAGE_DETAILS = "t_message";
        public static readonly string SQL_MESSAGE_DETAILS = "create table " + MESSAGE_DETAILS + " (TITLEHASH VARCHAR primary key,TITLE VARCHAR,NAME VARCHAR,READ VARCHAR,SHOW VARCHAR,TYPE VARCHAR,METHOD VARCHAR,DLL BLOB,XPS BLOB)";


       /// <summary>
       /// 执行SQL语句
       /// </summary>
        public  static int ExecuteNonQuery(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // Returns the number of rows changed. The connection is opened in PrepareCommand and
            // disposed when the using block ends, even on error.
            SQLiteCommand cmd = new SQLiteCommand();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, conn, null, cmdText, commandParameters);
                int val = cmd.ExecuteNonQuery();
                // Clearing the collection after running detaches the caller's parameter objects,
                // so the same array, for example one from GetCachedParameters, can be attached to
                // another command.
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行SQL语句根据连接对象
        /// </summary>
        public  static int ExecuteNonQuery(SQLiteConnection connection, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The caller's connection is opened if it is closed but never closed here, so the
            // caller owns its lifetime.
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, connection, null, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行Sql语句
        /// </summary>
        public static int ExecuteNonQuery(SQLiteTransaction trans, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            // Runs on the transaction's connection and enlists in the transaction; commit or
            // rollback is left to the caller.
            PrepareCommand(cmd, trans.Connection, trans, cmdText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行Sql语句返回结果集
        /// </summary>
        public  static SQLiteDataReader ExecuteReader(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // The connection is not disposed here. CommandBehavior.CloseConnection ties it to the
            // reader, so the caller must close or dispose the returned reader to release it.
            SQLiteCommand cmd = new SQLiteCommand();
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            // SetPassword is applied before Open so the encrypted file is opened with the
            // configured key.
            conn.SetPassword(dbzq);

            conn.Open();
            try
            {

                PrepareCommand(cmd, conn, null, cmdText, commandParameters);
                SQLiteDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return reader;
            }
            catch (Exception e)
            {
                // On failure the connection is closed here because no reader exists to close it.
                // The SQL and the message are written to the console, and throw; rethrows with the
                // original stack trace.
                conn.Close();
                Console.WriteLine("错误：" + cmdText);
                Console.WriteLine("错误：" + e.Message);
                throw;
              
            }
        }

        /// <summary>
        /// 返回DataSet
        /// </summary>
        public  static DataSet ExecuteDataSet(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, conn, null, cmdText, commandParameters);
                SQLiteDataAdapter ad = new SQLiteDataAdapter(cmd);
                DataSet ds = new DataSet();
                try
                {
                    // Fill loads every result set of the command into the returned DataSet; the
                    // using block disposes the connection afterwards.
                    ad.Fill(ds);
                    cmd.Parameters.Clear();
                    return ds;
                }
                catch
                {
                    conn.Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// 返回DataSet，根据SQLiteConnection，已经打开的链接
        /// </summary>
        public  static DataSet ExecuteDataSet(SQLiteConnection conn, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, conn, null, cmdText, commandParameters);
            SQLiteDataAdapter ad = new SQLiteDataAdapter(cmd);
            DataSet ds = new DataSet();
            try
            {
                ad.Fill(ds);
                cmd.Parameters.Clear();
                return ds;
            }
            catch
            {
                // A failed fill closes the caller's connection before rethrowing, so a later call
                // through PrepareCommand reopens it.
                conn.Close();
                throw;
            }
        }

        /// <summary>
        /// 返回第一行第一列的值
        /// </summary>
        public  static object ExecuteScalar(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();

            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                PrepareCommand(cmd, conn, null, cmdText, commandParameters);
                // Gives the first column of the first row, or null when the query returns no rows.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 返回第一行第一列
        /// </summary>
        public  static object ExecuteScalar(SQLiteConnection connection, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, connection, null, cmdText, commandParameters);
            object val = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        public  static void CacheParameters(string cacheKey, params SQLiteParameter[] commandParameters)
        {
            // Replaces any array already stored under the key. The array itself is kept, not
            // copied, so later changes to those parameter objects show in the cache.
            parmCache[cacheKey] = commandParameters;
        }
        /// <summary>
        /// 获取缓存的参数
        /// </summary>
        public  static SQLiteParameter[] GetCachedParameters(string cacheKey)
        {
            // An unknown key returns null. Otherwise each parameter is cloned so callers can set
            // values without altering the cached set, and null slots stay null.
            SQLiteParameter[] cachedParms = (SQLiteParameter[])parmCache[cacheKey];
            if (cachedParms == null)
                return null;

            SQLiteParameter[] clonedParms = new SQLiteParameter[cachedParms.Length];
            for (int i = 0, j = cachedParms.Length; i < j; i++)
                clonedParms[i] = cachedParms[i] == null ? null : (SQLiteParameter)((ICloneable)cachedParms[i]).Clone();

            return clonedParms;
        }

        /// <summary>
        /// Hashtable.Synchronized serializes single reads and writes from several threads; one
        /// table is shared by all callers for the life of the process.
        /// </summary>
        private static Hashtable parmCache =Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// 准备执行一个命令
        /// </summary>
        private static void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            // Opens the connection only when it is not already open, which lets the overloads that
            // take an existing connection reuse it.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            if (trans != null)
                cmd.Transaction = trans;

            cmd.CommandType = CommandType.Text;

            if (cmdParms != null)
            {


                foreach (SQLiteParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        public static bool isExistTable(SQLiteConnection conn,string tablename)
        {
            bool exist = false;
            SQLiteCommand cmd = conn.CreateCommand();///创建命令
            // Looks up sqlite_master by name through a parameter. A null name becomes an empty
            // string, which matches no table, so the result is false.
            cmd.CommandText = "select * from sqlite_master where [type]='table' and [name]=@tablename";
            cmd.Parameters.AddWithValue("@tablename", tablename ?? "");
            DataSet set = new DataSet();
            SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
            // DataAdapter.Fill opens a closed connection and closes it again afterwards, so conn
            // may be passed in either state.
            adapter.Fill(set);
           
            if (set.Tables[0].Rows.Count > 0)
            {
                exist = true;
            }
            else
            {
                exist = false;
            }

            return exist;
        }


        /// <summary>
        /// 获取分页语句
        /// </summary>
        public static string GetPageSql(string table_name, string content, string where, int page, int pagesize)
        {
            // Builds a page query over descending id. For page > 1 it finds the smallest id among
            // the first (page-1)*pagesize matching rows and returns the rows below it. For
            // example, with page 3 and pagesize 10 the subquery takes the 20 highest ids, min
            // picks the 20th, and the outer query returns the next 10 in descending order.
            StringBuilder builder = new StringBuilder();

            builder.Append("select ");
            builder.Append(content + " from " + table_name);
            builder.Append(" where ");
            // A null or empty filter becomes 1=1, so the " and id < (...)" clause added for later
            // pages still follows valid syntax.
            if (where == null || where.Equals(""))
            {
                builder.Append("1=1");
            }
            else
            {
                builder.Append(where);
            }

            // Page 1, zero or negative pages get no subquery and return the first page.
            if (page > 1)
            {
                builder.Append(" and id < (");
                //分页公式：（N-1）* 查询条数
                builder.Append("select min(id) from (select id from " + table_name + " where " + (where == null || where.Equals("") ? "1=1" : where));
                builder.Append(" order by id desc limit " + (page - 1) * pagesize + "))");
            }

            builder.Append(" order by id desc limit " + pagesize);

            return builder.ToString();

        }
    }
}
