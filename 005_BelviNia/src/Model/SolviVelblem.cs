/*
 * Holds one complete energy-system model: simulation parameters, optional single components, and
 * lists of components, resources, loads, markets and revenue streams. Add and Remove keep these
 * lists and their fuel links consistent as parts come and go. After construction or data-contract
 * deserialization, OnDeserialized relinks fuels, fills absent lists and moves legacy loads into
 * LoadFancy. Before a run, PrepareForCalculate tidies search spaces, linked groups, curves and
 * names, and the Estimate methods size the run from the same VariableHelper view of decision
 * variables. Save maps the model through Brinotia2XmlWriter into a homerml object, keyed by list
 * positions, and writes it as JSON.
 */
using BelviNia.Serialization.Homer2Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SolsaTia.Model.Utils;
using BelviNia.Model.Calculation;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Grids;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.Incentives;
using BelviNia.Model.LoadBuilder;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Loads;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using BelviNia.Model.Resources;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.ResultCategory;
using BelviNia.Model.TimeSeries;
using BelviNia.Serialization.Brinotia2Xml;
using BelviNia.Utils;

using Fuel = BelviNia.Model.Resources.Fuel;
using Generator = BelviNia.Model.Components.Generator;

namespace BelviNia.Model
{
    /// <summary>
    /// The KnownType attributes let the data-contract serializer handle Variable&lt;decimal&gt;,
    /// Variable&lt;int&gt; and Variable&lt;bool&gt; values in members declared with a broader type.
    /// </summary>
    [KnownType(typeof(Variable<decimal>))]
    [KnownType(typeof(Variable<int>))]
    [KnownType(typeof(Variable<bool>))]
    [CompareCategory(Name = "General")]
    [DataContract(Namespace = "")]
    public class SolviVelblem : ModelBase
    {
        #region private fields

        private SimulationParameters _simulationParameters;
        private Converter _converter;
        private Grid _grid;
        private Hydroelectric _hydro;
        private Boiler _boiler;
        private HydrogenTank _hydrogenTank;
        private Reformer _reformer;
        private Electrolyzer _electrolyzer;
        private ObservableCollection<Storage> _storage;
        private ObservableCollection<Generator> _generators;
        private ObservableCollection<PV> _pvs;
        private ObservableCollection<WindTurbine> _windTurbines;
        private ObservableCollection<ThermalLoadController> _thermalLoadControllers;
        private ObservableCollection<Hydrokinetic> _hydrokinetics;
        private ObservableCollection<Custom> _customs;
        private ObservableCollection<Utility> _utilities;
        private ObservableCollection<EvCharger> _evChargers;
        private ObservableCollection<EnergyMarket> _energyMarkets;
        private ObservableCollection<CapacityMarket> _capacityMarkets;
        private ObservableCollection<ContractedRevenueStream> _contractedRevenueStreams;
        private ObservableCollection<Load> _loads;
        private ObservableCollection<Fuel> _fuelResources;
        private ObservableCollection<Solar> _solarResources;
        private ObservableCollection<SolarDni> _solarDniResources;
        private ObservableCollection<Temperature> _temperatureResources;
        private ObservableCollection<Wind> _windResources;
        private ObservableCollection<Water> _waterResources;
        private ObservableCollection<Biomass> _biomassResources;
        private ObservableCollection<HydrokineticResource> _hydrokineticResources;
        private ObservableCollection<CustomResource> _customResources;
        private ObservableCollection<LoadBase> _loadFancy;
        private LoadBuilderModel _loadBuilder;
        private Locale _locale;
        /// <summary>
        /// Serialized from the field, under the name LinkedVariables, because the public
        /// LinkedVariables property has only a getter.
        /// </summary>
        [DataMember(Name = "LinkedVariables")]
        private ObservableCollection<VariableGroup> _linkedVariables;
        [DataMember] private Currency _currency;
        private ObservableCollection<Controller> _controllers;
        private bool _needsCalculateWithDoubleEngine;
        private ObservableCollection<RegulationMarket> _regulationMarkets;

        #endregion

        [Obsolete("Use storage component instead.")]
        [DataMember]
        public ObservableCollection<Battery> Batteries { get; set; } = new ObservableCollection<Battery>();

        [Obsolete("Use storage component instead.")]
        [DataMember]
        public ObservableCollection<Flywheel> Flywheels { get; set; } = new ObservableCollection<Flywheel>();

        /// <summary>
        /// Title, author and notes start as empty strings in a new model rather than null.
        /// </summary>
        private string _projectTitle = "";
        private string _projectAuthor = "";
        private string _projectNotes = "";

        /// <summary>
        /// Only some lists are created here. Customs, Utilities, EvChargers, the market and revenue
        /// lists, Controllers and CustomResources are left for OnDeserialized's null checks. Those
        /// checks also build the default controllers from SimulationParameters, so
        /// SimulationParameters must be assigned before the call at the end. Converter, Grid,
        /// Hydro, Boiler and the hydrogen parts stay null until added.
        /// </summary>
        public SolviVelblem()
        {
            SimulationParameters = new SimulationParameters();
            Storage = new ObservableCollection<Storage>();
            Generators = new ObservableCollection<Generator>();
            Pvs = new ObservableCollection<PV>();
            WindTurbines = new ObservableCollection<WindTurbine>();
            ThermalLoadControllers = new ObservableCollection<ThermalLoadController>();
            Hydrokinetics = new ObservableCollection<Hydrokinetic>();
            FuelResources = new ObservableCollection<Fuel>();
            SolarResources = new ObservableCollection<Solar>();
            SolarDniResources = new ObservableCollection<SolarDni>();
            TemperatureResources = new ObservableCollection<Temperature>();
            WindResources = new ObservableCollection<Wind>();
            WaterResources = new ObservableCollection<Water>();
            BiomassResources = new ObservableCollection<Biomass>();
            HydrokineticResources = new ObservableCollection<HydrokineticResource>();
            LoadBuilder = new LoadBuilderModel();
            Locale = new Locale();
            // A new model defaults to true; a loaded model keeps the value it was stored with.
            NeedsCalculateWithDoubleEngine = true;
            // Reuses the deserialization fix-up so a new model and a loaded one end in the same
            // state; with the lists still empty, fuel relinking and legacy-load conversion have
            // nothing to do.
            OnDeserialized();
        }

        /// <summary>
        /// Runs after data-contract deserialization, which creates the object without running the
        /// constructor, so any list absent from the stored data is still null here and is replaced
        /// by an empty one. Generators, FuelResources and SimulationParameters are read before any
        /// replacement, so they must already be present. The constructor also calls this directly
        /// with the default context.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default)
        {
            // A generator stored with only a ResourceName gets its Fuel object back from the first
            // FuelResources entry with that Name; if no entry matches, FuelResource stays null.
            foreach (var generator in Generators.Where(x => x.FuelResource == null))
            {
                generator.FuelResource = FuelResources.FirstOrDefault(x => x.Name == generator.ResourceName);
            }
            // Boiler is a single optional component; Yield lets the same null-fuel filter and
            // relinking apply to it as to the generator list.
            foreach (var boiler in Boiler.Yield().Where(x => x.FuelResource == null))
            {
                boiler.FuelResource = FuelResources.FirstOrDefault(x => x.Name == boiler.ResourceName);
            }
            _linkedVariables = _linkedVariables ?? new ObservableCollection<VariableGroup>();
            Hydrokinetics = Hydrokinetics ?? new ObservableCollection<Hydrokinetic>();
            BiomassResources = BiomassResources ?? new ObservableCollection<Biomass>();
            HydrokineticResources = HydrokineticResources ?? new ObservableCollection<HydrokineticResource>();
            CustomResources = CustomResources ?? new ObservableCollection<CustomResource>();
            Storage = Storage ?? new ObservableCollection<Storage>();
            // A model without stored controllers gets a new collection seeded from
            // InternalController.Create, built from the current system-control settings and this
            // model.
            Controllers = Controllers ?? new ObservableCollection<Controller>(InternalController.Create(SimulationParameters.SystemControl, this));
            Customs = Customs ?? new ObservableCollection<Custom>();
            Utilities = Utilities ?? new ObservableCollection<Utility>();
            EvChargers = EvChargers ?? new ObservableCollection<EvCharger>();
            LoadFancy = LoadFancy ?? new ObservableCollection<LoadBase>();
            EnergyMarkets = EnergyMarkets ?? new ObservableCollection<EnergyMarket>();
            CapacityMarkets = CapacityMarkets ?? new ObservableCollection<CapacityMarket>();
            RegulationMarkets = RegulationMarkets ?? new ObservableCollection<RegulationMarket>();
            ContractedRevenueStreams = ContractedRevenueStreams ?? new ObservableCollection<ContractedRevenueStream>();
            Loads = Loads ?? new ObservableCollection<Load>();

            // A currency with no Code is replaced by the one for the current culture, so the
            // result depends on the culture of the process that loads the model.
            if (Currency.Code == null)
                Currency = Currency.FromCurrentCulture();

            // Fix checkbox settings
            var vh = new VariableHelper(this, false, false, true);
            // Check is called on every optimization-kind variable that VariableHelper finds after
            // loading.
            vh.Variables.Where(x => x.Kind == DecisionKind.Optimization).ForEach(x => x.Variable.Check());
            // Advanced optimizer inputs are switched on when the system optimizer shows them, or
            // when it does not mark them as not needed. They are left unchanged only when
            // ShowAdvancedInputs is false and ShowAdvancedInputsNotNeeded is true.
            if (SimulationParameters.SystemControl.Optimizer.ShowAdvancedInputs ||
                !SimulationParameters.SystemControl.Optimizer.ShowAdvancedInputsNotNeeded)
            {
                SetShowAllAdvancedOptimizerInputs(true);
            }

            // Convert old loads to the current load model
            if ((Loads?.Count ?? 0) > 0)
            {
                // Each legacy Load is converted and appended after any loads already in LoadFancy.
                // Loads is then emptied so a second call does not convert the same loads again.
                foreach (var load in Loads)
                {
                    LoadFancy.Add(load.Convert());
                }
                Loads.Clear();
            }
        }

