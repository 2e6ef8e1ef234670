/*
 * Keeps one open SQLite connection and one reader/writer lock per logical database name in static
 * dictionaries, and runs SQL against them through a single shared instance. GetInstance must be
 * called first for a name: it creates the file if absent, opens the connection with the given
 * password and registers both entries, while later calls with the same name reuse them. Each query
 * method checks that the name is registered, takes that name's lock with a timeout (a write lock
 * for ExecuteNonQuery, a read lock for the others), builds the command through PrepareCommand and
 * replaces any failure with a generic exception. isExistTable also compares a table's columns with
 * an expected list and drops the table on mismatch, and CloseConn closes every pooled connection.
 */
using britenex.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;

namespace britenex.Utils.DataBase
{   
    /// <summary>
    /// All state that matters lives in static dictionaries, so every caller shares the same
    /// connections and locks through the one instance.
    /// </summary>
    class DbUtil
    {
        /// <summary>
        /// Keyed by logical name; entries are added once and never removed, so a closed connection
        /// stays here and PrepareCommand reopens it on next use.
        /// </summary>
        private static Dictionary<String, SQLiteConnection> connPool = new Dictionary<string, SQLiteConnection>();
        /// <summary>
        /// One lock per logical name, added together with the matching connPool entry; every query
        /// method requires both keys.
        /// </summary>
        private static Dictionary<String, ReaderWriterLockSlim> rwPool = new Dictionary<string, ReaderWriterLockSlim>();
        /// <summary>
        /// The only instance, returned by every successful GetInstance call.
        /// </summary>
        private static readonly DbUtil instance = new DbUtil();
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Milliseconds passed to TryEnterReadLock/TryEnterWriteLock, so 30000 means a wait of up
        /// to 30 seconds before the methods throw "等待超时" instead of blocking.
        /// </summary>
        private int timeout = 30000;//表级锁最大等待时间

        private DbUtil()
        {
            
        }


        /// <summary>
        /// Opens the connection immediately, so a wrong password or unusable file is reported when
        /// the name is registered rather than at the first query; the detail goes to the console
        /// and the thrown exception carries only a fixed message.
        /// </summary>
        private static SQLiteConnection CreateConn(string connstr)
        {
            SQLiteConnection con = new SQLiteConnection(connstr);
            try 
            {
                con.Open();
                return con;
            }
            catch (Exception e)
            {
                Console.WriteLine("===创建数据库失败===={0}", e.ToString());
                throw new Exception("创建数据库失败");
            }
        }
        /// <summary>
        /// 获取数据库操作实例
        /// </summary>
        /// <param name="dbname">数据库逻辑名称</param>
        /// <param name="pass">数据库密码</param>
        /// <param name="dbpath">数据库路径</param>
        /// <returns></returns>
        public static DbUtil GetInstance(String dbname,string pass,string dbpath)
        {
            // All three arguments are required, so every database registered here is opened with a
            // password.
            if (String.IsNullOrEmpty(dbname) || String.IsNullOrEmpty(dbpath)||String.IsNullOrEmpty(pass))
            {
                throw new Exception("参数为空");
            }

            // Registration is keyed by name alone: a later call with the same name but another
            // path or password returns the existing connection unchanged.
            if (!connPool.ContainsKey(dbname))
            {

                if (!File.Exists(dbpath))
                {
                    Console.WriteLine("========创建数据库文件======={0}", dbpath);
                    // File.Create makes an empty file, and Close releases its handle so SQLite can
                    // open the file as a new database.
                    File.Create(dbpath).Close();
                }
                String str = "Data Source =" + dbpath + ";Pooling=true;Password="+pass+";";
                // CreateConn runs before Add, so if opening throws, neither dictionary receives
                // the name and a later call tries again.
                connPool.Add(dbname, CreateConn(str));
                rwPool.Add(dbname, new ReaderWriterLockSlim());
                Console.WriteLine("==============新增数据库连接=========={0}", dbname);
                Console.WriteLine("=======当前数据库连接池数量为：{0}=======",connPool.Count);
                Console.WriteLine("rwPool size：" + rwPool.Count);
            }
            return instance;
        }

        /// <summary>
        /// 关闭所有数据库连接及锁
        /// </summary>
        public void CloseConn()
        {
            // Entries stay in connPool after closing, so a later query on the same name reopens
            // its connection through PrepareCommand.
            foreach(KeyValuePair<string,SQLiteConnection> entry in connPool)
            {
                SQLiteConnection conn = entry.Value;

                String dbname = entry.Key;
                // Null or already closed connections are skipped; a failure on one connection is
                // printed and the loop goes on to the next.
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    try
                    {
                        conn.Close();
                        conn.Dispose();
                        conn = null;
                        Console.WriteLine("Connection {0} Closed.", dbname);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("严重异常: 无法关闭本地DB {0} 的连接。", dbname);
                        ex.ToString();
                    }
                    finally
                    {
                        conn = null;
                    }
                }
            }

        }

