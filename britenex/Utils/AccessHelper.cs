using System.Data;
using System.Data.OleDb;
using System.IO;

namespace britenex.Utils
{
    /// <summary>
    /// 旧版 Access 数据库 (OleDb)，SQLiteHelper 的对应。仅用于数据迁移 (AcsToSqlite)
    /// </summary>
    public static class AccessHelper
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static readonly string conn_str = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Directory.GetCurrentDirectory() + "\\garmedex.mdb;Jet OLEDB:Database Password=" + SQLiteHelper.dbzq + ";";

        public static readonly string HELPER_TABLE_NAME = SQLiteHelper.HELPER_TABLE_NAME;

        public static readonly string USER_TABLE_NAME = SQLiteHelper.USER_TABLE_NAME;

        /// <summary>
        /// 表是否存在
        /// </summary>
        public static bool isExistTable(OleDbConnection conn, string tablename)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            DataTable tables = conn.GetSchema("Tables", new string[] { null, null, tablename, "TABLE" });
            return tables.Rows.Count > 0;
        }
    }
}
