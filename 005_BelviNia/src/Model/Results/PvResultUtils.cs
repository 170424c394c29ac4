/*
 * Turns detailed simulation output into a PvResult. The summary's HasPV flags decide which PV
 * indices are processed, and each flagged index is used to look up ResultProblems, ResultModels,
 * the summary's PVs and the cash flow for that array. These collections must line up by index.
 * Per-year figures come from the matching result set when multi-year simulation is on, and from
 * set 0 otherwise. Monthly production always comes from time series 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static BelviNia.Model.Homer;
using SolsaTia.Model.Utils;

namespace BelviNia.Model.Results
{
    public static class PvResultUtils
    {
        public static PvResult CalculatePvResult(SolviVelblem problem, DetailedResults results, ResultSummary resultSummary)
        {
            // An empty HasPV array also takes this path, because All is true on an empty sequence.
            if (resultSummary.HasPV.All(x => !x))
            {
                return new PvResult(){ Status = PvResult.StatusEnum.NoPv };
            }

            var pvs = new List<PvResult.PvItem>();
            // Unflagged indices are skipped, so Pvs is compact and its positions do not match PV
            // indices. For example, HasPV [false, true, true] puts index 1 at Pvs[0].
            for (var pvIndex = 0; pvIndex < resultSummary.HasPV.Length; pvIndex++)
            {
                if (!resultSummary.HasPV[pvIndex])
                {
                    continue;
                }
                // PV
                pvs.Add(CalculatePv(problem, results, resultSummary, pvIndex));
            }
            return new PvResult
            {
                Status = PvResult.StatusEnum.Success,
                Pvs = pvs
            };
        }

        public static PvResult.PvItem CalculatePv(SolviVelblem problem, DetailedResults results, ResultSummary resultSummary, int i)
        {
            var numberOfYears = problem.SimulationParameters.Economics.CompleteYears;

            var pvProblem = results.ResultProblems[0].Pvs[i];
            // The rated capacity is scaled by 1000, the same as production below, so the energy
            // yield ratio stays consistent.
            var nameplateCapacity = results.ResultModels[0].Pvs[i].RatedCapacity.Value/1000;
            var derateFactor = results.ResultProblems[0].Pvs[i].DeratingFactorSensitivity[0];
            var capitalExpenses = resultSummary.PVs[i].CapitalCost;
            // Makes one yearly item per complete economic year. Zero years give an empty Items
            // list.
            var items = Enumerable.Range(0, numberOfYears).Select(year =>
            {
                // Without multi-year simulation every year reuses result set 0, so all yearly
                // items repeat the same simulated figures.
                var yearAux = problem.SimulationParameters.SystemControl.MultiYear.IsEnabled ? year : 0;
                var pv = results.ResultProblems[yearAux].Pvs[i];
                var rpv = results.ResultModels[yearAux].Pvs[i];
                var production = rpv.TotalProduction.Value / 1000;
                var clippedPower = rpv.ClippedProduction.Value / 1000;
                // Gives production per unit of nameplate capacity. For example, 1,500,000 and
                // 1,000,000 scale to 1500 and 1000, so the yield is 1.5.
                var energyYield = production/nameplateCapacity;
                // Shown as a percentage. With multi-year simulation off, yearAux is 0, so every
                // year gets the year-0 multiplier.
                var degradation = 100 * pv.DegradationMultiYear.GetMultiplierForYear(yearAux);
                var capacityFactor = rpv.CapacityFactor.Value;
                // Cash-flow years are one-based while the loop years are zero-based, hence year + 1.
                var cf = results.CashFlow.Nominal
                    .Where(x => x.Year == year + 1 && x.Component == pv.Name && x.Category == CashFlow.Category.Operating).Sum(x =>
                            x.Value);
                // When the DC side is not matched to the PV, the operating cost is taken from the
                // component named DcLongName, and this replaces the sum for the PV name.
                if (!pv.DcMatchToPv)
                { 
                    cf = results.CashFlow.Nominal
                        .Where(x => x.Year == year + 1 && x.Component == pv.DcLongName && x.Category == CashFlow.Category.Operating).Sum(x =>
                            x.Value);
                }

                // The sign of the summed operating cash flow is flipped, so costs recorded as
                // negative flows show up as positive costs.
                var operatingTotalCost = -cf;

                return new PvResult.YearlyItem
                {
                    Year = year,
                    Production = (double) production,
                    ClippedProduction = (double) clippedPower,
                    EnergyYield = (double) energyYield,
                    Degradation = (double) degradation,
                    CapacityFactor = (double) capacityFactor,
                    OperatingTotalCost = (double) operatingTotalCost
                };
            }).ToList();
            
            // Takes the monthly totals of the PV power output column, divided by 1000 to match the
            // yearly production scaling.
            var totalProductionByMonth = MonthlyStatistics.ComputeMonthlyStatistics(
                    results.TimeSeries[0].GetTimeSeriesColumn(pvProblem.Name,
                            TimeSeriesData.ColumnName.PvPowerOutput)).Select(x => (double) x.MonthlyTotal / 1000)
                .ToList();

            return new PvResult.PvItem
            {
                NameplateCapacity = (double) nameplateCapacity,
                DerateFactor = (double) derateFactor,
                CapitalExpenses = capitalExpenses,
                Items = items,
                TotalProductionByMonth = totalProductionByMonth
            };
        }
    }
}
