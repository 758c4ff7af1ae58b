/*
 * Turns a schema string into its short object type through GetTypeFromSchemaString, for example
 * "b" from "/a/b/c". Non-strings pass through, and ConvertBack throws, so bindings must be
 * one-way.
 */
using System;
using System.Windows.Data;

namespace QualeRo.Presenters
{
    internal class SchemaNameToObjectTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is string schemaName)
            {
                return schemaName.GetTypeFromSchemaString();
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
