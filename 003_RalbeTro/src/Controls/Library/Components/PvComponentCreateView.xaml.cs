/*
 * Code-behind for the PV editing view. Besides loading its XAML, it handles a delete button that
 * removes a cost row from the grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.Optimization;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for PvComponentCreateView.xaml
    /// </summary>
    public partial class PvComponentCreateView
    {
        public PvComponentCreateView()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Each delete button carries its Cost row in Tag. The pending grid edit is committed
        /// before the row is removed, because a WPF DataGrid does not allow its collection to
        /// change during an edit. Nothing is removed unless ItemsSource is an IList&lt;Cost&gt;.
        /// </summary>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
                return;

            var cost = button.Tag as Cost;
            DataGrid.CommitEdit();

            var list = DataGrid.ItemsSource as IList<Cost>;
            list?.Remove(cost);
        }
    }
}
