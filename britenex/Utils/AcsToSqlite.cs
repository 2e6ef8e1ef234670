/********************************************************************
 *日    期：2016-4-25
 *描    述: access数据表的数据同步到sqlite表中
 *1、进行数据比对，即比对access和sqlite表中是否有差异数据
 *
 *******************************************************************/

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SQLite;
using britenex.Model;
using britenex.Utils;

namespace britenex.Utils
{
    /// <summary>
    /// Copies rows from an Access database into SQLite when they are not already there: an Access
    /// row is inserted, using a statement chosen for its table, if its first column matches no
    /// first-column value that the same query returns from SQLite. Each helper opens the connection
    /// it needs if it is not already open, and several close it again afterwards, so the helpers
    /// can run one after another on the same pair of connection objects.
    /// </summary>
    internal class AcsToSqlite
    {
        //khd_xx,kp_back_accredit,t_helper,t_user表的同步有区别
        private static readonly int KP_BACK_ACC_NUM = 1;
        /// <summary>
        /// Each code goes to Add_Data together with its query string and picks the case in its
        /// switch. The code alone sets the insert statement and how many columns are copied, so the
        /// code and the query must name the same table.
        /// </summary>
        private static readonly int T_HELPER_NUM = 2;
        private static readonly int T_USER_NUM = 3;
        private static readonly int YWLX_NUM = 4;
        private static readonly int ZCFG_NUM = 5;

        /// <summary>
        /// Only the id column is read, and the khd_xx helpers use the first row's value.
        /// </summary>
        public static readonly string KHD_XX = "select id from khd_xx";

        public static readonly string KP_BACK_ACC = "select * from kp_back_accredit";

        public static readonly string T_HELPER = "select * from t_helper";

        public static readonly string T_USER = "select * from t_user";

        public static readonly string YWLX = "select * from ywlx";//业务类型

        public static readonly string ZCFG = "select * from zcfg";//政策法规

        /// <summary>
        ///    数据同步
        /// </summary>
        public static bool Datamigration()
        {
            // Both connections start closed and the helpers open them when needed. The using
            // blocks dispose them on both the true and the false return.
            using (OleDbConnection acsconn = new OleDbConnection(AccessHelper.conn_str))//使用conn时记得引用System.Data.OleDb
            {
                using (SQLiteConnection sqlconn = new SQLiteConnection(SQLiteHelper.conn_str))
                {
                    try
                    {
                        // A table is copied only if it exists in Access, so a missing table is
                        // skipped instead of failing the run. Only t_helper and t_user are copied
                        // by this method.
                        if (AccessHelper.isExistTable(acsconn, AccessHelper.HELPER_TABLE_NAME))
                        {
                            Add_Data(acsconn, sqlconn, T_HELPER, T_HELPER_NUM);
                        }
                        if (AccessHelper.isExistTable(acsconn, AccessHelper.USER_TABLE_NAME))
                        {
                            Add_Data(acsconn, sqlconn, T_USER, T_USER_NUM);
                        }

                        // true means neither copy threw. It does not mean that any rows were
                        // inserted.
                        return true;//同步成功
                    }
                    catch (Exception e)
                    {
                        // An exception from either copy ends the run. It is written to the console
                        // and reported as false.
                        Console.WriteLine(e.ToString());
                        acsconn.Close();
                        sqlconn.Close();
                        return false;
                    }
                }
            }
        }

        #region khd_xx表相关的操作函数
        private static void CoverKHDID(OleDbConnection acsconn, SQLiteConnection sqlconn)
        {
            // GetAccessKHDID returns string.Empty when there are no rows or when an error occurs,
            // so Trim always has a string to work on.
            string accKHD_ID = GetAccessKHDID(acsconn).Trim();
            // Only a 12-character id is accepted. A 12-character id becomes SysInfo.id and is
            // inserted into SQLite, while an empty or shorter value leaves both unchanged.
            if (!"".Equals(accKHD_ID) && accKHD_ID != null && accKHD_ID.Length == 12)
            {
                SysInfo.id = accKHD_ID;//全局变量做为开票终端开票主机的唯一区别2014-11-06
                // WriteIntoDB opens the SQLite connection if needed, inserts the id and leaves the
                // connection closed.
                WriteIntoDB(accKHD_ID, sqlconn);
            }
        }

