/*
 * Hosts three tabs in a TabControl, chosen by three buttons, and keeps the window height fixed.
 * Other code can jump to the first tab and prefill it through ShowLoginByTaxCode, with either a
 * tax code or a User. SD shows a message. LoginFinish closes the window and then raises OnLogin
 * with the tax code.
 */
using System.Windows;
using britenex.Utils;
using britenex.pojo;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Controls;

namespace britenex.Content.login
{
    /// <summary>
    /// W_Login_Main.xaml 的交互逻辑
    /// </summary>
    public partial class W_Login_Main : MetroWindow
    {
        /// <summary>
        /// Signature of OnLogin; the subscriber receives the tax code passed to LoginFinish.
        /// </summary>
        public delegate void LoginDelegate(string taxcode);

        public event LoginDelegate OnLogin;

        public W_Login_Main()
        {
            InitializeComponent();
        }

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tab = sender as TabControl;
            if (tab != null)
            {
                // All three tabs use a height of 330; any other index leaves Height unchanged.
                if (tab.SelectedIndex == 0)
                {
                    this.Height = 330;
                }
                else if (tab.SelectedIndex == 1)
                {
                    this.Height = 330;
                }
                else if (tab.SelectedIndex == 2)
                {
                    this.Height = 330;
                }
            }
        }

        private void ButtonBaseLogin_OnClick(object sender, RoutedEventArgs e)
        {
            this.TabControl.SelectedIndex = 0;
        }

        private void ButtonBaseRegister_OnClick(object sender, RoutedEventArgs e)
        {
            this.TabControl.SelectedIndex = 1;
        }

        private void ButtonBasePwd_OnClick(object sender, RoutedEventArgs e)
        {
            this.TabControl.SelectedIndex = 2;
        }

        public void ShowLoginByTaxCode(string taxcode)
        {
            this.TabControl.SelectedIndex = 0;
            this.UcLogin.SetLoginUser(taxcode);
        }

        public void ShowLoginByTaxCode(User user)
        {
            this.TabControl.SelectedIndex = 0;
            this.UcLogin.SetLoginUser(user);
        }

        /// <summary>
        /// Starts the MahApps dialog without awaiting it, so the call returns before the dialog
        /// closes.
        /// </summary>
        public void SD(string title, string msg)
        {
            DialogManager.ShowMessageAsync(this, title, msg);
        }

        public void LoginFinish(string taxcode)
        {
            // The window is closed before subscribers run. The null check skips raising the event
            // when no handler is attached.
            this.Close();
            if (OnLogin != null)
            {
                OnLogin(taxcode);
            }
           
        }
    }
}
