/*
 * Defines a waiting window with no logic of its own; its mouse-down handler is empty.
 */
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace Operation.Content
{
    /// <summary>
    /// Interaction logic for W_waiting.xaml
    /// </summary>
    public partial class W_waiting : MetroWindow
    {
        public W_waiting()
        {
            InitializeComponent();
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
