/*
 * Reproduces the tariff editor's file handling and bill calculation without its window. NewTariff
 * and Rate build a model the way the editor does, and Save and Open carry it through indented JSON
 * and the same post-load steps. The tests check that rates, identifiers and the holiday calendar
 * survive, and that missing lists are recreated. They also check that a flat load calculated for a
 * year is billed in each rate category as the tariff says. Each file test writes its own temp file
 * and deletes it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tariff editor (009_TariffBuilder) keeps its document as a 005 GenabilityUtilityModel. These tests
    /// go through the same model calls as its MainWindowViewModel (which needs WPF): New() builds the model,
    /// DoSave writes it with JsonConvert.SerializeObject(Model, Formatting.Indented), Open reads it with
    /// JsonConvert.DeserializeObject, runs BrinotiaTariffVersion.CorrectTariffBuilderBugs, stamps the current
    /// version and fills missing lists.
    /// </summary>
    public class TariffBuilderTests
    {
        /// <summary>A fresh tariff as MainWindowViewModel.New makes it.</summary>
        private static GenabilityUtilityModel NewTariff()
        {
            // Every list starts non-null, so the model is saved with empty arrays. The single
            // Holidays calendar with id 900 is the same one that Open recreates for a file that
            // has none.
            return new GenabilityUtilityModel
            {
                Tariff = new Tariff
                {
                    MasterTariffId = BrinotiaTariffVersion.TariffBuilderMasterTariffId,
                    BrinotiaVersion = BrinotiaTariffVersion.TariffBrinotiaVersion,
                    Currency = "USD",
                    TariffName = "New tariff from builder",
                    TariffCode = "TB1",
                    Properties = new ObservableCollection<TariffProperty>(),
                    Rates = new ObservableCollection<TariffRate>()
                },
                VariableRates = new List<VariableRate>(),
                Seasons = new List<TariffSeason>(),
                Calendars = new List<Calendar>(new[]
                {
                    new Calendar
                    {
                        Name = "Holidays",
                        CalendarId = 900,
                        TranslateFrom2016 = false,
                        Calendars = new List<CalendarResult>(),
                    }
                }),
                LookbackTimeOfUseIds = new List<TariffTimeOfUse>()
            };
        }

        /// <summary>A year-round rate as the editor's rate dialogs start one (RateEdit view models).</summary>
        private static TariffRate Rate(string name, string chargeType, double amount, string unit)
        {
            // Each rate has one band, so tests can read RateBands.Single(). Its season runs from
            // month 1 day 1 to month 12 day 31, which makes every month carry the charge in the
            // bill test.
            return new TariffRate
            {
                MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId,
                RateName = name,
                RateBands = new ObservableCollection<TariffRateBand> { new TariffRateBand { RateAmount = amount, RateUnit = unit } },
                ChargePeriod = "MONTHLY",
                TransactionType = "BUY",
                BrinotiaTransactionType = "NetPurchase",
                RateGroupName = "New group",
                TimeOfUse = new TariffTimeOfUse
                {
                    TouType = "ON_PEAK",
                    TouName = "On peak",
                    TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>(),
                    Season = new TariffSeason { SeasonFromDay = 1, SeasonFromMonth = 1, SeasonToDay = 31, SeasonToMonth = 12 }
                },
                ChargeType = chargeType
            };
        }

        /// <summary>MainWindowViewModel.DoSave: the model, indented JSON, to the file.</summary>
        private static void Save(GenabilityUtilityModel model, string filename)
        {
            // Open's output is saved through this same call in the round-trip test, so the
            // byte-for-byte comparison compares files written the same way.
            File.WriteAllText(filename, JsonConvert.SerializeObject(model, Formatting.Indented));
        }

        /// <summary>MainWindowViewModel.Open after the file dialog.</summary>
        private static GenabilityUtilityModel Open(string filename)
        {
            var model = JsonConvert.DeserializeObject<GenabilityUtilityModel>(File.ReadAllText(filename));
            // The correction runs on the model as it was read, before the version is overwritten
            // and before any missing list is filled in.
            BrinotiaTariffVersion.CorrectTariffBuilderBugs(model);
            // Whatever version the file held, the opened model reports the current one, which the
            // round-trip test asserts.
            model.Tariff.BrinotiaVersion = BrinotiaTariffVersion.TariffBrinotiaVersion;
            // Any file without calendars gets the same single Holidays calendar that NewTariff
            // creates.
            if (model.Calendars == null)
            {
                model.Calendars = new List<Calendar>(new[]
                {
                    new Calendar { Name = "Holidays", CalendarId = 900, TranslateFrom2016 = false, Calendars = new List<CalendarResult>() }
                });
            }
            // Null lists become empty ones, and lists present in the file are kept as read.
            model.VariableRates = model.VariableRates ?? new List<VariableRate>();
            model.Seasons = model.Seasons ?? new List<TariffSeason>();
            model.LookbackTimeOfUseIds = model.LookbackTimeOfUseIds ?? new List<TariffTimeOfUse>();
            return model;
        }

        [Fact]
        public void TariffSavedAsJsonAndOpenedAgainKeepsItsRates()
        {
            var model = NewTariff();
            // Three charge types, one for each bill category the bill test sums: consumption,
            // demand and fixed.
            model.Tariff.Rates.Add(Rate("Energy charge", "CONSUMPTION_BASED", 0.12, "COST_PER_UNIT"));
            model.Tariff.Rates.Add(Rate("Demand charge", "DEMAND_BASED", 15.5, "COST_PER_UNIT"));
            model.Tariff.Rates.Add(Rate("Customer charge", "FIXED_PRICE", 10, "COST_PER_UNIT"));

            // The GUID keeps concurrent runs from sharing a file, and the outer finally deletes it
            // whatever the outcome.
            var file = Path.Combine(Path.GetTempPath(), "TariffBuilderTests-" + System.Guid.NewGuid().ToString("N") + ".json");
            try
            {
                Save(model, file);
                var opened = Open(file);

                Assert.Equal("New tariff from builder", opened.Tariff.TariffName);
                Assert.Equal("TB1", opened.Tariff.TariffCode);
                Assert.Equal("USD", opened.Tariff.Currency);
                Assert.Equal(BrinotiaTariffVersion.TariffBuilderMasterTariffId, opened.Tariff.MasterTariffId);
                Assert.Equal(BrinotiaTariffVersion.TariffBrinotiaVersion, opened.Tariff.BrinotiaVersion);
                Assert.Equal(new[] { "Energy charge", "Demand charge", "Customer charge" }, opened.Tariff.Rates.Select(r => r.RateName));
                Assert.Equal(new[] { "CONSUMPTION_BASED", "DEMAND_BASED", "FIXED_PRICE" }, opened.Tariff.Rates.Select(r => r.ChargeType));
                // RateAmount is a nullable double, so the expected array is double? so that it can
                // be compared element by element.
                Assert.Equal(new double?[] { 0.12, 15.5, 10 }, opened.Tariff.Rates.Select(r => r.RateBands.Single().RateAmount));
                Assert.All(opened.Tariff.Rates, r =>
                {
                    Assert.Equal("BUY", r.TransactionType);
                    Assert.Equal("NetPurchase", r.BrinotiaTransactionType);
                    Assert.Equal(12, r.TimeOfUse.Season.SeasonToMonth);
                });
                Assert.Equal(900, opened.Calendars.Single().CalendarId);

                // Saved again unchanged, the file is the same.
                var file2 = file + ".2.json";
                try
                {
                    Save(opened, file2);
                    // Identical text shows that the version stamp and list filling in Open change
                    // nothing in a model that was already complete.
                    Assert.Equal(File.ReadAllText(file), File.ReadAllText(file2));
                }
                finally
                {
                    File.Delete(file2);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TariffFileWithoutListsOpensWithEmptyListsAndTheHolidayCalendar()
        {
            var model = NewTariff();
            model.Tariff.Rates.Add(Rate("Energy charge", "CONSUMPTION_BASED", 0.2, "COST_PER_UNIT"));
            // By default the JSON serializer writes these properties as null, so Open has to
            // rebuild all four.
            model.Calendars = null;
            model.Seasons = null;
            model.VariableRates = null;
            model.LookbackTimeOfUseIds = null;

            var file = Path.Combine(Path.GetTempPath(), "TariffBuilderTests-" + System.Guid.NewGuid().ToString("N") + ".json");
            try
            {
                Save(model, file);
                var opened = Open(file);

                // The rate still reads back, so the null lists do not disturb the tariff itself.
                Assert.Equal(0.2, opened.Tariff.Rates.Single().RateBands.Single().RateAmount);
                Assert.Equal("Holidays", opened.Calendars.Single().Name);
                Assert.Empty(opened.Seasons);
                Assert.Empty(opened.VariableRates);
                Assert.Empty(opened.LookbackTimeOfUseIds);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The editor's Compute Bill (003 TariffEditViewModel.ComputeBill through UtilityViewModel and
        /// VisualRateViewModel.ComputeBill): a problem with the test load and a utility holding the tariff is
        /// calculated by the engine, and the bill is the utility grid's monthly costs by category
        /// (ResultModel.ComplexGrid.Rates).
        /// </summary>
        [Fact]
        public async Task BillOfASmallLoadFollowsTheRatesOfTheTariff()
        {
            var model = NewTariff();
            model.Tariff.Rates.Add(Rate("Energy charge", "CONSUMPTION_BASED", 0.12, "COST_PER_UNIT"));
            model.Tariff.Rates.Add(Rate("Demand charge", "DEMAND_BASED", 15.5, "COST_PER_UNIT"));
            model.Tariff.Rates.Add(Rate("Customer charge", "FIXED_PRICE", 10, "COST_PER_UNIT"));

            // 10 kW all year: 87,600 kWh, a 10 kW peak every month.
            var problem = Problems.Empty();
            problem.LoadFancy.Add(new Electric(new Imported(Enumerable.Repeat(10f, 8760), 2007, 2007)) { Name = "Test Load" });
            var utility = new Utility { Model = model, ConsiderSystemsWithoutGrid = false };
            // The utility carries the whole tariff model, and its name and abbreviation are copied
            // from the tariff.
            utility.Name = model.Tariff.TariffName;
            utility.Abbreviation = model.Tariff.TariffCode;
            problem.Utilities.Add(utility);
            var homer = new Homer { Problem = problem };

            // Results is read only after the calculation has completed.
            await homer.CalculateAsync();

            // Takes the first case of the first sensitivity case and builds its result model for
            // this problem; ComplexGrid holds each rate's costs by month.
            var bill = homer.Results.SensitivityCases[0].Cases[0].GetResultModel(homer.Problem, null).ComplexGrid;
            // Sums the monthly costs of every rate in a category and skips entries flagged Annual,
            // so a yearly figure is not counted on top of the months.
            decimal Sum(ComplexRateCategory category) =>
                bill.Rates.Where(r => r.Category == category).SelectMany(r => r.Months).Where(m => !m.Annual).Sum(m => m.Cost);
            // Energy: 87,600 kWh × 0.12 = 10,512. The last argument is the precision, 2 decimal
            // places.
            Assert.Equal(87600m * 0.12m, Sum(ComplexRateCategory.Energy), 2);
            // Demand: 12 months × 10 kW × 15.5 = 1,860. Fixed: 12 months × 10 = 120.
            Assert.Equal(12 * 10m * 15.5m, Sum(ComplexRateCategory.Demand), 2);
            Assert.Equal(12 * 10m, Sum(ComplexRateCategory.Fixed), 2);
        }
    }
}
