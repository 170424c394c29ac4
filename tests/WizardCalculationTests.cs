using System.Linq;
using System.Threading.Tasks;
using BelviNia.Model.Resources;
using Wizards;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The setup wizard's model as its summary step builds it, calculated through the engine stand-in, with the
    /// resource host and the location services at their stand-ins.
    /// </summary>
    [Collection("Shared settings")]
    public class WizardCalculationTests : IClassFixture<LibraryServerFixture>, IClassFixture<WebServicesFixture>
    {
        public WizardCalculationTests(LibraryServerFixture library, WebServicesFixture services)
        {
            library.PointClients();
            services.PointServices();
        }

        [Fact]
        public async Task WizardModelWithGridAndPvCalculatesToFeasibleCases()
        {
            // The summary step's copy of the steps' starting answers, with grid purchases on and no battery.
            var wizard = new HomerWizard("")
            {
                Title = "Project",
                DiscountRate = 6m,
                Locale = new Locale(-105.27m, 40.01m),
                AnnualAverageLoad = 20m,
                DefaultProfile = WizardBase.LoadProfile.Residential,
                GridPurchase = true,
                PurchasePrice = 0.10m,
                SaleChoice = WizardBase.GridSalesChoices.FeedIn,
                SalePrice = 0.05m,
                UseGeneratorChoice = WizardBase.UseGeneratorChoices.MightWantOne,
                GeneratorSize = 5m,
                GeneratorCost = 500m,
                FuelCost = 1m,
                UsePv = true,
                PvCost = 3000m,
            };
            Assert.True(await wizard.CacheLocaleData());
            var homer = await wizard.SetupProblemAsync();

            await homer.CalculateAsync();

            // Five PV sizes between the PV optimizer's bounds, each with the generator sized to the peak load.
            var cases = homer.Results.SensitivityCases.Single().Cases.Select(c => c.ResultSummary).ToList();
            Assert.Equal(5, cases.Count);
            // Without PV the grid, cheaper than the generator's fuel, serves the whole load at its power price.
            var gridOnly = cases.Single(s => !s.HasPV[0]);
            Assert.True(gridOnly.Generators[0].Size > 0);
            Assert.Equal(0f, gridOnly.Generators[0].ElectricalProduction);
            Assert.Equal(20f * 365, gridOnly.Grid.TotalAnnualEnergyPurchased, 0);
            Assert.Equal(0.10f * gridOnly.Grid.TotalAnnualEnergyPurchased, gridOnly.Grid.PowerCost, 1);
            // The largest PV sells its excess at the sellback rate.
            var solar = cases.OrderBy(s => s.PVs[0]?.Size ?? 0).Last();
            Assert.True(solar.Grid.TotalAnnualEnergySold > 0);
            Assert.Equal(0.05f * solar.Grid.TotalAnnualEnergySold, solar.Grid.SalesIncome, 1);
        }

        [Fact]
        public async Task QuickStartModelWithGridAndPvCalculatesToFeasibleCasesThatBuyFromTheGrid()
        {
            var wizard = new QuickStartWizard("")
            {
                Title = "Project",
                DiscountRate = 6m,
                Locale = new Locale(-105.27m, 40.01m),
                AnnualAverageLoad = 20m,
                DefaultProfile = WizardBase.LoadProfile.Commercial,
                GridPurchase = true,
                PurchasePrice = 0.18m,
                SaleChoice = WizardBase.GridSalesChoices.AnnualNet,
                UseGeneratorChoice = WizardBase.UseGeneratorChoices.None,
                UsePv = true,
                PvCost = 3000m,
            };
            Assert.True(await wizard.CacheLocaleData());
            var homer = await wizard.SetupProblemAsync();

            await homer.CalculateAsync();

            // The grid's purchase capacities, 0 and twice the peak load, are tried as the PV sizes are: the
            // feasible systems, which the model keeps, buy from the grid and serve the load of 20 kWh a day.
            var feasible = homer.Results.SensitivityCases.SelectMany(s => s.Cases).Select(c => c.ResultSummary).ToList();
            Assert.NotEmpty(feasible);
            Assert.All(feasible, s => Assert.Equal(20f * 365, s.AnnualElectricConsumption, 0));
            Assert.Contains(feasible, s => s.Grid.Size > 0 && s.Grid.TotalAnnualEnergyPurchased > 0);
        }
    }
}
