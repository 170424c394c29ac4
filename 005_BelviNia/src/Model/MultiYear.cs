/*
 * Turns one problem into a copy for a given year by scaling its sensitivity values with
 * year-dependent multipliers. It also merges per-year optimization results back into one
 * sensitivity case. BuildMultiYearProblem clones the problem, sets the multi-year flag, and passes
 * each load, fuel, grid, PV, custom, utility and economics entry to its own Update step.
 * CombineMultiYearResults first aligns the cases of all years by case name through MatchResults,
 * then combines each aligned group into one summary. Test checks that combining a single result
 * repeated over every year gives back the same costs within a relative tolerance.
 */
using SolsaTia.Model.Utils;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using BelviNia.Utils;
using System;
using System.Diagnostics;
using System.Linq;

namespace BelviNia.Model
{
    using Model.Components.Utility;
    using System.Collections.Generic;
    using Grids;
    using Resources;
    using Optimization;

    public static class MultiYear
    {
        public static SolviVelblem BuildMultiYearProblem(SolviVelblem problem, int year)
        {
            // All scaling is applied to the object returned by Clone, not to the problem passed
            // in.
            var model = ObjectExtensions.Clone(problem);
            model.SimulationParameters.SystemControl.MultiYear.IsEnabled = true;

            foreach (var loadBase in model.LoadFancy)
            {
                UpdateLoad(loadBase, year);
            }
            foreach (var fuel in model.FuelResources)
            {
                UpdateFuel(fuel, year);
            }
            if (model.Grid != null)
            {
                UpdateGrid(model.Grid, year);
            }
            foreach (var storage in model.Storage)
            {
                UpdateStorage(storage, year);
            }
            foreach (var pv in model.Pvs) UpdatePv(pv, year);
            foreach (var custom in model.Customs) UpdateCustom(custom, year);
            foreach (var utility in model.Utilities) UpdateUtility(utility, year);
            // Economics sits outside the component lists, so its fixed O&M cost is scaled
            // separately after the components.
            UpdateOther(model, year);

            return model;
        }

        private static void UpdateLoad(LoadBase load, int year)
        {
            // The multiplier comes from the load's own MultiYearVariable; for example, a 2 percent
            // increasing rate at year 3 gives 1.02^3, about 1.0612, applied to every scaled annual
            // average value.
            var multiplier = load.ScaledAnnualAverageMultiYear.GetMultiplierForYear(year);
            Multiply(load.ScaledAnnualAverageSensitivity, multiplier);
        }
        private static void UpdateFuel(Fuel fuel, int year)
        {
            var multiplier = fuel.FuelCostMultiYear.GetMultiplierForYear(year);
            Multiply(fuel.FuelCostSensitivity, multiplier);
        }

        private static void UpdateGrid(Grid grid, int year)
        {
            // One price multiplier covers every connection rate, every demand rate, the real-time
            // price series and the standby charge.
            var multiplier = grid.PriceMultiYear.GetMultiplierForYear(year);
            foreach (var connectionRate in grid.ConnectionRates)
            {
                Multiply(connectionRate.GridPowerPriceSensitivity, multiplier);
            }
            foreach (var connectionRate in grid.DemandRates)
            {
                Multiply(connectionRate.IndependentDemandRateSensitivity, multiplier);
            }
            // The real-time price list is scaled in place, element by element, and only when
            // real-time rates are switched on.
            if (grid.RealtimeRates)
            {
                if (grid.RealtimePowerPrice.Count > 0)
                {
                    for (int i = 0; i < grid.RealtimePowerPrice.Count; i++)
                    {
                        grid.RealtimePowerPrice[i] *= multiplier;
                    }
                }

            }
            Multiply(grid.StandbyChargeSensitivity, multiplier);
        }

