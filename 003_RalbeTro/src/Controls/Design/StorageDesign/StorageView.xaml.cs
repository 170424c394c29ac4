/*
 * Code-behind for the storage view. It redirects hyperlinks with the tag "battery" and deletes
 * rows from the storage cost-matrix grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Telerik.Windows.Controls;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Optimization;
using BelviNia.Model.Components.Storage;
using BelviNia.Services;


namespace RalbeTro.Controls.Design.StorageDesign
{
    public partial class StorageView : UserControl
    {
        public StorageView()
        {
            this.InitializeComponent();
            
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "battery");
            e.Handled = true;
        }

        /// <summary>
        /// Each delete button carries its Cost row in Tag. The grid is looked up by its name,
        /// "VrbStorageCostMatrix_DataGrid". If the grid is missing, the sender is not a Button, or
        /// ItemsSource is not an IList&lt;Cost&gt;, the handler returns and leaves the list
        /// unchanged.
        /// </summary>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            RadGridView costmatrix = this.FindChild<RadGridView>("VrbStorageCostMatrix_DataGrid");
            if (costmatrix == null)
                return;
            Button dButton = sender as Button;
            if (dButton == null)
                return;
            Cost cost = dButton.Tag as Cost;
            // Any pending cell edit is committed before the row is taken out of the source list.
            costmatrix.CommitEdit();
            IList<Cost> costList = costmatrix.ItemsSource as IList<Cost>;
            if (costList == null)
                return;
            costList.Remove(cost);
        }
    }
   
}
