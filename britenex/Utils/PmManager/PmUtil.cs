/*
 * Reads and deletes rows in the local SQLite message table through one shared DbUtil instance
 * built from the SysInfo database settings. Rows become Pm objects: the dll column is read as raw
 * bytes and decoded as UTF-8, and the other columns are read as text. The list queries catch their
 * errors and return whatever they had collected, while GetPm turns a miss or a failure into an
 * exception.
 */
using britenex.Model;
using britenex.pojo.Pm;
using britenex.Utils.DataBase;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;


namespace britenex.Utils.PmManager
{
    class PmUtil
    {
        /// <summary>
        /// Created once at type initialization from the SysInfo database name, password and file.
        /// </summary>
        private static DbUtil dbUtil = DbUtil.GetInstance(britenex.Model.SysInfo.db_name, britenex.Model.SysInfo.db_pass, britenex.Model.SysInfo.db_file);

        /// <summary>
        /// 按状态获取消息
        /// </summary>
        /// <param name="status"></param>
        public static List<Pm> GetTmessageByStatus(string status)
        {

            List<Pm> _TmessageList = new List<Pm>();
            try
            {
                // status is pasted into the IN list as given, so the caller must pass values that
                // are already quoted and comma-separated, for example "'a','b'".
                String sql = "select Title,dll,Titlehash,xh,way,method,type,opt from " + DbInfo.TableNameMessage + " where status in (" + status + ")";
                var table = dbUtil.ExecuteReader(SysInfo.db_name, sql);
                if (table.HasRows)
                {
                    while (table.Read())
                    {
                        Pm Tmessage = new Pm();
                        // GetBytes with a null buffer returns the length of column 1 (dll), which
                        // sizes the array; the second call copies the bytes into it.
                        byte[] b = new byte[table.GetBytes(1, 0, null, 0, int.MaxValue)];
                        table.GetBytes(1, 0, b, 0, b.Length);
                        Tmessage.Dll = Encoding.UTF8.GetString(b);
                        Tmessage.Title = table["Title"].ToString();
                        Tmessage.Titlehash = table["Titlehash"].ToString();
                        Tmessage.Xh = table["xh"].ToString();
                        Tmessage.Way = table["way"].ToString();
                        Tmessage.Method = table["method"].ToString();
                        Tmessage.Type = table["type"].ToString();
                        Tmessage.Opt = table["opt"].ToString();
                        _TmessageList.Add(Tmessage);
                    }
                }

            }
            catch (Exception e)
            {
                // On an error the rows read before it are still returned, so an empty list can
                // mean either no match or an early failure.
                Console.WriteLine(e);
            }
            return _TmessageList;
        }

        public static List<String> GetTmessageByShow()
        {
           
            List<String> _TmessageList = new List<string>();
            try
            {
                // Collects each distinct type of SHOW messages whose status is one of the three
                // MqUtil statuses named here.
                String sql = "select distinct type from " + DbInfo.TableNameMessage + " where way='SHOW' and status in ('" + MqUtil.STATUS_DB + "','" + MqUtil.STATUS_EXE_FINISH + "','" + MqUtil.STATUS_DLL_NETWORK + "' )";
                var table = dbUtil.ExecuteReader(SysInfo.db_name, sql);
                if (table.HasRows)
                {
                    while (table.Read())
                    {
                        _TmessageList.Add(table[0].ToString());
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return _TmessageList;
        }
        /// <summary>
        /// 按标题哈希获取消息
        /// </summary>
        /// <param name="titlehashcode"></param>
        public static Pm GetPm(string titlehashcode)
        {

            try
            {
                // Parameterized lookup; only the first matching row is returned.
                String sql = "select Title,dll,Titlehash,xh,way,method,type,opt from " + DbInfo.TableNameMessage + " where Titlehash=@titlehash";
                var table = dbUtil.ExecuteReader(SysInfo.db_name, sql, new SQLiteParameter("@titlehash", titlehashcode));
                if (table.HasRows)
                {
                    while (table.Read())
                    {
                        Pm Tmessage = new Pm();
                        byte[] b = new byte[table.GetBytes(1, 0, null, 0, int.MaxValue)];
                        table.GetBytes(1, 0, b, 0, b.Length);
                        Tmessage.Dll = Encoding.UTF8.GetString(b);
                        Tmessage.Title = table["Title"].ToString();
                        Tmessage.Titlehash = table["Titlehash"].ToString();
                        Tmessage.Xh = table["xh"].ToString();
                        Tmessage.Way = table["way"].ToString();
                        Tmessage.Method = table["method"].ToString();
                        Tmessage.Type = table["type"].ToString();
                        Tmessage.Opt = table["opt"].ToString();
                        return Tmessage;
                    }
                    // With no row a "none" exception is thrown, but the catch replaces it with
                    // "error", so callers see "error" for both a miss and a database failure.
                    throw new Exception("none");
                }
                throw new Exception("none");

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw new Exception("error");
            }
        }

        public static void DelTmessage(string titlehash)
        {
            try
            {
                //从数据库中删除
                String sql = "delete from " + DbInfo.TableNameMessage + " where titlehash=@titlehash";
                // Removes every row with this hash; errors are only printed, so the caller cannot
                // tell whether anything was deleted.
                dbUtil.ExecuteNonQuery(SysInfo.db_name, sql, new SQLiteParameter("@titlehash", titlehash));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

        }
    }
}
