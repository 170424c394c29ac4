using BelviNia.Model.RevenueStreams.Capacity;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Wraps a capacity market for the library create screen; the design editor is chosen by the
    /// market's contract type and built in library mode.
    /// </summary>
    public class CapacityMarketCreateViewModel : ComponentCreateViewModel<CapacityMarket>
    {
        public CapacityMarketCreateViewModel(CapacityMarket item)
        {
            Item = item;
            ViewModel = Elegant.FrontOfTheMeter.CapacityMarketViewModelFactory.Create(item, true);
        }

        public CapacityMarket Item { get; }

        public Design.DesignViewModel ViewModel { get; }

        public override CapacityMarket Component => Item;

        /// <summary>
        /// A market is not tied to an AC or DC bus, so this is always false.
        /// </summary>
        public override bool AcOrDc => false;
    }
}
