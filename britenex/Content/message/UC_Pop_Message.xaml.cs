/*
 * A user control whose code-behind only loads its XAML layout and adds no behaviour.
 */
using System.Windows.Controls;

namespace britenex.Content.message
{
    /// <summary>
    /// UC_Pop_Message.xaml 的交互逻辑
    /// </summary>
    public partial class UC_Pop_Message : UserControl
    {
        public UC_Pop_Message()
        {
            InitializeComponent();
        }
    }
}
