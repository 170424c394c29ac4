/*
 * Runs the engine-backed calculation on diesel village problems and checks the summary of each
 * optimization case, the hourly time series of one case, the messages Engine.RunEngine gives on
 * failure, and that a generator with no fuel resource is still written. The tests that calculate
 * need CalculateAsync to finish before Results and CalculatedProblem are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Calculation;
using BelviNia.Model.Results;
using BelviNia.Serialization.Homer2Xml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The calculation through the engine program (the stand-in stubs/Engine, copied beside the
    /// tests as brinotia.exe, where StaticBrinotiaBase looks for it).
    /// </summary>
    public class CalculationTests
    {
        /// <summary>
        /// Expected annual consumption: 720 times 365, which is 262800.
        /// </summary>
        private const float ServedPerYear = 720f * 365;

        [Fact]
        public async Task CalculationGivesOneCasePerGeneratorSize()
        {
            // Two generator sizes give two optimization cases in the single sensitivity case; they
            // are sorted by size so index 0 is the 50 case.
            var homer = new Homer { Problem = Problems.DieselVillage(50m, 100m) };

            await homer.CalculateAsync();

            var cases = homer.Results.SensitivityCases.Single().Cases
                .Select(c => c.ResultSummary).OrderBy(s => s.Generators[0].Size).ToList();
            Assert.Equal(new[] { 50f, 100f }, cases.Select(s => s.Generators[0].Size));
            Assert.All(cases, s => Assert.Equal(ServedPerYear, s.AnnualElectricConsumption, 0));
            // 500 per kW of capital; the bigger generator also burns more fuel at no load.
            Assert.Equal(new[] { 25000f, 50000f }, cases.Select(s => s.CapitalCost));
            Assert.True(cases[1].FuelCost > cases[0].FuelCost);
            Assert.True(cases[1].NetPresentCost > cases[0].NetPresentCost);
        }

        [Fact]
        public async Task DetailedResultsOfOneCaseFollowTheLoad()
        {
            var homer = new Homer { Problem = Problems.DieselVillage(50m) };
            await homer.CalculateAsync();
            var optimizationCase = homer.Results.SensitivityCases.Single().Cases.Single();

            // Detailed results are built from the calculated problem and the case's own data; the
            // finally block makes Cleanup run even when an assert throws.
            var detailed = Homer.GenerateTimeSeries(homer.CalculatedProblem, optimizationCase.Cases, optimizationCase.ResultSummary);
            try
            {
                var series = detailed.TimeSeries.Single();
                // 8760 steps is one per hour of a 365-day year.
                Assert.Equal(8760, series.NumberOfTimesteps);
                var load = series.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad).Values;
                var generator = series.GetTimeSeriesColumn("Genset", TimeSeriesData.ColumnName.GeneratorPowerOutput).Values;
                // Generator output equals the load at every step, so the genset alone serves it,
                // and the load adds up to ServedPerYear.
                Assert.Equal(load, generator);
                Assert.Equal((decimal)ServedPerYear, load.Sum());
                // The detailed net present cost must match the summary's to zero decimal places.
                Assert.Equal(optimizationCase.ResultSummary.NetPresentCost, (float)detailed.ResultModels.Single().CostSummary.TotalNetPresentCost.Value, 0);
            }
            finally
            {
                detailed.Cleanup();
            }
        }

        [Fact]
        public void EngineRunFailsWithTheCodesMessage()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            try
            {
                var missing = Path.Combine(directory, "problem.json");
                // A path with no file fails with a message that names that path.
                var result = Engine.RunEngine(directory, missing, Engine.EngineRun.Standard);
                Assert.False(result.Success);
                Assert.Equal("Calculation failure, no file at: " + missing, result.ErrorMessage);

                // A problem the engine cannot read: the engine exits non-zero.
                File.WriteAllText(missing, "not a problem");
                // The file now exists, so the failure comes from the engine's exit code and the
                // message reports that code.
                result = Engine.RunEngine(directory, missing, Engine.EngineRun.Standard);
                Assert.False(result.Success);
                Assert.NotEqual(0, result.ExitCode);
                Assert.Equal("Exit Code: " + result.ExitCode, result.ErrorMessage);
            }
            finally
            {
                // Recursive delete also removes the problem file written above.
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void GeneratorWhoseFuelWasNotFoundIsStillWrittenForTheEngine()
        {
            var problem = Problems.DieselVillage(50m);
            // A null fuel resource stands for a fuel that was not found; Save with an empty
            // file-name map must still write the generator's name.
            problem.Generators[0].FuelResource = null;
            var writer = new StringWriter();

            problem.Save(writer, new Homer2XmlWriterContext(problem) { TimeSeriesFileNames = new Dictionary<string, string>() });

            Assert.Contains("Genset", writer.ToString());
        }
    }
}
