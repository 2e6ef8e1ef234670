/*
 * Constants for a password-protected connection string whose data source is a file in the working
 * directory, plus the name and create statement of a table with ID, TAXCODE, PASSWORD and REMENBER
 * columns.
 */
using System;

namespace Onlinesb.pojo
{
    class MineSqliteHelper
    {

        public static readonly string dbzq = "DB_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Evaluated once when the type initializes, so a later change of working directory is not
        /// picked up.
        /// </summary>
        public static readonly string conn_str = "Data Source =" + System.IO.Directory.GetCurrentDirectory() + "/unimportant.dll;Pooling=true;Password=" + dbzq + ";";

        public static readonly String ZCINFORMATION_TABLE_NAME = "t_Zcinformation";

        public static readonly String SQL_ZCINFORMATION_CREATE = "create table " + ZCINFORMATION_TABLE_NAME + " (ID NUMBER primary key,TAXCODE VARCHAR,PASSWORD VARCHAR,REMENBER VARCHAR)";
    }
}
