/*
 * Schematic view model for regulation markets that hands the market list and bus direction to the
 * generic base, then calls SetBusIn after the base constructor has run.
 */
using ObvoMex;
using BelviNia.Model.RevenueStreams.Regulation;
using System.Collections.Generic;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicRegulationMarketViewModel : SchematicComponentViewModel<RegulationMarket>
    {
        public SchematicRegulationMarketViewModel(IList<RegulationMarket> components, BusDirection bus) : base(components, bus)
        {
            SetBusIn();
        }
    }
}
