/*
 * Builds the grid's columns from the row data: a fixed time column, then one column per day.
 * TimeStepStyleSelector and GridCellConverter both undo the day binding path built here, so that
 * path must stay in step with them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using GridViewColumnCollection = Telerik.Windows.Controls.GridViewColumnCollection;

namespace RalbeTro.Controls.Design.GapFiller
{
    class GridColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var columns = new GridViewColumnCollection();
            // The read-only time column is always present, even when there are no rows, formatting
            // TimeOfDay as hours and minutes such as "07:30".
            columns.Add(new GridViewDataColumn
            {
                DataMemberBinding = new Binding("TimeOfDay") { StringFormat = @"hh\:mm" },
                Header = "Time",
                Width = new GridViewLength(40),
                IsReadOnly = true
            });
            // Null, non-matching or empty input returns just the time column.
            if (!(value is IList<GapFillerViewModel.GridRow> rows) || rows.Count == 0)
            {
                return columns;
            }
            // The number of day columns comes from the first row only.
            var DaysInYear = rows[0].Days.Count;
            foreach (var i in Enumerable.Range(0, DaysInYear))
            {
                // For i = 0 the column binds "Days[0].CurrentValue" with header "1", so headers
                // are 1-based day numbers and values show three decimals. The converter parameter,
                // if it is a StyleSelector, styles every day cell.
                columns.Add(new GridViewDataColumn
                {
                    DataMemberBinding = new Binding($"Days[{i}].CurrentValue")
                    { StringFormat = "N3", TargetNullValue = null },
                    Header = (i + 1).ToString("G0"),
                    Width = 50,
                    ColumnGroupName = "Days",
                    CellStyleSelector = parameter as StyleSelector
                });
            }
            return columns;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
