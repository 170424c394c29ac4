using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BelviNia.Genability;
using BelviNia.Genability.Model;
using BelviNia.Genability.Model.Requests;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;
using BelviNia.Utils;
using Stubs.Genability;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tariff calls of GenabilityService, against the local stand-in of the tariff API
    /// (stubs/Genability) and its made-up tariffs: Sunvale Electric serves ZIP 94086 with the tiered
    /// tariff 5001 and the time-of-use tariff 5002.
    /// </summary>
    public class TariffServiceTests
    {
        private static readonly DateTime July2023 = new DateTime(2023, 7, 1);

        public TariffServiceTests()
        {
            TariffApi.Start();
        }

        /// <summary>
        /// Reads a tariff and everything it refers to into a utility model, the way the tariff
        /// import fills one.
        /// </summary>
        private static async Task<GenabilityUtilityModel> ReadModel(GenabilityService service, int masterTariffId)
        {
            var tariff = await service.RetrieveTariff(masterTariffId, July2023);
            return new GenabilityUtilityModel
            {
                Tariff = tariff,
                Calendars = await service.GetCalendar(tariff, July2023.Year),
                Seasons = await service.GetSeasonIds(tariff),
                VariableRates = await service.GetVariableRates(tariff, July2023.Year),
                VariableLimitKeys = await service.GetVariableLimitKeys(tariff),
                LookbackTimeOfUseIds = await service.AddLookbackTimeOfUseObjects(tariff),
                PropertyKeys = await service.GetVariableFactorKeys(tariff),
            };
        }

        [Fact]
        public async Task TariffsFoundByZipAreReadIntoTheUtilityModel()
        {
            var service = new GenabilityService();

            var found = await service.GetTariffsByZipCode("94086");
            Assert.Equal(new[] { 5001, 5002 }, found.Results.Select(t => t.MasterTariffId));

            var model = await ReadModel(service, found.Results[1].MasterTariffId);
            var onPeak = model.Tariff.Rates.Single(r => r.RateName == "Summer On-Peak Energy");
            Assert.Equal(0.40, onPeak.RateBands.Single().RateAmount);
            Assert.Equal("Summer", onPeak.TimeOfUse.Season.SeasonName);
            Assert.Equal(14, onPeak.TimeOfUse.TouPeriods.Single().FromHour);
            Assert.Equal(new[] { 101, 102 }, model.Seasons.Select(s => s.SeasonId));
            Assert.Equal(201, model.LookbackTimeOfUseIds.Single().TouId);
            Assert.Contains(model.Calendars.Single().Calendars, e => e.EventName == "Independence Day" && e.StartDateTime == "2023-07-04");
            Assert.Equal(12, model.VariableRates.Single().Lookups.Count);
            Assert.Equal("publicPurposeFactorSV", model.PropertyKeys.Single().KeyName);
        }

        [Fact]
        public async Task VariableRatesOfAYearWithoutLookupsFallBackToTheLastYearWithThem()
        {
            var service = new GenabilityService();
            var tariff = await service.RetrieveTariff(5001, July2023);

            // The fuel adjustment is published up to the end of 2023; its last value is carried
            // through 2024 and to the end of 2025.
            var lookups = (await service.GetVariableRates(tariff, 2025)).Single().Lookups;

            Assert.Equal(14, lookups.Count);
            Assert.Equal(new DateTime(2023, 1, 1), lookups.First().FromDateTime);
            Assert.Equal(new DateTime(2026, 1, 1), lookups.Last().ToDateTime);
        }

        [Fact]
        public async Task AMonthOfUsageIsPricedWithTheTariffRates()
        {
            var service = new GenabilityService();

            var cost = await service.CalculateTariff(new CalculationParameters
            {
                MasterTariffId = 5001,
                FromDateTime = "2023-07-01T00:00:00",
                ToDateTime = "2023-08-01T00:00:00",
                DetailLevel = "RATE",
                PropertyInputs = new List<PropertyData> { new PropertyData { KeyName = "consumption", DataValue = "600", Unit = "kWh" } }
            });

            // $10 customer charge; the baseline of 16 kWh a day for 31 days at 0.20, the rest at
            // 0.30; July's fuel adjustment of 0.024 on all of it.
            var result = cost.Results.Single();
            Assert.Equal(new[] { 496.0, 104.0 }, result.Items.Where(i => i.RateName == "Energy Charge").Select(i => i.Quantity.Value));
            Assert.Equal(10 + 496 * 0.20 + 104 * 0.30 + 600 * 0.024, result.TotalCost.Value, 6);
        }

        [Fact]
        public async Task TwoTariffsAreMergedWithTheirCollidingKeysRenamed()
        {
            var service = new GenabilityService();
            var tiered = await ReadModel(service, 5001);
            var timeOfUse = await ReadModel(service, 5002);

            CombineTariffsUtils.CombineTariffs(tiered, timeOfUse);

            Assert.Equal("Residential Tiered Service and Time-of-Use Service", tiered.Tariff.TariffName);
            Assert.Equal(5001 + BrinotiaTariffVersion.TariffBuilderMasterTariffId, tiered.Tariff.MasterTariffId);
            Assert.Equal(10, tiered.Tariff.Rates.Count);
            // Both tariffs use the fuel adjustment lookups and the territory baseline: the second
            // one's take new names, and its rates follow them.
            Assert.Equal(new[] { "fuelAdjustmentSV", "fuelAdjustmentSVA" }, tiered.VariableRates.Select(v => v.Name));
            Assert.Equal("fuelAdjustmentSVA", tiered.Tariff.Rates.Last().VariableRateKey);
            Assert.Equal(new[] { "territoryBaselineSV", "summerOnPeakDemand", "territoryBaselineSVA" },
                tiered.Tariff.Properties.Select(p => p.KeyName));
            Assert.Equal(2, tiered.Seasons.Count);
            // The second model itself is left as it was.
            Assert.Equal("fuelAdjustmentSV", timeOfUse.VariableRates.Single().Name);
        }

        [Fact]
        public void TwoTariffsWithTheSameSeasonIdsKeepTheirSeasonsApart()
        {
            GenabilityUtilityModel Model() => new GenabilityUtilityModel
            {
                Tariff = new Tariff(),
                Seasons = new List<TariffSeason> { new TariffSeason { SeasonId = 1 }, new TariffSeason { SeasonId = 2 } },
            };
            var combined = Model();

            CombineTariffsUtils.CombineTariffs(combined, Model());

            Assert.Equal(new[] { 1, 2, 3, 4 }, combined.Seasons.Select(s => s.SeasonId));
        }

        [Fact]
        public async Task ATariffTheApiDoesNotHoldIsReadAsNothing()
        {
            var service = new GenabilityService();

            Assert.Null(await service.RetrieveTariff(9999, July2023));
            var error = await Assert.ThrowsAsync<GenabilityHttpClientException>(
                () => service.RetrieveTariffPropertiesOnly(9999, GenabilityService.ConvertToDateString(July2023)));
            Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
        }
    }

    /// <summary>
    /// Starts the tariff API stand-in once for the test run and points the client's base address
    /// at it.
    /// </summary>
    internal static class TariffApi
    {
        private static readonly Lazy<GenabilityServer> Server = new Lazy<GenabilityServer>(() =>
        {
            var server = new GenabilityServer();
            server.Start();
            GenabilityHttpClient.DefaultBaseAddress = server.BaseAddress;
            return server;
        });

        public static void Start() => _ = Server.Value;
    }
}
