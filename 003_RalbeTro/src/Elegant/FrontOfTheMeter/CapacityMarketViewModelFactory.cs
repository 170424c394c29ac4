/*
 * Maps a CapacityMarket model to its editor view model, passing libraryMode through; only
 * ResourceAdequacy is handled, and any other subtype, or null, reaches the ArgumentException.
 */
using RalbeTro.Controls.Design;
using BelviNia.Model.RevenueStreams.Capacity;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    class CapacityMarketViewModelFactory
    {
        public static DesignViewModel Create(CapacityMarket component, bool libraryMode = false)
        {
            switch (component)
            {
                case ResourceAdequacy ra: return new ResourceAdequacyViewModel(ra, libraryMode);
            }

            throw new System.ArgumentException(nameof(component));
        }
    }
}
