namespace Operation.Content
{
    using System.Windows;

    public partial class Window1 : Window
    {
        public Window1()
        {
            // Only loads the XAML; the window holds an empty grid.
            this.InitializeComponent();
        }
    }
}
