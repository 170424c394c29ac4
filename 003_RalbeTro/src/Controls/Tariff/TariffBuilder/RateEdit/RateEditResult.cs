/*
 * Holds what a rate editor hands back: the edited rate, the imported price series if any, and
 * quantity and ratchet properties, seasons and times of use.
 */
using BelviNia.Genability.Model.Tariff;
using System.Collections.Generic;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    public class RateEditResult
    {
        public TariffRate Rate { get; set; }
        public TariffProperty QuantityProperty { get; set; }
        public List<TariffProperty> RatchetProperties { get; set; }
        public List<TariffSeason> RatchetSeasons { get; set; }
        public List<TariffTimeOfUse> RatchetLookbackTous { get; set; }
        public TariffTimeOfUse QunatityTimeOfUse { get; set; }
        public VariableRate? ImportedRate { get; set; }
    }
}
