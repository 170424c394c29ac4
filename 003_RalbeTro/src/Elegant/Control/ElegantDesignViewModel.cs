using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.CustomDesign;
using RalbeTro.Controls.Design.Load;
using RalbeTro.Controls.Design.StorageDesign;
using RalbeTro.Controls.Design.SystemControl;
using RalbeTro.Elegant.Choose;
using RalbeTro.Elegant.Components;
using RalbeTro.Elegant.ElectricVehicle;
using RalbeTro.Elegant.FrontOfTheMeter;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Resources;
using ObvoMex.Model;
using JalleTro;
using Storage = BelviNia.Model.Components.Storage.Storage;
using Utility = BelviNia.Model.Components.Utility.Utility;
using Grid = BelviNia.Model.Grids.Grid;

namespace RalbeTro.Elegant.Control
{
    /// <summary>
    /// The design page: it registers itself as ControlsViewModel.DesignPage and shows, for a design name (the
    /// component type's name, a load's backward-compatible name, a resource, a landing or a project page), the
    /// design view model of that kind over the problem's items of it.
    /// </summary>
    public class ElegantDesignViewModel : ControlsViewModel, IDesignControl
    {
        /// <summary>
        /// One kind of design: the problem's items of it (null for a page that holds none), how the problem adds
        /// and removes one, the design view model over the items, and what ShowOrAdd does while there is none.
        /// </summary>
        private class Kind
        {
            public Func<IEnumerable> Items;
            public Action<object> Add, Remove;
            public Func<DesignViewModel> View;
            public Action Empty;
        }

        private static SolviVelblem P => Homer.Problem;

        /// <summary>
        /// The view models of the choose window (ChooseComponentWindow) for the kinds the multi view models add.
        /// </summary>
        private static readonly Dictionary<string, Func<DesignViewModel>> Choosers = new Dictionary<string, Func<DesignViewModel>>
        {
            ["PV"] = () => new ChooseComponentViewModel<PV>(),
            ["WindTurbine"] = () => new ChooseWindTurbineViewModel(),
            ["Storage"] = () => new ChooseComponentViewModel<Storage>(),
            ["Controller"] = () => new ChooseComponentViewModel<Controller>(),
            ["Custom"] = () => new ChooseComponentViewModel<Custom>(),
            ["Utility"] = () => new ChooseComponentViewModel<Utility>(),
            ["Incentive"] = () => new ChooseComponentViewModel<Incentive>(),
            ["EvCharger"] = () => new ChooseEvChargerViewModel(),
            ["EnergyMarket"] = () => new ChooseEnergyMarketViewModel(),
            ["RegulationMarket"] = () => new ChooseRegulationMarketViewModel(),
            ["CapacityMarket"] = () => new ChooseCapacityMarketViewModel(),
            ["ContractedRevenueStream"] = () => new ChooseContractedRevenueStreamViewModel(),
        };

        private readonly Dictionary<string, Kind> _kinds;
        private DesignViewModel _selectedDesignViewModel;
        private string _shownDesign;

