/*
 * A demand tariff property view model; its type alone selects the demand template, and all
 * behavior comes from the base.
 */
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Tariff.Properties
{
    public class DemandPropertyViewModel : PropertyViewModel
    {
        public DemandPropertyViewModel(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] rates) : base(property, tariff, rates)
        {
        }
    }
}
