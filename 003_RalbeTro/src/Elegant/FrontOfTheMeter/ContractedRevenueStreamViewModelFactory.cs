/*
 * Maps a contracted revenue stream model to the design view model that edits it, choosing by
 * runtime type. SolarStoragePpa and TimeOfDelivery are handled; any other subtype, or null, falls
 * to the ArgumentException.
 */
using System;
using RalbeTro.Controls.Design;
using BelviNia.Model.RevenueStreams.Contracted;

namespace RalbeTro.Elegant.FrontOfTheMeter
{
    class ContractedRevenueStreamViewModelFactory
    {
        public static DesignViewModel Create(ContractedRevenueStream component)
        {
            switch (component)
            {

                case SolarStoragePpa ssp: 
                    return new SolarStoragePpaViewModel(ssp);
                case TimeOfDelivery tod:
                    return new TimeOfDeliveryPpaViewModel(tod);
                default:
                    throw new ArgumentException(nameof(component));
            }
        }
    }
}
