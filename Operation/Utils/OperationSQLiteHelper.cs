using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using Operation.pojo;

namespace Operation.Utils
{
    /// <summary>
    /// The plug-in's local store: one row per committed session, with its collected information as
    /// the COLLECT blob.
    /// </summary>
    public class OperationSQLiteHelper
    {
        public static readonly string conn_str = "Data Source =" + Directory.GetCurrentDirectory() + "/operation.db;Pooling=true;";

        public static readonly String ENGINEROPERATION_TABLE_NAME = "t_enginer_operation";

        public static readonly String SQL_ENGINEROPERATION_CREATE = "create table if not exists " + ENGINEROPERATION_TABLE_NAME + " (ID INTEGER primary key autoincrement,BH VARCHAR,TAXCODE VARCHAR,USERID VARCHAR,COLLECT BLOB)";

        /// <summary>
        /// Creates the table when the database does not have it yet.
        /// </summary>
        public static void check_database()
        {
            using (SQLiteConnection conn = new SQLiteConnection(conn_str))
            {
                conn.Open();
                new SQLiteCommand(SQL_ENGINEROPERATION_CREATE, conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Keeps this session's collected information (UC_Collection's COLLECT document) locally.
        /// </summary>
        public static void LocalSqliteOperation()
        {
            using (SQLiteConnection conn = new SQLiteConnection(conn_str))
            {
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand("insert into " + ENGINEROPERATION_TABLE_NAME + " (BH,TAXCODE,USERID,COLLECT) values (@bh,@taxcode,@userid,@collect)", conn);
                cmd.Parameters.AddWithValue("@bh", WsFunc.bh);
                cmd.Parameters.AddWithValue("@taxcode", SendInfo.taxcode);
                cmd.Parameters.AddWithValue("@userid", SendInfo.userid);
                cmd.Parameters.AddWithValue("@collect", Encoding.UTF8.GetBytes(SendInfo.UcCollection.SendCollectionModular()));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A reader that closes its connection when it is closed.
        /// </summary>
        public static SQLiteDataReader ExecuteReader(string connectionString, string cmdText, params SQLiteParameter[] commandParameters)
        {
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            conn.Open();
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(cmdText, conn);
                cmd.Parameters.AddRange(commandParameters);
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                conn.Close();
                throw;
            }
        }
    }
}