        public ElegantDesignViewModel()
        {
            DesignPage = this;
            ShowOrAddDesignCommand = new RelayCommand(o => ShowOrAdd(o as string), "EDVM ShowOrAdd");
            ShowDesignCommand = new RelayCommand(Show, "EDVM Show");
            AddDesignCommand = new RelayCommand(o => AddDesign(o as string), "EDVM Add");
            // Closes the named page (the load setup page once its load is made); the model is left as it is.
            RemoveDesignCommand = new RelayCommand(o => { if (_shownDesign == o as string) Shown(null, null); }, "EDVM Remove");
            // A design shown over the closed model's items is closed when a file is opened or a project started.
            ModelChanged += delegate { Shown(null, null); };
            _kinds = new Dictionary<string, Kind>
            {
                ["Generator"] = Many(() => P.Generators, Multi<GeneratorViewModel>("Generator"), () => Show("GeneratorLanding", null), g => { FuelUtils.InitFuel(P, g); P.Add(g); }, g => P.Remove(g)),
                ["PV"] = Many(() => P.Pvs, () => new MultiPvViewModel(), () => Show("PVLanding", null), pv => P.Add(pv), pv => P.Remove(pv)),
                ["WindTurbine"] = Many(() => P.WindTurbines, () => new MultiWindTurbineViewModel(), () => Show("WindTurbineLanding", null), w => P.Add(w), w => P.Remove(w)),
                ["Storage"] = Many(() => P.Storage, () => new MultiStorageViewModel(), () => Show("StorageLanding", null)),
                ["Custom"] = Many(() => P.Customs, Multi<CustomViewModel>("Custom"), () => Show("CustomLanding", null)),
                ["Hydrokinetic"] = Many(() => P.Hydrokinetics, Multi<HydrokineticViewModel>("Hydrokinetic"), null),
                ["ThermalLoadController"] = Many(() => P.ThermalLoadControllers, Multi<ThermalLoadControllerViewModel>("ThermalLoadController"), null),
                ["Controller"] = Many(() => P.Controllers, () => new MultiControllerViewModel(), () => ChooseDesign("Controller")),
                ["Utility"] = Many(() => P.Utilities, () => new MultiUtilityViewModel(), () => ChooseDesign("Utility")),
                ["EvCharger"] = Many(() => P.EvChargers, () => new MultiEvChargerViewModel(), () => ChooseDesign("EvCharger")),
                ["EnergyMarket"] = Many(() => P.EnergyMarkets, () => new MultiEnergyMarketViewModel(), () => ChooseDesign("EnergyMarket")),
                ["RegulationMarket"] = Many(() => P.RegulationMarkets, () => new MultiRegulationMarketViewModel(), () => ChooseDesign("RegulationMarket")),
                ["CapacityMarket"] = Many(() => P.CapacityMarkets, () => new MultiCapacityMarketViewModel(), () => ChooseDesign("CapacityMarket")),
                ["ContractedRevenueStream"] = Many(() => P.ContractedRevenueStreams, () => new MultiContractedRevenueStreamViewModel(), () => ChooseDesign("ContractedRevenueStream")),
                ["Incentive"] = Many(() => P.SimulationParameters.Economics.Incentives, () => new MultiIncentiveViewModel(), () => ChooseDesign("Incentive"), i => P.Add(i), i => P.Remove(i)),
                ["Solar"] = Many(() => P.SolarResources, Multi<SolarViewModel>("Solar"), () => Add("Solar", new Solar())),
                ["SolarDni"] = Many(() => P.SolarDniResources, Multi<SolarDniViewModel>("SolarDni"), () => Add("SolarDni", new SolarDni())),
                ["Temperature"] = Many(() => P.TemperatureResources, Multi<TemperatureViewModel>("Temperature"), () => Add("Temperature", new Temperature())),
                ["Water"] = Many(() => P.WaterResources, Multi<WaterViewModel>("Water"), () => Add("Water", new Water())),
                ["Biomass"] = Many(() => P.BiomassResources, Multi<BiomassViewModel>("Biomass"), () => Add("Biomass", new Biomass())),
                ["HydrokineticResource"] = Many(() => P.HydrokineticResources, Multi<HydrokineticResourceViewModel>("HydrokineticResource"), () => Add("HydrokineticResource", new HydrokineticResource())),
                ["CustomResource"] = Many(() => P.CustomResources, Multi<CustomResourceViewModel>("CustomResource"), () => Show("CustomResourceLanding", null)),
                ["Converter"] = One(() => P.Converter, c => new ConverterViewModel(c), () => Add("Converter", LibraryService.Instance.CreateByNameOrDefault<Converter>()), c => P.Add(c), c => P.Remove(c)),
                ["Boiler"] = One(() => P.Boiler, b => new BoilerViewModel(b), () => Add("Boiler", LibraryService.Instance.CreateByNameOrDefault<Boiler>()), b => { FuelUtils.InitFuel(P, b); P.Add(b); }, b => P.Remove(b)),
                ["Grid"] = One(() => P.Grid, g => new Controls.Design.Grid.GridViewModel(g), () => Add("Grid", LibraryService.Instance.CreateByNameOrDefault<Grid>()), g => P.Add(g), g => P.Remove(g)),
                ["Hydro"] = One(() => P.Hydro, h => new HydroViewModel(h), null, h => P.Add(h), h => P.Remove(h)),
                ["HydrogenTank"] = One(() => P.HydrogenTank, t => new HydrogenTankViewModel(t), null, t => P.Add(t), t => P.Remove(t)),
                ["Reformer"] = One(() => P.Reformer, r => new ReformerViewModel(r), null, r => { FuelUtils.InitFuel(P, r); P.Add(r); }, r => P.Remove(r)),
                ["Electric1"] = Load(() => P.ElectricLoad1, l => new LoadViewModel(l), "Electric1"),
                ["Electric2"] = Load(() => P.ElectricLoad2, l => new LoadViewModel(l), "Electric2"),
                ["Thermal1"] = Load(() => P.ThermalLoad1, l => new ThermalViewModel(l), "Thermal1"),
                ["Thermal2"] = Load(() => P.ThermalLoad2, l => new ThermalViewModel(l), "Thermal2"),
                ["Hydrogen"] = Load(() => P.HydrogenLoad, l => new HydrogenViewModel(l), "Hydrogen"),
                ["Deferrable"] = Load(() => P.DeferableLoad, l => new DeferrableViewModel(l), null),
                ["GeneratorLanding"] = new Kind { View = () => new GeneratorLandingViewModel(null) },
                ["PVLanding"] = new Kind { View = () => new PvLandingViewModel(null) },
                ["WindTurbineLanding"] = new Kind { View = () => new WindTurbineLandingViewModel(null) },
                ["StorageLanding"] = new Kind { View = () => new StorageLandingViewModel(null) },
                ["CustomLanding"] = new Kind { View = () => new CustomLandingViewModel(null) },
                ["CustomResourceLanding"] = new Kind { View = () => new CustomResourceLandingViewModel(null) },
                ["Setup"] = new Kind { View = () => new SetupViewModel(P) },
                ["Economics"] = new Kind { View = () => new ProjectViewModel(null) },
                ["Optimizer"] = new Kind { View = () => new OptimizerControlViewModel(null) },
            };
            // ComponentViewModel<Hydroelectric> names its design by its type.
            _kinds["Hydroelectric"] = _kinds["Hydro"];
        }

