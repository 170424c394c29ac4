/*
 * Code-behind for a rate edit form: the constructor makes both date pickers show day and short
 * month, the delete button removes the band held in its Tag from the tier grid, and new grid rows
 * start as empty TariffRateBand objects.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Genability.Model.Tariff;
using Telerik.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit {
	public partial class ConsumptionRateEditView {
		public ConsumptionRateEditView() {
			InitializeComponent();
			DatePicker1.Culture = new System.Globalization.CultureInfo("en-US");
			DatePicker1.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
			DatePicker2.Culture = new System.Globalization.CultureInfo("en-US");
			DatePicker2.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
		}

		private void Delete_OnClick(object sender, RoutedEventArgs e) {
			if (!(sender is Button button)) { return; }

			var tariffRateBand = button.Tag as TariffRateBand;

			// Commit any pending cell edit before the bound collection changes underneath the
			// grid.
			RateTiers.CommitEdit();

			if (RateTiers.ItemsSource is IList<TariffRateBand> items) {
				items.Remove(tariffRateBand);
			}
		}

		private void RateTiers_OnAddingNewDataItem(object sender, Telerik.Windows.Controls.GridView.GridViewAddingNewEventArgs e) {
			if (!(sender is RadGridView gridView)) { return; }

			if (!(gridView.DataContext is RateEditViewModel)) { return; }

			// This is reached only when the grid's DataContext is a RateEditViewModel, so the new
			// row starts as an empty band.
			e.NewObject = new TariffRateBand();
		}
	}
}
