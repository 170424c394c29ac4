/*
 * Presents one hydro component's results. The constructor stores the hydro result and an optional
 * time series, and the output property returns the hydro power column. Two properties split the
 * summary figures into left and right lists of labelled rows, each rebuilt on every read.
 */
using System.Collections.Generic;
using RalbeTro.Properties;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    class HydroResultsViewModel : ControlsViewModel
    {
        private readonly ResultHydro _hydro;
        private readonly TimeSeriesData _timeseries;

        /// <summary>
        /// Leaves the hydro result null, so HydroLeft and HydroRight need the other constructor.
        /// </summary>
        public HydroResultsViewModel()
        {
        }

        public HydroResultsViewModel(ResultHydro hydro, TimeSeriesData timeseries)
        {
            _hydro = hydro;
            _timeseries = timeseries;
            // Name is copied once from the result and serves as the display text through ToString.
            Name = _hydro.Name;
        }


        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn HydroOutput
        {
            get
            {
                // Without time series data the column is null instead of an exception.
                if (_timeseries == null)
                    return null;
                // The column is looked up by kind only, without the hydro name, unlike the
                // generator lookup, which passes a name.
                return _timeseries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.HydroPowerOutput);
            }
        }

        public List<SimpleInfo> HydroLeft
        {
            get
            {
                // Left column: nominal capacity, mean output, capacity factor and total
                // production, in that order.
                return new List<SimpleInfo>
                    {
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroLeft_Nominal_Capacity, _hydro.NominalCapacity),
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroLeft_Mean_output, _hydro.MeanOutput),
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroLeft_Capacity_factor, _hydro.CapacityFactor),
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroLeft_Total_Production, _hydro.TotalProduction)                        
                    };
            }
        }

        public List<SimpleInfo> HydroRight
        {
            get
            {
                // Right column: minimum and maximum output, penetration, hours of operation and
                // levelized cost. Each row takes its units from the result quantity.
                return new List<SimpleInfo>
                    {
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroRight_Minimum_output, _hydro.MinimumOutput),
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroRight_Maximum_output, _hydro.MaximumOutput),
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroRight_Hydro_penetration, _hydro.Penetration),
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroRight_Hours_of_operation, _hydro.HoursOfOperation),                        
                        new SimpleInfo(Resources.HydroResultsViewModel_HydroRight_Levelized_Cost, _hydro.LevelizedCost)
                    };
            }
        }      
    }
}
