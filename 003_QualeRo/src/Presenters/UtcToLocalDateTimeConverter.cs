/*
 * Shows a UTC timestamp string in local time through GetLocalTimeFromUtcString, which returns the
 * input unchanged if it cannot parse it. Non-string values pass through, and ConvertBack throws,
 * so bindings must be one-way.
 */
using System;
using System.Windows.Data;

namespace QualeRo.Presenters
{
    internal class UtcToLocalDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is string utcTimeString)
            {
                return utcTimeString.GetLocalTimeFromUtcString();
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Don't need ConvertBack
            throw new NotImplementedException();
        }
    }
}