        /// <summary>
        /// Closes all pooled connections and stops the finalizer from running later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// From the finalizer disposing is false, so the connections are left alone and only the
        /// flag is set.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    Console.WriteLine("关闭数据库连接...");
                    this.CloseConn();
                }
                m_disposed = true;
            }
        }
        ~DbUtil()
        {
            Dispose(false);
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数
        /// </summary>
        /// <param name="dbname">数据库逻辑名称</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(String dbname, string cmdText, params SQLiteParameter[] commandParameters)
        {
            // A name must have gone through GetInstance; otherwise the call throws "数据库未初始化"
            // without touching any lock.
            if (rwPool.ContainsKey(dbname)&& connPool.ContainsKey(dbname))
            {
                // The write lock waits for all readers and writers on this name to finish and
                // keeps them out while the statement runs.
                if (rwPool[dbname].TryEnterWriteLock(timeout))
                {
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        PrepareCommand(cmd, connPool[dbname], null, cmdText, commandParameters);
                        int val = cmd.ExecuteNonQuery();
                        // Detaches the caller's parameters from the command once it has run.
                        cmd.Parameters.Clear();
                        return val;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("===={0}:数据库操作失败======{1}",dbname, e.StackTrace);
                        // Of the query methods, only this one also passes the exception to
                        // LogUtil.e before replacing it.
                        LogUtil.e(e);
                        throw new Exception("数据库操作失败");
                    }
                    finally
                    {
                        // Runs on success, on failure and on the rethrow, so the lock is always
                        // released once it has been taken.
                        rwPool[dbname].ExitWriteLock();
                    }
                }
                else
                {
                    throw new Exception("等待超时");
                }
            }
            else
            {
                throw new Exception("数据库未初始化");
            }
        }

        /// <summary>
        /// 执行一条SQL语句，返回和该语句结果集的第一行第一列的object（仅执行一次）
        /// </summary>
        /// <param name="dbname">数据库逻辑名称</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns></returns>
        public object ExecuteScalar(String dbname, string cmdText, params SQLiteParameter[] commandParameters)
        {
            if (rwPool.ContainsKey(dbname)&&connPool.ContainsKey(dbname))
            {
                // The read lock lets several readers on the same name run at once, but not while a
                // writer holds the lock.
                if (rwPool[dbname].TryEnterReadLock(timeout))
                {
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        PrepareCommand(cmd, connPool[dbname], null, cmdText, commandParameters);
                        // Yields the first column of the first row; when the query returns no rows
                        // the result is null.
                        object val = cmd.ExecuteScalar();
                        cmd.Parameters.Clear();
                        return val;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("===={0}:数据库操作失败======{1}", dbname, e.StackTrace);
                        throw new Exception("数据库操作失败");
                    }
                    finally
                    {
                        rwPool[dbname].ExitReadLock();
                    }
                }
                else
                {
                    throw new Exception("等待超时");
                }
            }
            else
            {
                throw new Exception("数据库未初始化");
            }
        }

        /// <summary>
        /// 执行SQL语句，返回DataSet
        /// </summary>
        /// <param name="dbname">数据库逻辑名称</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(String dbname, string cmdText, params SQLiteParameter[] commandParameters)
        {
            if (rwPool.ContainsKey(dbname)&&connPool.ContainsKey(dbname))
            {
                if (rwPool[dbname].TryEnterReadLock(timeout))
                {
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        PrepareCommand(cmd, connPool[dbname], null, cmdText, commandParameters);
                        SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                        DataSet ds = new DataSet();
                        // Fill loads every row of each result set into the DataSet, so the data is
                        // fully read before the read lock is released.
                        da.Fill(ds);
                        
                        cmd.Parameters.Clear();
                        return ds;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("===={0}:数据库操作失败======{1}", dbname, e.StackTrace);
                        throw new Exception("数据库操作失败");
                    }
                    finally
                    {
                        rwPool[dbname].ExitReadLock();
                    }
                }
                else
                {
                    throw new Exception("等待超时");
                }
            }
            else
            {
                throw new Exception("数据库未初始化");
            }
            
        }
        /// <summary>
        /// 验证sql语句，打包执行函数中的变量
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="cmdText"></param>
        /// <param name="cmdParms"></param>
        private void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, string cmdText, SQLiteParameter[] cmdParms)
        {
            // Reopens the shared connection when it was closed.
            if ((conn.State != ConnectionState.Open))
                conn.Open();
            // Every caller in this class passes null for trans, so commands run outside an
            // explicit transaction.
            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = CommandType.Text;
            // A params array called with no arguments arrives as an empty array, so this check
            // only matters when a caller passes null explicitly.
            if (cmdParms != null)
            {
                foreach (SQLiteParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }

        /// <summary>
        /// 执行SQL查询语句，返回SQLiteDataReader类型
        /// </summary>
        /// <param name="dbname">数据库逻辑名称</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">参数数组（可选）</param>
        /// <returns></returns>
        public SQLiteDataReader ExecuteReader(String dbname, string cmdText, params SQLiteParameter[] commandParameters)
        {
            if ((rwPool.ContainsKey(dbname)&& connPool.ContainsKey(dbname)))
            {
                // The read lock covers only executing the command and opening the reader; the
                // finally block releases it before the caller reads any rows.
                if (rwPool[dbname].TryEnterReadLock(timeout))
                {
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand();
                        PrepareCommand(cmd, connPool[dbname], null, cmdText, commandParameters);
                        // Closing the returned reader leaves the store's shared connection open.
                        SQLiteDataReader dr = cmd.ExecuteReader();
                        cmd.Parameters.Clear();
                        return dr;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("===={0}:数据库操作失败======{1}", dbname, e.StackTrace);
                        // Unlike the other methods, this one also prints the failing SQL text.
                        Console.WriteLine(cmdText);
                        throw new Exception("数据库操作失败");
                    }
                    finally
                    {
                        rwPool[dbname].ExitReadLock();
                    }
                }
                else
                {
                    throw new Exception("等待超时");
                }
            }
            else
            {
                throw new Exception("数据库未初始化");
            }

        }

        /// <summary>
        /// 检查数据库表
        /// </summary>
        /// <param name="dbname">数据库逻辑名称</param>
        /// <param name="tablename">表名</param>
        /// <param name="columnList">字段列表</param>
        /// <returns></returns>
        public Boolean isExistTable(String dbname, String tablename,List<String> columnList)
        {
            // Returns true when the table exists and either columnList is null or its columns
            // match; returns false when the table is missing, or after dropping a table whose
            // columns do not match.
            if (rwPool.ContainsKey(dbname) && connPool.ContainsKey(dbname))
            {
                if (rwPool[dbname].TryEnterReadLock(timeout))
                {
                    try
                    {
                         bool isExist = false;

                        SQLiteCommand cmd = connPool[dbname].CreateCommand();

                        // The table name is bound as a parameter here because it is compared as a
                        // value in sqlite_master.
                        cmd.CommandText = "select * from sqlite_master where [type]='table' and [name]=@tablename";
                        cmd.Parameters.AddWithValue("@tablename", tablename);

                        string quotedName = "\"" + (tablename ?? "").Replace("\"", "\"\"") + "\"";

                        DataSet ds = new DataSet();
                        SQLiteDataAdapter dt = new SQLiteDataAdapter(cmd);
                        dt.Fill(ds);

                        if (ds.Tables[0].Rows.Count > 0)
                        {

                            if (columnList == null)
                            {
                                isExist = true;
                            }
                            else
                            {
                                //存在执行数据库有效性检查
                                SQLiteCommand cmd1 = connPool[dbname].CreateCommand();
                                cmd1.CommandText = "PRAGMA table_info(" + quotedName + ")";
                                DataSet ds1 = new DataSet();
                                SQLiteDataAdapter dt1 = new SQLiteDataAdapter(cmd1);
                                dt1.Fill(ds1);

                                List<String> paramlist = columnList;

                                List<String> tabellist = new List<string>();

                                foreach (DataRow row in ds1.Tables[0].Rows)
                                {

                                    tabellist.Add(row["name"] as String);

                                }

                                // Order does not matter but names are compared case-sensitively
                                // and counts must be equal; for example expected [id, name]
                                // against actual [id, name, age] passes All but fails 2 != 3, so
                                // the table is dropped.
                                if (paramlist.All(tabellist.Contains) && tabellist.Count == paramlist.Count)
                                {
                                    isExist = true;
                                }
                                else
                                {
                                    Console.WriteLine("表{0}已过时，删除重建",tablename);
                                    //过时数据表，删除重建
                                    SQLiteCommand cmd2 = connPool[dbname].CreateCommand();
                                    cmd2.CommandText = "drop table " + quotedName;
                                    cmd2.ExecuteNonQuery();
                                    Console.WriteLine("表{0}已删除", tablename);
                                    // Returning false after the drop makes the table look absent
                                    // to the caller, the same as when it never existed.
                                    isExist = false;
                                }
                            }

                        }

                        return isExist;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("===={0}:数据库操作失败======{1}", dbname, e.StackTrace);
                        throw new Exception("数据库操作失败");
                    }
                    finally
                    {
                        rwPool[dbname].ExitReadLock();
                    }
                }
                else
                {
                    throw new Exception("等待超时");
                }
            }
            else
            {
                throw new Exception("数据库未初始化");
            }
        }
    }
}
