using BelviNia.Model;
using RalbeTro.Controls;
using RalbeTro.Elegant.Control;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The design page as the main programs keep it: one page over the model that ControlsViewModel holds.
    /// </summary>
    public class DesignPageTests
    {
        [Fact]
        public void OpeningAnotherModelClosesTheDesignShownOverTheOldOne()
        {
            ControlsViewModel.Brinotia = new Homer { Problem = Problems.DieselVillage(100m) };
            var page = new ElegantDesignViewModel();
            page.ShowDesignCommand.Execute("Electric1");
            Assert.NotNull(page.SelectedDesignViewModel);

            ControlsViewModel.Brinotia = new Homer { Problem = Problems.DieselVillage(100m) };

            Assert.Null(page.SelectedDesignViewModel);
        }
    }
}
