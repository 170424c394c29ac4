/*
 * Builds a per-turbine wind report from simulation results: yearly production, specific yield,
 * capacity factor and operating cost, plus monthly production totals from the first time series.
 * CalculateWindResult walks the summary's turbine flags and calls CalculateWind for each flagged
 * index. CalculateWind uses that same index into the problem, model and summary turbine lists, so
 * those lists must stay aligned. When no turbine is flagged, or the flag array is empty, only a
 * NoWind status is returned and WindTurbines stays null.
 */
using System.Collections.Generic;
using System.Linq;
using SolsaTia.Model.Utils;

namespace BelviNia.Model.Results
{
    public class WindResult
    {
        public enum StatusEnum
        {
            Success,
            NoWind
        }

        public StatusEnum Status { get; set; }

        public List<WindItem> WindTurbines { get; set; }

        public class YearlyItem
        {
            public int Year { get; set; }

            public double Production { get; set; }

            public double EnergyYield { get; set; }

            public double CapacityFactor { get; set; }

            public double OperatingTotalCost { get; set; }
        }

        public class WindItem
        {
            public double NameplateCapacity { get; set; }
            public double TotalLosses { get; set; }
            public double CapitalExpenses { get; set; }
            public List<YearlyItem> Items { get; set; }
            public List<double> TotalProductionByMonth { get; set; }
        }
    }

    public static class WindResultUtils
    {
        public static WindResult CalculateWindResult(SolviVelblem problem, Homer.DetailedResults results, ResultSummary resultSummary)
        {
            if (resultSummary.HasWindTurbine.All(x => !x))
            {
                return new WindResult
                {
                    Status = WindResult.StatusEnum.NoWind
                };
            }

            var turbinesResult = new List<WindResult.WindItem>();

            // Unflagged indexes are skipped, so flags [true, false, true] give two items for
            // turbines 0 and 2, and positions in WindTurbines no longer match turbine indexes.
            for (var i = 0; i < resultSummary.HasWindTurbine.Length; i++)
            {
                if (resultSummary.HasWindTurbine[i])
                {
                    turbinesResult.Add(CalculateWind(problem, results, resultSummary, i));
                }
            }

            var windResult = new WindResult
            {
                Status = WindResult.StatusEnum.Success,
                WindTurbines = turbinesResult
            };

            return windResult;
        }

        public static WindResult.WindItem CalculateWind(SolviVelblem problem, Homer.DetailedResults results, ResultSummary resultSummary, int i)
        {
            var years = problem.SimulationParameters.Economics.CompleteYears;

            var windProblem = results.ResultProblems[0].WindTurbines[i];

            // Nameplate capacity always comes from the first model, and each year's production is
            // divided by it to get the yield; both values are divided by 1000.
            var capacity = results.ResultModels[0].WindTurbines[i].TotalCapacity.Value / 1000;
            var totalLosses = results.ResultProblems[0].WindTurbines[i].TotalLosses;

            var summaryWind = resultSummary.WindTurbines[i];

            var capitalCost = summaryWind.CapitalCost;

            var windYears = Enumerable.Range(0, years).Select(year =>
            {
                // Without multi-year simulation every year reuses the first result set, so
                // production and capacity factor repeat while operating cost is still filtered per
                // year.
                var yearAux = problem.SimulationParameters.SystemControl.MultiYear.IsEnabled ? year : 0;

                var windProblemI = results.ResultProblems[yearAux].WindTurbines[i];
                var windResultI = results.ResultModels[yearAux].WindTurbines[i];

                var production = windResultI.TotalProduction.Value / 1000;
                var specificYield = production / capacity;
                var capacityFactor = windResultI.CapacityFactor.Value;
                // Cash-flow years start at 1, so simulation year 0 matches entry year 1. This
                // turbine's operating entries are summed and the sum is negated, so a total of
                // -500 reports 500.
                var operationCost = -results.CashFlow.Nominal.Where(cf => cf.Year == year + 1 && cf.Component == windProblemI.Name &&
                    cf.Category == CashFlow.Category.Operating).Sum(cf => cf.Value);

                return new WindResult.YearlyItem
                {
                    Year = year,
                    Production = (double)production,
                    EnergyYield = (double)specificYield,
                    CapacityFactor = (double)capacityFactor,
                    OperatingTotalCost = (double)operationCost
                };
            }).ToList();

            // Monthly totals always come from time series 0 and are divided by 1000, like the
            // yearly production.
            var monthlyStats = MonthlyStatistics.ComputeMonthlyStatistics(
                results.TimeSeries[0].GetTimeSeriesColumn(windProblem.Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput));
            var totalProductionByMonth = monthlyStats.Select(s => (double)s.MonthlyTotal / 1000d).ToList();

            return new WindResult.WindItem
            {
                NameplateCapacity = (double)capacity,
                TotalLosses = (double)totalLosses,
                CapitalExpenses = capitalCost,
                Items = windYears,
                TotalProductionByMonth = totalProductionByMonth
            };
        }
    }
}
