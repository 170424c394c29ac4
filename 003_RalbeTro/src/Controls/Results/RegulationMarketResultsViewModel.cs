/*
 * Presents one regulation market's results for display: on/off flags from the market settings,
 * summary revenue items from the result, and eight time-series columns taken from shared
 * time-series data. Each time-series property looks up its column by the result's Name plus a
 * column id whenever it is read, and the two item lists are rebuilt on every access. The object
 * caches nothing beyond the three references passed to the constructor.
 */
using BelviNia.Model.Results;
using BelviNia.Model.RevenueStreams.Regulation;
using System.Collections.Generic;
using static BelviNia.Model.Results.TimeSeriesData;

namespace RalbeTro.Controls.Results
{
    public class RegulationMarketResultsViewModel : ControlsViewModel
    {
        private readonly RegulationMarket _reg;
        private readonly ResultRegulationMarket _result;

        private readonly TimeSeriesData _timeSeries;

        public RegulationMarketResultsViewModel(RegulationMarket reg, ResultRegulationMarket result, TimeSeriesData timeSeries)
        {
            _reg = reg;
            _result = result;
            _timeSeries = timeSeries;
        }

        public string Name => _result.Name;

        public bool UseRegUp => _reg.UseRegUp;
        public bool UseRegDown => _reg.UseRegDown;
        public bool UseEnergyPrice => _reg.UseEnergyPrice;

        /// <summary>
        /// Each getter performs a fresh lookup keyed by _result.Name, so that name must match the
        /// name under which the time-series data stored this market's columns.
        /// </summary>
        public TimeSeriesColumn RegUpCapacityRevenueTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegUpCapacityRevenue);
        public TimeSeriesColumn RegUpEnergyRevenueTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegUpEnergyRevenue);
        public TimeSeriesColumn RegUpMileageTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegUpMileage);
        public TimeSeriesColumn RegUpMileageRevenueTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegUpMileageRevenue);
        public TimeSeriesColumn RegDownCapacityRevenueTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegDownCapacityRevenue);
        public TimeSeriesColumn RegDownEnergyRevenueTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegDownEnergyRevenue);
        public TimeSeriesColumn RegDownMileageTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegDownMileage);
        public TimeSeriesColumn RegDownMileageRevenueTimeSeries => _timeSeries.GetTimeSeriesColumn(_result.Name, ColumnName.RegulationMarketRegDownMileageRevenue);

        /// <summary>
        /// Each read returns a new list built by the matching Create method.
        /// </summary>
        public List<SimpleInfo> RegUpResultsItems => CreateRegUpResultsItems();
        public List<SimpleInfo> RegDownResultsItems => CreateRegDownResultsItems();

        public List<SimpleInfo> CreateRegUpResultsItems()
        {
            var infos = new List<SimpleInfo>
            {
                new SimpleInfo("Reg-Up Capacity Revenue", _result.RegUpCapacityRevenue)
            };

            // Energy revenue is added only when the market uses an energy price; otherwise the
            // list holds just the capacity line. UseRegUp and UseRegDown play no part in building
            // this list.
            if (UseEnergyPrice)
            {
                infos.Add(new SimpleInfo("Reg-Up Energy Revenue", _result.RegUpEnergyRevenue));
            }

            return infos;
        }

        public List<SimpleInfo> CreateRegDownResultsItems()
        {
            var infos = new List<SimpleInfo>
            {
                new SimpleInfo("Reg-Down Capacity Revenue", _result.RegDownCapacityRevenue)
            };

            // Same rule as the Reg-Up list: capacity revenue always, energy revenue only with
            // UseEnergyPrice.
            if (UseEnergyPrice)
            {
                infos.Add(new SimpleInfo("Reg-Down Energy Revenue", _result.RegDownEnergyRevenue));
            }

            return infos;
        }
    }
}
