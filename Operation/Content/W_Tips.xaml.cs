/*
 * Provides a small dialog that either asks yes or no or takes a line of text, then reports the
 * answer through JudgeEvent or InputEvent and closes. The constructor picks the layout: flag 1
 * switches to the yes/no buttons, the other constructors keep the XAML layout, and the object
 * constructor stores a value that is handed back with the typed text.
 */
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;
using WPF.DazzleUI2.Controls;

namespace Operation.Content
{
    /// <summary>
    /// Interaction logic for W_Tips.xaml
    /// </summary>
    public partial class W_Tips : MetroWindow
    {
        /// <summary>
        /// Receives the escaped text and the object given to W_Tips(object), or null when another
        /// constructor was used.
        /// </summary>
        public delegate void InputHandler(string _inputtext, object sender);

        public delegate void JudgementHandler(string str);

        /// <summary>
        /// Backing fields for the custom event accessors; the click handlers invoke them directly.
        /// </summary>
        InputHandler inputHandler;
        JudgementHandler judgementHandler;

        public event InputHandler InputEvent
        {
            add { inputHandler += value; }
            remove { inputHandler -= value; }
        }

        public event JudgementHandler JudgeEvent
        {
            add { judgementHandler += value; }
            remove { judgementHandler -= value; }
        }

        private object Comboboxsender;

        public W_Tips()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 重载
        /// </summary>
        /// <param name="flag">1向下兼容</param>
        public W_Tips(int flag)
        {
            InitializeComponent();
            // Any other flag value leaves the layout as defined in XAML.
            if (flag == 1)
            {
                btn_no.Visibility = System.Windows.Visibility.Visible;
                btn_yes.Visibility = System.Windows.Visibility.Visible;
                text_title.Visibility = System.Windows.Visibility.Visible;
                textbox_brandname.Visibility = System.Windows.Visibility.Hidden;
                textbox_brandnameinput.Visibility = System.Windows.Visibility.Hidden;
                button_ok.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public W_Tips(object _sender)
        {
            InitializeComponent();
            Comboboxsender = _sender;
        }

        /// <summary>
        /// Closes without raising either event.
        /// </summary>
        private void DazzleButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// judgementHandler is invoked without a null check, so a JudgeEvent subscriber must be
        /// attached before either yes or no is clicked.
        /// </summary>
        private void btn_no_Click(object sender, RoutedEventArgs e)
        {
            judgementHandler("否");
            Close();
        }
        private void btn_yes_Click(object sender, RoutedEventArgs e)
        {
            judgementHandler("是");
            Close();
        }

        /// <summary>
        /// Escapes the text for XML the same way as W_PassiveService.toreplace, and likewise requires
        /// an InputEvent subscriber.
        /// </summary>
        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            string str = System.Security.SecurityElement.Escape(textbox_brandnameinput.Text);
            inputHandler(str, Comboboxsender);
            Close();
        }
    }
}
