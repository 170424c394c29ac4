/*
 * Code-behind for a grid of maintenance items. It commits any pending cell edit when the view
 * unloads, and a row's delete button removes the item held in its Tag from the grid's source list.
 */
using BelviNia.Model;
using BelviNia.Model.Components;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Controls.Design
{
	public partial class MaintenanceView
	{
		public MaintenanceView()
		{
			InitializeComponent();
		}

		private void MaintenanceView_OnUnloaded(object sender, RoutedEventArgs e)
		{
			RadGridView.CommitEdit();
		}

		private void Delete_OnClick(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (button == null)
				return;
			var maintenanceItem = button.Tag as MaintenanceItem;
			// The open edit is committed before the item is removed from the list.
			RadGridView.CommitEdit();
			(RadGridView.ItemsSource as IList<MaintenanceItem>)?.Remove(maintenanceItem);
		}
	}
}
