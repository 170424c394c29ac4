/*
 * Code-behind for a cost-table editor. On unload, and before a row is deleted, it commits any
 * pending grid edit. A Delete button's Tag row is removed from the CostTable.Costs of the
 * CostTableViewModel held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.Optimization;

namespace RalbeTro.Controls.Design.Optimization
{
    public partial class CostTableView
    {
        public CostTableView()
        {
            InitializeComponent();
        }

        private void CostMatrixView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            DataGrid.CommitEdit();
        }

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            var cost = button.Tag as Cost;
            // The edit is committed before removal so the grid is not still editing a row that
            // leaves the collection.
            DataGrid.CommitEdit();

            var costs = (DataContext as CostTableViewModel)?.CostTable.Costs;
            costs?.Remove(cost);
        }
    }
}
