/*
 * Turns a library item's read-only flag into the label shown for it: the read-only text for true
 * and the user-library text for false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RalbeTro.Properties;

namespace RalbeTro.Utils
{
    internal class IsReadOnlyToLibraryItemLabelConverter : IValueConverter
    {
        private static readonly string _readOnlyText = Resources.IsReadOnlyToLibraryItemLabelConverter_ReadOnlyText;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            if ((bool)value)
                return _readOnlyText;
            return Resources.IsReadOnlyToLibraryItemLabelConverter_Convert_This_item_is_in_the_user_library_;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only an exact match with the read-only text maps back to true; any other string
            // gives false.
            return (string)value == _readOnlyText;
        }
    }
}
