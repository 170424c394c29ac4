/*
 * Draws energy markets, capacity markets and contracted revenue streams as bus components that
 * take power in. Each uses the generic base for one or more entries and then calls SetBusIn,
 * replacing the output flags the base constructor's Update set on the chosen side.
 */
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;

namespace RalbeTro.Controls.Design.Schematic
{
    public class SchematicEnergyMarketViewModel : SchematicComponentViewModel<EnergyMarket>
    {
        public SchematicEnergyMarketViewModel(System.Collections.Generic.IList<EnergyMarket> components, BusDirection bus) : base(components, bus)
        {
            // Runs after the base constructor, so the side ends as an input with its output flag
            // cleared.
            SetBusIn();
        }
    }

    public class SchematicCapacityMarketViewModel : SchematicComponentViewModel<CapacityMarket>
    {
        public SchematicCapacityMarketViewModel(System.Collections.Generic.IList<CapacityMarket> components,
            BusDirection bus) : base(components, bus)
        {
            SetBusIn();
        }
    }

    public class SchematicContractedRevenueStreamViewModel : SchematicComponentViewModel<ContractedRevenueStream>
    {
        public SchematicContractedRevenueStreamViewModel(
            System.Collections.Generic.IList<ContractedRevenueStream> components, BusDirection bus) : base(components,
            bus)
        {
            SetBusIn();
        }
    }
}