        private static void UpdateStorage(Storage storage, int year)
        {
        }
        private static void UpdatePv(PV pv, int year)
        {
            // The null-conditional chain yields null when the optimization variable, its first
            // lifetime entry or that entry's first value is null; the PV is then left unscaled and
            // only a trace line is written.
            var lifetime = pv.OptimizationVariable?.Lifetimes[0]?.Value[0];
            if (lifetime == null)
            {
                Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
                return;
            }

            // The cast to decimal? lets LastOrDefault return null when no replacement moment is at
            // or before year; ?? 0 then counts the age from year 0.
            var replacementMoment = MultiYearCashFlowBuilder
                .BuildReplacementMoments(year + 1, lifetime.Value)
                .Cast<decimal?>()
                .LastOrDefault(t => t <= year);

            // Degradation restarts at each replacement: if the latest moment at or before year 13
            // is 10, the age is 3; Truncate drops any fraction, so a moment of 7.5 gives an age of
            // 5.
            var yearsFromReplacement = (int)Math.Truncate(year - (replacementMoment ?? 0));
            var multiplier = pv.DegradationMultiYear.GetMultiplierForYear(yearsFromReplacement);
            Multiply(pv.DeratingFactorSensitivity, multiplier);
        }
        private static void UpdateCustom(Custom custom, int year)
        {
            // Same age-since-replacement logic as UpdatePv, applied to the custom component's
            // derating factor.
            var lifetime = custom.OptimizationVariable?.Lifetimes[0]?.Value[0];
            if (lifetime == null)
            {
                Trace.WriteLine("CashFlowBuilder: bad lifetime in cost table.");
                return;
            }

            var replacementMoment = MultiYearCashFlowBuilder
                .BuildReplacementMoments(year + 1, lifetime.Value)
                .Cast<decimal?>()
                .LastOrDefault(t => t <= year);

            var yearsFromReplacement = (int)Math.Truncate(year - (replacementMoment ?? 0));
            var multiplier = custom.DegradationMultiYear.GetMultiplierForYear(yearsFromReplacement);
            Multiply(custom.DeratingFactorSensitivity, multiplier);
        }
        private static void UpdateUtility(Utility utility, int year)
        {
            // Utilities store the multiplier on the object instead of scaling one of their
            // variables.
            utility.MultiyearCostMultiplier = utility.PriceMultiYear.GetMultiplierForYear(year);
        }
        private static void UpdateOther(SolviVelblem p, int year)
        {
            var eco = p.SimulationParameters.Economics;
            var multiplier = eco.SystemFixedOmCostMultiYear.GetMultiplierForYear(year);
            Multiply(eco.SystemFixedOmCostSensitivity, multiplier);
        }

        public static SensitivityCase CombineMultiYearResults(List<SensitivityCase> results, List<SolviVelblem> problems)
        {
            // Each year's cases are turned into a list, then grouped by case name across years;
            // one inner list per surviving case name, indexed by year.
            List<List<OptimizationCase>> matched = MatchResults(results.Select(sc => sc.Cases.ToList()).ToList());
            // Each group becomes one case whose summary combines every year, with results[0] as
            // the reference sensitivity case; the design values are taken from the year-0 entry.
            var summaries = matched.Select(optimizationCases =>
                new OptimizationCase
                {
                    ResultSummary = ResultSummaryUtils.Combine(problems, results[0], optimizationCases),
                    Cases = optimizationCases[0].Cases
                }
            );

            return new SensitivityCase(summaries, true);
        }

        /// <summary>
        /// Extension method that scales every value of the variable in place; a multiplier of 1
        /// leaves the values unchanged.
        /// </summary>
        public static void Multiply(this Variable<decimal> self, decimal multiplier)
        {
            // cast required since decimal is a struct :(
            object[] values = self.Select(x => x * multiplier).Cast<object>().ToArray();
            self.SetValues(values);
        }

        /// <summary>
        /// The outer list is indexed by year and must hold at least one year, because the keys are
        /// read from results[0].
        /// </summary>
        public static List<List<OptimizationCase>> MatchResults(List<List<OptimizationCase>> results)
        {
            int n = results.Count;

            var dict = new Dictionary<string, List<OptimizationCase>>();

            // Keys come only from year 0, so a case name missing in year 0 is dropped even if
            // later years have it; duplicate names in year 0 share one entry.
            foreach (string key in results[0].Select(x => x.ResultSummary.CaseName))
            {
                // One slot per year, all null until a case with this name is found in that year.
                dict[key] = Enumerable.Repeat((OptimizationCase)null, n).ToList();
            }

            foreach (int year in Enumerable.Range(0, n))
            {
                foreach (OptimizationCase oc in results[year])
                {
                    var key = oc.ResultSummary.CaseName;

                    // Names unknown to year 0 are ignored; if one year holds the same name twice,
                    // the later case overwrites the earlier one in that slot.
                    if (dict.TryGetValue(key, out var list))
                    {
                        list[year] = oc;
                    }
                }
            }

            // Only names found in every year survive; for example, with 3 years, a case missing
            // from year 2 is left out of the result.
            return dict.Values.Where(r => r.All(oc => oc != null)).ToList();
        }



