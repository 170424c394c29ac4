/*
 * Code-behind for a user control holding a DataGrid of costs: two boolean dependency properties
 * are exposed for its XAML, and two handlers act on the grid. Unloading the control commits any
 * pending edit. A delete button carries its Cost in Tag, and its click commits the grid edit
 * before removing that cost from the Costs of the CostTableViewModel set as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Design.Optimization;
using BelviNia.Model;
using BelviNia.Model.Optimization;

namespace RalbeTro.Elegant.Utils
{
    public partial class CostTableView : UserControl
    {
        public static readonly DependencyProperty ShowComplexCostProperty = DependencyProperty.Register(
            nameof(ShowComplexCost), typeof(bool), typeof(CostTableView), new PropertyMetadata(false));

        public bool ShowComplexCost
        {
            get { return (bool) GetValue(ShowComplexCostProperty); }
            set { SetValue(ShowComplexCostProperty, value); }
        }

        public static readonly DependencyProperty LibraryModeProperty = DependencyProperty.Register(
                    nameof(LibraryMode), typeof(bool), typeof(CostTableView), new UIPropertyMetadata(false));
    
        public bool LibraryMode
        {
            get => (bool)GetValue(LibraryModeProperty); 
            set { SetValue(LibraryModeProperty, value); }
        }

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
            var b = sender as Button;
            if (b == null)
                return;

            // Tag must hold a Cost; any other non-null object throws InvalidCastException here.
            var cost = (Cost)b.Tag;

            // Ends the open edit before the source collection changes.
            DataGrid.CommitEdit();

            // Returns quietly when the DataContext is not a CostTableViewModel.
            var costs = (DataContext as CostTableViewModel)?.CostTable.Costs;
            if (costs == null)
                return;

            costs.Remove(cost);
        }
    }
}
