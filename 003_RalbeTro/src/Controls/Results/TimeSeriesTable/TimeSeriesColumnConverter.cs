/*
 * Converts a TimeSeriesData value into a Telerik grid column set. It adds a date column and a time
 * column, both bound to each row's StartDateTime, then one right-aligned column for each data
 * column. Any other value yields null, and converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using BelviNia.Model.Results;
using Telerik.Windows.Controls;
using GridViewColumnCollection = Telerik.Windows.Controls.GridViewColumnCollection;

namespace RalbeTro.Controls.Results.TimeSeriesTable
{
    class TimeSeriesColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var asDataSet = value as TimeSeriesData;
            if(asDataSet == null)
            {
                return null;
            }

            var columns = new GridViewColumnCollection();
            // "MMM d" shows the abbreviated month and the day, and the next column's "t" shows the
            // culture's short time.
            columns.Add(new GridViewDataColumn
            {
                Width = 50,
                DataMemberBinding = new Binding("StartDateTime")
                {
                    StringFormat = "MMM d"
                },
                Header = "Date",
                HeaderTextAlignment = System.Windows.TextAlignment.Center
            });
            columns.Add(new GridViewDataColumn
            {
                Width = 50,
                DataMemberBinding = new Binding("StartDateTime")
                {
                    StringFormat = "t"
                },
                Header = "Time",
                HeaderTextAlignment = System.Windows.TextAlignment.Center
            });

            columns.AddRange(asDataSet.Columns.Select(kv => {
                var column = kv.Value;
                var headerText = $"{column.Name}\n({column.Units})";
                // The binding path "[Name]" calls the row's string indexer with the column's Name.
                // A row such as TimeStep looks that string up in Columns, so Name has to equal the
                // column's dictionary key.
                var key = $"[{column.Name}]";

                // N2 formats values with two decimals and group separators, and the header text
                // wraps so the units appear on a second line.
                return new GridViewDataColumn
                {
                    DataMemberBinding = new Binding(key)
                    {
                        StringFormat = "N2",
                    },
                    Header = new TextBlock { Text = headerText, TextWrapping = System.Windows.TextWrapping.Wrap, TextAlignment = System.Windows.TextAlignment.Center },
                    TextAlignment = System.Windows.TextAlignment.Right,
                };
            }));
            return columns;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
