/*
 * A dialog for choosing a tax code from a combo box, filled from a caller's list or from registry
 * subkey names; its two buttons report through TaxValuesEvent, Button_Click with a null code and
 * bt_login_Click with the selected code.
 */
namespace britenex.Content.pub
{
    using britenex.Model;
    using britenex.pojo;
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public partial class W_SELECT_TAXCODE : Window
    {
        public string taxcode;

        public event TaxValuesHandler TaxValuesEvent;

        public W_SELECT_TAXCODE()
        {
            this.InitializeComponent();
        }

        public W_SELECT_TAXCODE(List<string> taxcodes)
        {
            // Only this constructor makes the main window the owner.
            this.Owner = Application.Current.MainWindow;
            this.InitializeComponent();
            this.taxcodeb.ItemsSource = taxcodes;
            this.taxcodeb.SelectedIndex = 0;
        }

        public W_SELECT_TAXCODE(List<string> taxcodes, int inRegedit)
        {
            this.InitializeComponent();
            List<string> itaxcodes = new List<string>();
            // In debug mode a single fixed code replaces the registry lookup.
            if (SysInfo.isDebug)
            {
                itaxcodes.Add("910000000000000000");
            }
            else
            {
                RegistryKey localMachine = Registry.LocalMachine;
                // Each subkey name under the fwkp.exe App Paths entry becomes a list item; the key
                // is opened read-only.
                RegistryKey registryKey = localMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App paths\fwkp.exe", false);
                string[] subKeyNames = registryKey.GetSubKeyNames();
                foreach (string str in subKeyNames)
                {
                    itaxcodes.Add(str);
                }
            }
            this.taxcodeb.ItemsSource = itaxcodes;
            this.taxcodeb.SelectedIndex = 0;
        }

        private void bt_login_Click(object sender, RoutedEventArgs e)
        {
            TaxValuesEventArgs args = new TaxValuesEventArgs(this.taxcodeb.SelectedValue.ToString());
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list.
            TaxValuesHandler tv = this.TaxValuesEvent;
            if (tv != null)
            {
                tv(this, args);
            }
            // Handlers run before this field is set, so one that reads taxcode sees its earlier
            // value.
            this.taxcode = this.taxcodeb.SelectedValue.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TaxValuesEventArgs args = new TaxValuesEventArgs(null);
            TaxValuesHandler tv = this.TaxValuesEvent;
            if (tv != null)
            {
                tv(this, args);
            }
        }

        private void taxcodeb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public delegate void TaxValuesHandler(object sender, TaxValuesEventArgs e);
    }
}
