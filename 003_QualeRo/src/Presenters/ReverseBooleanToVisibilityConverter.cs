/*
 * Maps true to Collapsed and everything else to Visible, so the bound element shows only while the
 * flag is off.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace QualeRo.Presenters
{
    internal class ReverseBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool reverse = false;
            if (value is bool)
                reverse = (bool)value;
            else if (value is bool?) //This is required for 3-state checkboxes / properties
            {
                bool? tmp = (bool?)value;
                reverse = tmp.HasValue && tmp.Value;
            }

            // Null, non-bool values and false all leave reverse false and give Visible; only true
            // gives Collapsed. ConvertBack throws, so bindings must be one-way.
            return reverse ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Don't need ConvertBack
            throw new NotImplementedException();
        }
    }
}
