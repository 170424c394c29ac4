/*
 * Chooses a grid cell's style from the TimeStep behind it: GapStyle when it is a gap, even if it
 * is also modified, otherwise ModifiedStyle when modified, otherwise DefaultStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Design.GapFiller
{
    public class TimeStepStyleSelector : StyleSelector
    {
        public Style DefaultStyle { get; set; }
        public Style GapStyle { get; set; }
        public Style ModifiedStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var cell = container as GridViewCell;
            var row = item as GapFillerViewModel.GridRow;
            var column = cell.DataColumn;
            // Recovers the step from the row the same way GridCellConverter does, by dropping
            // ".CurrentValue" from the column's binding path.
            var value1 = column.DataMemberBinding.Path.Path.Replace(".CurrentValue", "");
            var value2 = row.GetValue(value1) as GapFillerViewModel.TimeStep;
            return value2.IsGap ? GapStyle : value2.IsModified ? ModifiedStyle : DefaultStyle;
        }
    }
}
