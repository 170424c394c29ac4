/*
 * Combines several bound values into one Visibility, and counts each value that is not a bool as
 * false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    internal class MultiBindingToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var flags = new bool[values.Length];
            for (var i = 0; i < values.Length; i++) {
                if (values[i] is bool) {
                    flags[i] = (bool)values[i];
                } else {
                    flags[i] = false;
                }
            }

            // With no parameter the values are OR-ed. Otherwise the string parameter must name a
            // Parameters member, and Enum.Parse throws for any other name.
            var paramter = Parameters.Or;
            if (parameter != null) {
                paramter = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);
            }

            if (paramter == Parameters.Or) {
                return flags.Any(t1 => t1) ? Visibility.Visible : Visibility.Collapsed;
            }

            if (paramter == Parameters.Nor) {
                return flags.Any(t1 => t1) ? Visibility.Collapsed : Visibility.Visible;
            }

            if (paramter == Parameters.Not) {
                return flags.Any(t1 => !t1) ? Visibility.Visible : Visibility.Collapsed;
            }

            // Any other mode shows the element only when every flag is true. For example,
            // true,true gives Visible, true,false gives Collapsed, and an empty value list gives
            // Visible.
            return flags.Any(t1 => !t1) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
