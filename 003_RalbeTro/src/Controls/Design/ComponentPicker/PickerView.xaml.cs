/*
 * Builds the picker grid's columns when it loads, using PickerColumnAttribute marks on the first
 * row's public properties, then widens the hosting window to fit them. Columns follow SortOrder
 * and bind by the property name each attribute captured. Double-clicking a cell's text closes the
 * dialog with a positive result.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Controls.Design.ComponentPicker
{
    /// <summary>
    /// Interaction logic for PickerView.xaml
    /// </summary>
    public partial class PickerView : UserControl
    {
        public PickerView()
        {
            InitializeComponent();
        }

        private void CloseWindow()
        {
            var window = Window.GetWindow(this);
            if (window == null)
                return;
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            window.DialogResult = true;
        }

        private void Table_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Don't cancel double-click of column header (to autofit)
            var source = e.OriginalSource;
            // Only a TextBlock whose parent is not a GridViewHeaderCell closes the window, so a
            // double-click on a header, which autofits the column, or on empty space does nothing.
            if (source.GetType() == typeof(TextBlock) && ((TextBlock)source).Parent.GetType() != typeof(GridViewHeaderCell))
                CloseWindow();
        }

        private void PickerTable_OnLoaded(object sender, EventArgs e)
        {
            var grid = sender as RadGridView;
            // Columns come from the first item's runtime type, so an empty list adds no columns
            // and leaves the window width unchanged.
            if (grid == null || grid.Items.Count == 0)
                return;

            // Define columns from attributes
            var columns = grid.Items[0].GetType().GetProperties().Select(p => p.GetCustomAttribute<PickerColumnAttribute>()).Where(a => a != null).ToList();
            // Name (-1) comes first, then Library (0), then the type's own columns from 1 upward.
            columns.Sort((x, y) => x.SortOrder - y.SortOrder);

            // Add columns
            double width = 0;
            {
                int displayIndex = 0;
                foreach (var column in columns)
                {
                    var columnCollection = grid.Columns;
                    var dataColumn = new GridViewDataColumn();

                    // Example: Name "Capacity" with Unit "kW" gives the header "Capacity (kW)".
                    dataColumn.Header = column.Unit.IsEmpty() ? column.Name : column.Name + " (" + column.Unit + ")";
                    dataColumn.HeaderTextWrapping = TextWrapping.WrapWithOverflow;
                    dataColumn.DataFormatString = column.Format;
                    dataColumn.IsVisible = column.IsVisible;
                    dataColumn.DisplayIndex = displayIndex++;
                    dataColumn.DataMemberBinding = new Binding(column.PropertyName);
                    dataColumn.Width = new GridViewLength(column.Width);

                    columnCollection.Add(dataColumn);

                    width += column.Width;
                }
            }

            // Auto size window
            Window window = Window.GetWindow(this);
            if (window == null)
                return;
            // Example: widths 200+71+110+80 = 461, plus a 50 margin gives 511; the result is
            // capped at 1000.
            window.Width = Math.Min(width + 50, 1000);
        }
    }
}
