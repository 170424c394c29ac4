using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;
using BelviNia.Model.Resources;
using LibraryServer;
using ObvoMex.Model;
using ObvoMex.Model.Attributes;
using ObvoMex.Services;
using ObvoMex.Utils;
using Wizards;
using Xunit;

namespace Tests
{
    /// <summary>Starts the library server stand-in on 127.0.0.1 with a fresh store seeded from its data folder and the bundled library.</summary>
    public sealed class LibraryServerFixture : IDisposable
    {
        private readonly string _store = Path.Combine(Path.GetTempPath(), "library-store-" + Guid.NewGuid().ToString("N"));

        public LibraryServerFixture()
        {
            Host = new LibraryServerHost(LibraryServerHost.DefaultDataFolder, _store);
        }

        public LibraryServerHost Host { get; }

        /// <summary>Points the library clients and the resource host at the stand-in; other tests point them elsewhere, so each test calls it.</summary>
        public void PointClients()
        {
            LibraryHttpClient.LibraryBaseAddress = Host.Address;
            ResourceService.BaseAddress = Host.Address;
        }

        public void Dispose()
        {
            Host.Dispose();
            if (Directory.Exists(_store)) Directory.Delete(_store, true);
        }
    }

    /// <summary>
    /// The network library and the library web services through the program's own clients, against the stand-in server
    /// (stubs/LibraryServer): its system library is seeded from the bundled library and its included libraries from items of
    /// their own; its tariff library 00000000-0000-0000-0000-000000000000 holds Front Range Power's tariffs 3101 (two
    /// versions) and 3102 for ZIP 80302.
    /// </summary>
    [Collection("Shared settings")]
    public class NetworkLibraryTests : IClassFixture<LibraryServerFixture>
    {
        private const string TariffLibrary = "00000000-0000-0000-0000-000000000000";

        public NetworkLibraryTests(LibraryServerFixture fixture) { fixture.PointClients(); }

        private static NetworkLibraryClient Client() => NetworkLibraryClient.Create(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email);