        /// <summary>
        /// Returns true when any cost differs, meaning the check failed; each mismatch is also
        /// traced and appended to log.
        /// </summary>
        public static bool Test(SolviVelblem problem, OptimizationCase optimizationCase, List<string> log)
        {
            bool any = false;
            var cloned = ObjectExtensions.Clone(problem);
            // apply design cases values - these are our "sizing" results
            var helper = new VariableHelper(cloned, false, false, true);
            // The sizing from the optimization case's design cases is written into the clone, so
            // every year simulates the same system.
            helper.SetValuesFromDesignCases(optimizationCase.Cases);
            // using single year multi-year will generate the same results as if not using multi-year at all
            
            var numberOfYears = cloned.SimulationParameters.Economics.CompleteYears;
            // The same clone instance is repeated once per complete year, with no per-year
            // scaling, so the combined result should equal the single-year one.
            var clones = Enumerable.Repeat(cloned, numberOfYears).ToList();
            
            // combine single year results, same summary is repeated for each year
            var cs = new List<OptimizationCase> {optimizationCase};
            var s = new SensitivityCase(cs, true);
            // The single result is repeated as every year's case, so Combine receives identical
            // inputs for each year.
            var combinedSummary = ResultSummaryUtils.Combine(clones, s, Enumerable.Repeat(optimizationCase, numberOfYears).ToList());
            // expect that these are the same, apart from small rounding errors

            if (!IsEqual(optimizationCase.ResultSummary.NetPresentCost, combinedSummary.NetPresentCost))
            {
                Trace.TraceError("multi-year test: wrong NetPresentCost");
                log.Add("multi-year test: wrong NetPresentCost");
                any = true;
            }
            if (!IsEqual(optimizationCase.ResultSummary.CapitalCost, combinedSummary.CapitalCost))
            {
                Trace.TraceError("multi-year test: wrong CapitalCost");
                log.Add("multi-year test: wrong CapitalCost");
                any = true;
            }
            if (!IsEqual(optimizationCase.ResultSummary.FuelCost, combinedSummary.FuelCost))
            {
                Trace.TraceError("multi-year test: wrong FuelCost");
                log.Add("multi-year test: wrong FuelCost");
                any = true;
            }
            if (!IsEqual(optimizationCase.ResultSummary.OmCost, combinedSummary.OmCost))
            {
                Trace.TraceError("multi-year test: wrong OmCost");
                log.Add("multi-year test: wrong OmCost");
                any = true;
            }
            if (!IsEqual(optimizationCase.ResultSummary.OperatingCost, combinedSummary.OperatingCost))
            {
                Trace.TraceError("multi-year test: wrong OperatingCost");
                log.Add("multi-year test: wrong OperatingCost");
                any = true;
            }
            if (!IsEqual(optimizationCase.ResultSummary.CostOfEnergy, combinedSummary.CostOfEnergy))
            {
                Trace.TraceError("multi-year test: wrong CostOfEnergy");
                log.Add("multi-year test: wrong CostOfEnergy");
                any = true;
            }
            return any;
        }

        /// <summary>
        /// Relative difference measured against the larger magnitude; for example, 2 and 2.000001
        /// differ by about 5e-7 relative, which is below 1e-6, so they count as equal.
        /// </summary>
        private static bool IsEqual(float a, float b, float epsilon = 0.000001f)
        {
            // The exact check comes first, so two zeros return true instead of reaching a division
            // of 0 by 0.
            if (a == b) return true;
            var diff = Math.Abs(a - b) / Math.Max(Math.Abs(a), Math.Abs(b));
            return diff < epsilon;
        }
    }
}
