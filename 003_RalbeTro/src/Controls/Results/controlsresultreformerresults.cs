using BelviNia.Model;
using BelviNia.Model.Results;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;

namespace RalbeTro.Controls.Results {
    /// <summary>
    /// Interaction logic for ReformerResultsView.xaml.
    /// </summary>
    public partial class ReformerResultsView : UserControl {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReformerResultsView() {
            // No logic beyond loading the XAML; the data comes from ReformerResultsViewModel.
            InitializeComponent();
        }
    }

    /// <summary>
    /// View model for one reformer's results. A designer instance has null fields, and only
    /// ReformerOutput tolerates that.
    /// </summary>
    public class ReformerResultsViewModel : ControlsViewModel {
        private readonly ResultReformer _reformer;        // The object to show results for.
        private readonly TimeSeriesData _timeseries;              // The time series data.

        /// <summary>
        /// Constructor for XAML designer.
        /// </summary>
        public ReformerResultsViewModel() {
        }


        /// <summary>
        /// Constructor for user control.
        /// </summary>
        /// <param name="reformer">The reformer results to display.</param>
        /// <param name="timeseries">All the time series data.</param>
        public ReformerResultsViewModel(ResultReformer reformer, TimeSeriesData timeseries) {
            _reformer = reformer;
            _timeseries = timeseries;
            // Name is copied once at construction and is also what ToString shows.
            Name = _reformer.Name;
        }

        /// <summary>
        /// Get the name of the reformer being graphed
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Returns the name of the selected reformer to display in the UI
        /// </summary>
        /// <returns>The selected reformer name</returns>
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Unlike the hydrokinetic view, the column is looked up by kind only, not by reformer
        /// name. Returns null without time series data.
        /// </summary>
        public TimeSeriesColumn ReformerOutput => _timeseries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ReformerOutput);

        public List<SimpleInfo> ReformerStatistics {
            get {
                // Fixed rows only, rebuilt on each read. Extension results appear in
                // ReformerElectrical instead.
                return new List<SimpleInfo> {
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerStatistics_Rated_Capacity, _reformer.RatedCapacity),
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerStatistics_Mean_Output, _reformer.MeanOutput),
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerStatistics_Capacity_Factor, _reformer.CapacityFactor),
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerStatistics_Total_Production, _reformer.TotalProduction)
                };
            }
        }

        public List<SimpleInfo> ReformerElectrical {
            get {
                var results = new List<SimpleInfo> {
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerElectrical_Minimum_Output, _reformer.MinimumOutput),
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerElectrical_Maximum_Output, _reformer.MaximumOutput),
                    new SimpleInfo(Properties.Resources.ReformerResultsViewModel_ReformerElectrical_Hours_of_Operation, _reformer.HoursOfOperation)
                };

                // Extension results are appended after the three fixed rows, in their own order.
                results.AddRange(_reformer.ExtensionResults.Select(er => new SimpleInfo(er)));
                return results;
            }
        }
    }
}
