/*
 * A button click raises CheckInputEvent so that the hosting code can perform the input check.
 */
namespace Operation.Content
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class UC_Finish : UserControl
    {   
        public event CheckInputHandler CheckInputEvent;

        public UC_Finish()
        {
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised directly, so at least one handler must be attached before the
            // button is clicked.
            this.CheckInputEvent();
        }

        public delegate void CheckInputHandler();
    }
}
