/*
 * Code-behind for a WPF user control that builds its layout from XAML and supplies a submit-button
 * click handler.
 */
using System.Windows;
using System.Windows.Controls;
namespace britenex.Content.jzl.GYGM
{
    /// <summary>
    /// UC_GM.xaml 的交互逻辑
    /// </summary>
    public partial class UC_GM : UserControl
    {
        public UC_GM()
        {
            // Must run first so the elements named in the XAML exist.
            InitializeComponent();
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
  
        }
    }
}
