/*
 * Flips a bool in both directions for WPF bindings. Any value that is not a bool, including null,
 * passes through unchanged, so ConvertBack is the same operation as Convert.
 */
using System;
using System.Windows.Data;

namespace QualeRo.Presenters
{
    internal class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                //Convert to opposite
                return !(bool)value;
            }

            return value;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                //Convert back to opposite
                return !(bool)value;
            }
            return value;
        }
    }
}
