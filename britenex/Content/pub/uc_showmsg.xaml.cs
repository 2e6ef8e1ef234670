/*
 * Lists message titles from the SQLite table t_message for one type, taken from the Labeltype
 * label when the control loads, with at most the number of rows given by SourceIn (default "5").
 * Refresh runs ReadXx on a background thread, which queues a clear and then one add per row onto
 * the UI dispatcher for the bound collection. Clicking an item passes its id to
 * BackGroudUtil.ExeShow and then refreshes.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Model;
using britenex.pojo;
using britenex.Utils;
using britenex.Utils.DataBase;
using britenex.Utils.Sys;

namespace britenex.Content.pub
{
    /// <summary>
    /// Uc_ShowMsg.xaml 的交互逻辑
    /// </summary>
    public partial class UC_ShowMsg : UserControl
    {
        /// <summary>
        /// Holds the last reader thread so Refresh can abort it.
        /// </summary>
        private Thread thread;

        public string SourceIn
        {
            get { return (string)GetValue(SourceInProperty); }
            set { SetValue(SourceInProperty, value); }
        }

        public static readonly DependencyProperty SourceInProperty =
            DependencyProperty.RegisterAttached("SourceIn", typeof(string), typeof(UC_ShowMsg),
                                                new PropertyMetadata(OnSourceIn));

        private static void OnSourceIn(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var obj1 = obj as UC_ShowMsg;

            // A null new value throws here, and an empty string keeps the previous limit.
            var length = e.NewValue.ToString();
            if (!string.IsNullOrEmpty(length))
            {
                obj1._length = length;
            }
        }

        /// <summary>
        /// Stored as text and parsed on each read.
        /// </summary>
        private String _length = "5";
        private ObservableCollection<News> NewsSource = new ObservableCollection<News>();
        /// <summary>
        /// Empty until the Loaded handler reads the label.
        /// </summary>
        private String type = string.Empty;
        DbUtil dbUtil = DbUtil.GetInstance(SysInfo.db_name, SysInfo.db_pass, SysInfo.db_file);
        BackGroudUtil sysUtil = BackGroudUtil.GetInstance();
        public UC_ShowMsg()
        {
            InitializeComponent();
        }

        private void listbox_message_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var lb = sender as ListBox;
                // With nothing selected, n is null and the inner catch logs the error, but the
                // list is still refreshed.
                var n = lb.SelectedItem as News;
                try
                {
                    sysUtil.ExeShow(n.id);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    LogUtil.e(ex);
                }
                Refresh();
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
                LogUtil.e(ex);
            }
        }

        public void Refresh()
        {

            // The old reader is aborted only when its state is exactly Running.
            if (thread != null && thread.ThreadState.Equals(ThreadState.Running))
            {
                thread.Abort();
            }
            thread = new Thread(ReadXx);
            thread.IsBackground = true;
            thread.Start();
        }
        void ReadXx()
        {
            // Dispatcher items of the same priority run in order, so this clear runs before the
            // adds queued by the same read.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                NewsSource.Clear();//每次先清除
            }));
            int limit;
            // A non-numeric limit such as "abc" leaves limit at 0, which yields "limit 0" and an
            // empty list.
            int.TryParse(_length, out limit);
            // The limit is concatenated as a parsed integer, while type is bound as a parameter.
            string sql = "select TITLEHASH, Title,read from t_message where type=@type limit " + limit;
            try
            {
                SQLiteParameter[] @params = { new SQLiteParameter("@type", type) };
                using (SQLiteDataReader rdr = dbUtil.ExecuteReader(SysInfo.db_name, sql, @params))
                {
                    if (rdr.HasRows)
                    {
                        while (rdr.Read())
                        {
                            // A new News per row gives each queued add its own object.
                            var _news = new News();
                            _news.id = rdr[0].ToString();
                            _news.title = rdr[1].ToString();
                            _news.read = rdr[2].ToString();
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                                                    {
                                                                        NewsSource.Add(_news);
                                                                    }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Query errors are only written to the console, so the list stays empty or
                // partial.
                Console.WriteLine(ex.Message);
            }
        }

        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            // type must be set before Refresh because the query filters on it.
            type = Labeltype.Content.ToString();
            listbox_message.ItemsSource = NewsSource;
            Refresh();
        }
    }
}
