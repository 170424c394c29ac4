/*
 * Fills Designs with one view model per capacity market of the loaded problem, each built by
 * CapacityMarketViewModelFactory with false as its second argument. It then selects the first
 * entry.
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
    class MultiCapacityMarketViewModel : ElegantMultiComponentViewModel
    {
        public MultiCapacityMarketViewModel()
        {
            foreach (var cm in ControlsViewModel.Homer.Problem.CapacityMarkets)
            {
                Designs.Add(CapacityMarketViewModelFactory.Create(cm, false));
            }
            SelectedDesign = Designs[0];
        }
    }
}
