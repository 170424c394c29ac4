/*
 * Chooses the DataTemplate used to show a library item or picker entry. The item's runtime type is
 * matched against a fixed chain of picker view model types and LibraryItem<T> model types; the
 * match gives a resource key, and the template is then fetched through the container's resources.
 * Picker entries and library items of the same kind can share a key, as IncentiveTemplate and
 * DemandResponseTemplate do. A new item type needs both a branch here and a DataTemplate with the
 * matching key where the container can find it.
 */
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Design.ComponentPicker;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;

namespace NorroTra
{
    /// <summary>
    /// WPF calls SelectTemplate for each item of a control that uses this selector, passing the
    /// element that will host that item.
    /// </summary>
    public class ItemSelectionTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The type checks are tested from top to bottom, and the first match sets the key, so
        /// where an item could satisfy several branches the earlier one wins. For example, a
        /// LibraryItem&lt;Wind&gt; reaches the resources group and resolves to
        /// WindResourceTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The resource lookup needs a FrameworkElement, so a container of any other kind, or a
            // null item, returns null rather than a template.
            if (!(container is FrameworkElement element) || item == null)
                return null;

            // Default to an invalid data template name (avoids compiler error)
            var resourceTemplateName = "DefaultTemplate";

            // Handle the picker items
            if (item is StoragePickerItemViewModel)
                resourceTemplateName = "StorageComponentTemplate";
            else if (item is ConverterPickerItemViewModel)
                resourceTemplateName = "ConverterComponentTemplate";
            else if (item is GeneratorPickerItemViewModel)
                resourceTemplateName = "GeneratorComponentTemplate";
            else if (item is PvPickerItemViewModel)
                resourceTemplateName = "PvComponentTemplate";
            else if (item is WindTurbinePickerItemViewModel)
                resourceTemplateName = "WindTurbineComponentTemplate";
            else if (item is IncentivePickerItemViewModel)
                resourceTemplateName = "IncentiveTemplate";
            else if (item is DemandResponsePickerItemViewModel)
                resourceTemplateName = "DemandResponseTemplate";
            else if (item is UtilityPickerItemViewModel)
                resourceTemplateName = "UtilityTemplate";

            // Handle components
            else if (item is LibraryItem<Controller>)
                resourceTemplateName = "ControllerComponentTemplate";
            else if (item is LibraryItem<Custom>)
                resourceTemplateName = "CustomComponentTemplate";
            else if (item is LibraryItem<Hydroelectric>)
                resourceTemplateName = "HydroelectricComponentTemplate";
            else if (item is LibraryItem<Boiler>)
                resourceTemplateName = "BoilerComponentTemplate";
            else if (item is LibraryItem<ThermalLoadController>)
                resourceTemplateName = "ThermalLoadControllerComponentTemplate";
            else if (item is LibraryItem<Hydrokinetic>)
                resourceTemplateName = "HydrokineticComponentTemplate";
            else if (item is LibraryItem<Reformer>)
                resourceTemplateName = "ReformerComponentTemplate";
            else if (item is LibraryItem<HydrogenTank>)
                resourceTemplateName = "HydrogenTankComponentTemplate";
            else if (item is LibraryItem<Electrolyzer>)
                resourceTemplateName = "ElectrolyzerComponentTemplate";
            else if (item is EvChargerPickerItemViewModel)
                resourceTemplateName = "EvChargerTemplate";

            // Handle revenue streams
            else if (item is ContractedRevenueStreamPickerItemViewModel)
                resourceTemplateName = "ContractedRevenueStreamTemplate";
            else if (item is EnergyMarketPickerItemViewModel)
                resourceTemplateName = "EnergyMarketTemplate";
            else if (item is CapacityMarketPickerItemViewModel)
                resourceTemplateName = "CapacityMarketTemplate";
            else if (item is RegulationMarketPickerItemViewModel)
                resourceTemplateName = "RegulationMarketTemplate";

            // Handle resources
            else if (item is LibraryItem<Biomass>)
                resourceTemplateName = "BiomassResourceTemplate";
            else if (item is LibraryItem<Fuel>)
                resourceTemplateName = "FuelResourceTemplate";
            else if (item is LibraryItem<Solar>)
                resourceTemplateName = "SolarResourceTemplate";
            else if (item is LibraryItem<SolarDni>)
                resourceTemplateName = "SolarDniResourceTemplate";
            else if (item is LibraryItem<Temperature>)
                resourceTemplateName = "TemperatureResourceTemplate";
            else if (item is LibraryItem<Water>)
                resourceTemplateName = "WaterResourceTemplate";
            else if (item is LibraryItem<Wind>)
                resourceTemplateName = "WindResourceTemplate";
            else if (item is LibraryItem<HydrokineticResource>)
                resourceTemplateName = "HydrokineticResourceTemplate";
            else if (item is LibraryItem<CustomResource>)
                resourceTemplateName = "CustomResourceTemplate";

            // Handle manufacturer items
            else if (item is LibraryItem<Manufacturer>)
                resourceTemplateName = "ManufacturerTemplate";

            // Handle incentive items
            else if (item is LibraryItem<Incentive>)
                resourceTemplateName = "IncentiveTemplate";

            // Handle demand response program items
            else if (item is LibraryItem<DemandResponseProgram>)
                resourceTemplateName = "DemandResponseTemplate";

            // Handle loads
            else if (item is LibraryItem<Electric>)
                resourceTemplateName = "ElectricLoadItemTemplate";
            else if (item is LibraryItem<DeferrableClassic>)
                resourceTemplateName = "DeferrableLoadItemTemplate";
            else if (item is LibraryItem<Thermal>)
                resourceTemplateName = "ThermalLoadItemTemplate";

            // Handle microgrid table items
            else if (item is LibraryItem<BelviNia.Model.Grids.Grid>)
                resourceTemplateName = "GridTemplate";

            // Load General Parameters
            else if (item is LibraryItem<SimulationParameters>)
                resourceTemplateName = "DetailsSimulationParametersTemplate";

            // FindResource searches the container, then its ancestors, then the application
            // resources for the key. An item that matched no branch looks up DefaultTemplate. A
            // key that is not found throws, and a resource that is not a DataTemplate gives null
            // through the as cast.
            return element.FindResource(resourceTemplateName) as DataTemplate;
        }
    }
}
