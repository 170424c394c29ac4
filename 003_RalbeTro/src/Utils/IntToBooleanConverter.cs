using System;
using System.Windows.Data;

namespace RalbeTro.Utils
{
  // Converts integer value plus converter parameter to boolean, so that if the radio button int matches,
  // we set our bound radio button property to true..
  //
  public class IntToBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The parameter must be a numeric string, such as ConverterParameter=2; otherwise int.Parse
      // throws. A null value throws in Equals.
      var p = int.Parse((string) parameter);

      return value.Equals(p);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var p = int.Parse((string) parameter);

      // Only a radio button turning checked writes back. Unchecking returns DoNothing, so the one
      // that was deselected does not overwrite the source.
      return value.Equals(true) ? p : Binding.DoNothing;
    }
  }
}
