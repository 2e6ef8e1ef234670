/*
 * Converts between a double source and its text in WPF bindings: forward returns the value's
 * ToString and back parses the text, and either direction falls back to zero when it throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Operation.Content
{
    [ValueConversion(typeof(double), typeof(string))]
    public class DoubleValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return value.ToString();
            }
            catch (Exception)
            {
                return "0";
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Null or unparsable text throws here, so the source receives 0.0.
                return double.Parse((string)value);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
    }
}
