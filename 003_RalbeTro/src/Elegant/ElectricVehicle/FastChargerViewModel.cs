/*
 * Backs the editor for a fast charger, adding a variability dialog on top of the monthly-profile
 * editing it inherits. The dialog edits a cloned copy of the charger, and the three noise settings
 * are copied back only when it closes with OK, so Cancel leaves the charger unchanged.
 */
using System.Windows.Input;
using RalbeTro.Properties;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Elegant.ElectricVehicle
{
    public class FastChargerViewModel : MonthlyProfileEvChargerViewModel
    {
        [UsedImplicitly]
        public FastChargerViewModel(EvCharger ev) : base(ev)
        {
            FastCharger = ev as FastCharger ?? new FastCharger();
            OpenVariabilityViewCommand = new RelayCommand(OpenVariabilityView, "dcfc variability");
        }

        private void OpenVariabilityView()
        {
            // A clone is edited so that changes made in the dialog stay off the live charger until
            // they are accepted.
            var viewModel = new FastChargerViewModel(FastCharger.Clone())
            {
            };
            var window = new FastChargerVariabilityWindow {
                DataContext = viewModel,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            var dialogResult = window.ShowDialog();
            // A null or false result (closed or cancelled) discards every edit made on the clone.
            if (dialogResult != true) return;
            FastCharger.ChargingDurationNoise = viewModel.FastCharger.ChargingDurationNoise;
            FastCharger.DailyNoise    = viewModel.FastCharger.DailyNoise;
            FastCharger.TimestepNoise = viewModel.FastCharger.TimestepNoise;
        }

        public ICommand OpenVariabilityViewCommand { get; }

        public FastCharger FastCharger { get; }
    }
}