        public ICommand ShowOrAddDesignCommand { get; }
        public ICommand ShowDesignCommand { get; }
        public ICommand AddDesignCommand { get; }
        public ICommand RemoveDesignCommand { get; }

        public HelpfulTipViewModel HelpfulTipViewModel { get; } = new HelpfulTipViewModel();
        public ObservableCollection<HelpfulTipItem> HelpfulTips => HelpfulTipViewModel.HelpfulTips;

        /// <summary>
        /// The design shown, null when none is.
        /// </summary>
        public DesignViewModel SelectedDesignViewModel
        {
            get { return _selectedDesignViewModel; }
            private set
            {
                if (_selectedDesignViewModel == value) return;
                _selectedDesignViewModel = value;
                RaisePropertyChanged(nameof(SelectedDesignViewModel));
            }
        }

        /// <summary>
        /// The problem's items for the design name; empty for a name this page does not know.
        /// </summary>
        public IEnumerable<object> DesignGetCollection(string name)
        {
            return Find(name)?.Items?.Invoke().Cast<object>() ?? Enumerable.Empty<object>();
        }

        /// <summary>
        /// The multi view models' Add button: the choose window of that kind, whose OK adds the chosen item.
        /// </summary>
        public void ChooseDesign(string design)
        {
            if (design == null || !Choosers.TryGetValue(design, out var create)) return;
            new ChooseComponentWindow { DataContext = create(), Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// Adds the library item's component to the problem (when there is one) and shows the design of that kind
        /// with it selected. Returns the shown design, or null when the name is unknown or nothing of that kind
        /// exists.
        /// </summary>
        public DesignViewModel AddDesign(string design, ObvoMex.Model.ILibraryItem item = null, bool ask = false)
        {
            return Add(design, item?.Data);
        }

        /// <summary>
        /// Removes the item (by default the one selected on the shown design) from the problem and rebuilds the
        /// shown design over what is left, or closes it when nothing is.
        /// </summary>
        public void DesignRemove(string name, IObjectName obj, DesignViewModel designViewModel = null)
        {
            var kind = Find(name);
            if (kind == null) return;
            var item = obj ?? (SelectedDesignViewModel as MultiDesignViewModel)?.SelectedDesign?.GetItem()
                           ?? (SelectedDesignViewModel as ElegantMultiComponentViewModel)?.SelectedDesign?.GetItem();
            if (item != null) kind.Remove?.Invoke(item);
            var shown = _shownDesign;
            Shown(null, null);
            Show(shown, null);
        }

        private DesignViewModel Add(string design, object data)
        {
            var kind = Find(design);
            if (kind == null) return null;
            if (data != null) kind.Add?.Invoke(data);
            return Show(design, data);
        }

        /// <summary>
        /// Shows the kind's design, or while the problem holds none of it, what its callers ask for then: its
        /// landing, load setup or choose window, or a new item added.
        /// </summary>
        private void ShowOrAdd(string design)
        {
            var kind = Find(design);
            if (kind?.Empty != null && !DesignGetCollection(design).Any()) kind.Empty();
            else Show(design, null);
        }

        private void Show(object parameter)
        {
            var selection = parameter as DesignSelection;
            if (selection != null)
            {
                Show(selection.Name, selection.Item);
            }
            else
            {
                Show(parameter as string, null);
            }
        }

        /// <summary>
        /// Shows the design of that name with the item (the same object, else one of the same name) selected.
        /// </summary>
        private DesignViewModel Show(string design, object item)
        {
            var kind = Find(design);
            if (kind == null || kind.Items != null && !DesignGetCollection(design).Any()) return null;

            var view = kind.View();
            var designs = (view as MultiDesignViewModel)?.Designs ?? (view as ElegantMultiComponentViewModel)?.Designs;
            var chosen = item == null ? null : designs?.FirstOrDefault(d => d.GetItem() == item) ??
                                               designs?.FirstOrDefault(d => d.GetItem()?.Name == (item as IObjectName)?.Name);
            if (chosen != null && view is MultiDesignViewModel multi) multi.SelectedDesign = chosen;
            if (chosen != null && view is ElegantMultiComponentViewModel elegant) elegant.SelectedDesign = chosen;
            return Shown(design, view);
        }

        private DesignViewModel Shown(string design, DesignViewModel view)
        {
            SelectedDesignViewModel = view;
            _shownDesign = design;
            return view;
        }

        private Kind Find(string name)
        {
            return name != null && _kinds.TryGetValue(name, out var kind) ? kind : null;
        }

        private static Func<DesignViewModel> Multi<T>(string design) where T : DesignViewModel
        {
            return () => new MultiDesignViewModel(design, typeof(T));
        }

        private static Kind Many<T>(Func<IList<T>> items, Func<DesignViewModel> view, Action empty, Action<T> add = null, Action<T> remove = null)
        {
            return new Kind
            {
                Items = items, View = view, Empty = empty,
                Add = o => (add ?? items().Add)((T)o),
                Remove = o => (remove ?? (x => items().Remove(x)))((T)o),
            };
        }

        private static Kind One<T>(Func<T> get, Func<T, DesignViewModel> view, Action empty, Action<T> add, Action<T> remove) where T : class
        {
            return new Kind
            {
                Items = () => new[] { get() }.Where(x => x != null), View = () => view(get()), Empty = empty,
                Add = o => add((T)o), Remove = o => remove((T)o),
            };
        }

        /// <summary>
        /// A load of the problem (the problem adds and removes it among its loads); while there is none, ShowOrAdd
        /// shows the load setup page for the energy of that name.
        /// </summary>
        private Kind Load<T>(Func<T> get, Func<T, DesignViewModel> view, string energy) where T : LoadBase
        {
            return One(get, view, energy == null ? null : () => Shown("LoadSetup", new LoadSetupViewModel(energy)),
                l => P.Add(l), l => P.Remove(l));
        }
    }
}
