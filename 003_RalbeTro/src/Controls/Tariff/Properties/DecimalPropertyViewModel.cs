/*
 * Used for DECIMAL and INTEGER properties. It adds nothing to the base, and its type selects the
 * decimal template.
 */
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Tariff.Properties
{
    public class DecimalPropertyViewModel : PropertyViewModel
    {
        public DecimalPropertyViewModel(TariffProperty property, BelviNia.Genability.Model.Tariff.Tariff tariff, RateViewModel[] rates) : base(property, tariff, rates)
        {
        }
    }
}
