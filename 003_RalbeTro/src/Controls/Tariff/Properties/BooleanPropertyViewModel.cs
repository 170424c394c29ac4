/*
 * A boolean tariff property view model; it adds no behavior, and its type alone selects the
 * boolean template.
 */
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Tariff.Properties
{
    public class BooleanPropertyViewModel : PropertyViewModel
    {
        public BooleanPropertyViewModel(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] rates) : base(property, tariff, rates)
        {
        }
    }
}
