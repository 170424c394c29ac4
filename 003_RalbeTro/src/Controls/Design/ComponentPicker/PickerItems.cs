/*
 * View models for rows in a component picker, each wrapping one library item. Most types add
 * nothing to the base. The EV charger row also exposes a charge-power column, and the PickerColumn
 * attribute sets that column's header, bound property, sort position, number format, unit and
 * width.
 */
using System.CodeDom;
using System.Windows.Controls;
using ObvoMex.Model;
using JalleTro;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;

namespace RalbeTro.Controls.Design.ComponentPicker
{
    public class RegulationMarketPickerItemViewModel : PickerItemViewModel
    {
        public RegulationMarketPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    public class CapacityMarketPickerItemViewModel : PickerItemViewModel
    {
        public CapacityMarketPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    public class ContractedRevenueStreamPickerItemViewModel : PickerItemViewModel
    {
        public ContractedRevenueStreamPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    public class EnergyMarketPickerItemViewModel : PickerItemViewModel
    {
        public EnergyMarketPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }
    }

    public class EvChargerPickerItemViewModel : PickerItemViewModel
    {
        public EvChargerPickerItemViewModel(ILibraryItem item) : base(item)
        {
        }

        [PickerColumn("Charge power", nameof(Capacity), SortOrder = 2, Format = "N0", Unit = "kW", Width = 80.0)]
        public decimal? Capacity => ((EvCharger)Item.Data).MaxPowerPerPlug;
    }
}
