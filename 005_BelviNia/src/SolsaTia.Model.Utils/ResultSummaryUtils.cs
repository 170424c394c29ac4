using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace SolsaTia.Model.Utils
{
    public static class ResultSummaryUtils
    {
        /// <summary>
        /// Yearly revenue of a set of markets ($/yr): energy plus capacity revenue of each. No
        /// markets give zero.
        /// </summary>
        public static float GetAnnualRevenue(IEnumerable<MarketSummary> markets)
        {
            return markets?.Where(m => m != null).Sum(m => m.EnergyRevenue + m.CapacityRevenue) ?? 0f;
        }

        /// <summary>
        /// Yearly revenue of a set of regulation markets ($/yr): capacity and energy revenue for
        /// regulation up and down.
        /// </summary>
        public static float GetAnnualRevenue(IEnumerable<RegulationMarketSummary> markets)
        {
            return markets?.Where(m => m != null)
                       .Sum(m => m.RegUpCapacityRevenue + m.RegUpEnergyRevenue + m.RegDownCapacityRevenue + m.RegDownEnergyRevenue)
                   ?? 0f;
        }

        /// <summary>
        /// Merges the results of one system simulated year by year (one problem and one case per
        /// project year, in order) into one summary for the whole project.
        /// The architecture, sizes and per-component figures are those of the first year. The
        /// economics come from the multi-year cash flow: the net present cost is the discounted
        /// total, the capital cost the initial capital, and fuel, O&amp;M and operating costs are
        /// annualized over the project. The cost of energy is the annualized cost over the
        /// levelized energy served. Physical yearly figures (production, consumption, fuel,
        /// emissions, shortages) are the means over the years. When every year is the same, the
        /// result equals the single-year summary.
        /// </summary>
        public static ResultSummary Combine(IReadOnlyList<SolviVelblem> problems, SensitivityCase sensitivityCase, IReadOnlyList<OptimizationCase> optimizationCases)
        {
            if (problems == null) throw new ArgumentNullException(nameof(problems));
            if (optimizationCases == null) throw new ArgumentNullException(nameof(optimizationCases));
            if (optimizationCases.Count == 0) throw new ArgumentException("No yearly results to combine.", nameof(optimizationCases));

            var summaries = optimizationCases.Select(c => c.ResultSummary).ToList();
            var first = summaries[0];
            var combined = ObjectExtensions.Clone(first);
            combined.EngineOptimizationCase = first.EngineOptimizationCase;

            combined.Infeasible = summaries.Any(s => s.Infeasible);
            combined.Warnings = summaries.SelectMany(s => s.Warnings ?? new List<string>()).Distinct().ToList();
            combined.Errors = summaries.SelectMany(s => s.Errors ?? new List<string>()).Distinct().ToList();

            // Yearly physical figures: the mean over the years.
            combined.TotalFuel = summaries.Average(s => s.TotalFuel);
            combined.RenewableFraction = summaries.Average(s => s.RenewableFraction);
            combined.RenewablePenetration = summaries.Max(s => s.RenewablePenetration);
            combined.CapacityShortage = summaries.Average(s => s.CapacityShortage);
            combined.CapacityShortageHours = summaries.Average(s => s.CapacityShortageHours);
            combined.AnnualElectricProduction = summaries.Average(s => s.AnnualElectricProduction);
            combined.AnnualThermalProduction = summaries.Average(s => s.AnnualThermalProduction);
            combined.AnnualElectricConsumption = summaries.Average(s => s.AnnualElectricConsumption);
            combined.AnnualThermalConsumption = summaries.Average(s => s.AnnualThermalConsumption);
            combined.ExcessElectricity = summaries.Average(s => s.ExcessElectricity);
            combined.ExcessThermalEnergy = summaries.Average(s => s.ExcessThermalEnergy);
            combined.UnmetLoad = summaries.Average(s => s.UnmetLoad);
            combined.UnmetHydrogenLoad = summaries.Average(s => s.UnmetHydrogenLoad);
            combined.Co2 = summaries.Average(s => s.Co2);
            combined.Co = summaries.Average(s => s.Co);
            combined.Uhc = summaries.Average(s => s.Uhc);
            combined.Pm = summaries.Average(s => s.Pm);
            combined.So2 = summaries.Average(s => s.So2);
            combined.Nox = summaries.Average(s => s.Nox);

            // Economics from the cash flow of all years.
            var cashFlow = CashFlow.Create(problems, summaries);
            var problem = problems[0];
            var interestRate = CashFlowUtils.CalculateRealInterestRate(problem);
            var crf = CashFlowUtils.CalculateCapitalRecoveryFactor(problem);

            decimal Discounted(CashFlow.Category category) =>
                -cashFlow.Discounted.Where(x => x.Category == category).Sum(x => x.Value);

            var netPresentCost = -cashFlow.DiscountedTotalValue;
            var capitalCost = Discounted(CashFlow.Category.Capital);
            var annualizedCost = netPresentCost * crf;

            combined.NetPresentCost = (float)netPresentCost;
            combined.Metric = (float)netPresentCost;
            combined.CapitalCost = (float)capitalCost;
            combined.FuelCost = (float)(Discounted(CashFlow.Category.Fuel) * crf);
            combined.OmCost = (float)(Discounted(CashFlow.Category.Operating) * crf);
            combined.OperatingCost = (float)(annualizedCost - capitalCost * crf);

            // Energy served in year y: the year's annualized cost over its cost of energy. The
            // year's flows fall at the end of the year, so they are discounted to moment y + 1.
            decimal levelizedEnergy = 0;
            for (var y = 0; y < summaries.Count; y++)
            {
                var s = summaries[y];
                var energy = EnergyServed(s, crf);
                levelizedEnergy += energy * CashFlowUtils.CalculateDiscountFactor(interestRate, y + 1);
            }
            levelizedEnergy *= crf;
            combined.CostOfEnergy = levelizedEnergy == 0 ? 0f : (float)(annualizedCost / levelizedEnergy);

            return combined;
        }

        /// <summary>
        /// The electric energy a year's system served (kWh/yr), read back from its cost of energy;
        /// without one, the annual electric consumption.
        /// </summary>
        private static decimal EnergyServed(ResultSummary summary, decimal crf)
        {
            var coe = summary.CostOfEnergy;
            if (coe != 0 && !float.IsNaN(coe) && !float.IsInfinity(coe))
            {
                var energy = summary.NetPresentCost.SafeToDecimal() * crf / coe.SafeToDecimal();
                if (energy > 0)
                {
                    return energy;
                }
            }
            return summary.AnnualElectricConsumption.SafeToDecimal();
        }
    }
}
