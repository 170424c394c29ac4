/*
 * Multi-binding converter that formats values[0] as a number, using values[1] as the format only
 * when it is a non-empty string; otherwise ints use "N0" and decimal, float and double use "N2".
 * Any other value gives "0", and ConvertBack parses text as a decimal, falling back to 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class StringFormatter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var format = values[1] != DependencyProperty.UnsetValue && values[1] is string s && !string.IsNullOrEmpty(s)
                ? (string)values[1]
                : null;

            // ToString(format) uses the thread's current culture, not the culture argument: a
            // double 1234.5 with no format gives "1,234.50" under en-US.
            return values[0] switch
            {
                int i => i.ToString(format ?? "N0"),
                decimal d => d.ToString(format ?? "N2"),
                float f => f.ToString(format ?? "N2"),
                double d => d.ToString(format ?? "N2"),
                _ => "0"
            };
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is string v)
            {
                return decimal.TryParse(v, NumberStyles.Any, CultureInfo.CurrentCulture, out var newValue)
                    ? new object[] { newValue }
                    : new object[] { 0 };
            }

            throw new NotImplementedException();
        }
    }
}
