/*
 * PV cost table whose rows are Cost objects; both handlers commit the grid's pending edit before
 * the control unloads or a row is removed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.Optimization;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for PvAdvancedView.xaml
    /// </summary>
    public partial class PvAdvancedView : UserControl
    {
        public PvAdvancedView()
        {
            InitializeComponent();
        }

        private void CostMatrixView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            DataGrid.CommitEdit();
        }

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button))
            {
                return;
            }

            var cost = button.Tag as Cost;
            // Ends any open row edit, since WPF's collection view refuses removal during an edit;
            // a source that is not an IList<Cost> is left unchanged.
            DataGrid.CommitEdit();
            (DataGrid.ItemsSource as IList<Cost>)?.Remove(cost);

        }
    }
}
