/*
 * Forwards typing and selection in the address input to commands on the data context, when that
 * context is a SetupViewModel. Each text change asks for new address predictions for the current
 * text and reopens the dropdown. Picking a prediction passes its description to the selection
 * command.
 */
using RalbeTro.Controls.Design;
using BelviNia.Services;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace RalbeTro.Elegant.Project
{
    /// <summary>
    /// Interaction logic for SetupView.xaml
    /// </summary>
    public partial class SetupView : UserControl
    {
        public SetupView()
        {
            InitializeComponent();
        }

        private void AddressInput_OnTextChanged(object sender, TextChangedEventArgs args)
        {
            var vm = this.DataContext as SetupViewModel;
            if (vm != null)
            {
                vm.UpdatePredictionsCommand.Execute(this.AddressInput.Text);
            }
            // The dropdown is reopened even when the data context is not a SetupViewModel.
            this.AddressInput.IsDropDownOpen = true;
        }

        private void AddressInput_OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var vm = this.DataContext as SetupViewModel;
            if (vm != null)
            {
                // A cleared selection, or an item that is not an AddressPrediction, gives null
                // here and is ignored.
                var address = this.AddressInput.SelectedItem as AddressPrediction;
                if (address != null)
                {
                    vm.SelectPredictionCommand.Execute(address.Description);
                }
            }
        }
    }
}
