/*
 * Exercises SimpleLibraryService on a temporary folder through adding, renaming, setting a default
 * and removing an item, then the bundled library opened read-only, then LibraryService falling
 * back to the bundled library when the server cannot be reached. After each change a new service
 * is opened on the folder, so the asserts see what was stored rather than the first instance's
 * state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Grids;
using ObvoMex.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests of one named collection one at a time, so these do not overlap with others
    /// that use the same settings.
    /// </summary>
    [Collection("Shared settings")]
    public class LibraryTests
    {
        [Fact]
        public void LocalLibraryKeepsAddedRenamedAndDeletedItems()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                var library = new SimpleLibraryService(folder);
                var grid = new Grid();
                grid.ConnectionRates[0].GridPowerPriceSensitivity.Add(0.12m);
                grid.ConnectionRates[0].GridPowerPriceSensitivity.Add(0.20m);
                // Two sensitivity values are added before storing, so the reopened item shows
                // whether only the first survives.
                var added = library.AddNewItem("Village feeder", grid);

                // A new item keeps only the first value of each sensitivity.
                var reopened = new SimpleLibraryService(folder);
                var stored = reopened.CreateByName<Grid>("Village feeder");
                Assert.Equal(new[] { 0.12m }, stored.ConnectionRates[0].GridPowerPriceSensitivity.ToArray());

                // The default is set before the rename; the reopened library must report the new
                // name as default, return it from a nameless CreateByName and throw
                // LibraryException for the old name.
                library.SetDefault(added);
                library.RenameItem(added, "Town feeder");
                reopened = new SimpleLibraryService(folder);
                Assert.Equal(new[] { "Town feeder" }, reopened.GetItems<Grid>().Select(x => x.Name).ToArray());
                Assert.Equal("Town feeder", reopened.GetDefaultName<Grid>());
                Assert.Equal("Town feeder", reopened.CreateByName<Grid>().Name);
                Assert.Throws<LibraryException>(() => reopened.CreateByName<Grid>("Village feeder"));

                // With the item removed, the default is gone too, so a nameless CreateByName has
                // nothing to return and throws.
                library.RemoveItem(added, true);
                reopened = new SimpleLibraryService(folder);
                Assert.Empty(reopened.GetItems<Grid>());
                Assert.Null(reopened.GetDefaultName<Grid>());
                Assert.Throws<LibraryException>(() => reopened.CreateByName<Grid>());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReadOnlyLibraryRefusesChanges()
        {
            // The second argument opens the library read-only: AddNewItem gives null and
            // RemoveItem leaves the first grid in place.
            var library = new SimpleLibraryService(StaticBrinotiaBase.Library, true);
            Assert.Null(library.AddNewItem<Grid>("Another grid"));
            library.RemoveItem(library.GetItems<Grid>()[0], true);
            Assert.Equal("Grid", library.CreateByName<Grid>().Name);
        }

        [Fact]
        public async Task MergedLibraryFallsBackToTheBundledLibraryWithoutTheServer()
        {
            // NoNetwork.Ensure runs before initialization and refresh; the asserts then expect
            // CloudConnected false and items as found in the bundled library.
            NoNetwork.Ensure();
            LibraryService.Initialize("Pro Default 2");
            await LibraryService.Instance.RefreshLibraries();

            Assert.False(LibraryService.Instance.CloudConnected);
            var genset = LibraryService.Instance.CreateByName<Generator>("Autosize Genset");
            Assert.True(genset.Autosize);
            Assert.Equal("Diesel", genset.ResourceName);

            // Each call gives a copy, and an unknown name gives the system default of its kind.
            genset.Name = "Changed";
            Assert.Equal("Autosize Genset", LibraryService.Instance.CreateByName<Generator>("Autosize Genset").Name);
            Assert.Equal("Generic flat plate PV", LibraryService.Instance.CreateByName<PV>("No such panel").Name);
            Assert.Equal("System Converter", LibraryService.Instance.CreateByName<Converter>().Name);
        }
    }
}
