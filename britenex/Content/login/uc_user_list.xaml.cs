/*
 * Lists the users saved in the local SQLite user table and lets one be picked for login or
 * deleted. Loading runs on a background thread that reads each row and queues the additions to the
 * bound ObservableCollection on the UI thread. Picking by double-click or button closes the login
 * window's flyout and passes the User to its ShowLoginByTaxCode. The delete command removes the
 * row from the table and then from the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using britenex.Utils.DataBase;
using System.Data.SQLite;
using britenex.pojo;
using britenex.Model;
using britenex.Utils;

namespace britenex.Content.login
{
    /// <summary>
    /// UC_User_List.xaml 的交互逻辑
    /// </summary>
    public partial class UC_User_List : UserControl
    {
        /// <summary>
        /// The constructor binds this as the ListBox source, and it is changed only on the UI
        /// thread.
        /// </summary>
        public ObservableCollection<User> Items = new ObservableCollection<User>();
        /// <summary>
        /// refreshDb reads these columns back by name, so renaming one here needs the same change
        /// there.
        /// </summary>
        private string _sqlQueryUser = "select taxcode,pass,rem from " + DbInfo.TableNameUser;

        public UC_User_List()
        {
            InitializeComponent();

            ListBox.ItemsSource = Items;

            ListBox.PreviewMouseWheel += new MouseWheelEventHandler(ListBox_PreviewMouseWheel);
        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            double newOffset = 0.0;
            // Half the wheel delta in pixels, for example 120 becomes 60; integer division drops
            // the fraction for odd deltas.
            double Delta2 = Math.Abs(e.Delta / 2);
            if (e.Delta > 0)
            {
                // Clamped at the top to 0 and at the bottom to ScrollableHeight.
                newOffset = Math.Max(0.0, scrollViewer.VerticalOffset - Delta2);
            }
            else
            {
                newOffset = Math.Min(scrollViewer.ScrollableHeight, scrollViewer.VerticalOffset + Delta2);
            }
            // The event is marked handled only when the view actually moved, so at either edge the
            // wheel event goes on to outer elements.
            if (newOffset != scrollViewer.VerticalOffset)
            {
                scrollViewer.ScrollToVerticalOffset(newOffset);
                e.Handled = true;
            }
        }


        private void UC_User_List_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The database is read off the UI thread so loading doesn't block the window.
            new Thread(() =>
            {
                refreshDb();
            })
            { IsBackground = true }.Start();
        }

        private void refreshDb()
        {
            try
            {
                // The clear is queued before any row additions, and BeginInvoke calls at the same
                // priority run in order, so old items go first.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Items.Clear();
                }));

                DbUtil dbUtil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
                using (SQLiteDataReader dr = dbUtil.ExecuteReader(SysInfo.db_name, _sqlQueryUser, null))
                {
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Row values are copied into locals declared inside the loop, so each
                            // queued action adds its own row and not the reader's current one.
                            string _taxcode = dr["taxcode"].ToString();
                            string _pass = dr["pass"].ToString();
                            string _rem = dr["rem"].ToString();
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Items.Add(new User() { taxcode = _taxcode, password = _pass,rem=_rem });
                            }));
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any read failure is logged and reported, and rows queued before the failure stay
                // in the list.
                LogUtil.e(err);
                DgUtil.showTip(null, "读取用户信息失败", DgUtil._ERROR);
            }
        }

        private void ListBox_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the event comes from a ListBoxItem.
            ListBoxItem boxItem = sender as ListBoxItem;
            if (boxItem != null)
            {
                User user = boxItem.Content as User;

                SelectIt(user);
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            User user = ListBox.SelectedItem as User;

            SelectIt(user);
        }

        private void SelectIt(User user)
        {
            // Ignores clicks with no selection.
            if (user == null)
                return;
            W_Login_Main main = ControlsSearchHelper.GetParentObject<W_Login_Main>(this,null);
            if (main != null)
            {
                // The flyout is closed before the login view switches to the chosen user.
                main.Flyout.IsOpen = false;
                
                main.ShowLoginByTaxCode(user);
            }
             
        }

        private void CommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter is expected to be the ListBoxItem; a different type throws
            // InvalidCastException here.
            var lbi = (ListBoxItem)e.Parameter;

            User user = lbi.Content as User;
            if (user != null)
            {
                DbUtil dbUtil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
                // Single quotes in the tax code are doubled for the SQL literal, so O'B becomes
                // 'O''B', and a null tax code is treated as empty. Every row with that tax code is
                // deleted.
                string _sql = "delete from " + DbInfo.TableNameUser + " where taxcode='" + (user.taxcode ?? "").Replace("'", "''") + "'";
                // The delete runs synchronously on the UI thread before the item leaves the list.
                dbUtil.ExecuteNonQuery(SysInfo.db_name, _sql, null);

                Items.Remove(user);
            }
        }
    }
}
