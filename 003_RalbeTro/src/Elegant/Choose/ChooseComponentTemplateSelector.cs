/*
 * Picks the display template for a component chooser view model based on the component type it was
 * built with. The type tests run in a fixed order, and the first one that matches returns its
 * template. An item that matches none of them, including null, raises ArgumentException. Each
 * template comes from a settable property, so a property left unset makes the selector return null
 * for that type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Incentives;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;


namespace RalbeTro.Elegant.Choose
{
    public class ChooseComponentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The `is` tests compare the closed generic type. C# generic classes are invariant, so
            // a ChooseComponentViewModel<FastCharger> would not match the EvCharger case and would
            // fall through to the exception.
            if (item is ChooseComponentViewModel<Utility>)
                return UtilityTemplate;
            if (item is ChooseComponentViewModel<PV>)
                return PvTemplate;
            if (item is ChooseComponentViewModel<Controller>)
                return ControllerTemplate;
            if (item is ChooseComponentViewModel<Storage>)
                return StorageTemplate;
            if (item is ChooseComponentViewModel<WindTurbine>)
                return WindTurbineTemplate;
            if (item is ChooseComponentViewModel<Custom>)
                return CustomTemplate;
            if (item is ChooseComponentViewModel<Generator>)
                return GeneratorTemplate;
            if (item is ChooseComponentViewModel<Incentive>)
                return IncentiveTemplate;
            if (item is ChooseComponentViewModel<DemandResponseProgram>)
                return DemandResponseTemplate;
            if (item is ChooseComponentViewModel<EvCharger>)
                return EvChargerTemplate;
            if (item is ChooseComponentViewModel<EnergyMarket>)
                return EnergyMarketTemplate;
            if (item is ChooseComponentViewModel<CapacityMarket>)
                return CapacityMarketTemplate;
            if (item is ChooseComponentViewModel<ContractedRevenueStream>)
                return ContractedRevenueStreamTemplate;
            if (item is ChooseComponentViewModel<RegulationMarket>)
                return RegulationMarketTemplate;
            // For a null item, `item?.GetType()` is null, so the message ends with no type name.
            throw new ArgumentException($"ChooseComponentTemplateSelector: data template not supported for {item?.GetType()}");
        }

        /// <summary>
        /// These properties are plain CLR properties with no change notification, so they must be
        /// set before the first template is selected.
        /// </summary>
        public DataTemplate UtilityTemplate { get; set; }
        public DataTemplate ControllerTemplate { get; set; }
        public DataTemplate PvTemplate { get;  set; }
        public DataTemplate StorageTemplate { get;  set; }
        public DataTemplate WindTurbineTemplate { get;  set; }
        public DataTemplate CustomTemplate { get;  set; }
        public DataTemplate GeneratorTemplate { get; set; }
        public DataTemplate IncentiveTemplate { get; set; }
        public DataTemplate DemandResponseTemplate { get; set; }
        public DataTemplate EvChargerTemplate { get; set; }
        public DataTemplate EnergyMarketTemplate { get; set; }
        public DataTemplate CapacityMarketTemplate { get; set; }
        public DataTemplate ContractedRevenueStreamTemplate { get; set; }
        public DataTemplate RegulationMarketTemplate { get; set; }
    }
}
