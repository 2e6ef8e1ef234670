/*
 * Opens a window whose layout comes from its XAML; the constructor only builds it, and neither
 * click handler changes any state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace britenex.Content.serverAccept
{
    /// <summary>
    /// W_ServerAccept.xaml 的交互逻辑
    /// </summary>
    public partial class W_ServerAccept : Window
    {
        public W_ServerAccept()
        {
            InitializeComponent();
        }

        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
