/*
 * Drives the design page's view models against the shared static model. Each page test assigns
 * ControlsViewModel.Brinotia (or clears it) before building a view model, because that field is
 * static and would otherwise carry over whatever an earlier test left. The page tests then check
 * what the page or the model shows. The last three tests work on model objects with no page: the
 * storage augmentation table, the editable row wrapper and the parameter editor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Extensions;
using BelviNia.Model;
using BelviNia.Model.Components.Storage;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.Extension.ParameterEditor;
using RalbeTro.Elegant.Components;
using RalbeTro.Elegant.Control;
using RalbeTro.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The design page as the main programs keep it: one page over the model that ControlsViewModel holds.
    /// </summary>
    public class DesignPageTests
    {
        [Fact]
        public void LoadDesignWithoutAModelGivesTheMonthlyFigures()
        {
            // The tariff builder shows its test load on this design and holds no model.
            ControlsViewModel.Brinotia = null;
            var load = new RalbeTro.Controls.Design.Load.LoadViewModel(Problems.DieselVillage().ElectricLoad1);

            // Twelve entries, one per month; the 30 expected for the first month comes from the
            // load that Problems.DieselVillage builds.
            Assert.Equal(12, load.MonthlyLoad.Count);
            Assert.Equal(30m, load.MonthlyLoad[0].Average);
        }

        [Fact]
        public void OpeningAnotherModelClosesTheDesignShownOverTheOldOne()
        {
            ControlsViewModel.Brinotia = new Homer { Problem = Problems.DieselVillage(100m) };
            var page = new ElegantDesignViewModel();
            // Opens the design named Electric1, so the page has a selected design that the model
            // change can drop.
            page.ShowDesignCommand.Execute("Electric1");
            Assert.NotNull(page.SelectedDesignViewModel);

            // A new Homer, even one built the same way, is a different model; the page must clear
            // its selection rather than keep a design bound to the old one.
            ControlsViewModel.Brinotia = new Homer { Problem = Problems.DieselVillage(100m) };

            Assert.Null(page.SelectedDesignViewModel);
        }

        [Fact]
        public async Task CoordinatesTypedWithADecimalPointPlaceTheSiteOnACommaDecimalMachine()
        {
            NoNetwork.Ensure();
            var problem = Problems.DieselVillage(100m);
            ControlsViewModel.Brinotia = new Homer { Problem = problem };
            var page = new ElegantDesignViewModel();
            page.ShowDesignCommand.Execute("Setup");
            var setup = (SetupViewModel)page.SelectedDesignViewModel;

            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma for decimals, so reading "40.7" by the current culture would go
            // wrong; the assertions require the address to be read independent of culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                setup.Address = "40.7N 74.0W";
                await setup.MockSearchAddress();
            }
            finally
            {
                // Restored in finally so a failing search does not leave later tests running under
                // de-DE.
                CultureInfo.CurrentCulture = culture;
            }

            // 40.7N gives +40.7 and 74.0W gives -74.0, since west longitudes are negative; both
            // are compared to three decimal places.
            Assert.Equal(40.7, (double)problem.Locale.Latitude.GetInDegrees(), 3);
            Assert.Equal(-74.0, (double)problem.Locale.Longitude.GetInDegrees(), 3);
        }

        [Fact]
        public void StorageAugmentationTableTakesAZeroFirstYearAndKeepsSyncing()
        {
            var storage = new Storage { AugmentationCost = 100m };
            var screen = new StorageAugmentationViewModel(storage);

            // A zero first-year cost must reach AugmentationCost rather than be rejected; the
            // starting 100 makes the change visible.
            screen.AugmentationCostTable[0].Cost = 0m;
            Assert.Equal(0m, storage.AugmentationCost);

            screen.AugmentationCostTable[0].Cost = 100m;
            // 150 against a first year of 100 is stored as the year-1 multiplier 150 / 100 = 1.5,
            // so later rows keep following the first.
            screen.AugmentationCostTable[1].Cost = 150m;
            Assert.Equal(1.5m, storage.AugmentationCostMultiYear.Values.Single(v => v.Year == 1).Multiplier);
        }

        [Fact]
        public void CancelledSearchSpaceEditLeavesTheModelValue()
        {
            var values = new ObservableCollection<decimal> { 0m, 10m };
            // Each decimal is wrapped in an editable row over the same collection, so an edit can
            // reach values.
            var rows = new WrappingCollection<decimal>(values);

            rows[1].BeginEdit();
            rows[1].Value = 20m;
            // Whatever was typed between BeginEdit and CancelEdit must be discarded in both the
            // row and the underlying collection.
            rows[1].CancelEdit();

            Assert.Equal(10m, rows[1].Value);
            Assert.Equal(10m, values[1]);
        }

        [Fact]
        public void ConfirmedParameterEditorKeepsTheGeneratorSchedule()
        {
            var parameters = new List<BelviNia.Extensions.Parameter> { new GeneratorSchedule { Name = "schedule", Configurations = "100,110" } };

            // Saved with nothing changed, so any difference in Configurations afterwards comes
            // from Save itself.
            new ParameterEditorViewModel(parameters).Save();

            Assert.Equal("100,110", ((GeneratorSchedule)parameters.Single()).Configurations);
        }
    }
}
