/*
 * Turns a bool into a label: true gives "Dist+Gen" and false gives "Dist".
 */
using System;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class InverseBooleanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value throws on this cast.
            return (bool) value ? "Dist+Gen" : "Dist";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack also takes a bool, and returns "No" for true and "Yes" for false.
            return (bool) value ? "No" : "Yes";
        }
    }
}
