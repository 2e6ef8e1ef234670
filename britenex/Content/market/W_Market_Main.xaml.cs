/*
 * A MahApps MetroWindow whose code-behind only loads its XAML-defined layout.
 */
using MahApps.Metro.Controls;

namespace britenex.Content.market
{
    /// <summary>
    /// W_Market_Main.xaml 的交互逻辑
    /// </summary>
    public partial class W_Market_Main : MetroWindow
    {
        public W_Market_Main()
        {
            InitializeComponent();
        }
    }
}
