/*
 * Turns a base-case id, bound as a string, into a StyleSelector for table rows. The nested
 * selector gives BaseCaseStyle to the OptimizationCase whose result summary's CaseName equals that
 * id. It returns null, meaning the default style, for every other item. Each conversion creates a
 * new selector that holds the style set on the converter at that moment.
 */
using BelviNia.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RalbeTro.Utils
{
    public class BaseCaseRowStyleConverter : IValueConverter
    {
        public Style BaseCaseStyle { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value throws on this cast; a null id matches only a case whose CaseName
            // is also null.
            var id = (string) value;
            return new RowStyleSelector(BaseCaseStyle, id);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private class RowStyleSelector : StyleSelector
        {
            private string BaseCaseId { get; }
            private Style BaseCaseStyle { get; }

            public RowStyleSelector(Style style, string id)
            {
                BaseCaseStyle = style;
                BaseCaseId = id;
            }

            public override Style SelectStyle(object item, DependencyObject container)
            {
                var oc = item as OptimizationCase;
                if (oc != null)
                {
                    var id = oc.ResultSummary.CaseName;
                    // This is ordinal, case-sensitive string equality.
                    return BaseCaseId == id ? BaseCaseStyle : null;
                }
                return null;
            }
        }
    }
}