        /// <summary>
        /// Sets ShowAdvancedInputs on each component in AllComponents that uses the optimizer. The
        /// type tests run in order: a component with one OptimizationVariable is handled through
        /// it, one with several through each of them, and only otherwise through its own Optimizer.
        /// In every case an entry whose UseOptimizer is false is left untouched.
        /// </summary>
        public void SetShowAllAdvancedOptimizerInputs(bool val)
        {
            foreach (var x in AllComponents)
            {
                if (x is IOptimizationVariable vx)
                {
                    if (vx.OptimizationVariable.UseOptimizer)
                    {
                        vx.OptimizationVariable.Optimizer.ShowAdvancedInputs = val;
                    }
                }
                else if (x is IOptimizationVariables mvx)
                {
                    foreach (var y in mvx.OptimizationVariables)
                    {
                        if (y.UseOptimizer)
                        {
                            y.Optimizer.ShowAdvancedInputs = val;
                        }
                    }
                }
                else if (x.Optimizer.UseOptimizer)
                {
                    x.Optimizer.ShowAdvancedInputs = val;
                }
            }
        }

        [DataMember]
        public string ProjectTitle { get { return _projectTitle; } set { Set(ref _projectTitle, value); } }

        [DataMember]
        public string ProjectAuthor { get { return _projectAuthor; } set { Set(ref _projectAuthor, value); } }

        [DataMember]
        public string ProjectNotes { get { return _projectNotes; } set { Set(ref _projectNotes, value); } }        

        [DataMember]
        public Converter Converter { get { return _converter; } set { Set(ref _converter, value); } }

        [DataMember]
        public Grid Grid { get { return _grid; } set { Set(ref _grid, value); } }

        [DataMember]
        public Hydroelectric Hydro { get { return _hydro; } set { Set(ref _hydro, value); } }

        [DataMember]
        public Boiler Boiler { get { return _boiler; } set { Set(ref _boiler, value); } }

        [DataMember]
        public HydrogenTank HydrogenTank { get { return _hydrogenTank; } set { Set(ref _hydrogenTank, value); } }

        [DataMember]
        public Reformer Reformer { get { return _reformer; } set { Set(ref _reformer, value); } }

        [DataMember]
        public Electrolyzer Electrolyzer { get { return _electrolyzer; } set { Set(ref _electrolyzer, value); } }

        /// <summary>
        /// Much of the class reads SystemControl, Economics, OutageSettings and the utility
        /// settings through this object, so it must not be null when those members run.
        /// </summary>
        [DataMember]
        public SimulationParameters SimulationParameters { get { return _simulationParameters; } set { Set(ref _simulationParameters, value); } }

        [DataMember]
        public ObservableCollection<Storage> Storage { get { return _storage; } set { Set(ref _storage, value); } }

        [DataMember]
        public ObservableCollection<Generator> Generators { get { return _generators; } set { Set(ref _generators, value); } }

        [DataMember]
        public ObservableCollection<PV> Pvs { get { return _pvs; } set { Set(ref _pvs, value); } }

        [DataMember]
        public ObservableCollection<WindTurbine> WindTurbines { get { return _windTurbines; } set { Set(ref _windTurbines, value); } }

        [DataMember]
        public ObservableCollection<ThermalLoadController> ThermalLoadControllers { get { return _thermalLoadControllers; } set { Set(ref _thermalLoadControllers, value); } }

        [DataMember]
        public ObservableCollection<Hydrokinetic> Hydrokinetics { get { return _hydrokinetics; } set { Set(ref _hydrokinetics, value); } }

        [DataMember]
        public ObservableCollection<Custom> Customs { get { return _customs; } set { Set(ref _customs, value); } }

        /// <summary>
        /// Sync writes only the utility at context.UtilityIndex, while EstimateEngineRuns
        /// multiplies by the number of utilities.
        /// </summary>
        [DataMember]
        public ObservableCollection<Utility> Utilities { get { return _utilities; } set { Set(ref _utilities, value); } }

        [DataMember]
        public ObservableCollection<EvCharger> EvChargers { get { return _evChargers; } set { Set(ref _evChargers, value); } }

        /// <summary>
        /// Shared Fuel objects: generators, the boiler and the reformer point into this list both
        /// by reference and by ResourceName, and Add(IFuelComponent, Fuel) keeps the names unique.
        /// </summary>
        [DataMember]
        public ObservableCollection<Fuel> FuelResources { get { return _fuelResources; } set { Set(ref _fuelResources, value); } }

        [Obsolete("Use LoadFancy")]
        [DataMember]
        public ObservableCollection<Load> Loads { get { return _loads; } set { Set(ref _loads, value); } }

        /// <summary>
        /// The current load list. Sync writes from it, OnDeserialized appends converted legacy
        /// loads to it, and the load accessors below pick entries from it by type.
        /// </summary>
        [DataMember]
        public ObservableCollection<LoadBase> LoadFancy { get { return _loadFancy; } set { Set(ref _loadFancy, value); } }

        [DataMember]
        public ObservableCollection<Solar> SolarResources { get { return _solarResources; } set { Set(ref _solarResources, value); } }

        [DataMember]
        public ObservableCollection<SolarDni> SolarDniResources { get { return _solarDniResources; } set { Set(ref _solarDniResources, value); } }

        [DataMember]
        public ObservableCollection<Temperature> TemperatureResources { get { return _temperatureResources; } set { Set(ref _temperatureResources, value); } }

        [DataMember]
        public ObservableCollection<Wind> WindResources { get { return _windResources; } set { Set(ref _windResources, value); } }

        [DataMember]
        public ObservableCollection<Water> WaterResources { get { return _waterResources; } set { Set(ref _waterResources, value); } }

        [DataMember]
        public ObservableCollection<Biomass> BiomassResources { get { return _biomassResources; } set { Set(ref _biomassResources, value); } }

        [DataMember]
        public ObservableCollection<HydrokineticResource> HydrokineticResources { get { return _hydrokineticResources; } set { Set(ref _hydrokineticResources, value); } }

        [DataMember]
        public ObservableCollection<CustomResource> CustomResources { get { return _customResources; } set { Set(ref _customResources, value); } }

        /// <summary>
        /// Each controller multiplies the engine-run estimate; the list is never left null after
        /// OnDeserialized.
        /// </summary>
        [DataMember]
        public ObservableCollection<Controller> Controllers { get { return _controllers; } set { Set(ref _controllers, value); } }

