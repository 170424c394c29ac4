/*
 * Turns a bound value into a double by parsing its text after the first four characters, else 0.0;
 * ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalbeTro.Controls.TimeSeries
{
    [ValueConversion(typeof(string), typeof(double))]
    public class DataItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = value?.ToString();
            // E.g. "ABCD125" gives 125; null, or text of four characters or fewer, gives 0.0.
            if (v?.Length > 4 && double.TryParse(v.Substring(4), out var intValue))
                return intValue;
            return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
