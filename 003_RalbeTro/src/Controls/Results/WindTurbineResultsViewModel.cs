/*
 * Presents one wind turbine result as a power output series and two tables, one of statistics and
 * one of electrical figures. The turbine's name is taken from the result; it labels the view and
 * also selects its column in the time-series data, so each turbine shows its own series. Both
 * table properties read the result passed to the constructor, so they need it. The output series
 * is null when no time series was supplied.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Utils;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    internal class WindTurbineResultsViewModel : ControlsViewModel
    {
        private readonly ResultWindTurbine _windturbine;

        private readonly TimeSeriesData _timeseries;

        /// <summary>
        /// Required for xaml -D copy/paste
        /// </summary>
        public WindTurbineResultsViewModel()
        { }

        public WindTurbineResultsViewModel(ResultWindTurbine windturbine, TimeSeriesData timeseries)
        {
            _windturbine = windturbine;
            _timeseries = timeseries;
            // Name has to be set from the result because WindTurbineOutput uses it to find the
            // column.
            Name = _windturbine.Name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn WindTurbineOutput
        {
            get
            {
                if (_timeseries == null)
                    return null;
                // The column is looked up by turbine name and column kind together.
                return _timeseries.GetTimeSeriesColumn(Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput);
            }
        }

        public List<SimpleInfo> WindTurbineStatistics
        {
            get
            {
                var items = new List<SimpleInfo>
                {
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineStatistics_Total_Rated_Capacity, _windturbine.TotalCapacity),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineStatistics_Mean_Output, _windturbine.MeanOutput),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineStatistics_Capacity_Factor, _windturbine.CapacityFactor),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineStatistics_Total_Production, _windturbine.TotalProduction)
                };

                // Extension results come after the four fixed statistics, in their own order.
                items.AddRange(_windturbine.ExtensionResults.Select(er => new SimpleInfo(er)));

                return items;
            }
        }

        public List<SimpleInfo> WindTurbineElectrical
        {
            get
            {
                // The electrical figures form a fixed five-row table with no extension rows.
                return new List<SimpleInfo>
                {
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineElectrical_Minimum_Output, _windturbine.MinOutput),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineElectrical_Maximum_Output, _windturbine.MaxOutput),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineElectrical_Wind_Penetration, _windturbine.WindPenetration),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineElectrical_Hours_of_Operation, _windturbine.HoursOfOperation),
                    new SimpleInfo(Properties.Resources.WindTurbineResultsViewModel_WindTurbineElectrical_Levelized_Cost, _windturbine.LevelizedCost)
                };
            }
        }
    }
}
