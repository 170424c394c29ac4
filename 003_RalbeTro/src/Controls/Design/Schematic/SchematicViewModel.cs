using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BelviNia.Model;
using BelviNia.Model.Components;
using JalleTro;

namespace RalbeTro.Controls.Design.Schematic
{
    /// <summary>
    /// The schematic of the current model: AC components left of the AC bus, the loads and the
    /// converter between the buses, DC components right of the DC bus, and the thermal and hydrogen
    /// rows below. Components of one type on one side share a box. A click on a box opens its
    /// design page.
    /// </summary>
    public class SchematicViewModel : ControlsViewModel
    {
        private bool _oneBus;
        private bool _hasThermal;
        private bool _hasHydrogen;

        public SchematicViewModel()
        {
            SelectCommand = new RelayCommand(o => DesignPage?.ShowDesignCommand.Execute(o), "Schematic Select");
            ModelChanged += delegate { RefreshSchematic(); };
            RefreshSchematic();
        }

        /// <summary>
        /// Sends the clicked box's DesignSelection to the design page.
        /// </summary>
        public ICommand SelectCommand { get; }

        /// <summary>
        /// True when the model has no converter, so every electrical component sits on one (AC or
        /// DC) bus.
        /// </summary>
        public bool OneBus { get { return _oneBus; } private set { Set(ref _oneBus, value); } }

        public bool HasThermal { get { return _hasThermal; } private set { Set(ref _hasThermal, value); } }

        public bool HasHydrogen { get { return _hasHydrogen; } private set { Set(ref _hasHydrogen, value); } }

        /// <summary>
        /// Boxes feeding the AC bus (or the single bus) from its left.
        /// </summary>
        public ObservableCollection<SchematicComponentViewModel> AcComponents { get; } = new ObservableCollection<SchematicComponentViewModel>();

        /// <summary>
        /// Electric loads and the converter, between the buses.
        /// </summary>
        public ObservableCollection<SchematicComponentViewModel> Loads { get; } = new ObservableCollection<SchematicComponentViewModel>();

        /// <summary>
        /// Boxes feeding the DC bus from its right; empty on a one-bus system.
        /// </summary>
        public ObservableCollection<SchematicComponentViewModel> DcComponents { get; } = new ObservableCollection<SchematicComponentViewModel>();

        public ObservableCollection<SchematicComponentViewModel> ThermalComponents { get; } = new ObservableCollection<SchematicComponentViewModel>();

        public ObservableCollection<SchematicComponentViewModel> HydrogenComponents { get; } = new ObservableCollection<SchematicComponentViewModel>();

        /// <summary>
        /// Every box of the schematic.
        /// </summary>
        public IEnumerable<SchematicComponentViewModel> AllComponents =>
            AcComponents.Concat(Loads).Concat(DcComponents).Concat(ThermalComponents).Concat(HydrogenComponents);

        /// <summary>
        /// Names of the components whose errors keep the model from being calculated.
        /// </summary>
        public IEnumerable<string> ComponentsThatCantBeSimulated =>
            AllComponents.Where(c => c.CantBeCalculated).SelectMany(c => c.CantBeCalculatedNames).Distinct().ToList();

