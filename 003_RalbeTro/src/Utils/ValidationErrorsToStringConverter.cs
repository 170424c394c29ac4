/*
 * Turns a control's validation error list into one string by joining each error's content with a
 * newline, so "Required" and "Too long" give "Required\nToo long".
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    [ValueConversion(typeof(ReadOnlyObservableCollection<ValidationError>), typeof(string))]
    public class ValidationErrorsToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var collection = value as ReadOnlyObservableCollection<ValidationError>;
            // Any other input, including null, gives an empty string. Error content that is not a
            // string adds an empty entry to the join.
            return collection != null
                       ? string.Join("\n", collection.Select(x => x.ErrorContent as string))
                       : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
