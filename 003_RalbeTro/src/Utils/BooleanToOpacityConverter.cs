/*
 * Turns a bool into an opacity of 0.5 for true and 0 otherwise, one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace RalbeTro.Utils
{
    internal class BooleanToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a non-bool leaves the nullable empty, which reads as false and gives 0.
            var nullable = value as bool?;
            return nullable.GetValueOrDefault() ? 0.5 : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
