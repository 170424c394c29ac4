/*
 * Maps the grid's selected cells back to the TimeStep objects behind them, so a cell selection can
 * be handed on as a list of time steps. A value that is not a cell list, or null, yields an empty
 * list, never null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Design.GapFiller
{
    class GridCellConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var timesteps = new List<GapFillerViewModel.TimeStep>();
            if (!(value is IList<GridViewCellInfo> cells))
            {
                return timesteps;
            }
            // Only data columns carry a DataMemberBinding, so other column kinds are skipped
            // before the cast below.
            foreach (var info in cells.Where(x => x.Column is GridViewDataColumn))
            {
                    var item = info.Item as GapFillerViewModel.GridRow;
                    var column = (info.Column as GridViewDataColumn);
                    // Strips the property suffix from the column's binding path, e.g.
                    // "Days[3].CurrentValue" becomes "Days[3]", so GetValue returns the step
                    // object rather than its value; the cast with as adds null for any result that
                    // is not a TimeStep.
                    var value1 = column.DataMemberBinding.Path.Path.Replace(".CurrentValue", "");
                    var value2 = item.GetValue(value1) as GapFillerViewModel.TimeStep;
                    timesteps.Add(value2);
            }
            return timesteps;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