        private static string GetSqiteKHDID(SQLiteConnection sqlconn)
        {
            try
            {
                List<string> _khd = new List<string>();
                // The connection is opened here if needed and closed again before a successful
                // return.
                if (sqlconn.State != ConnectionState.Open)
                {
                    sqlconn.Open();
                    Console.WriteLine("access连接成功");
                }
                SQLiteCommand command = new SQLiteCommand(KHD_XX, sqlconn);
                SQLiteDataReader dr = command.ExecuteReader();
                while (dr.Read())
                {
                    _khd.Add(dr[0].ToString());
                }
                dr.Close();
                command.Parameters.Clear();
                sqlconn.Close();
                // Only the first row's id is returned. An empty table gives string.Empty, and so
                // does any exception.
                if (_khd.Count > 0)
                {
                    return _khd[0];
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return string.Empty;
            }
        }

        private static string GetAccessKHDID(OleDbConnection acsconn)
        {
            try
            {
                List<string> _khd = new List<string>();
                // Works like GetSqiteKHDID but against Access: the connection is closed after a
                // successful read, and a failure is logged and turned into string.Empty.
                if (acsconn.State != ConnectionState.Open)
                {
                    acsconn.Open();
                    Console.WriteLine("access连接成功");
                }
                OleDbCommand command = new OleDbCommand(KHD_XX, acsconn);
                OleDbDataReader dr = command.ExecuteReader();
                while (dr.Read())
                {
                    _khd.Add(dr[0].ToString());
                }
                dr.Close();
                command.Parameters.Clear();
                acsconn.Close();
                if (_khd.Count > 0)
                {
                    return _khd[0];
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true only when the first khd_xx row in SQLite holds a 12-character id, which is
        /// then copied into SysInfo.id. If the first id has any other length, every row of khd_xx
        /// is deleted and false is returned. An empty table also returns false.
        /// </summary>
        private static bool CheckSqliteKhdId(SQLiteConnection sqlconn)
        {
            if (sqlconn.State != ConnectionState.Open)
            {
                sqlconn.Open();
                Console.WriteLine("sqlite连接成功，开始覆盖ID");

            }
            SQLiteCommand sccmd = new SQLiteCommand(KHD_XX, sqlconn);
            SQLiteDataReader scdr = sccmd.ExecuteReader();
            if (scdr.HasRows)
            {
                while (scdr.Read())
                {
                    // Only the first row is examined, because both branches return. For example,
                    // an id of length 12 leads to true, and an id of length 8 leads to deleting
                    // all rows and returning false.
                    if (scdr[0].ToString().Trim().Length != 12)//说明当前发票卡是购票发票卡
                    {
                        /*将khd_xx表中的浏览器生成的khd_id删除，保证开票终端登录获取khd代利率获取不冲突*/
                        string deletesql = @"delete from khd_xx";
                        SQLiteHelper.ExecuteScalar(sqlconn, deletesql);
                        return false;
                    }
                    // GetSqiteKHDID reads the table again and closes sqlconn, so the connection is
                    // closed after a true result.
                    SysInfo.id = GetSqiteKHDID(sqlconn);//全局变量做为开票终端开票主机的唯一区别2014-11-06
                    return true;
                }
                return false;
            }
            return false;
        }

        private static void WriteIntoDB(string _khd_id, SQLiteConnection sqlconn)
        {
            if (sqlconn.State != ConnectionState.Open)
            {
                sqlconn.Open();
                Console.WriteLine("sqlite连接成功，开始覆盖ID");

            }
            // This reader is opened only so that InsertKhdID can close it together with the
            // command and the connection. Its rows are never read.
            SQLiteCommand sccmd = new SQLiteCommand(KHD_XX, sqlconn);
            SQLiteDataReader scdr = sccmd.ExecuteReader();
            InsertKhdID(_khd_id, sqlconn, sccmd, scdr);
        }

        private static void InsertKhdID(string _khd_id, SQLiteConnection sqlconn, SQLiteCommand cmd, SQLiteDataReader dr)
        {
            string insertsql = @"insert into khd_xx(id) values (@id)";
            // The id is bound as the @id parameter. After the insert, the reader and command that
            // were passed in are released and the connection is closed.
            SQLiteHelper.ExecuteScalar(sqlconn, insertsql, new SQLiteParameter[] { new SQLiteParameter("@id", _khd_id) });
            dr.Close();
            cmd.Parameters.Clear();
            sqlconn.Close();
        }
        #endregion

        /// <summary>
        /// Reads every row of the query from Access. A row is inserted into SQLite when its first
        /// column matches none of the first-column values the same query returns from SQLite. The
        /// value i picks the target table and how many leading columns are copied.
        /// </summary>
        private static void Add_Data(OleDbConnection acsconn, SQLiteConnection sqlconn, string select, int i)
        {
            bool isexist = false;//是否存在的标识
            if (acsconn.State != ConnectionState.Open)
            {
                acsconn.Open();
            }
            OleDbCommand kpcmd = new OleDbCommand(select, acsconn);
            OleDbDataReader kpdr = kpcmd.ExecuteReader();
            if (kpdr.HasRows)
            {
                while (kpdr.Read())
                {
                    // The flag is reset for each Access row, so a match on one row does not stop
                    // later rows from being inserted.
                    isexist = false;
                    //比对差异数据插入sqlite数据库
                    foreach (string _row in Db_Data_Distinguish(sqlconn, select))
                    {
                        if (kpdr[0].ToString() == _row)
                        {
                            isexist = true;
                            break;
                        }
                    }
                    if (!isexist)
                    {
                        string insertsql;
                        // An i outside 1 to 5 matches no case, so the row is skipped without an
                        // insert.
                        switch (i)
                        {
                            //户票领购信息比对处理代码
                            case 1:
                                insertsql = @"insert into kp_back_accredit(taxcode,accreditbz) values (@p0,@p1)";
                                // ToParameters binds the first N columns of the current Access
                                // row, in order, to @p0..@pN-1. For example, case 1 copies Access
                                // columns 0 and 1 into taxcode and accreditbz.
                                SQLiteHelper.ExecuteScalar(sqlconn, insertsql, ToParameters(kpdr, 2));
                                break;
                            //中心端帮助信息
                            case 2:
                                insertsql = @"insert into t_helper(id,taxcode,intro) values (@p0,@p1,@p2)";
                                // Cases 2 to 5 go through ExecuteDataSet instead of ExecuteScalar,
                                // but each statement is still a single-row insert.
                                SQLiteHelper.ExecuteDataSet(sqlconn, insertsql, ToParameters(kpdr, 3));
                                break;
                            //cs_user信息
                            case 3:
                                insertsql = @"insert into t_user(taxcode,name,zclx) values (@p0,@p1,@p2)";
                                SQLiteHelper.ExecuteDataSet(sqlconn, insertsql, ToParameters(kpdr, 3));
                                break;
                            //业务类型信息
                            case 4:
                                insertsql = @"insert into ywlx(id,g_id,mc,cp,dz,dh,hy,status,readcount,taxcode) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)";
                                SQLiteHelper.ExecuteDataSet(sqlconn, insertsql, ToParameters(kpdr, 10));
                                break;
                            //政策法规
                            case 5:
                                insertsql = @"insert into zcfg(id,g_id,lx,title,fbsj,path,taxcode) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6)";
                                SQLiteHelper.ExecuteDataSet(sqlconn, insertsql, ToParameters(kpdr, 7));
                                break;
                        }
                    }
                }
            }
            // Only the Access connection is closed here, because Db_Data_Distinguish leaves
            // sqlconn open.
            kpdr.Close();
            kpcmd.Parameters.Clear();
            acsconn.Close();
        }

        /// <summary>
        /// 将当前行的前count列转换为sqlite参数@p0..@pN
        /// </summary>
        private static SQLiteParameter[] ToParameters(OleDbDataReader dr, int count)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[count];
            for (int j = 0; j < count; j++)
            {
                // Every value is converted with ToString, so all columns are bound as text and a
                // DBNull becomes an empty string.
                parameters[j] = new SQLiteParameter("@p" + j, dr[j].ToString());
            }
            return parameters;
        }

        /// <summary>
        /// 区分数据差异
        /// </summary>
        /// <param name="sqlconn"></param>
        /// <param name="select"></param>
        /// <returns></returns>
        private static List<string> Db_Data_Distinguish(SQLiteConnection sqlconn, string select)
        {
            List<string> list = new List<string>();
            if (sqlconn.State != ConnectionState.Open)
            {
                sqlconn.Open();
                Console.WriteLine("sqlite连接成功,开始确定表单标识");
            }
            // The select string runs as given against SQLite, so it must also be valid there. Only
            // column 0 of each row is collected, as a string.
            SQLiteCommand sccmd = new SQLiteCommand(select, sqlconn);
            SQLiteDataReader scdr = sccmd.ExecuteReader();
            if (scdr.HasRows)
            {
                while (scdr.Read())
                {
                    list.Add(scdr[0].ToString());
                }
            }
            // The reader is closed, but the connection stays open for the caller's next insert.
            scdr.Close();
            sccmd.Parameters.Clear();
            return list;
        }
    }
}
