using System;
using System.Windows.Data;
using System.Windows.Markup;
using BelviNia.Utils;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Value converter for binding numbers to labels
    /// </summary>
    public class FormatConverter:MarkupExtension, IValueConverter
    {
        /// <summary>
        /// String for the decimal format: for instance, FormatConverter { Format="###.##"} will display a value '3456.456789' as '3456.46'
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// ConvertToString
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null values or a missing Format show as an empty string instead of throwing.
            if (value == null || Format == null) return "";
            var displayFormat = "{0:" + Format + "}";
            return string.Format(new HomerNumberFormatter(), displayFormat, value);
        }

        /// <summary>
        /// Convert back to a decimal
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == null) return decimal.Zero;
            decimal d;
            // The TryParse result is ignored. Text that cannot be parsed, and non-string values,
            // come back as 0.
            decimal.TryParse(value as string, System.Globalization.NumberStyles.Any, new HomerNumberFormatter(), out d);
            return d;
        }

        /// <summary>
        /// converterinstance
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns itself, so the converter can be used inline as a markup extension without a
            // resource declaration.
            return this;
        }
    }
}
