/*
 * Registers three table schemas in a static map: the static constructor builds, for each table, an
 * inner dictionary that holds its CREATE TABLE statement under the SqlCreate key and its
 * column-name list under the TableColumn key, and files that dictionary under the table name.
 * Inner values are typed as object, so readers must cast them to string or List<string>.
 */
using System.Collections.Generic;

namespace britenex.Model
{
	class DbInfo
	{
        //数据表定义
        public static Dictionary<string, Dictionary<string, object>> TableDictionary = new Dictionary<string, Dictionary<string, object>>();
        /// <summary>
        /// The statements below are concatenated once in the static constructor, so assigning a new
        /// name to this field later leaves the stored statements and dictionary keys unchanged.
        /// </summary>
        public static string TableNameUser = "t_user";
        public static string TableNameKhd = "t_khdxx";
        public static string TableNameMessage = "t_message";
        /// <summary>
        /// This and TableColumn are keys into each inner dictionary, not table names.
        /// </summary>
        public static string SqlCreate = "sql_create";
        public static string TableColumn = "column";

        /// <summary>
        /// Runs once, before the first access to any static member. Add throws on a repeated key,
        /// so registering the same table name twice fails type initialization.
        /// </summary>
        static DbInfo()
        {
            //创建客户代码数据表
            Dictionary<string, object> TableKhd = new Dictionary<string, object>();
            // The single id column has no primary key, so repeated ids can be stored.
            TableKhd.Add(SqlCreate,"create table " + TableNameKhd + " (id VARCHAR)");
            TableKhd.Add(TableColumn,new List<string>(){"id"});

            TableDictionary.Add(TableNameKhd, TableKhd);

            //创建账号数据表 # 登录账号密码
            Dictionary<string, object> user = new Dictionary<string, object>();
            user.Add(SqlCreate, "create table "+TableNameUser+" (taxcode VARCHAR,pass VARCHAR,phone VARCHAR,rem VARCHAR)");
            user.Add(TableColumn,new List<string>(){"taxcode","pass","phone","rem"});

            TableDictionary.Add(TableNameUser, user);

            //创建消息表
            Dictionary<string, object> message = new Dictionary<string, object>();
            // TITLEHASH is the primary key, so inserting a second row with the same hash is
            // rejected. DLL is the only BLOB column.
            message.Add(SqlCreate, "create table " + TableNameMessage + " (TITLEHASH VARCHAR primary key,TITLE VARCHAR,READ VARCHAR,TYPE VARCHAR,METHOD VARCHAR,DLL BLOB,STATUS VARCHAR,XH VARCHAR,WAY VARCHAR,OPT VARCHAR)");
            // Lists the columns in the order they appear in the statement above; when you change
            // one, keep the other in step.
            message.Add(TableColumn,new List<string>(){"TITLEHASH","TITLE","READ","TYPE","METHOD","DLL","STATUS","XH","WAY","OPT"});

            TableDictionary.Add(TableNameMessage, message);
        }
	}
}
