/*
 * Converts a bound value to Visible when its text form is empty and to Hidden otherwise;
 * converting back yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace britenex.Content.login
{
    public class TaxCodeToVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value.ToString()) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
