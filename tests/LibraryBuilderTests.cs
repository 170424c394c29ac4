using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;
using ObvoMex.Model;
using ObvoMex.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library editor's item checks (004_NorroTra, ObvoMex.Utils) over a small local library in a temp folder,
    /// on generators, batteries and custom components. Needs a ProjectReference to 004_NorroTra/NorroTra.csproj.
    /// LibraryBuilder.Run, GeneratorItemUtils and LibraryItemNameUtils hold MessageBoxResult locals, so Mono cannot
    /// compile them without WPF's PresentationFramework (and it refuses the net48 reference assembly): they have no test here.
    /// </summary>
    public class LibraryBuilderTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly SimpleLibraryService _library;
        private readonly SimpleLibraryService _bundled = new SimpleLibraryService(StaticBrinotiaBase.Library, true);

        public LibraryBuilderTests()
        {
            _library = new SimpleLibraryService(_folder);
            _library.AddNewItem("Generic", _bundled.CreateByName<Manufacturer>("Generic"));
        }

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>Runs the checks LibraryBuilder runs on each item that need no WPF, in its order, and writes the item.</summary>
        private static void Check(LibraryBuilderContext context, LibraryItem item)
        {
            context.CurrentItem = item;
            ComponentItemUtils.Check(context);
            StorageItemUtils.Check(context);
            CustomItemUtils.Check(context);
            item.Write();
        }

        /// <summary>Checks an item that is not in the library, with its data set directly.</summary>
        private string Check<T>(T data) where T : class, IObjectName
        {
            var context = new LibraryBuilderContext(_library);
            context.CurrentItem = new LibraryItem<T> { Name = data.Name, Data = data, IsReadOnly = true };
            ComponentItemUtils.Check(context);
            StorageItemUtils.Check(context);
            CustomItemUtils.Check(context);
            return context.Log.ToString();
        }

        /// <summary>Reads an item's file as written (through a stream: the group folders are named with a backslash, which XmlReader's path handling turns into a separator off Windows).</summary>
        private T Stored<T>(string name) where T : class, IObjectName
        {
            using (var file = File.OpenRead(((LibraryItem)_library.GetItems<T>().Single(i => i.Name == name)).FilePath))
                return SimpleLibraryService.ReadObject<T>(file);
        }

        [Fact]
        public void ChecksRepairAndLogAGeneratorAndABatteryOfALocalLibrary()
        {
            _library.AddNewItem("Autosize Genset", _bundled.CreateByName<Generator>("Autosize Genset"));
            var battery = _bundled.CreateByName<Storage>("Generic 1kWh Lead Acid");
            battery.OptimizationVariables[0].UseOptimizer = true;
            battery.OptimizationVariables[0].Optimizer.ShowAdvancedInputs = true;
            _library.AddNewItem("Generic 1kWh Lead Acid", battery);

            var context = new LibraryBuilderContext(_library);
            foreach (var item in _library.GetItems<Generator>().Concat<ILibraryItem>(_library.GetItems<Storage>()))
                Check(context, (LibraryItem)item);

            // Both bundled items carry no brand: it is set to the manufacturer and written to the item's file.
            var log = context.Log.ToString();
            Assert.Contains("Brand  changed to Generic in Autosize Genset", log);
            Assert.Contains("Brand  changed to Generic in Generic 1kWh Lead Acid", log);
            Assert.Contains("ShowAdvancedInputs (and UseOptimizer) is set to true for Generic 1kWh Lead Acid in group Storage.", log);
            Assert.DoesNotContain("Manufacturer not found", log);
            Assert.DoesNotContain("cost table", log);
            Assert.Equal("Generic", Stored<Generator>("Autosize Genset").Brand);
            Assert.Equal("Generic", Stored<Storage>("Generic 1kWh Lead Acid").Brand);
        }

        [Fact]
        public void BrandFollowsTheManufacturerExceptForTheListedPair()
        {
            var genset = _bundled.CreateByName<Generator>("10kW Genset");
            genset.Manufacturer = "UniEnergy Technologies";
            genset.Brand = "UET";
            var log = Check(genset);
            Assert.Equal("UET", genset.Brand);
            Assert.DoesNotContain("Brand", log);
            // A manufacturer missing from the library is only reported.
            Assert.Contains("Manufacturer not found: UniEnergy Technologies in 10kW Genset in 10kW Genset", log);

            // Another brand of the listed manufacturer becomes the listed brand, not the manufacturer's name.
            genset.Brand = "Other";
            Assert.Contains("Brand Other changed to UET in 10kW Genset", Check(genset));
            Assert.Equal("UET", genset.Brand);

            // The listed brand under another manufacturer is replaced like any other.
            genset.Manufacturer = "Generic";
            Assert.Contains("Brand UET changed to Generic in 10kW Genset", Check(genset));
            Assert.Equal("Generic", genset.Brand);
        }

        [Fact]
        public void AnEmptyCostTableIsReportedBeforeAMissingLifetime()
        {
            // A generator's cost rows are its cost table; with rows it needs no separate lifetime.
            var genset = _bundled.CreateByName<Generator>("10kW Genset");
            genset.Brand = genset.Manufacturer;
            Assert.Equal("", Check(genset));
            genset.CostMatrix.Clear();
            Assert.Equal("Empty cost table! In: 10kW Genset" + Environment.NewLine, Check(genset));

            // A battery's costs and lifetimes sit on its optimization variables.
            var battery = _bundled.CreateByName<Storage>("Generic 1kWh Lead Acid");
            battery.Brand = battery.Manufacturer;
            var variable = battery.OptimizationVariables[0];
            variable.Lifetimes.Clear();
            Assert.Equal("No lifetime! In: Generic 1kWh Lead Acid" + Environment.NewLine, Check(battery));

            // A lifetime inside the cost table counts too.
            variable.CostTable.Lifetimes = new ObservableCollection<Lifetime> { new Lifetime() };
            Assert.Equal("", Check(battery));

            // The modified kinetic model needs none; an empty cost table is still reported.
            variable.CostTable.Lifetimes = null;
            battery.Model = new ModifiedKibamEnergyModel();
            Assert.Equal("", Check(battery));
            variable.CostTable.Costs.Clear();
            Assert.Equal("Empty cost table! In: Generic 1kWh Lead Acid" + Environment.NewLine, Check(battery));
        }

        [Fact]
        public void AdvancedOptimizerInputsAreReportedExceptOnCustomComponents()
        {
            var genset = _bundled.CreateByName<Generator>("10kW Genset");
            genset.Brand = genset.Manufacturer;
            genset.Optimizer.ShowAdvancedInputs = true;
            Assert.Equal("", Check(genset));
            genset.Optimizer.UseOptimizer = true;
            Assert.Equal("Optimizer.ShowAdvancedInputs (and Optimizer.UseOptimizer) is set to true in 10kW Genset." + Environment.NewLine, Check(genset));

            var custom = _bundled.CreateByName<Custom>("Renewable Power Source");
            custom.Manufacturer = custom.Brand = "Generic";
            custom.Optimizer.ShowAdvancedInputs = custom.Optimizer.UseOptimizer = true;
            Assert.Equal("", Check(custom));
        }

        [Fact]
        public void ManufacturersSortEnterpriseFirstThenGenericThenByName()
        {
            // The order LibraryBuilder sorts component groups in, by each component's manufacturer looked up in the
            // library; a manufacturer the library lacks looks up as null and sorts first.
            _library.AddNewItem("Zeta", new Manufacturer { Name = "Zeta" });
            _library.AddNewItem("Beta", new Manufacturer { Name = "Beta" });
            _library.AddNewItem("Omega", new Manufacturer { Name = "Omega", Subscription = Manufacturer.Levels.Enterprise });
            _library.AddNewItem("Alpha", new Manufacturer { Name = "Alpha", Subscription = Manufacturer.Levels.Enterprise });
            var manufacturers = new LibraryBuilderContext(_library).Manufacturers.Select(m => m.Data).ToList();

            var order = new[] { "Zeta", "Generic", "Omega", "Beta", "Unknown", "Alpha" }
                .OrderBy(name => manufacturers.FirstOrDefault(m => m.Name == name), new ManufacturerComparer());
            Assert.Equal(new[] { "Unknown", "Alpha", "Omega", "Generic", "Beta", "Zeta" }, order.ToArray());
        }
    }
}
