/*
 * Carries the inputs for opening a rate editor: whether to create a new rate or edit Rate, the
 * editor Kind, and the variable rates, properties, seasons and look-back times of use available.
 */
using BelviNia.Genability.Model.Tariff;
using System.Collections.Generic;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    public class RateEditContext
    {
        public bool CreateNew { get; set; }
        public string? Kind { get; set; }
        public TariffRate? Rate { get; set; }
        public TariffProperty? QuantityKeyProperty { get; set; }
        public IList<TariffProperty> PropertiesList { get; set; }
        public List<VariableRate> VariableRatesList { get; set; }
        public bool BrinotiaRate { get; set; }
        public List<TariffSeason> SeasonsList { get; set; }
        public List<TariffTimeOfUse>? LookbackTimeOfUses { get; set; }
    }
}
