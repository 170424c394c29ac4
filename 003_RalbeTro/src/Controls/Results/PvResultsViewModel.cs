/*
 * Presents one PV array's results by combining the result values, an optional time series, a
 * sizing summary and the PV definition. The output column is looked up by the definition's name.
 * The statistics list adds a converter row depending on the definition's settings, and both lists
 * are rebuilt on every read.
 */
using BelviNia.Model.Components;
using BelviNia.Model.Results;
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Results
{
    class PvResultsViewModel : ControlsViewModel
    {
        private readonly ResultPv _resultPv;
        private readonly TimeSeriesData _timeseries;
        private readonly PvSummary _pvSummary;
        private readonly PV _pv;


        public PvResultsViewModel()
        {
        }                

        public PvResultsViewModel(ResultPv resultPv, TimeSeriesData timeseries, PvSummary pvSummary, PV pv)
        {
            _resultPv = resultPv;
            _timeseries = timeseries;
            _pvSummary = pvSummary;
            _pv = pv;
            // Name comes from the PV definition, not the result, and cannot change after
            // construction.
            Name = _pv.Name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }

        public TimeSeriesColumn PVOutput
        {
            // The null-conditional returns null when no time series was supplied.
            get { return _timeseries?.GetTimeSeriesColumn(_pv.Name, TimeSeriesData.ColumnName.PvPowerOutput); }
        }

        public List<SimpleInfo> PVStatistics
        {
            get
            {
                var list = new List<SimpleInfo>
                {
                    new SimpleInfo(Resources.PvResultsViewModel_PVStatistics_Rated_Capacity, _resultPv.RatedCapacity),
                    new SimpleInfo(Resources.PvResultsViewModel_PVStatistics_Mean_Output, _resultPv.MeanOutput),
                    new SimpleInfo(Resources.PvResultsViewModel_PVStatistics_Mean_Output, _resultPv.DailyMeanOutput),
                    new SimpleInfo(Resources.PvResultsViewModel_PVStatistics_Capacity_Factor, _resultPv.CapacityFactor),
                    new SimpleInfo(Resources.PvResultsViewModel_PVStatistics_Total_Production, _resultPv.TotalProduction)
                };

                // The converter row appears only when the PV is not DC-matched. With the DC/AC
                // ratio option it shows Size divided by DcSize (100 over 80 gives 1.25), otherwise
                // DcSize itself, with units kW.
                if (!_pv.DcMatchToPv)
                    list.Add(new SimpleInfo("Dedicated converter", (decimal)(_pv.UseDcAcRatio ? _pvSummary.Size / _pvSummary.DcSize : _pvSummary.DcSize), "kW"));

                // Extension results are appended after the fixed rows, one row each.
                list.AddRange(_resultPv.ExtensionResults.Select(er => new SimpleInfo(er)));

                return list;
            }
        }

        public List<SimpleInfo> PVElectrical
        {
            get
            {
                // Six fixed rows ending with clipped production; none depends on the PV settings.
                return new List<SimpleInfo>
                    {
                        new SimpleInfo(Resources.PvResultsViewModel_PVElectrical_Minimum_Output, _resultPv.MinOutput),
                        new SimpleInfo(Resources.PvResultsViewModel_PVElectrical_Maximum_Output, _resultPv.MaxOutput),
                        new SimpleInfo(Resources.PvResultsViewModel_PVElectrical_PV_Penetration, _resultPv.SolarPenetration),
                        new SimpleInfo(Resources.PvResultsViewModel_PVElectrical_Hours_of_Operation, _resultPv.HoursOfOperation),                        
                        new SimpleInfo(Resources.PvResultsViewModel_PVElectrical_Levelized_Cost, _resultPv.LevelizedCost),
                        new SimpleInfo("Clipped production", _resultPv.ClippedProduction),
                    };
            }
        }        
    }
}
