using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Outages;
using BelviNia.Model.RevenueStreams;
using ObvoMex.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules of the model that calculations, imports and wizards rest on.
    /// </summary>
    public class ModelRulesTests
    {
        [Fact]
        public async Task TwoSensitivityVariablesAndTwoSearchSpacesGiveEveryCaseByName()
        {
            var problem = Problems.DieselVillage(50m, 100m);
            // Each sensitivity list gets a second value, so two sensitivity variables with two
            // values each give 2 × 2 = 4 sensitivity cases.
            problem.FuelResources[0].FuelCostSensitivity.Add(1.5m);
            problem.SimulationParameters.Economics.SystemFixedCapitalCostSensitivity.Add(1000m);
            var second = new Generator { Name = "Second genset", IsAc = true, FuelResource = problem.FuelResources[0] };
            second.CapacityOptimization.Clear();
            second.CapacityOptimization.Add(0m);
            second.CapacityOptimization.Add(30m);
            // The second generator's search space {0, 30} adds an optimization variable; with two
            // options per variable each sensitivity case holds 2 × 2 = 4 cases, and each case must
            // be named differently.
            problem.Generators.Add(second);
            var homer = new Homer { Problem = problem };

            await homer.CalculateAsync();

            var sensitivities = homer.Results.SensitivityCases.Select(s => s.Cases[0].Sensitivity).OrderBy(s => s).ToList();
            // Four distinct strings show every combination of the two variables gets its own
            // sensitivity label, each naming the fixed capital cost.
            Assert.Equal(4, sensitivities.Distinct().Count());
            Assert.All(sensitivities, s => Assert.Contains("FixedCapitalCost", s));
            foreach (var sensitivity in homer.Results.SensitivityCases)
            {
                var names = sensitivity.Cases.Select(c => c.ResultSummary.CaseName).Distinct().ToList();
                Assert.Equal(4, names.Count);
                // One line per variable, sorted by id whichever order the summary added them in.
                Assert.All(names, n => Assert.Equal(n.Split('\n').OrderBy(l => l, System.StringComparer.Ordinal), n.Split('\n')));
            }
        }

        [Fact]
        public void ADeferrableChargerOfZeroMeanDurationDrawsNothing()
        {
            var charger = new DeferrableCharger
            {
                PlugQuantity = 2, MaxPowerPerPlug = 7, ScaledAverageDailyCharges = new Variable<decimal> { 24m },
                DurationMeanHours = 0, DurationVariabilityPercent = 20,
            };
            charger.ElectricVehiclePopulation.Add(new EvDeferrableProperties { Name = "Car", Frequency = 1, MaxPower = 7, AverageEnergyRequired = 20 });
            // Every weekday weight is set to 1, so an empty result cannot come from a day that has
            // no charging.
            for (var i = 0; i < charger.Weekdays.Count; i++) charger.Weekdays[i] = 1;

            // Every drawn duration is zero, so no session charges anything.
            Assert.True(charger.IsZeroLoad);
            Assert.Empty(charger.GetChargingSessions(24m, 2007, 1));
        }

        [Fact]
        public void AWindTurbineOfZeroCapacityIsSearchedUpToTheFloor()
        {
            var problem = Problems.DieselVillage(50m);
            var turbine = new WindTurbine { Name = "Turbine", Capacity = 0, Optimizer = new BelviNia.Model.Components.Optimizer { UseOptimizer = true } };

            // With capacity 0 there is nothing to scale the search from, so the upper bound falls
            // back to the floor: 0.3 / 0.01 = 30.
            turbine.PrepareForCalculate(problem);

            // The floor is 0.3 over the library's design precision of 0.01.
            Assert.Equal(30m, turbine.Optimizer.UpperBound);
        }

        [Fact]
        public void ThePeakLoadAddsTheLoadsTogether()
        {
            var problem = Problems.DieselVillage(50m);
            // A constant 10 on each of the 8760 hours; the asserted 50 means this load is added to
            // the village load's peak rather than compared with it.
            problem.LoadFancy.Add(new Electric(new Imported(Enumerable.Repeat(10f, 8760), 2007, 2007)));

            Assert.Equal(50m, BelviNia.Utils.OptimizerUtils.TotalPeakLoad(problem));
        }

        [Fact]
        public void AnOutageRunningPastTheYearEndStopsAtTheLastStep()
        {
            // Starts on the last day of the year and lasts 3 days, so two of those days fall past
            // the end.
            var outages = new MultidayOutages { StartDate = new DateTime(2018, 12, 31), DurationDays = new Variable<decimal> { 3 } };

            var series = outages.OutageTimeseries(8760, 1, null);

            // The series keeps its 8760 steps instead of growing: only the last day's 24 hours are
            // marked, and the final step is still in the outage.
            Assert.Equal(8760, series.Count);
            Assert.Equal(24, series.Sum());
            Assert.Equal(1, series.Last());
        }

        [Fact]
        public void RemovingAnInvalidSensitivityValueUnblocksTheCalculation()
        {
            var storage = new Storage();
            // The added 0 becomes the entry at index 1, which the list flags as invalid and which
            // blocks calculation.
            storage.AugmentationDegradationLimitSensitivity.Add(0m);
            Assert.True(storage.AugmentationDegradationLimitSensitivity.CantBeCalculated);

            // Removing that entry must clear both the error and the blocking flag, not only the
            // list contents.
            storage.AugmentationDegradationLimitSensitivity.RemoveAt(1);

            Assert.False(storage.AugmentationDegradationLimitSensitivity.HasErrors);
            Assert.False(storage.AugmentationDegradationLimitSensitivity.CantBeCalculated);
        }

        [Fact]
        public void AFlywheelWithoutAnOperatingReserveDischargesNothing()
        {
            Assert.Equal(0m, new FlywheelEnergyModel().MaximumDischargePower);

            // Nor does a reserve without a positive value stop the search space from being sized.
#pragma warning disable CS0618 // the legacy flywheel, as older library items hold it
            var flywheel = Storage.Create(new Flywheel { ChargeDischargeCapacity = 0 });
#pragma warning restore CS0618
            // An integer optimizer is set by hand and enabled, so PrepareForCalculate has to size
            // its upper bound even though the flywheel's capacity is 0; 30 is the bound expected.
            flywheel.OptimizationVariables[0].Optimizer = new Optimizer<int>();
            flywheel.OptimizationVariables[0].UseOptimizer = true;
            flywheel.PrepareForCalculate(Problems.DieselVillage(50m));
            Assert.Equal(30, ((Optimizer<int>)flywheel.OptimizationVariables[0].Optimizer).UpperBound);
        }

        [Fact]
        public void AContractModeReadBackStaysAsSaved()
        {
            var serializer = new DataContractSerializer(typeof(ContractedComponentCapacity));
            using var stream = new MemoryStream();
            // Only ContractMode is set, so the object read back is otherwise incomplete.
            serializer.WriteObject(stream, new ContractedComponentCapacity { ContractMode = ContractMode.Optimize });
            stream.Position = 0;

            var read = (ContractedComponentCapacity)serializer.ReadObject(stream);

            Assert.Equal(ContractMode.Optimize, read.ContractMode);
            // The read copy must report its errors too, without any property being set again after
            // deserialization.
            Assert.True(read.HasErrors);
        }

        [Fact]
        public void ACategoryKeyReadBackFromItsTextIsTheSame()
        {
            // 80 bits with one set low, one in the middle and one high; ParseHexString is given
            // the length 80 again alongside the text.
            var bits = new BelviNia.Utils.BitVector(80) { [3] = true, [40] = true, [75] = true };

            Assert.Equal(bits, BelviNia.Utils.BitVector.ParseHexString(80, bits.ToString()));
        }

        [Fact]
        public void AugmentedStorageOperatingCostsFollowTheirMultiYearRate()
        {
            var cost = new ComplexCost();
            cost.OperatingCosts.Add(new ComplexCostItem { CostUnit = CostUnit.CostPerYear, Value = 100m });
            cost.OperatingCostMultiYear.Value = 100m;

            // Year 1 with augmentation on, so the multi-year rate applies to the per-year cost of
            // 100.
            var rows = cost.EquivalentCosts(new BelviNia.Serialization.Homer2Xml.OptimizationVariableContext { Year = 1, UseAugmentation = true });

            // The 100 per year comes out as 200 when OperatingCostMultiYear is 100.
            Assert.Equal(200m, rows[0].om_cost);
        }

        [Fact]
        public void TwoZerosAreRelativelyEqual()
        {
            // Checked for both the double and the float overloads.
            Assert.True(BelviNia.Utils.ObjectExtensions.RelativeEquals(0d, 0d));
            Assert.True(BelviNia.Utils.ObjectExtensions.RelativeEquals(0f, 0f));
        }

        [Fact]
        public void ASpanOf900GetsAFewGridlines()
        {
            BelviNia.Utils.Ported.MathFunctions.DetermineDivisions(0m, 900m, out var major, out var minor);

            // From 0 to 900: major lines every 200 give 4.5 majors over the span, with four minor
            // steps of 50 in each major.
            Assert.Equal((200m, 50m), (major, minor));
        }

        [Fact]
        public void ImportedLegacyBatteryBecomesAStorage()
        {
            // GUID-named so runs cannot collide; the whole folder is deleted in finally.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
#pragma warning disable CS0618 // the legacy battery, as older library items hold it
                var battery = new Battery { Name = "Old lead acid", NominalCapacity = 2.5m, StringSize = 4, RoundtripEfficiency = 80 };
                // The string-count search space {0, 10} must come through the import as the
                // storage's first optimization variable.
                battery.NumStringsOptimization = new Variable<int>(new[] { 0, 10 });
                battery.CostMatrix.Add(new Cost(300m, 10m, 1m, 300m));
                var file = Path.Combine(folder, "Old lead acid.xml");
                // Written with DataContractSerializer, the form in which an older library file
                // holds a Battery.
                using (var stream = File.Create(file))
                    new DataContractSerializer(typeof(Battery)).WriteObject(stream, battery);
#pragma warning restore CS0618

                var library = new SimpleLibraryService(Path.Combine(folder, "Library"));
                // ImportItem turns the legacy Battery into a Storage, reached through the
                // ILibraryItem's Data.
                var imported = (Storage)((ILibraryItem)library.ImportItem(file)).Data;

                // The storage follows its model's changes.
                var changed = new List<string>();
                imported.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                // Editing the wrapped model must raise PropertyChanged on the Storage as well as
                // on the model.
                imported.Model.StringSize = 6;
                // A second service over the same library folder reads the item back, so the 4
                // asserted below is the stored value, not the edited 6.
                var stored = new SimpleLibraryService(Path.Combine(folder, "Library")).CreateByName<Storage>("Old lead acid");
                Assert.Equal(4, stored.Model.StringSize);
                Assert.Equal(new[] { 0, 10 }, ((SearchSpace<int>)stored.OptimizationVariables[0].SearchSpace).Values.ToArray());
                Assert.Contains("StringSize", changed);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
