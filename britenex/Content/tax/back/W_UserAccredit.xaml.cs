/*
 * Confirms authorization for a tax code and stores it in SQLite. The login button replaces any
 * rows for the tax code in the table named by KP_BACK_ACC_TABLE_NAME with one row whose ACCREDITBZ
 * is 'Y', then closes the window. The other button closes without writing anything. Dragging with
 * the left button moves the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace britenex.Content.tax.back
{
    /// <summary>
    /// W_UserAccredit.xaml 的交互逻辑
    /// </summary>
    public partial class W_UserAccredit : Window
    {
        /// <summary>
        /// Set only by the one-argument constructor; with the empty constructor it stays null and
        /// is bound to the queries as it is.
        /// </summary>
        private String taxcode;
        public W_UserAccredit()
        {
            InitializeComponent();
        }

        public W_UserAccredit(String _tc)
        {
            InitializeComponent();
            this.taxcode = _tc;

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void bt_login_Click(object sender, RoutedEventArgs e)
        {
            using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(Utils.SQLiteHelper.conn_str))
            {
                string sql = "select count(*) from " + Utils.SQLiteHelper.KP_BACK_ACC_TABLE_NAME + " where taxcode=@taxcode";

                object count = Utils.SQLiteHelper.ExecuteScalar(conn, sql, new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@taxcode", this.taxcode) });

                // Deleting first means the table ends with one row for this tax code, whether it
                // held none, one or several rows before.
                if (Convert.ToInt32(count) > 0)
                {
                    string sqldel = "delete from " + Utils.SQLiteHelper.KP_BACK_ACC_TABLE_NAME + " where taxcode=@taxcode";

                    Utils.SQLiteHelper.ExecuteScalar(conn, sqldel, new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@taxcode", this.taxcode) });
                }

                string sqladd = "insert into " + Utils.SQLiteHelper.KP_BACK_ACC_TABLE_NAME + " (taxcode,ACCREDITBZ) values(@taxcode,'Y')";

                Utils.SQLiteHelper.ExecuteScalar(conn, sqladd, new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@taxcode", this.taxcode) });
            }

            this.Close();

        }

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so this check guards it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }


    }
}
