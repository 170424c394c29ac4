/*
 * Code-behind for a tiered rate form with six date pickers: deleting a tier removes the band
 * stored in the button's Tag, and added rows start as empty TariffRateBand objects.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Genability.Model.Tariff;
using Telerik.Windows.Controls;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit {
	public partial class DemandRateEditView {
		public DemandRateEditView() {
			InitializeComponent();

			// Each picker gets its own en-US culture with a "dd MMM" short date pattern, so dates
			// show as day and month only.
			foreach (var datePicker in new[]{DatePicker1, DatePicker2, DatePicker3, DatePicker4, DatePicker5, DatePicker6}) {
				datePicker.Culture = new System.Globalization.CultureInfo("en-US");
				datePicker.Culture.DateTimeFormat.ShortDatePattern = "dd MMM";
			}
		}

		private void Delete_OnClick(object sender, RoutedEventArgs e) {
			if (!(sender is Button button)) { return; }

			var tariffRateBand = button.Tag as TariffRateBand;

			RateTiers.CommitEdit();

			// A band is removed only when the grid's ItemsSource implements IList<TariffRateBand>;
			// otherwise the click only commits the pending edit.
			if (RateTiers.ItemsSource is IList<TariffRateBand> items) {
				items.Remove(tariffRateBand);
			}
		}

		private void RateTiers_OnAddingNewDataItem(object sender, Telerik.Windows.Controls.GridView.GridViewAddingNewEventArgs e) {
			if (!(sender is RadGridView gridView)) { return; }

			if (!(gridView.DataContext is RateEditViewModel)) { return; }

			e.NewObject = new TariffRateBand();
		}
	}
}