        /// <summary>
        /// Rebuilds every box from the current problem.
        /// </summary>
        public void RefreshSchematic()
        {
            AcComponents.Clear();
            Loads.Clear();
            DcComponents.Clear();
            ThermalComponents.Clear();
            HydrogenComponents.Clear();

            var problem = Brinotia?.Problem;
            if (problem == null)
            {
                OneBus = true;
                HasThermal = false;
                HasHydrogen = false;
                RaisePropertyChanged(nameof(ComponentsThatCantBeSimulated));
                return;
            }

            OneBus = problem.Converter == null;

            if (problem.Grid != null)
            {
                AcComponents.Add(new SchematicGridViewModel(problem.Grid, BusDirection.Right));
            }
            AddBySide(problem.Utilities, (l, b) => new SchematicUtilityViewModel(l, b));
            AddBySide(problem.Generators, (l, b) => new SchematicGeneratorViewModel(l, b));
            AddBySide(problem.Pvs, (l, b) => new SchematicPvViewModel(l, b));
            AddBySide(problem.WindTurbines, (l, b) => new SchematicWindTurbineViewModel(l, b));
            if (problem.Hydro != null)
            {
                var side = Side(problem.Hydro);
                Column(side).Add(new SchematicHydroViewModel(problem.Hydro, side));
            }
            AddBySide(problem.Hydrokinetics, (l, b) => new SchematicHydrokineticViewModel(l, b));
            AddBySide(problem.Customs, (l, b) => new SchematicCustomViewModel(l, b));
            AddBySide(problem.Storage, (l, b) => new SchematicStorageViewModel(l, b));
            AddBySide(problem.EvChargers, (l, b) => new SchematicEvChargerViewModel(l, b));
            AddBySide(problem.EnergyMarkets, (l, b) => new SchematicEnergyMarketViewModel(l, b));
            AddBySide(problem.CapacityMarkets, (l, b) => new SchematicCapacityMarketViewModel(l, b));
            AddBySide(problem.RegulationMarkets, (l, b) => new SchematicRegulationMarketViewModel(l, b));
            AddBySide(problem.ContractedRevenueStreams, (l, b) => new SchematicContractedRevenueStreamViewModel(l, b));

            if (problem.ElectricLoad1 != null)
            {
                Loads.Add(new SchematicElectricLoad1ViewModel(problem.ElectricLoad1, this));
            }
            if (problem.ElectricLoad2 != null)
            {
                Loads.Add(new SchematicElectricLoad2ViewModel(problem.ElectricLoad2, this));
            }
            if (problem.DeferableLoad != null)
            {
                Loads.Add(new SchematicDeferrableLoadViewModel(problem.DeferableLoad, this));
            }
            if (problem.Converter != null)
            {
                Loads.Add(new SchematicConverterViewModel(problem.Converter));
            }

            if (problem.ThermalLoad1 != null)
            {
                ThermalComponents.Add(new SchematicThermalLoad1ViewModel(problem.ThermalLoad1));
            }
            if (problem.ThermalLoad2 != null)
            {
                ThermalComponents.Add(new SchematicThermalLoad2ViewModel(problem.ThermalLoad2));
            }
            if (problem.Boiler != null)
            {
                ThermalComponents.Add(new SchematicBoilerViewModel(problem.Boiler));
            }
            foreach (var tlc in problem.ThermalLoadControllers)
            {
                ThermalComponents.Add(new SchematicTlcViewModel(tlc));
            }

            if (problem.HydrogenLoad != null)
            {
                HydrogenComponents.Add(new SchematicHydrogenLoadViewModel(problem.HydrogenLoad));
            }
            if (problem.HydrogenTank != null)
            {
                HydrogenComponents.Add(new SchematicHydrogenTankViewModel(problem.HydrogenTank));
            }
            if (problem.Reformer != null)
            {
                HydrogenComponents.Add(new SchematicReformerViewModel(problem.Reformer));
            }
            if (problem.Electrolyzer != null)
            {
                var side = Side(problem.Electrolyzer);
                Column(side).Add(new SchematicElectroylzerViewModel(new List<Electrolyzer> {problem.Electrolyzer}, side));
            }

            HasThermal = ThermalComponents.Count > 0;
            HasHydrogen = HydrogenComponents.Count > 0 || problem.Electrolyzer != null;
            RaisePropertyChanged(nameof(AllComponents));
            RaisePropertyChanged(nameof(ComponentsThatCantBeSimulated));
        }

        /// <summary>
        /// AC components (and all on a one-bus system) sit left of the AC bus, which is on their
        /// right; DC components sit right of the DC bus, which is on their left.
        /// </summary>
        private BusDirection Side(Component component)
        {
            return OneBus || component.IsAc ? BusDirection.Right : BusDirection.Left;
        }

        private ObservableCollection<SchematicComponentViewModel> Column(BusDirection side)
        {
            return side == BusDirection.Right ? AcComponents : DcComponents;
        }

        /// <summary>
        /// One box for the AC components of the list and one for the DC ones; a box of several is
        /// consolidated.
        /// </summary>
        private void AddBySide<T>(IEnumerable<T> components, Func<IList<T>, BusDirection, SchematicComponentViewModel> create) where T : Component
        {
            if (components == null)
            {
                return;
            }
            foreach (var group in components.GroupBy(Side).OrderByDescending(g => g.Key))
            {
                var box = create(group.ToList(), group.Key);
                box.Consolidated = group.Count() > 1;
                Column(group.Key).Add(box);
            }
        }
    }
}
