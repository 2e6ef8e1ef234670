/*
 * Shows the current login state bound to the shared SysInfo.jspInfo, opens the login or user info
 * window as a modal dialog over the main window, and offers a hover logout panel. Logout replaces
 * UserInfo with an empty user and clears SysInfo.LoginId.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Model;
using britenex.pojo;


using britenex.Content.user;

namespace britenex.Content.login
{
    /// <summary>
    /// UC_LoginShow.xaml 的交互逻辑
    /// </summary>
    public partial class UC_LoginShow : UserControl
    {
        private JspInfo jspInfo = new JspInfo();

        public UC_LoginShow()
        {
            InitializeComponent();
            // Bindings resolve against the shared SysInfo.jspInfo, the same object whose UserInfo
            // UC_Login replaces after a successful login.
            TextBlock.DataContext = SysInfo.jspInfo;

            GridLogOut.Visibility = Visibility.Hidden;
        }


        private void UC_LoginShow_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void Bt_login_OnClick(object sender, RoutedEventArgs e)
        {
            W_Login_Main _w = new W_Login_Main();
            _w.Owner = Application.Current.MainWindow;
            _w.ShowDialog();
        }

        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // The logout panel appears only while the text block shows something, treated here as
            // someone being logged in.
            if (!string.IsNullOrEmpty(TextBlock.Text))
            {
                GridLogOut.Visibility = Visibility.Visible;
            }
        }

        private void GridLogOut_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (GridLogOut.Visibility == Visibility.Visible)
            {
                GridLogOut.Visibility = Visibility.Hidden;
            }
        }

        private void GridLogOut_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // ProductList becomes null rather than empty, and all other fields become empty
            // strings.
            SysInfo.jspInfo.UserInfo = new User() { taxcode = string.Empty, password = string.Empty, rem = string.Empty, police_taxcode = string.Empty, ProductList = null };
            SysInfo.LoginId = string.Empty;
            GridLogOut.Visibility = Visibility.Hidden;
        }

        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            W_UserInfo userInfoWindow = new W_UserInfo();
            userInfoWindow.Owner = Application.Current.MainWindow;

            // ShowDialog blocks until the user info window is closed.
            userInfoWindow.ShowDialog();
        }
    }
}
