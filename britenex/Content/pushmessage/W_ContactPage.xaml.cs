/*
 * Holds contact and product fields in a window whose handlers only limit input or close it.
 * Contact person, phone, product name and product ID are each cut back to their first 20
 * characters whenever their text changes. The product ID box also filters keys so that only digits
 * and a single decimal point are left unhandled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using britenex.Utils;
using WPF.DazzleUI2.Controls;
using britenex.Model;

namespace britenex.Content.pushmessage
{
    /// <summary>
    /// W_ContactPage.xaml 的交互逻辑
    /// </summary>
    public partial class W_ContactPage : Window
    {
        public W_ContactPage()
        {
            InitializeComponent();          
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }       

        private void tb_ContactTel_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            // Assigning Text raises TextChanged again, and that second pass sees exactly 20
            // characters and stops. A 25-character paste therefore keeps characters 1 to 20.
            if (tb_ContactTel.Text.Length > 20)
            {
                tb_ContactTel.Text = tb_ContactTel.Text.Substring(0, 20);
            }            
        }

        private void tb_ContactPerson_TextChanged(object sender, TextChangedEventArgs e)
        {            
            if (tb_ContactPerson.Text.Length > 20)
            {
                tb_ContactPerson.Text = tb_ContactPerson.Text.Substring(0, 20);
            }            
        }

        private void tb_ProductID_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // Numpad digits and the numpad decimal are let through, except a second point when the
            // text already holds one.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal)
            {
                if (tb.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
                return;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod)
            {
                // Top-row digits and the period are let through only when the modifiers are not
                // exactly Shift. With Shift alone they fall through to the final line.
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    if (tb.Text.Contains(".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                    return;
                }
            }

            // Every other key, Backspace and the arrow keys included, is marked handled.
            e.Handled = true;
        }

        private void tb_ProductName_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            if (tb_ProductName.Text.Length > 20)
            {
                tb_ProductName.Text = tb_ProductName.Text.Substring(0, 20);
            }            
        }

        private void tb_ProductID_TextChanged(object sender, TextChangedEventArgs e)
        {
            
            if (tb_ProductID.Text.Length > 20)
            {
                tb_ProductID.Text = tb_ProductID.Text.Substring(0, 20);
            }            
        }

        
    }
}
