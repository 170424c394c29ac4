/*
 * Fills the inherited Designs collection with one RegulationMarketViewModel per regulation market
 * of the shared ControlsViewModel.Brinotia.Problem, then selects the first.
 */
using RalbeTro.Elegant.Components;
using BelviNia.Model.RevenueStreams.Regulation;
using RalbeTro.Controls;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    public class MultiRegulationMarketViewModel : ElegantMultiComponentViewModel
    {
        public MultiRegulationMarketViewModel()
        {
            foreach (RegulationMarket en in ControlsViewModel.Brinotia.Problem.RegulationMarkets)
            {
                Designs.Add(new RegulationMarketViewModel(en));
            }
            // Assumes at least one regulation market exists, because the first design is taken by
            // index.
            SelectedDesign = Designs[0];
        }

        /// <summary>
        /// Yields null when the selected design isn't a RegulationMarketViewModel, because of the
        /// as cast.
        /// </summary>
        public RegulationMarketViewModel SelectedViewModel { get => SelectedDesign as RegulationMarketViewModel; }
    }
}
