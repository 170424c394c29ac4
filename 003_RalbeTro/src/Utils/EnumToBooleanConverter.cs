/*
 * Binds an enum value to a boolean, such as a radio button, where the converter parameter names
 * the enum member that means true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter,
            CultureInfo culture)
        {
            string enumString = parameter.ToString();
            return Enum.Parse(value.GetType(), enumString).Equals(value);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter,
            CultureInfo culture)
        {
            string enumString = parameter.ToString();
            // Unchecking returns DoNothing so the source keeps its value; only a newly checked
            // member is written back.
            if (!(bool)value)
                return Binding.DoNothing;
            return Enum.Parse(targetType, enumString);
        }
    }
}
