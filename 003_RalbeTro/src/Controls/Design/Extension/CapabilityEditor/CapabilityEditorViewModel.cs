/*
 * Edits the component capabilities of a Capabilities object in a modal window. Show builds the
 * view model, whose constructor turns each model entry into an editable ComponentCapability
 * through FromModel. The window edits that ObservableCollection, and only a dialog result of true
 * makes Save rebuild Source.Components through ToModel. Each ComponentCapability holds one details
 * object whose concrete class picks the model's generic type, the label, the buses offered and
 * whether the dedicated converter flag is kept. FromModel and ToModel are two separate type tables
 * that must list the same kinds.
 */
using BelviNia.Extensions;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;
using JalleTro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ModelComponentCapability = BelviNia.Extensions.ComponentCapability;

namespace RalbeTro.Controls.Design.Extension.CapabilityEditor
{
    using Grid = BelviNia.Model.Grids.Grid;
    public class CapabilityEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// The caller's Capabilities object. Load reads it once and only Save writes it, so edits
        /// stay on the view-model copies until Save runs.
        /// </summary>
        private Capabilities Source { get; }

        public ICommand AddCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        private Capability _selectedItem;

        private ObservableCollection<Capability> _capabilities;

        public CapabilityEditorViewModel(Capabilities capabilities)
        {
            Source = capabilities;

            Load();

            AddCommand = new RelayCommand(Add, "CEVM Add");
            DeleteCommand = new RelayCommand(Delete, "CEVM Delete");
        }

        private void Load()
        {
            // Each model entry becomes a new ComponentCapability. An entry of a kind that
            // FromModel does not recognise throws ArgumentException here, so the editor cannot
            // open on it.
            var components = Source.Components.Select(ComponentCapability.FromModel);
            Capabilities = new ObservableCollection<Capability>(components);
        }

        public void Save()
        {
            // The old list is replaced rather than cleared, so the new list holds exactly the
            // entries left in the editor, in their on-screen order. An empty editor saves an empty
            // list.
            Source.Components = new List<ModelComponentCapability>();
            // ToModel can convert only ComponentCapability entries, so any other Capability
            // subclass would be skipped.
            foreach (var capability in Capabilities.Where(x => x is ComponentCapability))
            {
                var model = ComponentCapability.ToModel((ComponentCapability)capability);
                Source.Components.Add(model);
            }
        }

        private void Add()
        {
            // New entries start as generators. The constructor gives them the first electric bus,
            // AC, and Minimum and Maximum start at zero.
            var item = new ComponentCapability(new ComponentCapability.GeneratorComponentCapabilityDetails());
            Capabilities.Add(item);
            // Selecting the new row makes it the target of Delete.
            SelectedItem = item;
        }

        private void Delete()
        {
            if (SelectedItem is null) return;
            var index = Capabilities.IndexOf(SelectedItem);
            // IndexOf returns -1 when the selected item is no longer in the list, and then nothing
            // is removed.
            if (index == -1) return;
            Capabilities.RemoveAt(index);
            // The selection moves to the row that slid into the removed slot, or to the new last
            // row when the removed row was last. Example: with three rows, deleting index 2 leaves
            // Count at 2, so 2 < 2 fails and the row at index 1 is selected. Deleting the only row
            // selects null.
            SelectedItem = index < Capabilities.Count ? Capabilities[index] : Capabilities.LastOrDefault();
        }

        public Capability SelectedItem
        {
            get => _selectedItem;
            set => Set(ref _selectedItem, value);
        }

        public ObservableCollection<Capability> Capabilities
        {
            get => _capabilities;
            // Only Load replaces the collection; Add and Delete change it in place.
            private set => Set(ref _capabilities, value);
        }

        /// <summary>
        /// Opens the editor as a modal dialog owned by the main window. It returns true only when
        /// the dialog result is true, after Save has written the edits into capabilities. A false
        /// or null result leaves capabilities unchanged.
        /// </summary>
        public static bool Show(Capabilities capabilities)
        {
            var viewModel = new CapabilityEditorViewModel(capabilities);
            var window = new CapabilityEditorWindow { DataContext = viewModel, Owner = Application.Current.MainWindow };
            if (window.ShowDialog() != true) return false;
            viewModel.Save();
            return true;
        }

