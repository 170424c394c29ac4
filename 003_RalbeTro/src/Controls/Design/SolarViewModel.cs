/*
 * Binds a solar resource to its editing screen. It wires the import, import-edit, export and plot
 * commands, points a location view model at the problem's locale, and computes monthly statistics
 * from time-series data. Each month row is a SolarMonthlyDataViewModel that derives a clearness
 * index from its value, its month and the locale's latitude.
 */
using System.Collections.Generic;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Location;
using BelviNia.Model.Resources;
using ObvoMex.Services;
using BelviNia.Utils;
using JalleTro;
using Timer = System.Timers.Timer;

namespace RalbeTro.Controls.Design {
    /// <summary>Solar resource view model.</summary>
    public class SolarViewModel : ResourceViewModel<Solar> {
        private readonly LocationViewModel _locationViewModel = new LocationViewModel();

        /// <summary>Constructor.</summary>
        public SolarViewModel(Solar solar) : base(solar) {

	        // Import opens with the solar-specific title and the ".sol" extension.
	        ImportCommand = new RelayCommand(() => Import(Properties.Resources.SolarView_ImportTitle, ".sol"), "Ghi Import");
            ImportEditCommand = new RelayCommand(ImportEdit, "Ghi ImportEdit");
            ExportCommand = new RelayCommand(() => Export(Properties.Resources.SolarView_ExportTitle), "Ghi Export");
            PlotCommand = new RelayCommand(() => Plot(Properties.Resources.Unit_kW_m2, true), "Ghi Plot");

            // Points the location view model at the problem's locale, so latitude and longitude
            // are read from the same object.
            _locationViewModel.SetLocale(ControlsViewModel.Homer.Problem.Locale);
        }
        /// <summary>All Solar resources.</summary>
        /// <value>List of Solar.</value>
        public override IList<Solar> Resources =>ControlsViewModel.Homer.Problem.SolarResources;

        /// <summary>Remove the current Solar resource.</summary>
        protected override void Remove(string design) {
            ControlsViewModel.DesignPage.DesignRemove("Solar", null, null);
        }

        /// <summary>Calculate the monthly mean and variation statistics.</summary>
        /// <returns>The monthly statistics - list of 12.</returns>
        protected override IList<MonthlyStatistics> CalculateMonthlyStatistic() {
            // There are no statistics without time-series data. With it, they come from the
            // series, the locale latitude and the simulation year.
            if (!Resource.IsTimeSeriesData || Resource.TimeSeriesData == null) {
                return null;
            }
            return MonthlyStatistics.ComputeMonthlySolarStatistics(Resource.TimeSeriesData, ControlsViewModel.Homer.Problem.Locale.Latitude.GetInDegrees(), ControlsViewModel.Homer.Problem.SimulationParameters.SystemControl.Year);
        }

        /// <summary>Locale, for latitude and longitude.</summary>
        public LocationViewModel LocationViewModel => _locationViewModel;

        protected override ResourceMonthlyDataViewModel CreateMonthlyDataViewModel(int month) {
            return new SolarMonthlyDataViewModel(ControlsViewModel.Homer, month);
        }
    }

    /// <summary>Solar monthly data view model.</summary>
    public class SolarMonthlyDataViewModel : ResourceMonthlyDataViewModel {
        /// <summary>
        /// Kept so the clearness index reads the latitude when it is computed; that computation
        /// passes MonthNumber + 1 as the month.
        /// </summary>
        private readonly BelviNia.Model.Homer _homer;

        /// <summary>Constructor.</summary>
        public SolarMonthlyDataViewModel(BelviNia.Model.Homer homer, int month) : base(month) {
            _homer = homer;
            // ClearnessIndex derives from Value, so a Value change also raises ClearnessIndex for
            // bindings.
            PropertyChanged += (sender, args) => {
                if (args.PropertyName == "Value") {
                    RaisePropertyChanged("ClearnessIndex");
                }
            };
        }

        /// <summary>Get the clearness index.</summary>
        public decimal ClearnessIndex => SolarRadiation.ClearnessIndex(Value, MonthNumber+1, _homer.Problem.Locale.Latitude.GetInDegrees());
    }
}
