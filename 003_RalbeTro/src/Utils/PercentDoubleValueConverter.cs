/*
 * Shows a fraction as a percentage and parses edits back: 0.25 shows as 25, and "25" comes back as
 * 0.25.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     Multiplies value by hundred
    /// </summary>
    public class PercentDoubleValueConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Through the nullable cast, null gives null, and a boxed double is required.
            var v = (double?)value;
            double h = 100;

            return v * h;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string s)
            {
                if (string.IsNullOrEmpty(s))
                    return null;
                // Empty text becomes null and text that can't be parsed becomes 0. Parsing uses
                // the thread's current culture, not the culture argument.
                return double.TryParse(s, out var res) ? res / 100 : (object)0;
            }
            else if (value is double d)
            {
                return d / 100;
            }

            // Any input other than string or double throws.
            throw new NotImplementedException("Can't convert type " + value?.GetType());
        }
    }
}
