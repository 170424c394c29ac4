/*
 * Code-behind that removes a Cost row from the cost grid when the row's delete button is clicked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Optimization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Controls.Library.Components.Storage
{
    /// <summary>
    /// Interaction logic for KineticEnergyView.xaml
    /// </summary>
    public partial class KineticEnergyView : UserControl
    {
        public KineticEnergyView()
        {
            InitializeComponent();
        }

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            var grid = this.FindChild<RadGridView>("VrbStorageCostMatrix_DataGrid");
            if (grid == null) return;

            var button = sender as Button;
            if (button == null) return;

            // The button's Tag carries the row's Cost.
            var cost = button.Tag as Cost;
            
            // Any pending cell edit is committed before the removal. Nothing is removed unless the
            // grid's ItemsSource is an IList<Cost>.
            grid.CommitEdit();
            (grid.ItemsSource as IList<Cost>)?.Remove(cost);
        }
    }
}
