/*
 * Maps null to Collapsed and any other value to Visible, so an element takes no layout space while
 * its bound value is missing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     Changes Visibility based on null value
    /// </summary>
    public class NullableToVisibilityConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Works one way only: writing a value back through this converter throws.
            throw new NotImplementedException();
        }
    }
}