        /// <summary>
        /// Base of the rows in the editor list. Group is a fixed label for each subclass, and it is
        /// Components for ComponentCapability.
        /// </summary>
        public abstract class Capability : ModelBase
        {
            public abstract string Group { get; }
        }

        public class ComponentCapability : Capability
        {
            private int _minimum;

            private int _maximum;

            private Connection _bus;

            private bool _dedicatedConverter;

            private ComponentCapabilityDetails _details;

            /// <summary>
            /// One details object for each supported kind, fixed at construction in the order the
            /// constructor lists them.
            /// </summary>
            public IReadOnlyList<ComponentCapabilityDetails> AllDetails { get; }

            public override string Group => "Components";

            public ComponentCapability(ComponentCapabilityDetails details)
            {
                // The array has one slot for each of the fourteen kinds. The slot that matches the
                // passed details holds that same object and the rest get fresh instances, so when
                // details is one of these classes, Details is the same object as one entry of
                // AllDetails.
                AllDetails = new ComponentCapabilityDetails[]
                {
                    details as GeneratorComponentCapabilityDetails ?? new GeneratorComponentCapabilityDetails(),
                    details as AutosizeComponentCapabilityDetails ?? new AutosizeComponentCapabilityDetails(),
                    details as PvComponentCapabilityDetails ?? new PvComponentCapabilityDetails(),
                    details as WindTurbineComponentCapabilityDetails ?? new WindTurbineComponentCapabilityDetails(),
                    details as HydroelectricComponentCapabilityDetails ?? new HydroelectricComponentCapabilityDetails(),
                    details as HydrokineticComponentCapabilityDetails ?? new HydrokineticComponentCapabilityDetails(),
                    details as StorageComponentCapabilityDetails ?? new StorageComponentCapabilityDetails(),
                    details as ConverterComponentCapabilityDetails ?? new ConverterComponentCapabilityDetails(),
                    details as GridComponentCapabilityDetails ?? new GridComponentCapabilityDetails(),
                    details as HydrogenTankComponentCapabilityDetails ?? new HydrogenTankComponentCapabilityDetails(),
                    details as ElectrolyzerComponentCapabilityDetails ?? new ElectrolyzerComponentCapabilityDetails(),
                    details as ReformerComponentCapabilityDetails ?? new ReformerComponentCapabilityDetails(),
                    details as BoilerComponentCapabilityDetails ?? new BoilerComponentCapabilityDetails(),
                    details as ThermalLoadControllerComponentCapabilityDetails ?? new ThermalLoadControllerComponentCapabilityDetails(),
                };
                Details = details;
                // details must not be null, because Details.AvailableBuses is read here. The first
                // listed bus becomes the default: AC for electric kinds, Hydrogen or Thermal for
                // the others. FromModel then overwrites it.
                Bus = Details.AvailableBuses[0];
            }

            public int Minimum
            {
                get => _minimum;
                set => Set(ref _minimum, value);
            }

            public int Maximum
            {
                get => _maximum;
                set => Set(ref _maximum, value);
            }

            public Connection Bus
            {
                get => _bus;
                set => Set(ref _bus, value);
            }

            public bool DedicatedConverter
            {
                get => _dedicatedConverter;
                set => Set(ref _dedicatedConverter, value);
            }

            public ComponentCapabilityDetails Details
            {
                get => _details;
                set => Set(ref _details, value);
            }

