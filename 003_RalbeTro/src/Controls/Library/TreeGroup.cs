/*
 * Models the nodes of a library tree and chooses the WPF templates that show them. TreeGroup holds
 * a node's name, children and expanded state, and raises change notification only when a value
 * actually changes. TreeItemsGroup<T> loads its children from LibraryService.Instance the first
 * time they are read, keeps them, and passes its default item to and from the same service.
 * LibraryTemplateSelector picks a tree template by node kind, while LibraryDetailsTemplateSelector
 * maps the item's LibraryItem<T> type to a details template resource key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Incentives;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Library
{

    /// <summary>
    /// Plain grouping node; any node that is neither an ILibraryItem nor a TreeItemsGroup is shown
    /// with "LibraryGroupTemplate" by LibraryTemplateSelector.
    /// </summary>
    public class TreeGroup : ModelBase
    {

        private string _name;
        private System.Collections.IEnumerable _items;
        private bool _isExpanded;


        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Returning early on an equal value keeps bindings from receiving notifications
                // when nothing has changed.
                if (_name == value)
                    return;
                _name = value;
                RaisePropertyChanged();
            }
        }

        public System.Collections.IEnumerable Items
        {
            get
            {
                return _items;
            }
            set
            {
                // Compares references, not contents: a new collection holding the same elements
                // still notifies, while reassigning the same instance does not.
                if (ReferenceEquals(_items, value))
                    return;
                _items = value;
                RaisePropertyChanged();
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                RaisePropertyChanged();
            }
        }
    }


    /// <summary>
    /// Non-generic base so both template selectors can recognise any items group with a single "is
    /// TreeItemsGroup" test, whatever its T.
    /// </summary>
    public class TreeItemsGroup : TreeGroup
    {
    }


    public class TreeItemsGroup<T> : TreeItemsGroup where T : class, IObjectName
    {

        /// <summary>
        /// Not backed by a field: every read asks the service again, so it reflects defaults
        /// changed elsewhere.
        /// </summary>
        public ILibraryItem<T> DefaultItem
        {
            get
            {
                return LibraryService.Instance.GetDefault<T>();
            }
            set
            {
                // A null value is ignored, so this setter cannot clear the default.
                if (value != null)
                {
                    LibraryService.Instance.SetDefault(value);
                }
            }
        }


        /// <summary>
        /// Hides TreeGroup.Items with "new", so the lazy loading below runs only when the property
        /// is reached through this type; code holding a TreeGroup reference reads the plain stored
        /// value.
        /// </summary>
        public new System.Collections.IEnumerable Items
        {
            get
            {
                // On the first read base.Items is null, so the service result is stored through
                // the base setter, which also raises change notification; later reads return that
                // stored collection. If the service returns null, the fetch repeats on every read.
                return base.Items ?? (base.Items = LibraryService.Instance.GetItems<T>());
            }

            set
            {
                // Assigning null makes the next read load the items from the service again.
                base.Items = value;
            }
        }
    }

    public class LibraryDetailsTemplateSelector : DataTemplateSelector
    {

        /// <summary>
        /// Returns a template only when the container is a FrameworkElement that can look up
        /// resources and the item is not null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement containerElement && item != null)
            {
                // Fallback key used when none of the type tests below matches.
                var resourceName = "DetailsDefaultTemplate";

                // Tests run in order and the first match wins, so items groups are handled before
                // any library item type; the two load model families map to the same three load
                // templates.
                if (item is TreeItemsGroup)
                    resourceName = "DetailsItemsGroupTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Controller>)
                    resourceName = "DetailsControllerComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Storage.Storage>)
                    resourceName = "DetailsStorageComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Boiler>)
                    resourceName = "DetailsBoilerComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Converter>)
                    resourceName = "DetailsConverterComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Custom>)
                    resourceName = "DetailsCustomComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Generator>)
                    resourceName = "DetailsGeneratorComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Hydroelectric>)
                    resourceName = "DetailsHydroelectricComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.PV>)
                    resourceName = "DetailsPvComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.WindTurbine>)
                    resourceName = "DetailsWindTurbineComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.ThermalLoadController>)
                    resourceName = "DetailsThermalLoadControllerComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Hydrokinetic>)
                    resourceName = "DetailsHydrokineticComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Reformer>)
                    resourceName = "DetailsReformerComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.HydrogenTank>)
                    resourceName = "DetailsHydrogenTankComponentTemplate";
                else if (item is LibraryItem<BelviNia.Model.Components.Electrolyzer>)
                    resourceName = "DetailsElectrolyzerComponentTemplate";

                else if (item is LibraryItem<Biomass>)
                    resourceName = "DetailsBiomassResourceTemplate";
                else if (item is LibraryItem<Fuel>)
                    resourceName = "DetailsFuelResourceTemplate";
                else if (item is LibraryItem<Solar>)
                    resourceName = "DetailsSolarResourceTemplate";
                else if (item is LibraryItem<SolarDni>)
                    resourceName = "DetailsSolarDniResourceTemplate";
                else if (item is LibraryItem<Temperature>)
                    resourceName = "DetailsTemperatureResourceTemplate";
                else if (item is LibraryItem<Water>)
                    resourceName = "DetailsWaterResourceTemplate";
                else if (item is LibraryItem<Wind>)
                    resourceName = "DetailsWindResourceTemplate";
                else if (item is LibraryItem<HydrokineticResource>)
                    resourceName = "DetailsHydrokineticResourceTemplate";
                else if (item is LibraryItem<CustomResource>)
                    resourceName = "DetailsCustomResourceTemplate";

                else if (item is LibraryItem<Manufacturer>)
                    resourceName = "DetailsManufacturerTemplate";

                else if (item is LibraryItem<Incentive>)
                    resourceName = "DetailsIncentiveTemplate";

                else if (item is LibraryItem<DemandResponseProgram>)
                    resourceName = "DetailsDemandResponseTemplate";

                else if (item is LibraryItem<ObvoMex.Model.Items.ElectricLoadItem>)
                    resourceName = "DetailsElectricLoadItemTemplate";
                else if (item is LibraryItem<ObvoMex.Model.Items.DeferrableLoadItem>)
                    resourceName = "DetailsDeferrableLoadItemTemplate";
                else if (item is LibraryItem<ObvoMex.Model.Items.ThermalLoadItem>)
                    resourceName = "DetailsThermalLoadItemTemplate";
                else if (item is LibraryItem<BelviNia.Model.LoadFancy.Electric>)
                    resourceName = "DetailsElectricLoadItemTemplate";
                else if (item is LibraryItem<BelviNia.Model.LoadFancy.DeferrableClassic>)
                    resourceName = "DetailsDeferrableLoadItemTemplate";
                else if (item is LibraryItem<BelviNia.Model.LoadFancy.Thermal>)
                    resourceName = "DetailsThermalLoadItemTemplate";

                else if (item is LibraryItem<BelviNia.Model.Grids.Grid>)
                    resourceName = "DetailsGridTemplate";

                else if (item is LibraryItem<BelviNia.Model.MicroGrid>)
                    resourceName = "DetailsMicroGridTemplate";

                else if (item is LibraryItem<BelviNia.Model.Parameters.SimulationParameters>)
                    resourceName = "DetailsSimulationParametersTemplate";

                // FindResource searches this element, its ancestors and application resources and
                // throws if the key is missing; the "as" cast yields null if the resource is not a
                // DataTemplate.
                return containerElement.FindResource(resourceName) as DataTemplate;
            }

            // With no usable container or item, no template is chosen here.
            return null;
        }
    }


    public class LibraryTemplateSelector : DataTemplateSelector
    {

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement containerElement && item != null)
            {
                // Leaf entries use a flat DataTemplate, checked first so a library item is never
                // shown as a group.
                if (item is ILibraryItem)
                    return containerElement.FindResource("LibraryItemTemplate") as DataTemplate;

                // Groups use HierarchicalDataTemplate, a DataTemplate subclass, so their children
                // can expand under them in the tree.
                if (item is TreeItemsGroup)
                    return containerElement.FindResource("LibraryItemsGroupTemplate") as HierarchicalDataTemplate;

                // Covers every other node, including a plain TreeGroup.
                return containerElement.FindResource("LibraryGroupTemplate") as HierarchicalDataTemplate;
            }

            return null;
        }

    }

}
