/*
 * Builds one EnergyMarketViewModel per energy market in the loaded problem, in the problem's
 * order, and selects the first. SelectedViewModel gives that selection typed as
 * EnergyMarketViewModel, or null if it is another type.
 */
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Elegant.Components;
using RalbeTro.Utils;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.TimeSeries;
using RalbeTro.Elegant.Utils;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    class MultiEnergyMarketViewModel : ElegantMultiComponentViewModel
    {
        public MultiEnergyMarketViewModel()
        {
            foreach (var em in ControlsViewModel.Homer.Problem.EnergyMarkets)
            {
                Designs.Add(new EnergyMarketViewModel(em));
            }
            SelectedDesign = Designs[0];
        }

        public EnergyMarketViewModel SelectedViewModel => SelectedDesign as EnergyMarketViewModel;
    }
}
