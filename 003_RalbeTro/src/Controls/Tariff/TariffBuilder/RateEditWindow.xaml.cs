/*
 * Closes the rate edit dialog with a true result only when the view model lists no required
 * changes; otherwise it shows them as a bulleted list and keeps the dialog open.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Tariff.TariffBuilder.RateEdit;
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
	public partial class RateEditWindow
	{
		public RateEditWindow()
		{
			this.InitializeComponent();
		}

		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			var vm = this.DataContext as RateEditViewModel;
			if (vm != null && vm.RequiredChanges.Any())
			{
				MessageBox.Show("Please fix the following inputs:\n" + "• " + string.Join("\n• ", vm.RequiredChanges));
				return;
			}

			this.DialogResult = true;
			this.Close();
		}
	}
}
