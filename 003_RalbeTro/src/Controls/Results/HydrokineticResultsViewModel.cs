using BelviNia.Model;
using BelviNia.Model.Results;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Results {

    #region Hydrokinetic

    /// <summary>
    /// View model for one hydrokinetic turbine's results. The parameterless constructor leaves both
    /// fields null, so only HydroOutput, which uses a null check, can be read from a designer
    /// instance.
    /// </summary>
    internal class HydrokineticResultsViewModel : ControlsViewModel {
        private readonly ResultHydrokinetic _hydrokinetic;        // The object to show results for.
        private readonly TimeSeriesData _timeseries;              // The time series data.

        /// <summary>
        /// Constructor for XAML designer.
        /// </summary>
        public HydrokineticResultsViewModel() {
        }


        /// <summary>
        /// Constructor for user control.
        /// </summary>
        /// <param name="hydrokinetic">The hydrokinetic turbine results to display.</param>
        /// <param name="timeseries">All the time series data.</param>
        public HydrokineticResultsViewModel(ResultHydrokinetic hydrokinetic, TimeSeriesData timeseries) {
            _hydrokinetic = hydrokinetic;
            _timeseries = timeseries;
            // Name is copied once at construction, so renaming the result afterwards does not
            // change what is shown.
            Name = _hydrokinetic.Name;
        }

        /// <summary>
        /// Get the name of the renewable resource being graphed
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Returns the name of the selected hydrokinetic to display in the UI
        /// </summary>
        /// <returns>The selected hydrokinetic name</returns>
        public override string ToString() {
            // Lists and combo boxes that display this object without a template show the turbine
            // name.
            return Name;
        }

        /// <summary>
        /// The column is looked up by both turbine name and column kind, so each turbine gets its
        /// own series. Returns null when no time series data was supplied.
        /// </summary>
        public TimeSeriesColumn HydroOutput => _timeseries?.GetTimeSeriesColumn(Name, TimeSeriesData.ColumnName.HydrokineticPowerOutput);


        /// <summary>
        /// Left-side results
        /// </summary>
        public List<SimpleInfo> HydroLeft {
            // A new list is built on every read. The four fixed rows always come first, followed
            // by any extension results in their own order.
            get {
                var results = new List<SimpleInfo> {
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroLeft_Total_Rated_Capacity, _hydrokinetic.TotalRatedCapacity),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroLeft_Mean_output, _hydrokinetic.MeanOutput),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroLeft_Capacity_factor, _hydrokinetic.CapacityFactor),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroLeft_Total_Production, _hydrokinetic.TotalProduction)
                };

                results.AddRange(_hydrokinetic.ExtensionResults.Select(er => new SimpleInfo(er)));
                return results;
            }
        }

        /// <summary>
        /// Right-side results
        /// </summary>
        public List<SimpleInfo> HydroRight {
            // Unlike the left side, this side never includes extension results.
            get {
                return new List<SimpleInfo> {
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroRight_Minimum_output, _hydrokinetic.MinimumOutput),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroRight_Maximum_output, _hydrokinetic.MaximumOutput),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroRight_Hydrokinetic_penetration, _hydrokinetic.Penetration),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroRight_Hours_of_operation, _hydrokinetic.HoursOfOperation),
                    new SimpleInfo(Properties.Resources.HydrokineticResultsViewModel_HydroRight_Levelized_Cost, _hydrokinetic.LevelizedCost)
                };
            }
        }
    }

    #endregion
}
