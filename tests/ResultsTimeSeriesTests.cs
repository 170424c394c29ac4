/*
 * Drives the results and time-series view models, mostly through static helpers on small in-memory
 * inputs. The export and penetration tests instead run a full calculation of a sample diesel
 * problem. They await CalculateAsync and take cases from the single sensitivity case. Before
 * reading a case's results they load its detailed results, or they generate its time series. The
 * penetration test releases those time series in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Results;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.TimeSeries;
using RalbeTro.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of the results and time-series view models that run without WPF: the statistics
    /// of the time-series window, the saved profile settings, the event-window sums, the daily
    /// EV profiles, the binding paths of the result table columns and the tabular export of a
    /// case's results.
    /// </summary>
    public class ResultsTimeSeriesTests
    {
        [Fact]
        public void HistogramSplitsTheRangeIntoEqualBucketsOfPercentages()
        {
            var values = new List<decimal> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 };
            // The values span 0 to 10, so 5 buckets are each 2 wide, and each of the 10 values
            // adds 10% to its bucket; 9 is absent, which leaves 8 and 10 alone in the last bucket.
            var histogram = TimeSeriesViewModel.ComputeHistogram(values, 5);
            Assert.Equal(5, histogram.Count);
            Assert.Equal(100m, histogram.Sum(h => h.Frequency));
            Assert.Equal(1m, histogram[0].Value);          // middle of [0, 2)
            Assert.Equal(20m, histogram[0].Frequency);     // 0 and 1
            Assert.Equal(20m, histogram[4].Frequency);     // 8 and the maximum, 10
        }

        [Fact]
        public void HistogramOfEqualValuesIsOneFullBucket()
        {
            // Equal values leave no range to split, so everything falls into a single bucket at
            // the value itself; an empty input gives no buckets at all.
            var histogram = TimeSeriesViewModel.ComputeHistogram(new List<decimal> { 3, 3, 3 }, 20);
            Assert.Single(histogram);
            Assert.Equal(3m, histogram[0].Value);
            Assert.Equal(100m, histogram[0].Frequency);
            Assert.Empty(TimeSeriesViewModel.ComputeHistogram(new List<decimal>(), 20));
        }

        [Fact]
        public void CumulativeFrequencyEndsAtOneHundredPercentAtTheMaximum()
        {
            var values = Enumerable.Range(0, 100).Select(i => (decimal)i).ToList();
            // Ten points over 0..99 put the last point at the maximum, where every value has been
            // counted.
            var cdf = TimeSeriesViewModel.ComputeCumulativeFrequency(values, 10);
            Assert.Equal(10, cdf.Count);
            Assert.Equal(99m, cdf.Last().Value);
            Assert.Equal(100m, cdf.Last().Frequency);
            // Each point is paired with its successor to check that the cumulative percentage
            // never falls.
            Assert.True(cdf.Zip(cdf.Skip(1), (a, b) => b.Frequency >= a.Frequency).All(x => x));
        }

        [Fact]
        public void DurationCurveCountsTheStepsEqualedOrExceeded()
        {
            // Values come back sorted from largest to smallest, each paired with the number of
            // steps at or above it: 5 is reached by one step, 2 by two and 1 by all three.
            var curve = TimeSeriesViewModel.ComputeDurationCurve(new List<decimal> { 2, 5, 1 });
            Assert.Equal(new[] { 5m, 2m, 1m }, curve.Select(p => p.Value));
            Assert.Equal(new[] { 1m, 2m, 3m }, curve.Select(p => p.Frequency));
        }

        [Fact]
        public void SumOfEventSeriesAddsStepByStepOnTheFirstSeriesTimes()
        {
            var t0 = new DateTime(2007, 1, 1);
            // Builds consecutive hourly steps starting at t0.
            List<TimeStepData> Series(params decimal[] v) => v.Select((x, i) => new TimeStepData { Time = t0.AddHours(i), Value = x }).ToList();
            // Steps are added by position, 1 + 10, 2 + 20 and 3 + 30, with each time taken from
            // the first series; an empty list of series gives an empty sum.
            var sum = ResultViewModelUtils.SumTimeStepData(new[] { Series(1, 2, 3), Series(10, 20, 30) });
            Assert.Equal(new[] { 11m, 22m, 33m }, sum.Select(s => s.Value));
            Assert.Equal(t0.AddHours(2), sum[2].Time);
            Assert.Empty(ResultViewModelUtils.SumTimeStepData(new List<List<TimeStepData>>()));
        }

        [Fact]
        public void DayProfileAveragesEachStepOfTheDay()
        {
            var t0 = new DateTime(2007, 1, 1);
            // Two days of hourly steps, the first day at 2 and the second at 4.
            var steps = Enumerable.Range(0, 48).Select(i => new TimeStepData { Time = t0.AddHours(i), Value = i < 24 ? 2 : 4 });
            // With 60-minute steps and 24 steps per day, each hour of the day averages the two
            // days: (2 + 4) / 2 = 3.
            var profile = EvChargingResultsViewModel.DayProfile(steps, 60, 24);
            Assert.Equal(24, profile.Count);
            Assert.All(profile, v => Assert.Equal(3m, v));
        }

        /// <summary>
        /// A stand-alone row with a nested object and a list, so both dotted and indexed binding
        /// paths can be evaluated.
        /// </summary>
        private class Row
        {
            public Inner Summary { get; set; }
            public List<Inner> Items { get; set; }
        }

        private class Inner
        {
            public decimal Size { get; set; }
        }

        [Fact]
        public void ColumnBindingPathsAreReadFromTheRow()
        {
            var row = new Row { Summary = new Inner { Size = 4.5m }, Items = new List<Inner> { new Inner { Size = 1 }, new Inner { Size = 2 } } };
            // Paths are walked one segment at a time, with [n] indexing into a list.
            Assert.Equal(4.5m, ResultsTabularViewModel.Evaluate(row, "Summary.Size"));
            Assert.Equal(2m, ResultsTabularViewModel.Evaluate(row, "Items[1].Size"));
            // An index past the end of the list, or a property the row does not have, gives null
            // instead of throwing.
            Assert.Null(ResultsTabularViewModel.Evaluate(row, "Items[5].Size"));
            Assert.Null(ResultsTabularViewModel.Evaluate(row, "Missing.Size"));
        }

        [Fact]
        public async Task ExportedExtensionRowsHoldOnePairPerComponentUnderItsHeader()
        {
            var problem = Problems.DieselVillage(50m);
            // The library PV gets a size of 10 in its search space, so the optimization can
            // include PV and some case has one.
            var pv = new ObvoMex.Model.SimpleLibraryService(StaticBrinotiaBase.Library, true).CreateByName<PV>("");
            ((BelviNia.Model.Optimization.SearchSpace<decimal>)pv.OptimizationVariable.SearchSpace).Values.Add(10m);
            problem.Add(pv);
            var homer = new Homer { Problem = problem };
            await homer.CalculateAsync();
            var optimizationCase = homer.Results.SensitivityCases.Single().Cases.First(c => c.ResultSummary.HasPV[0]);
            optimizationCase.GetDetailedResults(homer.CalculatedProblem, CancellationToken.None, null);
            // Two named extension results replace whatever the detailed results held.
            optimizationCase.Result.Pvs[0].ExtensionResults = new List<Quantity> { new Quantity(1m, "kW") { Name = "A" }, new Quantity(2m, "kW") { Name = "B" } };

            var rows = new TabularExportUtils(homer.CalculatedProblem, optimizationCase, "").Table.Rows.Select(r => r.ToString()).ToList();
            // After the 11 fixed PV rows, one row per result name with one value and unit pair.
            var pvHeader = rows.FindIndex(r => r.StartsWith("PVs\t"));
            // The value column at index 1 is left out, so only the name and the unit are compared.
            Assert.Equal(new[] { "A", "kW" }, rows[pvHeader + 11].Split('\t').Where((c, i) => i != 1));
            Assert.Equal(new[] { "B", "kW" }, rows[pvHeader + 12].Split('\t').Where((c, i) => i != 1));
        }

        [Fact]
        public async Task UsableWindCapacityCountsEveryTurbineOfTheArchitecture()
        {
            var homer = new Homer { Problem = Problems.DieselVillage(50m) };
            await homer.CalculateAsync();
            var optimizationCase = homer.Results.SensitivityCases.Single().Cases.Single();
            // The generated time series are released by Cleanup in the finally block.
            var detailed = Homer.GenerateTimeSeries(homer.CalculatedProblem, optimizationCase.Cases, optimizationCase.ResultSummary);
            try
            {
                // Three turbines of one type, each peaking at 10 kW without losses, beside the 50 kW generator.
                var turbine = new WindTurbine();
                turbine.PowerCurve.Add(new PowerCurveEntry { WindSpeed = 12, PowerOutput = 10 });
                homer.CalculatedProblem.WindTurbines.Add(turbine);
                var result = detailed.ResultModels.Single();
                // The architecture holds three units of the turbine at index 0.
                result.SystemArchitecture.WindTurbines = new[] { new ArchitectureItem { Size = new Quantity(3m), Index = 0 } };
                var penetration = new RenewablePenetrationResultsViewModel(result, detailed.TimeSeries.Single(), optimizationCase.Cases, homer.CalculatedProblem);
                // The capacity metric at index 1 compares 3 × 10 = 30 kW of wind with 30 + 50 = 80
                // kW in total: 30 / 80 = 37.5%.
                Assert.Equal(37.5m, penetration.CapacityBasedRenewablePenetrationMetrics[1].Value);
            }
            finally
            {
                detailed.Cleanup();
            }
        }

        [Fact]
        public async Task ExportLeavesTheCostListAloneAndPutsEachLeftoverCashFlowHeaderAboveItsData()
        {
            var problem = Problems.DieselVillage(50m);
            // A system fixed capital cost gives the export an "Other" cash flow.
            problem.SimulationParameters.Economics.SystemFixedCapitalCostSensitivity[0] = 1000m;
            var pv = new ObvoMex.Model.SimpleLibraryService(StaticBrinotiaBase.Library, true).CreateByName<PV>("");
            ((BelviNia.Model.Optimization.SearchSpace<decimal>)pv.OptimizationVariable.SearchSpace).Values.Add(10m);
            // Not matching the DC side to the PV, together with its own cost entry of 500, gives
            // the PV a dedicated converter with a separate cash flow.
            pv.DcMatchToPv = false;
            pv.DcCostMatrix.Add(new BelviNia.Model.Optimization.Cost(500m, 0m, 0m, 0m));
            problem.Add(pv);
            var homer = new Homer { Problem = problem };
            await homer.CalculateAsync();
            var optimizationCase = homer.Results.SensitivityCases.Single().Cases.First(c => c.ResultSummary.HasPV[0]);
            optimizationCase.GetDetailedResults(homer.CalculatedProblem, CancellationToken.None, null);
            // The list is copied before exporting, so any change the export makes would show in
            // the comparison.
            var costs = optimizationCase.Result.ComponentCosts.ToList();

            var rows = new TabularExportUtils(homer.CalculatedProblem, optimizationCase, "").Table.Rows.Select(r => r.ToString()).ToList();
            // The cost list has no System or Other entry; the export leaves it as it was.
            Assert.Equal(costs, optimizationCase.Result.ComponentCosts);
            // "Other" and the PV's dedicated converter are both left over: each header sits right
            // above its own name row.
            foreach (var name in new[] { "Other", "PV Dedicated Converter" })
                Assert.Equal(name, rows[rows.FindIndex(r => r.StartsWith("Cash Flow: " + name + "\t")) + 1].Split('\t')[0]);
        }
    }
}
