/*
 * Builds a RegulationMarketResult for the first regulation market only. Four revenue columns from
 * time series 0 are summed into blocks of 24 values each, and six revenue totals are read from
 * result model 0. When there is no market, null is returned.
 */
using System.Collections.Generic;
using System.Linq;
using static BelviNia.Model.Homer;

namespace BelviNia.Model.Results
{
    public static class RegulationMarketResultUtils
    {
        public static RegulationMarketResult CalculateRegulationMarketResult(SolviVelblem problem,
                DetailedResults results)
        {
            // Callers get null instead of an empty result when no market is defined.
            if (problem.RegulationMarkets.Count == 0)
            {
                return null;
            }

            // Only market index 0 is read, and any further markets are ignored. If a column lookup
            // yields null, the null passes through to GetDailySum and the matching series property
            // ends up null.
            var regMarketResult = new RegulationMarketResult(){
                RegUpCapacityRevenueTimeseries = GetDailySum(results.TimeSeries[0].GetTimeSeriesColumn(
                        problem.RegulationMarkets?[0]?.Name,
                        TimeSeriesData.ColumnName.RegulationMarketRegUpCapacityRevenue)?.Values?.Select(x =>  (double) x).ToList()),
                 RegUpEnergyRevenueTimeseries = GetDailySum(results.TimeSeries[0].GetTimeSeriesColumn(
                        problem.RegulationMarkets?[0]?.Name,
                        TimeSeriesData.ColumnName.RegulationMarketRegUpEnergyRevenue)?.Values?.Select(x =>  (double) x).ToList()),
                 RegUpCapacityRevenue = (double) results.ResultModels[0].RegulationMarkets?[0]?.RegUpCapacityRevenue?.Value,
                 RegUpEnergyRevenue = (double) results.ResultModels[0].RegulationMarkets?[0]?.RegUpEnergyRevenue?.Value,
                 RegUpMileageRevenue = (double) results.ResultModels[0].RegulationMarkets?[0]?.RegUpMileageRevenue?.Value,
                 RegDownCapacityRevenueTimeseries = GetDailySum(results.TimeSeries[0].GetTimeSeriesColumn(
                        problem.RegulationMarkets?[0]?.Name,
                        TimeSeriesData.ColumnName.RegulationMarketRegDownCapacityRevenue)?.Values?.Select(x =>  (double) x).ToList()),
                 RegDownEnergyRevenueTimeseries = GetDailySum(results.TimeSeries[0].GetTimeSeriesColumn(
                        problem.RegulationMarkets?[0]?.Name,
                        TimeSeriesData.ColumnName.RegulationMarketRegDownEnergyRevenue)?.Values?.Select(x =>  (double) x).ToList()),
                 RegDownCapacityRevenue = (double) results.ResultModels[0].RegulationMarkets?[0]?.RegDownCapacityRevenue?.Value,
                 RegDownEnergyRevenue = (double) results.ResultModels[0].RegulationMarkets?[0]?.RegDownEnergyRevenue?.Value,
                 RegDownMileageRevenue = (double) results.ResultModels[0].RegulationMarkets?[0]?.RegDownMileageRevenue?.Value,
            };
            
            return regMarketResult;
        }

        /// <summary>
        /// Splits the series into consecutive blocks of 24 values and sums each block. For example,
        /// 48 values give 2 sums and 8760 give 365. The length must be a multiple of 24, because a
        /// shorter final block makes GetRange throw. An empty list gives an empty result.
        /// </summary>
        public static List<double> GetDailySum(List<double> timeseries)
        {
            // A missing column is passed on as null instead of becoming an empty list.
            if (timeseries == null)
            {
                return null;
            }

            var ret = new List<double>();
            for (var i = 0; i < timeseries.Count; i += 24)
            {
                var s = timeseries.GetRange(i, 24).Sum();
                ret.Add(s);
            }
            return ret;
        }
    }
}
