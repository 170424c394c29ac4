/*
 * Converts a zero-based day index into an English day name for one-way WPF bindings. Index 0 is
 * Monday and index 6 is Sunday.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Turns a day index (0 = Monday) into the day's name.
    /// </summary>
    [ValueConversion( typeof( int ), typeof( string ) )]
    public class DayOfWeekConverter : IValueConverter
    {
        /// <summary>
        /// Day index to name.
        /// </summary>
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // A null value gives "Bad", which is different from the text for an index out of
            // range.
            if ( value == null )
                return "Bad";

            // Unboxing to int throws if the bound value is boxed as any other type, such as long
            // or string.
            switch ( (int)value )
            {
                case 0:
                    return "Monday";
                case 1:
                    return "Tuesday";
                case 2:
                    return "Wednesday";
                case 3:
                    return "Thursday";
                case 4:
                    return "Friday";
                case 5:
                    return "Saturday";
                case 6:
                    return "Sunday";
                // Any index outside 0 to 6 gives "Bad Day".
                default:
                    return "Bad Day";
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // Throws, so a binding that uses this converter must not write back to its source.
            throw new NotSupportedException();
        }
    }
}