        private static string TempFolder() => Path.Combine(Path.GetTempPath(), "network-library-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public async Task LibrariesAreListedAndANewOneJoinsThem()
        {
            var client = Client();
            Assert.Contains("Pro Default 2", (await client.GetLibraries()).Select(l => l.Name));

            var created = await client.CreateLibrary("Field projects");

            var listed = Assert.Single(await client.GetLibraries(), l => l.Name == "Field projects");
            Assert.Equal(created.Id, listed.Id);
        }

        [Fact]
        public async Task AUserLibraryIsCreatedUnderTheGivenKey()
        {
            Client(); // the shared client, signed in as the program's user
            var created = await NetworkLibraryService.CreateNewUserLibrary("Front kits", "front-key", "front-secret");

            var listed = Newtonsoft.Json.Linq.JArray.Parse(await LibraryHttpClient.GetInstance(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email).GetStringAsync("api/library"));
            Assert.Equal("front-key", (string)listed.Single(l => (string)l["id"] == created.Id)["owner"]);
        }

        [Fact]
        public async Task AnItemAddedToANetworkLibraryIsReadBack()
        {
            var library = await Client().CreateLibrary("Island kits");
            var cache = TempFolder();
            try
            {
                var genset = new SimpleLibraryService(StaticBrinotiaBase.Library, true).CreateByName<Generator>("Autosize Genset");
                genset.Name = "Island genset";
                new NetworkLibraryService(library.Id, attachmentDirectory: cache).AddNewItem("Island genset", genset);

                var reopened = new NetworkLibraryService(library.Id, attachmentDirectory: cache);
                var item = Assert.Single(reopened.GetItems<Generator>());
                Assert.Equal("Island genset", item.Name);
                Assert.Null(((GeneratorAttributes)item.Attributes).Capacity); // an autosized generator lists no capacity
                var read = reopened.CreateByName<Generator>("Island genset");
                Assert.True(read.Autosize);
                Assert.Equal("Diesel", read.ResourceName);
            }
            finally
            {
                if (Directory.Exists(cache)) Directory.Delete(cache, true);
            }
        }

        [Fact]
        public async Task AMovedItemTakesItsNewPlaceAtTheNextRefresh()
        {
            var library = await Client().CreateLibrary("Ordered kits");
            var cache = TempFolder();
            try
            {
                var service = new NetworkLibraryService(library.Id, attachmentDirectory: cache);
                service.AddNewItem("First", new Generator { Name = "First" });
                var second = service.AddNewItem("Second", new Generator { Name = "Second" });

                service.MoveItemUp(second);
                Assert.Equal(new[] { "First", "Second" }, service.GetItems<Generator>().Select(x => x.Name));
                await service.Refresh();
                Assert.Equal(new[] { "Second", "First" }, service.GetItems<Generator>().Select(x => x.Name));
            }
            finally
            {
                if (Directory.Exists(cache)) Directory.Delete(cache, true);
            }
        }

        [Fact]
        public async Task AReopenedNetworkLibraryKeepsEachItemsAttachmentAndSkipsUnknownTypes()
        {
            var library = await Client().CreateLibrary("Shared kits");
            var cache = TempFolder();
            var sheet = Path.GetTempFileName();
            try
            {
                var service = new NetworkLibraryService(library.Id, attachmentDirectory: cache);
                foreach (var name in new[] { "Small genset", "Large genset" })
                {
                    File.WriteAllText(sheet, name + " data sheet");
                    ((LibraryItem)service.AddNewItem(name, new Generator { Name = name })).AddAttachment("datasheet.txt", sheet);
                }
                // An item of a kind this version does not know, as a newer version may add.
                await Client().CreateItem(library.Id, "Flux capacitor", "FluxCapacitor");

                var reopened = new NetworkLibraryService(library.Id, attachmentDirectory: cache);
                var items = reopened.GetItems<Generator>().Cast<LibraryItem>().ToList();
                Assert.Equal(new[] { "Small genset", "Large genset" }, items.Select(x => x.Name));
                Assert.Equal("Small genset data sheet", File.ReadAllText(items[0].GetAttachmentPath("datasheet.txt")));
                Assert.Equal("Large genset data sheet", File.ReadAllText(items[1].GetAttachmentPath("datasheet.txt")));
            }
            finally
            {
                File.Delete(sheet);
                if (Directory.Exists(cache)) Directory.Delete(cache, true);
            }
        }

        [Fact]
        public async Task ANetworkLibraryIsExportedToALocalFolder()
        {
            var folder = TempFolder();
            var cache = TempFolder();
            try
            {
                var id = (await Client().GetLibraries()).Single(l => l.Name == "Pro Default 2").Id;
                var network = new NetworkLibraryService(id, true, attachmentDirectory: cache);
                network.Export(folder);

                var local = new SimpleLibraryService(folder, true);
                Assert.Equal(network.GetItems<Generator>().Select(x => x.Name), local.GetItems<Generator>().Select(x => x.Name));
                Assert.Equal(new[] { "Generic 1kWh Lead Acid", "ZESS 50" }, local.GetItems<Storage>().Select(x => x.Name));
                Assert.Equal(0.10m, local.CreateByName<Grid>("Grid").ConnectionRates[0].GridPowerPriceSensitivity[0]);
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                if (Directory.Exists(cache)) Directory.Delete(cache, true);
            }
        }

        [Fact]
        public void TheMergedLibraryListsEachItemOnce()
        {
            // The network libraries keep their attachments in the program's application-data folder, named by the entry
            // assembly, which the tests' app domain has none of: the merged library is built in an app domain that has
            // run a program first (the engine stand-in, which without arguments only prints its usage).
            var domain = AppDomain.CreateDomain("Merged library", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "brinotia.exe"));
                domain.SetData("address", LibraryHttpClient.LibraryBaseAddress);
                domain.DoCallBack(OpenTheMergedLibrary);

                Assert.True((bool)domain.GetData("connected"));
                // The system library's items, then those of the included libraries: the wizard screens key them by name.
                Assert.Equal(new[] { "Generic 3 kW", "Generic 10 kW", "Generic 20 kW" }, (string[])domain.GetData("turbines"));
                Assert.Equal(new[] { "Generic 1kWh Lead Acid", "ZESS 50", "Generic 100 kWh Li-Ion", "Generic 500 kWh Li-Ion" }, (string[])domain.GetData("storage"));
                var generators = (string[])domain.GetData("generators");
                Assert.Equal(generators.Distinct(), generators);
            }
            finally
            {
                var folder = (string)domain.GetData("folder");
                AppDomain.Unload(domain);
                if (folder != null && Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        /// <summary>As the main program joins it, with the grid program's included library too; Pro 3.12 is not on the server.</summary>
        private static void OpenTheMergedLibrary()
        {
            var domain = AppDomain.CurrentDomain;
            LibraryHttpClient.LibraryBaseAddress = (string)domain.GetData("address");
            // The folders of the engine stand-in's company (its settings and the cache), which the test removes.
            domain.SetData("folder", Path.GetDirectoryName(Path.GetDirectoryName(BelviNia.Utils.ObjectExtensions.GetApplicationDataDirectoryPath())));
            LibraryService.Initialize("Pro Default 2");
            LibraryService.Instance.RefreshLibraries().Wait();
            foreach (var name in new[] { "Pro 3.12", "Pro 3.14", "HOMER Grid 1.8" })
                LibraryService.Instance.IncludeLibrary(name).Wait();
            domain.SetData("connected", LibraryService.Instance.CloudConnected);
            domain.SetData("turbines", LibraryService.Instance.GetItems<WindTurbine>().Select(x => x.Name).ToArray());
            domain.SetData("storage", LibraryService.Instance.GetItems<Storage>().Select(x => x.Name).ToArray());
            domain.SetData("generators", LibraryService.Instance.GetItems<Generator>().Select(x => x.Name).ToArray());
        }

        [Fact]
        public async Task TariffsFoundByZipAreReadAsTheVersionInEffect()
        {
            var service = new TariffService(StaticBrinotiaBase.Username, StaticBrinotiaBase.Email);

            // The newest version of each tariff, most customers first.
            var found = (await service.FindTariffs(TariffLibrary, "80302", readTariffGroups: false)).ToList();
            Assert.Equal(new[] { 3101, 3102 }, found.Select(t => t.MasterTariffId));
            Assert.Equal("2024-01-01", found[0].EffectiveDateDisplay);

            var current = await service.ReadTariff(TariffLibrary, found[0].MasterTariffId, readTariffGroups: false);
            var earlier = await service.ReadTariff(TariffLibrary, found[0].MasterTariffId, false, new DateTime(2023, 6, 1));
            Assert.Equal(0.126, current.Tariff.Rates.Single(r => r.RateName == "Energy Charge").RateBands.Single().RateAmount);
            Assert.Equal(0.118, earlier.Tariff.Rates.Single(r => r.RateName == "Energy Charge").RateBands.Single().RateAmount);
        }

        [Fact]
        public async Task MonthlySolarDataForAPoint()
        {
            var solar = await WizardBase.DownloadResourceAsync<Solar>(40.01m, -105.27m);

            Assert.Equal(7.02m, solar.MonthlyAverage[5]);
            Assert.Contains("CellMidpointLatitude: 40.5", solar.DataSourceDescriptionMonthlyAverages);
        }

        [Fact]
        public async Task ARequestTheServerRefusesBecomesALibraryHttpClientException()
        {
            var error = await Assert.ThrowsAsync<LibraryHttpClientException>(() => Client().GetItems("no-such-library"));

            Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
            Assert.Contains("no-such-library", error.Content);
        }
    }
}
