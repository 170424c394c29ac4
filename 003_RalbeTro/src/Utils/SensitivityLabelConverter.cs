/*
 * Binding converter that turns a boxed int level into a bracketed label, so 3 becomes "[3]", while
 * 1 or below gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class SensitivityLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var confidential = (int)value;
            return confidential > 1 ? "[" + confidential + "]" : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
