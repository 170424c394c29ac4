using BelviNia.Model.RevenueStreams.Regulation;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Wraps a regulation market for the library create screen; the design editor is built once,
    /// around the same instance exposed as Component.
    /// </summary>
    public class RegulationMarketCreateViewModel : ComponentCreateViewModel<RegulationMarket>
    {
        public RegulationMarketCreateViewModel(RegulationMarket item)
        {
            Item = item;
            ViewModel = new Elegant.FrontOfTheMeter.RegulationMarketViewModel(item);
        }

        public RegulationMarket Item { get; }

        public Design.DesignViewModel ViewModel { get; }

        public override RegulationMarket Component => Item;

        /// <summary>
        /// A market is not tied to an AC or DC bus, so this is always false.
        /// </summary>
        public override bool AcOrDc => false;
    }
}
