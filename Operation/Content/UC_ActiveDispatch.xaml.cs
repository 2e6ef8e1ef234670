/*
 * A WPF user control whose code-behind keeps one table, which GetDataTable gives three text
 * columns and returns to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Data;

namespace Operation.Content
{
    /// <summary>
    /// UC_ActiveDispatch.xaml 的交互逻辑
    /// </summary>
    public partial class UC_ActiveDispatch : UserControl
    {
        /// <summary>
        /// Created with the control and shared by every GetDataTable call, so columns added there
        /// last as long as the control.
        /// </summary>
        private System.Data.DataTable data = new System.Data.DataTable("MyDataTable");
        public UC_ActiveDispatch()
        {
            InitializeComponent();
        }

        private DataTable GetDataTable()
        {
            
            // Adds to the shared table rather than a new one, so this should run only once: a
            // second call repeats the column names and Add throws DuplicateNameException.
            data.Columns.Add(new DataColumn("公司税号", System.Type.GetType("System.String")));
            data.Columns.Add(new DataColumn("公司名称", System.Type.GetType("System.String")));
            data.Columns.Add(new DataColumn("错误描述", System.Type.GetType("System.String")));
            return data;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
        }
    }
}