            public static ComponentCapability FromModel(ModelComponentCapability model)
            {
                ComponentCapabilityDetails details;

                // The chain tests the model's runtime type in order and the first match wins. Only
                // the class of the details object matters here, since every field value comes from
                // the model in the initializer below.
                if (model is ComponentCapability<Generator>)
                    details = new GeneratorComponentCapabilityDetails();
                else if (model is AutosizeCapability)
                    details = new AutosizeComponentCapabilityDetails();
                else if (model is ComponentCapability<PV>)
                    details = new PvComponentCapabilityDetails();
                else if (model is ComponentCapability<WindTurbine>)
                    details = new WindTurbineComponentCapabilityDetails();
                else if (model is ComponentCapability<Hydroelectric>)
                    details = new HydroelectricComponentCapabilityDetails();
                else if (model is ComponentCapability<Hydrokinetic>)
                    details = new HydrokineticComponentCapabilityDetails();
                else if (model is ComponentCapability<Storage>)
                    details = new StorageComponentCapabilityDetails();
                else if (model is ComponentCapability<Converter>)
                    details = new ConverterComponentCapabilityDetails();
                else if (model is ComponentCapability<Grid>)
                    details = new GridComponentCapabilityDetails();
                else if (model is ComponentCapability<HydrogenTank>)
                    details = new HydrogenTankComponentCapabilityDetails();
                else if (model is ComponentCapability<Reformer>)
                    details = new ReformerComponentCapabilityDetails();
                else if (model is ComponentCapability<Electrolyzer>)
                    details = new ElectrolyzerComponentCapabilityDetails();
                else if (model is ComponentCapability<Boiler>)
                    details = new BoilerComponentCapabilityDetails();
                else if (model is ComponentCapability<ThermalLoadController>)
                    details = new ThermalLoadControllerComponentCapabilityDetails();
                else
                    throw new ArgumentException("unknown component capability type");

                // The initializer runs after the constructor, so the model's Bus replaces the
                // default bus chosen there. The == true comparison turns a null DedicatedConverter
                // into false.
                return new ComponentCapability(details)
                {
                    Minimum = model.Minimum,
                    Maximum = model.Maximum,
                    Bus = model.Bus,
                    DedicatedConverter = model.DedicatedConverter == true,
                };
            }

            /// <summary>
            /// Reverse of FromModel: the details class selects which model type is created, and
            /// then the shared fields are copied. A Details of a class not in the switch throws
            /// ArgumentException, and Save lets that propagate.
            /// </summary>
            public static ModelComponentCapability ToModel(ComponentCapability capability)
            {
                ModelComponentCapability model;
                // details keeps the matched object only for the IsDedicatedConverterAvailable
                // check at the end.
                ComponentCapabilityDetails details;

                switch (capability.Details)
                {
                    case GeneratorComponentCapabilityDetails gen:
                        details = gen;
                        model = new ComponentCapability<Generator>();
                        break;

                    case AutosizeComponentCapabilityDetails autosize:
                        details = autosize;
                        model = new AutosizeCapability();
                        break;

                    case PvComponentCapabilityDetails pv:
                        details = pv;
                        model = new ComponentCapability<PV>();
                        break;

                    case WindTurbineComponentCapabilityDetails wind:
                        details = wind;
                        model = new ComponentCapability<WindTurbine>();
                        break;

                    case HydroelectricComponentCapabilityDetails hydroelectric:
                        details = hydroelectric;
                        model = new ComponentCapability<Hydroelectric>();
                        break;

                    case HydrokineticComponentCapabilityDetails hydrokinetic:
                        details = hydrokinetic;
                        model = new ComponentCapability<Hydrokinetic>();
                        break;

                    case StorageComponentCapabilityDetails storage:
                        details = storage;
                        model = new ComponentCapability<Storage>();
                        break;

                    case ConverterComponentCapabilityDetails converter:
                        details = converter;
                        model = new ComponentCapability<Converter>();
                        break;

                    case GridComponentCapabilityDetails grid:
                        details = grid;
                        model = new ComponentCapability<Grid>();
                        break;

                    case HydrogenTankComponentCapabilityDetails hydrogenTank:
                        details = hydrogenTank;
                        model = new ComponentCapability<HydrogenTank>();
                        break;

                    case ElectrolyzerComponentCapabilityDetails electrolyzer:
                        details = electrolyzer;
                        model = new ComponentCapability<Electrolyzer>();
                        break;

                    case ReformerComponentCapabilityDetails reformer:
                        details = reformer;
                        model = new ComponentCapability<Reformer>();
                        break;

                    case BoilerComponentCapabilityDetails boiler:
                        details = boiler;
                        model = new ComponentCapability<Boiler>();
                        break;

                    case ThermalLoadControllerComponentCapabilityDetails tlc:
                        details = tlc;
                        model = new ComponentCapability<ThermalLoadController>();
                        break;

                    default:
                        throw new ArgumentException("unknown component capability type");
                }

                model.Minimum = capability.Minimum;
                model.Maximum = capability.Maximum;
                model.Bus = capability.Bus;
                // Kinds that offer no dedicated converter save null instead of the flag. Example:
                // a Boiler row with the box ticked still saves null, while a Generator row saves
                // true or false.
                model.DedicatedConverter = !details.IsDedicatedConverterAvailable ? null : capability.DedicatedConverter;


                return model;
            }

