/*
 * Dialog owned by the main window; it closes on its button and can be dragged by holding the left
 * mouse button anywhere on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace britenex.Content.Service
{
    public partial class W_Tel : Window
    {
        public W_Tel()
        {
            Owner = Application.Current.MainWindow;
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
