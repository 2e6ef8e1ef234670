/*
 * Window that only loads the content defined in its XAML.
 */
namespace Operation.Content
{
    using System.Windows;

    public partial class W_Blank : Window
    {
        public W_Blank()
        {
            this.InitializeComponent();
        }
    }
}
