/*
 * Shows a separate window whose browser control navigates to the address given to the constructor
 * once the window has loaded; the parameterless constructor leaves that address empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace Onlinesb.Content
{
    /// <summary>
    /// W_OtherWindow.xaml 的交互逻辑
    /// </summary>
    public partial class W_OtherWindow : Window
    {
        private string url = "";
        public W_OtherWindow()
        {
            InitializeComponent();
        }

        public W_OtherWindow(string url)
        {
            this.InitializeComponent();
            this.url = url;
        }

        private void Window_otherWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WebBrowser_other.Navigate(url);
        }
    }
}
