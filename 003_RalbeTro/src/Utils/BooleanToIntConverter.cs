/*
 * Maps a bool binding value to one of two settable integers, TrueValue or FalseValue, both 0
 * unless assigned; conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace RalbeTro.Utils
{
    [ValueConversion(typeof(bool), typeof(int))]
    public class BooleanToIntConverter : IValueConverter
    {
        public int FalseValue { get; set; }
        public int TrueValue { get; set; }

        #region IValueConverter Members

        // For bool
        public object Convert(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            // The value must be a bool, because null or any other type makes this cast throw.
            bool ret = (bool)value;
            return (ret ? TrueValue : FalseValue);
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    } // BooleanToIntConverter
}
