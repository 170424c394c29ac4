/*
 * Turns a bound number into its natural logarithm for a log-scaled display, and back again with
 * exp.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     Log-The-Shit-Out-Of-It converter
    /// </summary>
    public class LogScaleConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double val = System.Convert.ToDouble(value);
            // Zero and negative numbers have no logarithm, so they become decimal.MinValue (a
            // decimal, not a double).
            if (val <= 0)
                return decimal.MinValue;
            return Math.Log(val);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Exp(System.Convert.ToDouble(value));
        }
    }
}
