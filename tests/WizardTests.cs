/*
 * Builds whole problems from wizard answers after NoNetwork.Ensure runs, so every location lookup
 * fails and the tests show what each wizard does without those services. The quick-start wizard
 * still builds a problem, filling the gaps with defaults: a GMT time zone, an empty place name and
 * no solar or wind resources. The general wizard returns null, and naming a generator the library
 * lacks throws. Answers builds a new wizard on every call, so a test that changes one answer does
 * not affect the others.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Model.Grids;
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;
using ObvoMex.Model;
using Wizards;
using Xunit;

namespace Tests
{
    [Collection("Shared settings")]
    public class WizardTests
    {
        public WizardTests()
        {
            NoNetwork.Ensure();
        }

        /// <summary>
        /// The property is expression-bodied, so each call returns a fresh wizard and edits such as
        /// SelectedGenerator stay inside one test.
        /// </summary>
        private static QuickStartWizard Answers() => new QuickStartWizard("tester")
        {
            Title = "Island clinic",
            DiscountRate = 8m,
            InflationRate = 2m,
            AnnualAverageLoad = 40m,
            DefaultProfile = WizardBase.LoadProfile.Community,
            GridPurchase = true,
            PurchasePrice = 0.25m,
            SaleChoice = WizardBase.GridSalesChoices.MonthlyNet,
            SalePrice = 0.05m,
            UseGeneratorChoice = WizardBase.UseGeneratorChoices.Maybe,
            GeneratorCost = 500m,
            UsePv = true,
            PvCost = 2500m,
            UseBattery = true,
            BatteryCost = 300m,
            BatteryQuantity = new[] { 0, 10, 10, 20 },
            ConverterCost = 300m,
            ConverterSize = new[] { 0m, 25m },
            Locale = new Locale(-149.9m, 61.2m)
        };

        [Fact]
        public async Task QuickStartBuildsAWholeProblemWithoutLocationServices()
        {
            var wizard = Answers();
            var problem = (await wizard.SetupProblemAsync()).Problem;

            Assert.Equal("Island clinic", problem.ProjectTitle);
            // The discount rate of 8 is spread to 0.3×, 1× and 3× of itself, giving 2.4, 8 and 24,
            // the same spread the fuel cost gets below.
            Assert.Equal(new[] { 2.4m, 8m, 24m }, problem.SimulationParameters.Economics.InterestRateSensitivity.ToArray());
            Assert.Equal(new[] { "HOMER Cycle Charging", "HOMER Load Following" }, problem.Controllers.Select(x => x.Name).ToArray());
            Assert.Equal(2m, problem.SimulationParameters.Constraints.MaximumAnnualCapacityShortageSensitivity[0]);

            Assert.Equal(40m, problem.ElectricLoad1.ScaledAnnualAverageSensitivity[0]);
            // The community profile, scaled to that daily average, has a peak; the grid may buy up to twice it.
            Assert.True(problem.ElectricLoad1.ScaledPeak > 0m);
            // Twice the peak is rounded to two places and placed before 0, following the
            // large-to-small order of the other search spaces.
            Assert.Equal(new[] { Math.Round(problem.ElectricLoad1.ScaledPeak * 2m, 2), 0m }, problem.Grid.PurchaseCapacityOptimization.ToArray());
            Assert.True(problem.Grid.NetMetering);
            // The MonthlyNet sales choice turns net metering on with a monthly period.
            Assert.Equal(MeteringPeriod.Monthly, problem.Grid.NetMeteringPeriod);
            Assert.Equal(0.25m, problem.Grid.ConnectionRates[0].GridPowerPriceSensitivity[0]);

            // "Maybe" leaves the generator optional; a zero fuel cost becomes 1 and spans 0.3 to 3.
            var genset = problem.Generators.Single();
            Assert.False(genset.AlwaysIncluded);
            Assert.Equal(new[] { 0.3m, 1.0m, 3.0m }, genset.FuelResource.FuelCostSensitivity.ToArray());

            Assert.Equal(2500m, problem.Pvs.Single().OptimizationVariable.CostTable.Costs.Single().Initial);
            // Search spaces from the answers lose repeats and run from large to small.
            var battery = problem.Storage.Single();
            Assert.Equal("Generic 1kWh Lead Acid", battery.Name);
            // The answers 0, 10, 10 and 20 become 20, 10 and 0: the repeated 10 is dropped and the
            // rest are sorted in descending order.
            Assert.Equal(new[] { 20, 10, 0 }, ((SearchSpace<int>)battery.OptimizationVariables[0].SearchSpace).Values.ToArray());
            // The converter answers 0 and 25 are reversed in the same way.
            Assert.Equal(new[] { 25m, 0m }, problem.Converter.CapacityOptimization.ToArray());

            // The location services could not be reached: no place, no time zone, no resources.
            Assert.Equal("Etc/GMT", problem.Locale.TimeZoneId);
            Assert.Equal("", problem.Locale.Name);
            Assert.Empty(problem.SolarResources);
            Assert.Empty(problem.WindResources);
        }

        [Fact]
        public async Task GeneralWizardGivesNoProblemWhenTheLocationCannotBeLookedUp()
        {
            // These are the same location and PV answers, but this wizard does not fall back to
            // defaults when the lookup fails.
            var wizard = new BrinotiaWizard("tester") { AnnualAverageLoad = 10m, UsePv = true, PvCost = 2000m, Locale = new Locale(-149.9m, 61.2m) };
            Assert.Null(await wizard.SetupProblemAsync());
        }

        [Fact]
        public async Task QuickStartStopsAtAnItemTheLibraryDoesNotHold()
        {
            var wizard = Answers();
            wizard.SelectedGenerator = "Steam engine";
            // A selected item that the library does not hold stops the build with a
            // LibraryException instead of being skipped.
            await Assert.ThrowsAsync<LibraryException>(() => wizard.SetupProblemAsync());
        }
    }
}
