/*
 * Turns a list of picker item view models into Telerik grid columns, one for each property of the
 * first item that carries a PickerColumnAttribute, ordered by SortOrder. Header, unit, format,
 * visibility, width and binding path all come from the attribute. A null, empty or non-matching
 * value converts to null, and converting back throws.
 */
using RalbeTro.Controls.Design.ComponentPicker;
using BelviNia.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls;

namespace NorroTra
{
    public class PickerColumnValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var m = value as IList<PickerItemViewModel>;
            object result = null;
            if (value != null && m != null && m.Count != 0)
            {
                var columns = new GridViewColumnCollection();
                // Columns come from the first element's runtime type only, so all items are
                // expected to share its properties.
                var pcas = m[0].GetType().GetProperties()
                    .Select(p => p.GetCustomAttribute<PickerColumnAttribute>()).Where(a => a != null).ToList();

                // Subtraction gives the order: SortOrder 2 against 1 yields 1, so the second sorts
                // first. List.Sort is not stable, so ties may come out in any order.
                pcas.Sort((x, y) => x.SortOrder - y.SortOrder);
                int index = 0;
                foreach (var pca in pcas)
                {
                    columns.Add(new GridViewDataColumn()
                    {
                        Header = String.IsNullOrWhiteSpace(pca.Unit) ? pca.Name : pca.Name + " (" + pca.Unit + ")",
                        HeaderTextWrapping = TextWrapping.WrapWithOverflow,
                        DataFormatString = pca.Format,
                        IsVisible = pca.IsVisible,
                        DisplayIndex = index++,
                        DataMemberBinding = new Binding(pca.PropertyName),
                        Width = new GridViewLength(pca.Width)
                    });
                }
                result = columns;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