        /// <summary>
        /// Set only inside this class. The constructor gives a new LoadBuilderModel, and
        /// deserialization fills it from stored data.
        /// </summary>
        [DataMember]
        public LoadBuilderModel LoadBuilder { get { return _loadBuilder; } private set { Set(ref _loadBuilder, value); } }

        [DataMember]
        public Locale Locale { get { return _locale; } set { Set(ref _locale, value); } }

        [DataMember]
        public ObservableCollection<EnergyMarket> EnergyMarkets { get { return _energyMarkets; } set { Set(ref _energyMarkets, value); } }

        [DataMember]
        public ObservableCollection<CapacityMarket> CapacityMarkets { get { return _capacityMarkets; } set { Set(ref _capacityMarkets, value); } }

        [DataMember]
        public ObservableCollection<RegulationMarket> RegulationMarkets { get { return _regulationMarkets; } set { Set(ref _regulationMarkets, value); } }

        [DataMember]
        public ObservableCollection<ContractedRevenueStream> ContractedRevenueStreams { get { return _contractedRevenueStreams; } set { Set(ref _contractedRevenueStreams, value); } }

        [IgnoreDataMember]
        public int StorageIndex { get; set; }

        [DesignVariableIgnore, MultiYearVariableIgnore]
        public ObservableCollection<VariableGroup> LinkedVariables
        {
            get { return _linkedVariables; }
        }

        [DataMember]
        public List<string> ReadFileWarnings { get; set; }

        [DataMember]
        public string CreatedWith { get; set; }

        /// <summary>
        /// Raised through Set like the other model properties.
        /// </summary>
        [DataMember]
        public bool NeedsCalculateWithDoubleEngine { get { return _needsCalculateWithDoubleEngine; } set { Set(ref _needsCalculateWithDoubleEngine, value); } }



        /// <summary>
        /// The StreamWriter creates the file or overwrites an existing one, and it is disposed when
        /// the writer overload returns or throws.
        /// </summary>
        public void Save(string filename, Homer2XmlWriterContext context)
        {
            Trace.WriteLine("Writing problem to: " + filename);
            using (var fileWriter = new StreamWriter(filename))
            {
                Save(fileWriter, context);
            }
        }

        /// <summary>
        /// Builds the homerml object with Sync and serializes it with Newtonsoft.Json, using
        /// camel-case property names and omitting null members. The null arrays that Sync leaves
        /// for absent parts therefore do not appear in the output. Disposing the JsonTextWriter
        /// also closes the passed writer, because CloseOutput defaults to true. Any failure is
        /// traced with its full text and rethrown unchanged.
        /// </summary>
        public void Save(TextWriter writer, Homer2XmlWriterContext context)
        {
            try
            {
                var settings = new JsonSerializer
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    NullValueHandling = NullValueHandling.Ignore
                };
                using (var jsonwriter = new JsonTextWriter(writer))
                {
                    settings.Serialize(jsonwriter, Sync(context));
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine($@"Save exception: {e}");
                throw;
            }
        }

