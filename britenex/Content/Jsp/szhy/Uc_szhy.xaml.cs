/*
 * Code-behind for a WPF user control; its constructor builds the control's visual tree from the
 * paired XAML.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace britenex.Content.Jsp.szhy
{
    /// <summary>
    /// UC_Szhy.xaml 的互動邏輯
    /// </summary>
    public partial class UC_Szhy : UserControl
    {
        public UC_Szhy()
        {
            // Loads the XAML markup and creates its named elements, so it must run before anything
            // uses them.
            this.InitializeComponent();
        }

        private void UIElement_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

    }
}
