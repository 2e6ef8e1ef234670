/*
 * Offers tax codes read as subkey names under a registry App Paths key, then closes and raises
 * OnLogin with the chosen one. On load, findTaxcodelist fills the list, debug mode appends one
 * fixed entry, and the combo box is bound only when the list is non-empty. The click handler
 * closes the window and fires the event only when a code is shown as selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using britenex.Model;
using britenex.Utils;
using britenex.Content.login;
using MahApps.Metro.Controls;
using Microsoft.Win32;

namespace britenex.Content.fwsk
{
    public partial class W_SelectTaxCode : MetroWindow
    {
        public event W_Login_Main.LoginDelegate OnLogin;

        public delegate void LoginDelegate(String taxcode);

        public W_SelectTaxCode()
        {
            InitializeComponent();
        }

        private void W_SelectTaxCode_OnLoaded(object sender, RoutedEventArgs e)
        {
            List<string> taxcodelist = new List<string>();
            taxcodelist = findTaxcodelist();
            if (SysInfo.isDebug)
            {
                taxcodelist.Add("134");
            }
            // With no codes the combo box stays unbound, so SelectionBoxItem is empty and the
            // click shows the error tip.
            if (taxcodelist.Count > 0)
            {
                ComboBoxTaxCode.ItemsSource = taxcodelist;
                ComboBoxTaxCode.SelectedIndex = 0;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            string taxcode = ComboBoxTaxCode.SelectionBoxItem as string;
            if (string.IsNullOrEmpty(taxcode))
            {
                DgUtil.showTip(null, "请选择税号", DgUtil._ERROR);
                return;
            }
            // Closing comes first, so OnLogin subscribers run after this window is gone.
            Close();

            if (OnLogin != null)
            {
                OnLogin(taxcode);
            }
        }

        private List<string> findTaxcodelist()
        {
            List<string> taxcodelist = new List<string>();

            try
            {
                // The key is opened read-only; a missing key gives null and an empty list, and any
                // exception is logged with the list returned as built so far.
                using (RegistryKey win = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App paths\fwkp.exe", false))
                {
                    if (win != null)
                    {
                        string[] taxcodeObj = win.GetSubKeyNames();
                        foreach (var str in taxcodeObj)
                        {
                            taxcodelist.Add(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.e(ex);
            }
            return taxcodelist;
        }
    }
}
