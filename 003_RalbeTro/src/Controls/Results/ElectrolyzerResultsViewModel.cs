/*
 * Presents one electrolyzer result to the results view as a name, a time-series column for
 * charting, and two lists of labelled rows that each hold a single value. The two-argument
 * constructor stores the result and the time-series data and copies the name. ToString returns
 * that name, so list controls that show these models without a template display the name. Each
 * property builds its value when read, so nothing is cached between bindings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalbeTro.Properties;
using ObvoMex;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.Results
{
    class ElectrolyzerResultsViewModel : ControlsViewModel
    {
        private readonly ResultElectrolyzer _electrolyzer;
        private readonly TimeSeriesData _timeseries;

        /// <summary>
        /// Leaves both fields null and Name unset; ElectroInput then returns null, while the two
        /// list properties need the other constructor.
        /// </summary>
        public ElectrolyzerResultsViewModel()
        {
        }
        public ElectrolyzerResultsViewModel(ResultElectrolyzer e, TimeSeriesData timeseries)
        {
            _electrolyzer = e;
            _timeseries = timeseries;
            // The name is copied once here, so a later change to the result's name does not show
            // through this property.
            Name = _electrolyzer.Name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn ElectroInput
        {
            get
            {
                // The null-conditional operator gives null when no time-series data was passed in;
                // otherwise the column is looked up by the electrolyzer power input column name.
                return _timeseries?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ElectrolyzerPowerInput);
            }
        }

        /// <summary>
        /// Seven input-side rows in a fixed order, each with a single value.
        /// </summary>
        public List<SimpleInfo> ElectroStatistics
        {
            get
            {
                return new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Rated_capacity,  _electrolyzer.RatedCapacity),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Mean_input,  _electrolyzer.MeanInput),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Minimum_input,  _electrolyzer.MinimumInput),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Maximum_input,  _electrolyzer.MaximumInput),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Total_input_energy,  _electrolyzer.TotalInputEnergy),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Capacity_Factor,  _electrolyzer.CapacityFactor),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroStatistics_Hours_of_operation, _electrolyzer.HoursOfOperation),
                };
            }
        }

        public List<SimpleInfo> ElectroElectrical
        {
            get
            {
                var items = new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroElectrical_Mean_output,  _electrolyzer.MeanOutput),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroElectrical_Minimum_Output,  _electrolyzer.MinimumOutput),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroElectrical_Maximum_Output,  _electrolyzer.MaximumOutput),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroElectrical_Total_production,  _electrolyzer.TotalProduction),
                    new SimpleInfo(Resources.ElectrolyzerResultsViewModel_ElectroElectrical_Specific_consumption, _electrolyzer.SpecificConsumption),
                };
                // The five fixed rows come first, then one row for each extension result in its
                // enumeration order; with no extension results only the fixed rows remain.
                items.AddRange(_electrolyzer.ExtensionResults.Select(er => new SimpleInfo(er)));
                return items;
            }
        }

        
    }
}
