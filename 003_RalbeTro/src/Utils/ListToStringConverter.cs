using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RalbeTro.Utils
{
  // Converts a list of decimals into a string, omitting parentheses and comma if only one value is present.
  public class ListToStringConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var x = value as IList<decimal>;
      if (x == null) return null;

      // A non-string parameter falls back to "N2". An empty list produces "()".
      var f = parameter is string ? parameter as string : "N2";
      // For example, [1.5] gives "1.50" while [1.5, 2] gives "(1.50, 2.00)".
      return x.Count == 1 ? x[0].ToString(f) : "(" + string.Join(", ", x.Select(v => v.ToString(f))) + ")";
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