        /// <summary>
        /// SimulationParameters seeds the result, then each present single component and each
        /// non-empty list, resource, market and revenue stream fills its own member; absent or
        /// empty parts leave their member null. Time-series file names come from
        /// context.TimeSeriesFileNames, looked up by "{TimeSeriesFileName}_{index}". The index used
        /// here must match the one used when those names were registered. Grid failure data is
        /// changed for the write and restored afterwards.
        /// </summary>
        private homerml Sync(Homer2XmlWriterContext context)
        {
            // The whole mapping runs inside an InvariantCulture scope, which ends when the using
            // block is left, also on an exception.
            using (new InvariantCulture())
            {
                var result = Brinotia2XmlWriter.Sync(SimulationParameters, context, Locale.TimeZoneId);
                result.locale = Brinotia2XmlWriter.Sync(Locale, context);

                // Optional single components map to null when absent; the Boiler overload of Sync
                // takes no context.
                result.converter = Converter == null ? null : Brinotia2XmlWriter.Sync(Converter, context);

                result.hydro = Hydro == null ? null : Brinotia2XmlWriter.Sync(Hydro, context);

                result.boiler = Boiler == null ? null : Brinotia2XmlWriter.Sync(Boiler);

                result.electrolyzer = Electrolyzer == null ? null : Brinotia2XmlWriter.Sync(Electrolyzer, context);

                result.reformer = Reformer == null ? null : Brinotia2XmlWriter.Sync(Reformer, context);

                result.hydrogen_tank = HydrogenTank == null ? null : Brinotia2XmlWriter.Sync(HydrogenTank, context);

                // An unreliable grid's failures are regenerated for the year being written:
                // SystemControl.Year, plus context.Year when AllowProToChangeYear is set (0 when
                // context.Year is null). With base year Y and context.Year 3, the grid is written
                // for Y+3.
                if (Grid != null)
                {
                    if (Grid.UseUnreliableGrid)
                    {
                        var year = context.Problem.SimulationParameters.SystemControl.Year;
                        if (context.Problem.SimulationParameters.SystemControl.AllowProToChangeYear)
                        {
                            year += context.Year ?? 0;
                        }
                        Grid.RecalculateGridFailures(SimulationParameters.SystemControl.NumTimesteps, year);
                    }
                    result.grid = Brinotia2XmlWriter.Sync(Grid, context.TimeSeriesFlag);
                    if (Grid.UseUnreliableGrid)
                    {
                        // Regenerating for the base Year after the write leaves the in-memory grid
                        // in its base-year state for later runs and saves.
                        Grid.RecalculateGridFailures(SimulationParameters.SystemControl.NumTimesteps, SimulationParameters.SystemControl.Year);
                    }
                }

                // Only one utility is written, the one at context.UtilityIndex. A negative or
                // out-of-range index, or a null entry, leaves result.utility null. The first
                // RandomSeed value is passed truncated to int.
                if (context.UtilityIndex >= 0 &&
                    Utilities.Count > context.UtilityIndex &&
                    Utilities[context.UtilityIndex] != null)
                {
                    result.utility = Brinotia2XmlWriter.Sync(Utilities[context.UtilityIndex],
                        SimulationParameters.OutageSettings,
                        SimulationParameters.DemandResponseEvents,
                        (int)(SimulationParameters.SystemControl.RandomSeed[0]),
                        context, SimulationParameters.UtilitySettings);
                }

                if (Storage.Count > 0)
                {
                    // Write Storage if there is any present in the list
                    var blobs = new List<homermlStorage>();
                    // Non-flywheel entries are numbered from 1 in list order, and flywheels do not
                    // use a number. For [battery, flywheel, battery], the batteries get 1 and 2.
                    var j = 1;
                    foreach (var store in Storage)
                    {
                        // Write out flywheel as an old style flywheel
                        if (store.Model is FlywheelEnergyModel)
                        {
                            // A flywheel goes to result.flywheel as a one-element array, created
                            // anew for each flywheel met, instead of going to result.storage.
                            result.flywheel = new homermlFlywheel[1];
                            result.flywheel[0] = Brinotia2XmlWriter.SyncOldFlywheel(store, context);
                        }
                        else
                        {
                            blobs.Add(Brinotia2XmlWriter.Sync(store, context, j++));
                        }
                    }
                    result.storage = blobs.ToArray();
                }

                // Generators, PVs, wind turbines, customs and thermal load controllers are
                // numbered from 1 by list position, and each output array has the same length as
                // its list.
                if (Generators.Count > 0)
                {
                    result.generator = new homermlGenerator[Generators.Count];
                    for (var i = 0; i < Generators.Count; i++)
                    {
                        result.generator[i] = Brinotia2XmlWriter.Sync(Generators[i], context, i + 1);
                    }
                }

                if (Pvs.Count > 0)
                {
                    result.pv = new homermlPV[Pvs.Count];
                    for (var i = 0; i < Pvs.Count; i++)
                    {
                        // The time-series key uses the zero-based index while the number passed is
                        // i + 1. So the second PV looks up "{name}_1" and is written as number 2.
                        result.pv[i] =
                            Brinotia2XmlWriter.Sync(Pvs[i], context.TimeSeriesFileNames.GetOrDefault($"{Pvs[i].TimeSeriesFileName}_{i}"),
                                context, i + 1);
                        // With the default slope, the slope is the absolute latitude in degrees.
                        // The default azimuth is 0 for a latitude above zero and 180 otherwise. A
                        // latitude of -33.5 gives slope 33.5 and azimuth 180, and a latitude of
                        // exactly 0 also gives azimuth 180.
                        if (Pvs[i].UseDefaultSlope)
                        {
                            result.pv[i].slope = Math.Abs(Locale.Latitude.GetInDegrees());
                        }
                        if (Pvs[i].UseDefaultAzimuth)
                        {
                            result.pv[i].azimuth = Locale.Latitude.GetInDegrees() > 0 ? 0 : 180;
                        }
                    }
                }

                if (WindTurbines.Count > 0)
                {
                    result.wind_turbine = new homermlWind_turbine[WindTurbines.Count];
                    for (var i = 0; i < WindTurbines.Count; i++)
                    {
                        result.wind_turbine[i] =
                            Brinotia2XmlWriter.Sync(WindTurbines[i],
                                context.TimeSeriesFileNames.GetOrDefault($"{WindTurbines[i].TimeSeriesFileName}_{i}"),
                                context, i + 1);
                    }
                }

                if (Customs.Count > 0)
                {
                    result.custom = new homer2custom[Customs.Count];
                    for (var i = 0; i < Customs.Count; i++)
                    {
                        result.custom[i] = Brinotia2XmlWriter.Sync(Customs[i], context, i + 1);
                    }
                }

                if (ThermalLoadControllers.Count > 0)
                {
                    result.thermal_load_controller = new homer2tlc[ThermalLoadControllers.Count];
                    for (var i = 0; i < ThermalLoadControllers.Count; i++)
                    {
                        result.thermal_load_controller[i] = Brinotia2XmlWriter.Sync(ThermalLoadControllers[i], context, i + 1);
                    }
                }



                // Only the first hydrokinetic component is written, as result.tidal_turbine
                // numbered 1.
                if (Hydrokinetics.Count > 0)
                {
                    result.tidal_turbine = Brinotia2XmlWriter.Sync(Hydrokinetics[0], context, 1);
                }


                // In the first pass each non-bio fuel is written once per name: the first
                // occurrence wins and later ones are only traced. If nothing is kept, result.fuel
                // stays null here.
                if (FuelResources.Count > 0)
                {
                    var fuels = new List<homermlFuel>();
                    var ts = new HashSet<string>();
                    foreach (var f in FuelResources)
                    {
                        if (ts.Contains(f.Name))
                        {
                            Trace.WriteLine("Duplicate fuel names in model!");
                            continue;
                        }
                        if (f.BioFuel) // Skip Bio fuel over here
                            continue;

                        ts.Add(f.Name);
                        fuels.Add(Brinotia2XmlWriter.Sync(f));
                    }

                    if (fuels.Count > 0)
                    {
                        result.fuel = fuels.ToArray();
                    }
                }

                // In the second pass, each fuel used by a generator, the boiler or the reformer is
                // added when no written fuel has a fuel_properties.description equal to its Name.
                // A biofuel skipped above therefore still appears if such a component uses it. A
                // present Boiler or Reformer must have a FuelResource, because its Name is read
                // without a check. After this, result.fuel is always an array, possibly empty.
                var allFuels = new List<homermlFuel>();
                if (result.fuel != null)
                    allFuels.AddRange(result.fuel);
                foreach (var g in Generators)
                {
                    if (g.FuelResource != null && allFuels.All(x => x.fuel_properties.description != g.FuelResource.Name))
                    {
                        allFuels.Add(Brinotia2XmlWriter.Sync(g.FuelResource));
                    }
                }
                // Do same for Boiler if it exists
                if ((Boiler != null) && allFuels.All(x => x.fuel_properties.description != Boiler.FuelResource.Name))
                {
                    allFuels.Add(Brinotia2XmlWriter.Sync(Boiler.FuelResource));
                }
                // ... and for Reformer
                if ((Reformer != null) && allFuels.All(x => x.fuel_properties.description != Reformer.FuelResource.Name))
                {
                    allFuels.Add(Brinotia2XmlWriter.Sync(Reformer.FuelResource));
                }
                result.fuel = allFuels.ToArray();


                var loads = new List<homerml_load>();
                var thermalLoads = new List<homerml_load>();

                // The key index i is the position in the whole LoadFancy list, so loads that are
                // not time series still count. A TimeSeriesLoad at position 2 looks up "{name}_2"
                // even if it is the first time-series load. Electric and thermal loads are
                // collected into arrays, but a hydrogen or deferrable load sets a single member,
                // so with several the last one in the list is written.
                for (var i = 0; i < LoadFancy.Count; i++)
                {
                    var load = LoadFancy[i];

                    if (load is TimeSeriesLoad l)
                    {
                        var tsk = l.TimeSeriesFileName + "_" + i;
                        var fn = context.TimeSeriesFileNames.GetOrDefault(tsk);

                        switch (l)
                        {
                            case Electric _:
                                loads.Add(Brinotia2XmlWriter.Sync(l, fn, context));
                                break;
                            case Thermal _:
                                thermalLoads.Add(Brinotia2XmlWriter.Sync(l, fn, context));
                                break;
                            case Hydrogen hydrogen:
                                result.hydrogen_load = Brinotia2XmlWriter.SyncHydrogen(hydrogen, fn, context);
                                break;
                        }
                    }
                    if (load is DeferrableClassic defload)
                    {
                        result.deferrable_load = Brinotia2XmlWriter.SyncDeferrable(defload);
                    }
                }

                // Each charger is passed its zero-based position in EvChargers. Types other than
                // FastCharger and DeferrableCharger are passed over, and result.ev_charger is set
                // only when at least one charger was mapped.
                var evChargers = new List<homer2evCharger>();
                for (var i = 0; i < EvChargers.Count; i++)
                {
                    var charger = EvChargers[i];
                    switch (charger)
                    {
                        case FastCharger fastCharger:
                            evChargers.Add(Brinotia2XmlWriter.Sync(fastCharger, i, context));
                            break;

                        case DeferrableCharger defCharger:
                            evChargers.Add(Brinotia2XmlWriter.Sync(defCharger, i, context));
                            break;
                    }
                }

                if (evChargers.Count > 0)
                {
                    result.ev_charger = evChargers.ToArray();
                }

                // If at least one load was selected, we will write it to the file, it not, we don't really care
                if (loads.Count > 0)
                {
                    result.primary_load = loads.ToArray();
                }

                if (thermalLoads.Count > 0)
                {
                    result.thermal_load = thermalLoads.ToArray();
                }

                // Only the first entry of each resource list is written, always with the key
                // suffix "_0".
                if (SolarResources.Count > 0)
                {
                    var fn = ((ITimeSeriesData)SolarResources[0]).TimeSeriesFileName + "_0";
                    result.solar_resource = Brinotia2XmlWriter.Sync(SolarResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                if (SolarDniResources.Count > 0)
                {
                    var fn = ((ITimeSeriesData)SolarDniResources[0]).TimeSeriesFileName + "_0";
                    result.solar_dni_resource = Brinotia2XmlWriter.Sync(SolarDniResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                if (HydrokineticResources.Count > 0)
                {
                    var fn = ((ITimeSeriesData)HydrokineticResources[0]).TimeSeriesFileName + "_0";
                    result.tidal_resource = Brinotia2XmlWriter.Sync(HydrokineticResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                if (TemperatureResources.Count > 0)
                {
                    var fn = ((ITimeSeriesData)TemperatureResources[0]).TimeSeriesFileName + "_0";
                    result.ambient_temperature = Brinotia2XmlWriter.Sync(TemperatureResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                if (WindResources.Count > 0)
                {
                    var fn = ((ITimeSeriesData)WindResources[0]).TimeSeriesFileName + "_0";
                    result.wind_resource = Brinotia2XmlWriter.Sync(WindResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                // Water and biomass resources are written only when ScaledAnnualAverage is above
                // zero, so a zero-scaled resource leaves its member null.
                if (WaterResources.Count > 0 && WaterResources[0].ScaledAnnualAverage > 0)
                {
                    var fn = ((ITimeSeriesData)WaterResources[0]).TimeSeriesFileName + "_0";
                    result.hydro_resource = Brinotia2XmlWriter.Sync(WaterResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                if (BiomassResources.Count > 0 && BiomassResources[0].ScaledAnnualAverage > 0)
                {
                    var fn = ((ITimeSeriesData)BiomassResources[0]).TimeSeriesFileName + "_0";
                    result.biomass_resource = Brinotia2XmlWriter.Sync(BiomassResources[0], context.TimeSeriesFileNames.GetOrDefault(fn));
                }

                // A custom resource is kept when a trial Sync with a null file name returns
                // non-null. The key index is its position in this filtered list, not in
                // CustomResources, so entries after a dropped one shift down by one.
                var customResources = CustomResources.Where(c => Brinotia2XmlWriter.Sync(c, null) != null).ToList();
                if (customResources.Count > 0)
                {
                    result.custom_resource = new homer2custom_resource[customResources.Count];
                    for (int i = 0; i < customResources.Count; ++i)
                    {
                        var fn = $"{((ITimeSeriesData)customResources[i]).TimeSeriesFileName}_{i}";
                        result.custom_resource[i] = Brinotia2XmlWriter.Sync(customResources[i], context.TimeSeriesFileNames.GetOrDefault(fn));
                    }
                }

                if (EnergyMarkets.Count > 0)
                {
                    result.energy_markets = new homermlEnergyMarket[EnergyMarkets.Count];
                    for (var i = 0; i < EnergyMarkets.Count; ++i)
                    {
                        result.energy_markets[i] = Brinotia2XmlWriter.Sync(EnergyMarkets[i], i, context);
                    }
                }

                if (CapacityMarkets.Count > 0)
                {
                    // Only ResourceAdequacy markets are written, keyed by their position among
                    // ResourceAdequacy markets. The array is created even when none match, and the
                    // resulting empty array is still serialized because it is not null.
                    var resourceAdequacyMarkets = CapacityMarkets.Where(cm => cm is ResourceAdequacy).Cast<ResourceAdequacy>().ToList();
                    result.resource_adequacy = new homermlResourceAdequacy[resourceAdequacyMarkets.Count];
                    for (var i = 0; i < resourceAdequacyMarkets.Count; ++i)
                    {
                        var fn = resourceAdequacyMarkets[i].TimeSeriesFileName + $"_{i}";
                        result.resource_adequacy[i] = Brinotia2XmlWriter.Sync(resourceAdequacyMarkets[i], context.TimeSeriesFileNames.GetOrDefault(fn), context);
                    }
                }

                // Each contracted array is sized by the count of its type and set to null when
                // that count is zero.
                if (ContractedRevenueStreams.Count > 0)
                {
                    var streams = ContractedRevenueStreams.ToList();
                    result.solar_storage_ppas = new homermlContractedRevenue[streams.Count(cs => cs is SolarStoragePpa)];
                    result.time_of_delivery = new homermlContractedRevenue[streams.Count(cs => cs is TimeOfDelivery)];

                    if (result.solar_storage_ppas.Length == 0)
                        result.solar_storage_ppas = null;

                    if (result.time_of_delivery.Length == 0)
                        result.time_of_delivery = null;

                    // Separate counters fill the two arrays, but the time-series key uses i, the
                    // position in the full list. For [TimeOfDelivery, SolarStoragePpa,
                    // TimeOfDelivery], the deliveries use keys _0 and _2 in slots 0 and 1, and the
                    // PPA uses _1 in slot 0.
                    int isp = 0, itod = 0;
                    for (int i = 0; i < streams.Count; ++i)
                    {
                        switch (streams[i])
                        {
                            case SolarStoragePpa x:
                                result.solar_storage_ppas[isp++] =
                                    Brinotia2XmlWriter.Sync(x, context.TimeSeriesFileNames.GetOrDefault($"{x.TimeSeriesFileName}_{i}"), context);
                                break;

                            case TimeOfDelivery x:
                                // When ExportObligationTimeseries is null, its interpolation is
                                // empty and the lookup key is just "_{i}".
                                result.time_of_delivery[itod++] =
                                    Brinotia2XmlWriter.Sync(x,
                                        context.TimeSeriesFileNames.GetOrDefault($"{x.TimeSeriesFileName}_{i}"),
                                        context.TimeSeriesFileNames.GetOrDefault($"{x.ExportObligationTimeseries?.TimeSeriesFileName}_{i}"),
                                        context);
                                break;

                            default:
                                break;
                        }
                    }
                }

                if (RegulationMarkets.Count > 0)
                {
                    result.regulation_market = new homermlRegulationMarket[RegulationMarkets.Count];
                    // The counter m serves as both array slot and key suffix for the up, down and
                    // energy price files of each market.
                    var m = 0;

                    foreach (var t in RegulationMarkets)
                    {
                        result.regulation_market[m] = Brinotia2XmlWriter.Sync(RegulationMarkets[m],
                            context.TimeSeriesFileNames.GetOrDefault($"{t.RegUpPriceData.TimeSeriesFileName}_{m}"),
                            context.TimeSeriesFileNames.GetOrDefault($"{t.RegDownPriceData.TimeSeriesFileName}_{m}"),
                            context.TimeSeriesFileNames.GetOrDefault($"{t.EnergyPriceData.TimeSeriesFileName}_{m}"), context);
                        m++;
                    }
                }

                // The key comes from the local clock, so two saves of the same model in different
                // hours carry different keys.
                result.key = CreateKey();

                return result;
            }
        }

        public void Add(Controller controller)
        {
            Controllers.Add(controller);
        }

        public void Remove(Controller controller)
        {
            Controllers.Remove(controller);
        }

        /// <summary>
        /// Single-slot components are replaced on Add, and Remove clears the slot whatever argument
        /// is passed.
        /// </summary>
        public void Add(HydrogenTank tank)
        {
            HydrogenTank = tank;
        }

        public void Remove(HydrogenTank tank)
        {
            HydrogenTank = null;
        }

        public void Add(Electrolyzer electrolyzer)
        {
            Electrolyzer = electrolyzer;
        }
        public void Remove(Electrolyzer electrolyzer)
        {
            Electrolyzer = null;
        }

        /// <summary>
        /// After the slot is set, the reformer's fuel is merged into FuelResources by name, and the
        /// reformer is pointed at the surviving entry.
        /// </summary>
        public void Add(Reformer reformer)
        {
            Reformer = reformer;
            Add(reformer, reformer.FuelResource);
        }

        /// <summary>
        /// Only the slot is cleared; the reformer's FuelResource and ResourceName stay as they
        /// were.
        /// </summary>
        public void Remove(Reformer reformer)
        {
            Reformer = null;
        }

        public void Add(Generator generator)
        {
            Generators.Add(generator);
            Add(generator, generator.FuelResource);
        }

        public void Remove(Generator generator)
        {
            // The fuel link is cleared before the generator leaves the list, and the Fuel itself
            // stays in FuelResources.
            Remove(generator, generator.FuelResource);
            Generators.Remove(generator);
        }

        /// <summary>
        /// Keeps fuel names unique in FuelResources and links the component to the chosen entry.
        /// </summary>
        public void Add(IFuelComponent component, Fuel fuel)
        {
            var fuelOut = fuel;
            var fuels = FuelResources.Where(fu => fu.Name == fuel.Name).ToList();
            // With no entry of that name, the given fuel is added and used. With one, the existing
            // entry is used, so two generators adding fuels with equal names share one object.
            if (fuels.Count == 0)
                FuelResources.Add(fuel);
            else if (fuels.Count == 1)
                fuelOut = fuels[0];
            else
            {
                // With several matches, a warning is traced and all but the first match are
                // removed, while the component keeps the given fuel.
                System.Diagnostics.Trace.TraceWarning("Multiple fuel error: " + fuel.Name);
                for (int j = 1; j < fuels.Count; ++j)
                    FuelResources.Remove(fuels[j]);
            }
            component.FuelResource = fuelOut;
            // ResourceName is taken from the chosen fuel; OnDeserialized relies on it to relink
            // components to fuels after loading.
            component.ResourceName = fuelOut.Name;
        }

        /// <summary>
        /// Clears both fuel links on the component; FuelResources itself is left as it is.
        /// </summary>
        public void Remove(IFuelComponent component, Fuel fuel)
        {
            component.ResourceName = null;
            component.FuelResource = null;
        }

        public void Add(PV pv)
        {
            Pvs.Add(pv);
            // A PV with CPv set adds a SolarDni resource when there is none. Otherwise a Solar
            // resource is added when none exists. A CPv PV added while a SolarDni already exists
            // takes the second branch and can still add a Solar resource.
            if (pv.CPv && SolarDniResources.Count == 0) // Add CPV
            {
                SolarDniResources.Add(new SolarDni());
            }
            else if (SolarResources.Count == 0) // Regular PV
            {
                SolarResources.Add(new Solar());
            }
        }

        /// <summary>
        /// Removing a PV or wind turbine leaves the resources that Add created in place.
        /// </summary>
        public void Remove(PV pv)
        {
            Pvs.Remove(pv);
        }

        public void Add(Converter c)
        {
            Converter = c;
        }

        public void Remove(Converter converter)
        {
            Converter = null;
        }

        /// <summary>
        /// Adding a wind turbine also adds a Wind resource when the model has none.
        /// </summary>
        public void Add(WindTurbine windTurbine)
        {
            WindTurbines.Add(windTurbine);
            if (WindResources.Count == 0)
            {
                WindResources.Add(new Wind());
            }
        }

        public void Remove(WindTurbine turbine)
        {
            WindTurbines.Remove(turbine);
        }

        public void Add(Hydrokinetic hydrokinetic)
        {
            Hydrokinetics.Add(hydrokinetic);
        }
        public void Remove(Hydrokinetic hydrokinetic)
        {
            Hydrokinetics.Remove(hydrokinetic);
        }

        public void Add(Storage storage)
        {
            Storage.Add(storage);
        }

        public void Remove(Storage storage)
        {
            Storage.Remove(storage);
        }

        public void Add(Custom custom)
        {
            Customs.Add(custom);
        }

        public void Remove(Custom custom)
        {
            Customs.Remove(custom);
        }

        public void Add(ThermalLoadController tlc)
        {
            ThermalLoadControllers.Add(tlc);
        }

        public void Remove(ThermalLoadController tlc)
        {
            ThermalLoadControllers.Remove(tlc);
        }

        public void Add(LoadBase load)
        {
            LoadFancy.Add(load);
        }

        public void Remove(LoadBase load)
        {
            LoadFancy.Remove(load);
        }

        public void Add(Grid grid)
        {
            Grid = grid;
        }

        public void Remove(Grid grid)
        {
            Grid = null;
        }

        public void Add(Utility utility)
        {
            Utilities.Add(utility);
        }

        public void Remove(Utility utility)
        {
            Utilities.Remove(utility);
        }

        public void Remove(Incentive incentive)
        {
            SimulationParameters.Economics.Incentives.Remove(incentive);
        }

        public void Remove(DemandResponseProgram demandResponse)
        {
            SimulationParameters.DemandResponseEvents.Remove(demandResponse);
        }

        /// <summary>
        /// Incentives are re-sorted with Sort after each add, so the list stays in the order
        /// defined by Incentive's own comparison.
        /// </summary>
        public void Add(Incentive incentive)
        {
            SimulationParameters.Economics.Incentives.Add(incentive);
            SimulationParameters.Economics.Incentives.Sort();
        }

        public void Add(DemandResponseProgram demandResponse)
        {
            SimulationParameters.DemandResponseEvents.Add(demandResponse);
        }

        public void Add(EvCharger evCharger)
        {
            EvChargers.Add(evCharger);
        }

        public void Add(Hydroelectric hydro)
        {
            Hydro = hydro;
        }

        public void Remove(Hydroelectric hydro)
        {
            Hydro = null;
        }

        /// <summary>
        /// As with generators, the boiler's fuel is merged into FuelResources by name and the
        /// boiler is relinked to the surviving entry.
        /// </summary>
        public void Add(Boiler boil)
        {
            Boiler = boil;
            Add(boil, boil.FuelResource);
        }

        /// <summary>
        /// Fuel links are cleared before the slot is emptied.
        /// </summary>
        public void Remove(Boiler boil)
        {
            Remove(boil, boil.FuelResource);
            Boiler = null;
        }

        /// <summary>
        /// Derives a nine-digit key from the local day of year and hour. Day 10, hour 5 gives
        /// (10*24+5)*32189 = 7886305, written "007886305". The largest case, day 366 hour 23, gives
        /// 283488523, so the product fits in an int and in nine digits. Keys repeat within the same
        /// hour.
        /// </summary>
        private string CreateKey()
        {
            var now = DateTime.Now;
            return ((now.DayOfYear * 24 + now.Hour) * 32189).ToString("D9");
        }

        public void CheckLinkedVariables()
        {
            var vh = new VariableHelper(this, false, false, true);
            foreach (var x in LinkedVariables)
            {
                // A variable stays in its group only if VariableHelper still finds the same
                // object, compared with ==. Snapshots are taken with ToArray so no collection is
                // changed while it is being enumerated.
                var missing = x.Variables.Where(y => vh.Variables.FirstOrDefault(vd => vd.Variable == y) == null).ToArray();
                if (missing.Length > 0)
                {
                    // Some variables no longer exist, so update group
                    foreach (var m in missing)
                        x.Variables.Remove(m);
                }
            }
            // Remove any groups with fewer than two variables
            var toremove = LinkedVariables.Where(x => x.Variables.Count < 2).ToArray();
            // Groups are removed only after all pruning, so a group that drops to one variable
            // above is removed here.
            if (toremove.Length > 0)
            {
                foreach (var v in toremove)
                    LinkedVariables.Remove(v);
            }
        }

        /// <summary>
        /// Returns true when some group of sensitivity variables has a repeat among the lists built
        /// from ZipMany over its value lists, with ListComparer deciding equality. Only variables
        /// with more than one value take part. Values are cast to decimal, so a non-decimal value
        /// in such a variable throws.
        /// </summary>
        public bool CheckForDuplicatedSensitivityVariablesValues()
        {
            var vh = new VariableHelper(this, true, false, true);
            var vs = vh.Variables.Where(x => x.Kind == DecisionKind.Sensitivity && x.Values.Count > 1)
                .GroupBy(x => x.Group, x => x.Values.Cast<decimal>().ToList()) // ToList is required for correct ZipMany + Distinct
                .Select(x => x.ZipMany().Select(y => new List<decimal>(y)).ToList())
                .ToList();
            var comparer = new ListComparer();
            return vs.Any(v =>
            {
                var total = v.Count();
                var unique = v.Distinct(comparer).Count();
                return total != unique;
            });
        }

        /// <summary>
        /// Returns true when a group of sensitivity variables holds differing value counts. Counts
        /// 3, 3 and 4 give two distinct counts, so the result is true; a group of one variable
        /// never mismatches.
        /// </summary>
        public bool CheckForMismatchedLinkedSensitivityVariables()
        {
            var vh = new VariableHelper(this, false, false, true);
            return vh.Variables
                .Where(vd => vd.Kind == DecisionKind.Sensitivity)
                .GroupBy(x => x.Group, x => x.Values.Count,
                    (group, ns) => ns.Distinct().Count())
                .Any(n => n > 1);
        }

        /// <summary>
        /// Each optimization variable's search space has Distinct and then Sort called on it, in
        /// that order, for their effect on the variable.
        /// </summary>
        public void SortSearchSpace()
        {
            var vh = new VariableHelper(this, false, false, true);
            foreach (var v in vh.Variables.Where(x => x.Kind == DecisionKind.Optimization).Select(x => x.Variable))
            {
                v.Distinct();
                v.Sort();
            }
        }

        /// <summary>
        /// Null entries in either list are passed over.
        /// </summary>
        public void SortTables()
        {
            foreach (var turbine in WindTurbines)
            {
                turbine?.SortPowerCurve();
            }

            foreach (var hydrokinetic in Hydrokinetics)
            {
                hydrokinetic?.SortPowerCurve();
            }
        }

        /// <summary>
        /// OnDeserialized replaces a currency with no Code by the current culture's currency.
        /// </summary>
        [DataMember]
        public Currency Currency { get { return _currency; } set { Set(ref _currency, value); } }

        /// <summary>
        /// Recomputes OptimizerComponentsCount on each read, so it tracks the lists as they change.
        /// </summary>
        public bool UseOptimizer => OptimizerComponentsCount > 0;

        public int MaxOptimizerComponentsCount => 4;

        /// <summary>
        /// Storage counts once, as the largest number of optimizing variables on any single
        /// storage. Wind turbines count one each when AllowMultipleWindTurbineTypes is set, and one
        /// in total otherwise. Each optimizing PV, each optimizing custom and an optimizing
        /// converter count one. Storages with 2 and 1 optimizing variables, three optimizing
        /// turbines without the setting and one optimizing PV give 2+1+1 = 4.
        /// </summary>
        public int OptimizerComponentsCount
        {
            get
            {
                Func<IEnumerable<Component>, int> any = xs =>
                    xs.Any(x => x.Optimizer.UseOptimizer) ? 1 : 0;

                Func<IEnumerable<Component>, int> count = xs =>
                    xs.Count(x => x.Optimizer.UseOptimizer);

                var multiple = SimulationParameters.SystemControl.AllowMultipleWindTurbineTypes;

                return
                    (Storage.Count > 0
                        ? Storage.Select(s => s.OptimizationVariables.Count(ov => ov.UseOptimizer)).Max()
                        : 0)
                    + (multiple ? count(WindTurbines) : any(WindTurbines))
                    + Pvs.Count(x => x.OptimizationVariable.UseOptimizer)
                    + any(Converter.Yield())
                    + Customs.Count(x => x.OptimizationVariable.UseOptimizer)
                    ;
            }
        }

        /// <summary>
        /// Builds one "- name" entry per storage with any optimizing variable, per optimizing PV
        /// and for an optimizing converter, with wind turbines following the same multiple-types
        /// rule. Without that setting, optimizing turbines A and B become the single entry "- A;
        /// B". Entries are joined by JoinToString with "\n" as its last argument.
        /// </summary>
        public string OptimizerComponentsLabels
        {
            get
            {
                Func<IEnumerable<Component>, IEnumerable<string>> any = xs =>
                    xs.Any(x => x.Optimizer.UseOptimizer) ?
                    (string.Join("; ", xs.Where(x => x.Optimizer.UseOptimizer).Select(x => x.Name))).Yield() :
                    Enumerable.Empty<string>();

                Func<IEnumerable<Component>, IEnumerable<string>> all = xs =>
                    xs.Where(x => x.Optimizer.UseOptimizer).Select(x => x.Name);

                var multiple = SimulationParameters.SystemControl.AllowMultipleWindTurbineTypes;

                var list =
                    (Storage.Count > 0
                        ? Storage.Where(s => s.OptimizationVariables.Any(ov => ov.UseOptimizer)).Select(x => x.Name)
                        : Enumerable.Empty<string>())
                    .Concat(multiple ? all(WindTurbines) : any(WindTurbines))
                    .Concat(Pvs.Where(s => s.OptimizationVariable.UseOptimizer).Select(x => x.Name))
                    .Concat(any(Converter.Yield()))
                    .Select(x => $"- {x}");
                return list.JoinToString("", "", "", "\n");
            }
        }

        /// <summary>
        /// Wind turbines, optimizing PVs and the converter are kept when their own
        /// Optimizer.UseOptimizer is set. Storages are appended afterwards when any of their
        /// OptimizationVariables is optimizing. The sequence is lazy, so it reflects the lists at
        /// the time it is enumerated.
        /// </summary>
        public IEnumerable<Component> OptimizerComponents
        {
            get
            {
                var ans =
                    WindTurbines.Concat<Component>(
                    Pvs.Where(s => s.OptimizationVariable.UseOptimizer))
                    .Concat(Converter.Yield())
                    .Where(x => x.Optimizer.UseOptimizer)
                    .Concat(Storage
                        .Where(s => s.OptimizationVariables.Any(ov => ov.UseOptimizer)))
                    ;
                return ans;
            }
        }

        /// <summary>
        /// The order matters: CleanUpNames lets earlier components keep a contested name. Grid,
        /// loads, resources, markets and controllers are not included. The sequence is lazy and is
        /// rebuilt on each read.
        /// </summary>
        public IEnumerable<Component> AllComponents =>
            Generators
            .Concat<Component>(Storage)
            .Concat(WindTurbines)
            .Concat(Pvs)
            .Concat(Customs)
            .Concat(Converter.Yield())
            .Concat(Boiler.Yield())
            .Concat(Hydro.Yield())
            .Concat(Reformer.Yield())
            .Concat(Electrolyzer.Yield())
            .Concat(HydrogenTank.Yield())
            .Concat(Hydrokinetics)
            .Concat(ThermalLoadControllers)
            .Concat(Utilities)
            .Concat(EvChargers);

        /// <summary>
        /// The first electric load not marked NonCritical; ElectricLoad2 below is the first one
        /// marked NonCritical. Either is null when no such load exists.
        /// </summary>
        [DesignVariableIgnore, MultiYearVariableIgnore]
        [IgnoreDataMember]
        public Electric ElectricLoad1 { get { return LoadFancy.FirstOrDefault(x => x is Electric && !((Electric)x).NonCritical) as Electric; } }

        [DesignVariableIgnore, MultiYearVariableIgnore]
        [IgnoreDataMember]
        public Electric ElectricLoad2 { get { return LoadFancy.FirstOrDefault(x => x is Electric && ((Electric)x).NonCritical) as Electric; } }

        /// <summary>
        /// The two thermal accessors split thermal loads by Thermal2Compat, each taking the first
        /// match in LoadFancy order.
        /// </summary>
        [DesignVariableIgnore, MultiYearVariableIgnore]
        [IgnoreDataMember]
        public Thermal ThermalLoad1 { get { return LoadFancy.FirstOrDefault(x => x is Thermal && ((Thermal)x).Thermal2Compat == false) as Thermal; } }

        [DesignVariableIgnore, MultiYearVariableIgnore]
        [IgnoreDataMember]
        public Thermal ThermalLoad2 { get { return LoadFancy.FirstOrDefault(x => x is Thermal && ((Thermal)x).Thermal2Compat == true) as Thermal; } }

        [DesignVariableIgnore, MultiYearVariableIgnore]
        [IgnoreDataMember]
        public DeferrableClassic DeferableLoad { get { return LoadFancy.FirstOrDefault(x => x is DeferrableClassic) as DeferrableClassic; } }

        [DesignVariableIgnore, MultiYearVariableIgnore]
        [IgnoreDataMember]
        public Hydrogen HydrogenLoad { get { return LoadFancy.FirstOrDefault(x => x is Hydrogen) as Hydrogen; } }

        /// <summary>
        /// Engine runs times optimizations, and also times CompleteYears when multi-year is
        /// enabled. 12 runs, 120 optimizations and 25 complete years give 36000.
        /// </summary>
        public int EstimateTotal()
        {
            var engines = EstimateEngineRuns();
            var opt = EstimateOptimizations();
            var value = engines * opt;
            if (SimulationParameters.SystemControl.MultiYear.IsEnabled)
            {
                value *= SimulationParameters.Economics.CompleteYears;
            }
            return value;
        }

        public int EstimateOptimizations()
        {
            var vh = new VariableHelper(this, false, false, true);
            // Storage-owned variables are left out of this product and counted below. An empty
            // value list counts as 1, so it never zeroes the estimate.
            int value = vh.Variables.Where(x => x.Kind == DecisionKind.Optimization && !(x.Owner is Storage))
                .Select(x => Math.Max(1, x.Values.Count)).Product();
            // Each electric load with ConsiderEfficiency doubles the value, so two such loads
            // multiply it by 4.
            foreach (var load in LoadFancy)
            {
                if (load is Electric)
                {
                    value *= (load as Electric).ConsiderEfficiency ? 2 : 1;
                }
            }
            // Each storage contributes the product of its search-space sizes, and the storages'
            // results are added, with at least 1 used. From 12, storages with 3 and 2 combinations
            // give 12*5 = 60, and considering systems without grid then gives 120.
            var total = Storage.Select(x => x.OptimizationVariables.Select(v => ((ISearchSpace)v.SearchSpace).Values.Count).Product()).Sum();
            value *= Math.Max(1, total);
            value *= (Hydro?.ConsiderSystemsWithoutHydro ?? false) ? 2 : 1;
            value *= (Grid?.ConsiderSystemsWithoutGrid ?? false) ? 2 : 1;
            return value;
        }

        /// <summary>
        /// One factor per sensitivity group, taken from the value count of the group's first
        /// variable, with zero raised to 1. Linked variables in one group therefore multiply once,
        /// not once each.
        /// </summary>
        public int EstimateSensitivities()
        {
            var vh = new VariableHelper(this, true, false, true);
            int value = vh.Variables.Where(x => x.Kind == DecisionKind.Sensitivity)
                .GroupBy(x => x.Group, (_, xs) => xs).Select((x) => Math.Max(1, x.First().Values.Count)).Product();
            return value;
        }

        /// <summary>
        /// Controllers and utilities each multiply the sensitivity count, with an empty list
        /// counting as 1. 6 sensitivity cases, 2 controllers and no utilities give 12 runs.
        /// </summary>
        public int EstimateEngineRuns()
        {
            return EstimateSensitivities() *
                   (Controllers.Count > 0 ? Controllers.Count : 1) *
                   (Utilities.Count > 0 ? Utilities.Count : 1);
        }

        /// <summary>
        /// Search spaces are deduplicated and sorted before linked groups are checked. Names are
        /// made unique before components prepare, so components see final names.
        /// </summary>
        public void PrepareForCalculate()
        {
            SortSearchSpace();
            CheckLinkedVariables();
            SortTables();
            CleanUpNames();
            foreach (var component in AllComponents)
            {
                (component as IPrepareForCalculate)?.PrepareForCalculate(this);
            }
            // Grid is not part of AllComponents, so it is prepared separately and last.
            Grid?.PrepareForCalculate(this);
        }

        /// <summary>
        /// Names and abbreviations are made unique across AllComponents, each in its own set, by
        /// GetUniqueName. Of two components with the same name, the later one in AllComponents
        /// order is the one renamed. The same name set is then used for the grid.
        /// </summary>
        private void CleanUpNames()
        {
            var compNames = new HashSet<string>();
            var compAbbreviations = new HashSet<string>();
            foreach (var component in AllComponents)
            {
                component.Name = component.Name.GetUniqueName(compNames);
                component.Abbreviation = component.Abbreviation.GetUniqueName(compAbbreviations);
            }
            if (Grid != null)
            {
                // The grid must not share its name with a component
                if (AllComponents.Select(c => c.Name).Contains(Grid.Name))
                {
                    // A clashing grid gets " (Grid)" appended unless its name already ends with
                    // "(Grid)". It is then passed through GetUniqueName with the component-name
                    // set.
                    if (!Grid.Name.EndsWith("(Grid)"))
                    {
                        Grid.Name += " (Grid)";
                    }
                    Grid.Name = Grid.Name.GetUniqueName(compNames);
                }
            }

            // Custom resources and controllers are made unique only within their own list, each
            // with a fresh set, so they may share names with components.
            SetUniqueNames(CustomResources);
            SetUniqueNames(Controllers);
        }

        private void SetUniqueNames(IEnumerable<IObjectName> items)
        {
            var unique = new HashSet<string>();
            foreach (var item in items)
            {
                item.Name = item.Name.GetUniqueName(unique);
            }
        }

        /// <summary>
        /// Maps each name to its component kind. A later assignment overwrites an earlier one, so
        /// when two kinds share a name the kind handled later wins, for example a boiler over a
        /// generator. Loads and resources are not mapped, and contracted streams are mapped only
        /// when they are SolarStoragePpa or TimeOfDelivery.
        /// </summary>
        public Dictionary<string, Field> MapComponentNameToType()
        {
            var rv = new Dictionary<string, Field>();
            foreach (var re in Generators)
            {
                rv[re.Name] = Field.Generator;
            }
            foreach (var pv in Pvs)
            {
                rv[pv.Name] = Field.Pv;
            }
            foreach (var wt in WindTurbines)
            {
                rv[wt.Name] = Field.WindTurbine;
            }
            foreach (var hy in Hydro.Yield())
            {
                rv[hy.Name] = Field.Hydroelectric;
            }
            foreach (var hk in Hydrokinetics)
            {
                rv[hk.Name] = Field.Hydrokinetic;
            }
            foreach (var custom in Customs)
            {
                rv[custom.Name] = Field.Custom;
            }
            foreach (var store in Storage)
            {
                rv[store.Name] = Field.Storage;
            }
            foreach (var conv in Converter.Yield())
            {
                rv[conv.Name] = Field.Converter;
            }
            foreach (var g in Grid.Yield())
            {
                rv[g.Name] = Field.Grid;
            }
            foreach (var ht in HydrogenTank.Yield())
            {
                rv[ht.Name] = Field.HydrogenTank;
            }
            foreach (var reformer in Reformer.Yield())
            {
                rv[reformer.Name] = Field.Reformer;
            }
            foreach (var electrolyzer in Electrolyzer.Yield())
            {
                rv[electrolyzer.Name] = Field.Electrolyzer;
            }
            foreach (var boiler in Boiler.Yield())
            {
                rv[boiler.Name] = Field.Boiler;
            }
            foreach (var tcl in ThermalLoadControllers)
            {
                rv[tcl.Name] = Field.ThermalLoadController;
            }
            foreach (var utility in Utilities)
            {
                rv[utility.Name] = Field.Utility;
            }
            foreach (var energyMarket in EnergyMarkets)
            {
                rv[energyMarket.Name] = Field.EnergyMarket;
            }
            foreach (var capacityMarket in CapacityMarkets)
            {
                rv[capacityMarket.Name] = Field.CapacityMarket;
            }
            foreach (var capacityMarket in ContractedRevenueStreams.OfType<SolarStoragePpa>())
            {
                rv[capacityMarket.Name] = Field.SolarStoragePpa;
            }
            foreach (var capacityMarket in ContractedRevenueStreams.OfType<TimeOfDelivery>())
            {
                rv[capacityMarket.Name] = Field.TimeOfDelivery;
            }
            foreach (var regulationMarket in RegulationMarkets)
            {
                rv[regulationMarket.Name] = Field.RegulationMarket;
            }
            return rv;
        }

        /// <summary>
        /// Maps each name to its zero-based position within its own list. Single components get 0.
        /// Solar-storage PPAs and time-of-delivery streams are indexed only among their own type:
        /// for [TimeOfDelivery, SolarStoragePpa, TimeOfDelivery], the deliveries get 0 and 1 and
        /// the PPA gets 0. A shared name keeps the last index assigned.
        /// </summary>
        public Dictionary<string, int> MapComponentNameToIndex()
        {
            var rv = new Dictionary<string, int>();
            Generators.ForEach((x, ix) => { rv[x.Name] = ix; });
            Pvs.ForEach((x, ix) => { rv[x.Name] = ix; });
            WindTurbines.ForEach((x, ix) => { rv[x.Name] = ix; });
            Hydro.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            Hydrokinetics.ForEach((x, ix) => { rv[x.Name] = ix; });
            Customs.ForEach((x, ix) => { rv[x.Name] = ix; });
            Storage.ForEach((x, ix) => { rv[x.Name] = ix; });
            Converter.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            Grid.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            HydrogenTank.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            Reformer.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            Electrolyzer.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            Boiler.Yield().ForEach((x, ix) => { rv[x.Name] = ix; });
            ThermalLoadControllers.ForEach((x, ix) => { rv[x.Name] = ix; });
            Utilities.ForEach((x, ix) => { rv[x.Name] = ix; });
            EnergyMarkets.ForEach((x, ix) => { rv[x.Name] = ix; });
            CapacityMarkets.ForEach((x, ix) => { rv[x.Name] = ix; });
            ContractedRevenueStreams.OfType<SolarStoragePpa>().ForEach((x, ix) => { rv[x.Name] = ix; });
            ContractedRevenueStreams.OfType<TimeOfDelivery>().ForEach((x, ix) => { rv[x.Name] = ix; });
            RegulationMarkets.ForEach((x, ix) => { rv[x.Name] = ix; });
            return rv;
        }
    }
}
