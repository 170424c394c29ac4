/*
 * Code-behind for a table that edits a search-space list. A header string and the Variable list
 * are dependency properties, and a cell-edit handler removes rows whose text was committed blank.
 * It repeats the OptimizationView handler: blank committed text cancels the edit, removes the item
 * from the grid's IList source, and toggles CanUserAddRows to restore the new-item row.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    public partial class SearchSpaceTable
    {
        public SearchSpaceTable()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty SearchSpaceHeaderProperty = DependencyProperty.Register(
            "SearchSpaceHeader", typeof(string), typeof(SearchSpaceTable));

        public string SearchSpaceHeader
        {
            get { return (string)GetValue(SearchSpaceHeaderProperty); }
            set { SetValue(SearchSpaceHeaderProperty, value); }
        }

        /// <summary>
        /// Typed as a non-generic IList, so any list of rows can be bound; the handler works on
        /// ItemsSource, not on this value.
        /// </summary>
        public static readonly DependencyProperty VariableProperty = DependencyProperty.Register(
            "Variable", typeof(IList), typeof(SearchSpaceTable));

        public IList Variable
        {
            get { return (IList)GetValue(VariableProperty); }
            set { SetValue(VariableProperty, value); }
        }

        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit)
                return;

            var editingElement = e.EditingElement as TextBox;
            if (editingElement == null)
                return;

            var dataGrid = sender as DataGrid;
            var itemsSource = dataGrid?.ItemsSource as IList;
            if (itemsSource == null)
                return;

            if (string.IsNullOrWhiteSpace(editingElement.Text))
            {
                dataGrid.CancelEdit();
                itemsSource.Remove(e.Row.Item);
                dataGrid.CanUserAddRows = false;
                dataGrid.CanUserAddRows = true;
            }
        }
    }
}
