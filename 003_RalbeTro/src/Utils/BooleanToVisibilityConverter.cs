/*
 * Converts a bool, decimal, int or string to a Visibility. An optional string parameter can invert
 * the result and choose whether the off state is Collapsed or Hidden. Any failure during
 * conversion is traced and answered with Visible, and conversion runs one way only.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class BooleanToVisibilityConverter : IValueConverter
    {
        #region Definitions

        private enum Parameters
        {
            Normal, Inverted, Hide, HideInverted
        }

        #endregion

        #region IValueConverter Members

        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // True, positive numbers and non-empty strings count as on; null and every other
                // type stay off.
                var flag = false;
                if (value != null)
                {
                    if (value is bool) flag = (bool)value;
                    if (value is decimal) flag = (decimal)value > decimal.Zero;
                    if (value is int) flag = (int)value > 0;
                    if (value is string) flag = !string.IsNullOrEmpty((string)value);
                }

                var check = Parameters.Normal;
                // The parameter must match an enum member name exactly, e.g. "HideInverted"; any
                // other string throws inside Enum.Parse and lands in the catch.
                if (parameter != null) check = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);
                var hidden = check == Parameters.Normal || check == Parameters.Inverted ? 
                    Visibility.Collapsed : Visibility.Hidden;
                // E.g. value 0 with "HideInverted": flag is false, the off state is Hidden, and
                // inversion returns Visible; true with "Inverted" returns Collapsed.
                if (check == Parameters.Inverted || check == Parameters.HideInverted)
                {
                    return flag ? hidden : Visibility.Visible;
                }
                else
                {
                    return flag ? Visibility.Visible : hidden;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("BooleanToVisibility: " + ex.Message + " value: " + (value != null ? value.ToString() : null));
                return Visibility.Visible;
            }
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    } // BooleanToVisibilityConverter
}
