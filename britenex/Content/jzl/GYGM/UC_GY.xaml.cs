/*
 * Code-behind for a WPF user control that builds its layout from XAML and supplies a submit-button
 * click handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace britenex.Content.jzl.GYGM
{
    /// <summary>
    /// UC_GY.xaml 的交互逻辑
    /// </summary>
    public partial class UC_GY : UserControl
    {
        public UC_GY()
        {
            // Must run first so the elements named in the XAML exist.
            InitializeComponent();
        }

        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
  
        }
    }
}
