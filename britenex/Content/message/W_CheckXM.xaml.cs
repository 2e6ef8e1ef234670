/*
 * A window owned by the main window that lists the shared SysInfo.FixHistory collection, bound
 * directly as the list's ItemsSource. Its button closes it.
 */
using System.Windows;
using britenex.Model;

namespace britenex.Content.message
{
    /// <summary>
    /// W_CheckXM.xaml 的交互逻辑
    /// </summary>
    public partial class W_CheckXM : Window
    {
        public W_CheckXM()
        {
            this.Owner = Application.Current.MainWindow;
            InitializeComponent();
            lst.ItemsSource = SysInfo.FixHistory;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