            /// <summary>
            /// Describes one kind: Component is its label, Type its model class, AvailableBuses the
            /// buses that may be chosen, and IsDedicatedConverterAvailable whether the converter
            /// flag is kept on save.
            /// </summary>
            public abstract class ComponentCapabilityDetails : ModelBase
            {
                /// <summary>
                /// These lists are static, so every details object of a family returns the same
                /// list instance. Electric kinds may also pick None.
                /// </summary>
                protected static IReadOnlyList<Connection> ElectricBusOnly { get; } = new[]
                {
                    Connection.AC,
                    Connection.DC,
                    Connection.None
                };

                protected static IReadOnlyList<Connection> HydrogenBusOnly { get; } = new[]
                {
                    Connection.Hydrogen,
                };

                protected static IReadOnlyList<Connection> ThermalBusOnly { get; } = new[]
                {
                    Connection.Thermal,
                };

                public abstract string Component { get; }

                public abstract Type Type { get; }

                /// <summary>
                /// Electric buses unless a subclass overrides this.
                /// </summary>
                public virtual IReadOnlyList<Connection> AvailableBuses { get; } = ElectricBusOnly;

                /// <summary>
                /// Only the boiler details override this, to false.
                /// </summary>
                public virtual bool IsDedicatedConverterAvailable { get; } = true;
            }

            public class GeneratorComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Generator";
                public override Type Type => typeof(Generator);
            }

            public class AutosizeComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Autosize";
                /// <summary>
                /// Autosize reports the same model type as Generator, so ToModel tells the two
                /// apart by the details class, not by Type.
                /// </summary>
                public override Type Type => typeof(Generator);
            }

            public class PvComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "PV";
                public override Type Type => typeof(PV);
            }

            public class WindTurbineComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Wind Turbine";
                public override Type Type => typeof(WindTurbine);
            }

            public class HydroelectricComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Hydroelectric";
                public override Type Type => typeof(Hydroelectric);
            }

            public class HydrokineticComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Hydrokinetic";
                public override Type Type => typeof(Hydrokinetic);
            }

            public class StorageComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Storage";
                public override Type Type => typeof(Storage);
            }

            public class ConverterComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Converter";
                public override Type Type => typeof(Converter);
            }

            public class GridComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Grid";
                public override Type Type => typeof(Grid);
            }

            public class HydrogenTankComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Hydrogen Tank";
                public override Type Type => typeof(HydrogenTank);
                /// <summary>
                /// Hydrogen-side kinds offer only the hydrogen bus, so new rows of these kinds
                /// default to it.
                /// </summary>
                public override IReadOnlyList<Connection> AvailableBuses => HydrogenBusOnly;
            }

            public class ElectrolyzerComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Electrolyzer";
                public override Type Type => typeof(Electrolyzer);
                public override IReadOnlyList<Connection> AvailableBuses => HydrogenBusOnly;
            }

            public class ReformerComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Reformer";
                public override Type Type => typeof(Reformer);
                public override IReadOnlyList<Connection> AvailableBuses => HydrogenBusOnly;
            }

            public class BoilerComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Boiler";
                public override Type Type => typeof(Boiler);
                /// <summary>
                /// Offers only the thermal bus, and its dedicated converter flag is dropped on
                /// save.
                /// </summary>
                public override IReadOnlyList<Connection> AvailableBuses => ThermalBusOnly;
                public override bool IsDedicatedConverterAvailable => false;
            }

            public class ThermalLoadControllerComponentCapabilityDetails : ComponentCapabilityDetails
            {
                public override string Component => "Thermal Load Controller";
                public override Type Type => typeof(ThermalLoadController);
                /// <summary>
                /// Offers only the thermal bus but, unlike the boiler, keeps the dedicated
                /// converter flag.
                /// </summary>
                public override IReadOnlyList<Connection> AvailableBuses => ThermalBusOnly;
            }
        }
    }
}
