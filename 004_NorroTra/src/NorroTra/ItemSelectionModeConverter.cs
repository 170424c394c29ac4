/*
 * Turns the view model's SelectionMode into the Visibility of the panel whose ConverterParameter
 * names that mode.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NorroTra
{
    /// <summary>
    ///     Display controls for modes.
    /// </summary>
    public class ItemSelectionModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, null included, yields null rather than a Visibility.
            if (!(value is ItemSelectionViewModel.SelectionMode))
                return null;

            var mode = (ItemSelectionViewModel.SelectionMode) value;
            // Compares the enum name with the parameter text: mode Table with parameter "Table"
            // gives Visible, and with "Splash" gives Collapsed.
            return mode.ToString() == (string) parameter ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
