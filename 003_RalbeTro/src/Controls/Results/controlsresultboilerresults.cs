/*
 * Pairs the boiler results view with a view model that turns one boiler's results into two lists
 * of labeled values and exposes its thermal output column for charting. The lists are rebuilt from
 * the ResultBoiler on each access, and the time series is used only for the chart.
 */
using BelviNia.Model;
using BelviNia.Model.Results;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;

namespace RalbeTro.Controls.Results {
    /// <summary>
    /// Interaction logic for BoilerResultsView.xaml.
    /// </summary>
    public partial class BoilerResultsView : UserControl {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BoilerResultsView() {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The list getters read _boiler, so they need an instance built with the two-argument
    /// constructor; the parameterless one leaves both fields null.
    /// </summary>
    public class BoilerResultsViewModel : ControlsViewModel {
        private readonly ResultBoiler _boiler;        // The object to show results for.
        private readonly TimeSeriesData _timeseries;              // The time series data.

        /// <summary>
        /// Constructor for XAML designer.
        /// </summary>
        public BoilerResultsViewModel() {
        }


        /// <summary>
        /// Constructor for user control.
        /// </summary>
        /// <param name="boiler">The boiler results to display.</param>
        /// <param name="timeseries">All the time series data.</param>
        public BoilerResultsViewModel(ResultBoiler boiler, TimeSeriesData timeseries) {
            _boiler = boiler;
            _timeseries = timeseries;
            // Name is taken once from the boiler and does not follow later changes to it.
            Name = _boiler.Name;
        }

        /// <summary>
        /// Get the name of the boiler being graphed
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The column is looked up by kind alone, without the boiler name; a null time series gives
        /// null.
        /// </summary>
        public TimeSeriesColumn BoilerOutput => _timeseries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.BoilerThermalOutput);

        public List<SimpleInfo> BoilerProduction {
            get {
                // Five fixed rows in this order, each label taken from the resource strings.
                return new List<SimpleInfo> {
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerProduction_Hours_of_operation, _boiler.HoursOfProduction),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerProduction_Total_production, _boiler.TotalProduction),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerProduction_Mean_output, _boiler.MeanOutput),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerProduction_Min__output, _boiler.MinOutput),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerProduction_Max__output, _boiler.MaxOutput)
                };
            }
        }

        public List<SimpleInfo> BoilerConsumption {
            get {
                var results = new List<SimpleInfo> {
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerConsumption_Fuel_consumption, _boiler.FuelConsumption),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerConsumption_Specific_fuel_consumption, _boiler.SpecificFuelConsumption),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerConsumption_Fuel_energy_input, _boiler.FuelEnergyInput),
                    new SimpleInfo(Properties.Resources.BoilerResultsViewModel_BoilerConsumption_Mean_efficiency, _boiler.MeanEfficiency)
                };

                // Extension results follow the four fixed rows, one row each, in the order
                // ExtensionResults yields them.
                results.AddRange(_boiler.ExtensionResults.Select(er => new SimpleInfo(er)));
                return results;
            }
        }
    }
}
