/*
 * Picks a tip background brush: the error brush for true, and the ok brush for false or any
 * non-bool value; conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace RalbeTro.Utils
{
    public class HelpfulTipBackgroundConverter : IValueConverter
    {
        /// <summary>
        /// Each converter instance creates both brushes once and returns the same objects for every
        /// conversion.
        /// </summary>
        readonly Brush _errorColor = new SolidColorBrush(new Color { A = 255, R = 221, G = 91, B = 96 });
        readonly Brush _okColor = new SolidColorBrush(new Color { A = 255, R = 223, G = 233, B = 245 });

        #region IValueConverter Members

        // For bool
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                return _okColor;
            }

            var ret = (bool)value;
            if (ret)
            {
                return _errorColor;
            }

            return _okColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    } // HelpfulTipBackgroundConverter
}
