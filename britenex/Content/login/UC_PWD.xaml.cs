/*
 * Code-behind for a WPF user control that builds its visual tree from the paired XAML markup when
 * it is constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace britenex.Content.login
{
    /// <summary>
    /// UC_PWD.xaml 的交互逻辑
    /// </summary>
    public partial class UC_PWD : UserControl
    {
        public UC_PWD()
        {
            // Must run before anything touches named elements from the XAML, since those fields
            // stay null until this call loads the markup.
            InitializeComponent();
        }

        private void ButtonBasePhoneCode_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonBaseRegisterUser_OnClick(object sender, RoutedEventArgs e)
        {
        }
    }
}
