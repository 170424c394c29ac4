/*
 * Represents one storage device as a component that can be sized and costed, built either from a
 * Battery or from a Flywheel by the static Create factories. The factories copy the shared
 * component fields, choose an energy model, build the optimization variables with their cost
 * tables and lifetimes and, for zinc batteries, derive a cell-stack replacement item for the
 * maintenance schedule. Construction and deserialization both run the same initializer, which
 * fills missing members with defaults and attaches the change handler. That handler keeps the
 * dedicated converter's abbreviation and the enabled state of the augmentation and replacement
 * cost inputs in step with the storage's own properties. Before a calculation, PrepareForCalculate
 * derives optimizer upper bounds from the problem's peak or average load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    ///     The storage element models storage devices like batteries and hydrogen tanks. It is composed of the following aggregated parts:
    //      - An optimization model with cost optimization curves and additional design parameter constraints
    //      - An energy model that models the chemistry and computes time-dependent storage responses
    //      - An optimizer to select the best optimization strategy
    //      - A maintenance model to model the effects of preventive maintenance routines
    //      - A converter to allow the mixture of control strategies with converters (e.g., hybrid grid connection)
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Storage")]
    public class Storage : Component, IMaintenanceSchedule, IDedicatedConverter, IPrepareForCalculate, IOptimizationVariables
    {
        /// <summary>
        /// Converter owned by this storage; its abbreviation is kept as the storage abbreviation
        /// followed by " Conv".
        /// </summary>
        private DedicatedConverter _dedicatedConverter;
        private Icons _icon;
        /// <summary>
        /// Code across the class reads index 0 as the main variable: the Strings or Quantity
        /// variable, or Cell Stacks for vanadium batteries.
        /// </summary>
        private ObservableCollection<OptimizationVariable> _optimizationVariables;
        /// <summary>
        /// Backing field for Model; go through the property so the StringSize subscription moves
        /// with the model.
        /// </summary>
        private EnergyModel _model;

        private bool _applyMinimumLifetime;
        /// <summary>
        /// Defaults to 4 years when the initializer runs; the setter attaches a strictly-positive
        /// check.
        /// </summary>
        private Variable<decimal> _minimumLifetime;
        private MaintenanceSchedule _maintenance;
        private string _chemistry;
        private bool _useAugmentation;
        /// <summary>
        /// Single nullable augmentation cost, held apart from the per-year values in
        /// AugmentationCostMultiYear.
        /// </summary>
        private decimal? _augmentationCost;
        private MultiYearVariable _augmentationCostMultiYear;
        private Variable<decimal> _augmentationDegradationLimitSensitivity;
        private Variable<decimal> _augmentationCostMultiplierSensitivity;

        private bool _useCycleLimitPerDay;
        private bool _optimizeCycleLimitPerDay;
        private Variable<decimal> _cycleLimitPerDaySensitivity;

        /// <summary>
        /// DataContractSerializer does not run constructors, so the same initializer is called from
        /// here and from the OnDeserialized hook to give new and loaded objects the same defaults.
        /// </summary>
        public Storage()
        {
            OnDeserialized(new StreamingContext());
        }

        /// <summary>
        /// Runs after the serializer has filled the data members; members still null receive
        /// defaults, and values loaded from the file are passed to VariableHelper.Initialize
        /// together with their default.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Reset on every initialization, so a loaded file cannot switch multi-year cost on for
            // the component itself.
            CostMultiYearEnabled = false;
            Maintenance = Maintenance ?? new MaintenanceSchedule();
            MinimumLifetime = VariableHelper.Initialize(MinimumLifetime, 4);
            DedicatedConverter = DedicatedConverter ?? new DedicatedConverter();
            // DedicatedConverter is non-null after the line above, so this only checks for a
            // missing name or abbreviation and lets the converter generate them.
            if (DedicatedConverter != null && (string.IsNullOrEmpty(DedicatedConverter.Name) || string.IsNullOrEmpty(DedicatedConverter?.Abbreviation)))
            {
                DedicatedConverter.ChangeNameAbbreviation();
            }
            // Runs unconditionally and so overrides any generated abbreviation; for a storage
            // abbreviated "LA" the converter becomes "LA Conv".
            DedicatedConverter.Abbreviation = Abbreviation + " Conv";
            // The handler is attached on every construction or deserialization; the Model setter
            // attaches the model's.
            PropertyChanged += OnPropertyChanged;

            // A new storage reaches here with no variables and skips this block; a loaded one gets
            // an empty complex cost table on its first variable replaced by the default layout,
            // and multi-year cost switched on for its cost table.
            if (OptimizationVariables != null)
            {
                // A null ComplexCost yields false here, so only a present but empty table is
                // replaced.
                if (OptimizationVariables[0].ComplexCost?.IsEmpty ?? false)
                {
                    OptimizationVariables[0].ComplexCost = CreateDefaultComplexCostTable();
                }
                OptimizationVariables[0].CostTable.MultiYearEnabled = true;
            }

            // Defaults: augmentation cost multiplier 1, degradation limit 10 percent, cycle limit
            // sensitivity 1.
            AugmentationCostMultiYear = AugmentationCostMultiYear ?? new MultiYearVariable();
            AugmentationCostMultiplierSensitivity = VariableHelper.Initialize(AugmentationCostMultiplierSensitivity, 1M);
            AugmentationDegradationLimitSensitivity = VariableHelper.Initialize(AugmentationDegradationLimitSensitivity, 10M);

            // Must follow the line that creates AugmentationCostMultiYear, because the update
            // reads that object.
            UpdateAugmentationCostDisabled();

            CycleLimitPerDaySensitivity = VariableHelper.Initialize(CycleLimitPerDaySensitivity, 1M);

            // In front-of-the-meter mode an enabled maintenance schedule is kept but flagged with
            // a warning on the Maintenance property.
            if (ModuleManager.FrontOfTheMeter && Maintenance.UseMaintenanceSchedule)
            {
                SetErrors(new List<string>{"The Maintenance Schedule is ignored in BRINOTIA Front."}, "Maintenance", ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Updates the state of the Augmentation Cost Input.
        /// Since there is a treatment the the input cost right when replacing/purchacing, it does not occur in the augmnentation.
        /// </summary>
        public void UpdateAugmentationCostDisabled()
        {
            // The per-year augmentation cost input can be edited only while augmentation is on.
            AugmentationCostMultiYear.Disabled = !UseAugmentation;
            // A new storage has no optimization variables yet.
            if (OptimizationVariables == null) return;
            // With augmentation on, both replacement cost inputs are disabled whatever their
            // table's state; with it off, each one follows its own table's Disabled flag.
            OptimizationVariables[0].ComplexCost.ReplacementCostMultiYear.Disabled = UseAugmentation || OptimizationVariables[0].ComplexCost.Disabled;
            OptimizationVariables[0].CostTable.ReplacementMultiYear.Disabled = UseAugmentation || OptimizationVariables[0].CostTable.Disabled;
        }

        /// <summary>
        /// Listens to this storage's own change notifications, attached in the initializer.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "UseAugmentation":
                    UpdateAugmentationCostDisabled();
                    break;

                // Matches only when the new model is a ModifiedKibamEnergyModel and the first
                // variable has lifetimes; those lifetimes are then cleared, and any other model
                // change does nothing here.
                case "Model" when Model is ModifiedKibamEnergyModel && (OptimizationVariables.FirstOrDefault()?.Lifetimes?.IsEmpty() == false):
                    OptimizationVariables[0].Lifetimes.Clear();
                    break;

                // Keeps the converter abbreviation tied to the storage abbreviation after edits,
                // as the initializer sets it on load.
                case "Abbreviation":
                    DedicatedConverter.Abbreviation = Abbreviation + " Conv";
                    break;
            }
        }

        /// <summary>
        /// Subscribed to the current model by the Model setter.
        /// </summary>
        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "StringSize":
                    // Re-raises the model's StringSize change as the storage's own, so listeners
                    // bound only to the storage see it.
                    RaisePropertyChanged("StringSize");
                    break;
            }
        }

        [DataMember]
        public DedicatedConverter DedicatedConverter
        {
            get { return _dedicatedConverter; }
            set { Set(ref _dedicatedConverter, value); }
        }

        [DataMember]
        public Icons Icon
        {
            get => _icon;
            set => Set(ref _icon, value);
        }

        [DataMember]
        public ObservableCollection<OptimizationVariable> OptimizationVariables
        {
            get => _optimizationVariables;
            set => Set(ref _optimizationVariables, value);
        }

        /// <summary>
        /// Models the dynamic response of a storage device.
        /// </summary>
        [DataMember]
        public EnergyModel Model
        {
            get => _model;
            set
            {
                // The storage follows the model it holds, and only that one.
                if (_model != null) _model.PropertyChanged -= OnModelPropertyChanged;
                // The "Model" case in OnPropertyChanged reacts to this change, so switching to a
                // ModifiedKibamEnergyModel clears the first variable's lifetimes.
                Set(ref _model, value);
                if (_model != null) _model.PropertyChanged += OnModelPropertyChanged;
            }
        }

        [DataMember]
        public MaintenanceSchedule Maintenance
        {
            get => _maintenance;
            set => Set(ref _maintenance, value);
        }

        /// <summary>
        /// Set from the battery's EnforceMinBatteryLife when built from a Battery; flywheels leave
        /// it false.
        /// </summary>
        [DataMember]
        public bool ApplyMinimumLifetime
        {
            get { return _applyMinimumLifetime; }
            set { Set(ref _applyMinimumLifetime, value); }
        }

        [DataMember]
        public bool UseAugmentation
        {
            get { return _useAugmentation; }
            set { Set(ref _useAugmentation, value); }
        }

        [DataMember]
        public decimal? AugmentationCost
        {
            get { return _augmentationCost; }
            set { Set(ref _augmentationCost, value); }
        }

        [DataMember]
        [MultiYearVariable("Augmentation Cost", "")]
        public MultiYearVariable AugmentationCostMultiYear
        {
            get { return _augmentationCostMultiYear; }
            set { Set(ref _augmentationCostMultiYear, value); }
        }

        /// <summary>
        /// Defaults to 1 in the initializer; no value checker is attached in its setter.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Augmentation Cost Multiplier Sensitivity", "", "", Unit = "")]
        [DataMember]
        public Variable<decimal> AugmentationCostMultiplierSensitivity
        {
            get { return _augmentationCostMultiplierSensitivity; }
            set { Set(ref _augmentationCostMultiplierSensitivity, value); }
        }

        /// <summary>
        /// Sensitivity in the augmentation trigger. If the degradation since the last augmentation exceeds
        /// this value, then a partial or full augmentation event is triggered.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Augmentation Degradation Limit", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> AugmentationDegradationLimitSensitivity
        {
            get { return _augmentationDegradationLimitSensitivity; }
            set
            {
                // The checker is attached only when the value actually changed and is non-null; it
                // requires a value strictly above 0 and reports failures as errors.
                if (Set(ref _augmentationDegradationLimitSensitivity, value) && _augmentationDegradationLimitSensitivity != null)
                {
                    _augmentationDegradationLimitSensitivity.SetValueChecker(arg => ValidationUtils.CheckMinStrict(arg, 0, "augmentation degradation limit"));
                    _augmentationDegradationLimitSensitivity.ErrorClassification = ErrorClassification.Error;
                }
            }
        }

        /// <summary>
        /// Enable this, if lifetime curves are not to be ignored.
        /// The observed lifetime of the battery is capped at this value.
        /// This is useful for ignoring the results of deprecated batteries, that historically underwent a lifetime
        /// curve degradation, even though it is being currently disregarded.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Minimum Lifetime", "", "", Unit = "years")]
        [DataMember]
        public Variable<decimal> MinimumLifetime
        {
            get { return _minimumLifetime; }
            set {
                // Same pattern as the degradation limit: only a changed, non-null value gets the
                // checker requiring more than 0 years.
                if (Set(ref _minimumLifetime, value) && _minimumLifetime != null)
                {
                    _minimumLifetime.SetValueChecker(arg => ValidationUtils.CheckMinStrict(arg, 0, "minimum lifetime"));
                    _minimumLifetime.ErrorClassification = ErrorClassification.Error;
                }
            }
        }

        [DataMember]
        public bool UseCycleLimitPerDay
        {
            get { return _useCycleLimitPerDay; }
            set { Set(ref _useCycleLimitPerDay, value); }
        }

        [DataMember]
         public bool OptimizeCycleLimitPerDay
        {
            get { return _optimizeCycleLimitPerDay; }
            set { Set(ref _optimizeCycleLimitPerDay, value); }
        }

        /// <summary>
        /// Defaults to 1 in the initializer.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Cycle Limit Sensitivity", "", "", Unit = "")]
        [DataMember]
        public Variable<decimal> CycleLimitPerDaySensitivity
        {
            get { return _cycleLimitPerDaySensitivity; }
            set { Set(ref _cycleLimitPerDaySensitivity, value); }
        }

        [DataMember]
        public string Chemistry
        {
            get => _chemistry;
            set => Set(ref _chemistry, value);
        }

        /// <summary>
        /// The constructor has already run the initializer with no optimization variables, so the
        /// default complex cost table and augmentation flags from that path are not applied to
        /// variables assigned here.
        /// </summary>
        public static Storage Create(Battery battery)
        {
            var storage = new Storage();
            // Setting Abbreviation here goes through the handler attached by the constructor, so
            // the converter abbreviation follows it.
            InitializeComponent(battery, storage);
            // The model is chosen before the variables and maintenance items, which read only the
            // battery and not the storage's model.
            storage.Model = InitializeModel(battery);
            storage.ApplyMinimumLifetime = battery.EnforceMinBatteryLife;
            // Replaces the default lifetime with the battery's sensitivity, again defaulting to 4
            // years.
            storage.MinimumLifetime = VariableHelper.Initialize(battery.MinBatteryLifeSensitivity, 4);
            storage.IsAc = false;
            storage.OptimizationVariables = InitializeOptimizationVariables(battery);
            // Writes into the schedule created by the constructor, so it must follow construction;
            // it does nothing for non-zinc batteries.
            InitializeMaintenanceSchedule(battery, storage);
            storage.Optimizer = null;
            storage.Icon = Icons.Battery;
            return storage;
        }

        /// <summary>
        /// Flywheels get no minimum lifetime and no maintenance items, and keep the AC flag of the
        /// source.
        /// </summary>
        public static Storage Create(Flywheel flywheel)
        {
            var storage = new Storage();
            InitializeComponent(flywheel, storage);
            storage.Model = InitializeModel(flywheel);
            storage.IsAc = flywheel.IsAc;
            storage.OptimizationVariables = InitializeOptimizationVariables(flywheel);
            storage.Optimizer = null;
            storage.Icon = Icons.Flywheel;
            return storage;
        }

        /// <summary>
        /// For zinc batteries, turns the battery's cost matrix into one wall-clock maintenance
        /// item: a fixed cost c plus a marginal cost b per unit.
        /// </summary>
        private static void InitializeMaintenanceSchedule(Battery battery, Storage storage)
        {
            if (battery.Zinc)
            {
                // Percent to fraction, taking the first sensitivity value: 40 becomes 0.4.
                var cellStackReplacementFraction = battery.CellStackReplacementCostSensitivity[0] / 100;
                // With no cost rows no item is added and the schedule stays off.
                if (battery.CostMatrix.Count == 0)
                {
                    return;
                }
                decimal b;
                decimal c;
                // One row gives a per-unit rate with no fixed part: replacement 1000 for quantity
                // 2 at fraction 0.4 gives c = 0 and b = 200.
                if (battery.CostMatrix.Count == 1)
                {
                    c = 0;
                    b = (battery.CostMatrix[0].Replacement / battery.CostMatrix[0].Quantity) * cellStackReplacementFraction;
                }
                else
                {
                    // Least-squares line of scaled replacement cost against quantity; MathNet's
                    // Fit.Line returns the intercept first and the slope second.
                    var line = MathNet.Numerics.Fit.Line(battery.CostMatrix.Select(x => (double) x.Quantity).ToArray(), battery.CostMatrix.Select(y => (double) (y.Replacement * cellStackReplacementFraction)).ToArray());
                    c = (decimal)line.Item1;
                    b = (decimal) line.Item2;
                    // A negative intercept is not used as a fixed cost; it falls back to the last
                    // row's per-unit rate with no fixed part.
                    if (c < 0)
                    {
                        c = 0;
                        b = (battery.CostMatrix.Last().Replacement / battery.CostMatrix.Last().Quantity) * cellStackReplacementFraction;
                    }
                }
                storage.Maintenance.UseMaintenanceSchedule = true; // used as a hasOM
                // The frequency is expressed in hours: the cell stack lifetime in years times
                // hours per year.
                storage.Maintenance.MaintenanceItems.Add(new MaintenanceItem
                {
                    Procedure = "Cell stack replacement",
                    Frequency = battery.CellStackLifetime * Constants.HoursPerYear,
                    IntervalKind = MaintenanceItem.IntervalType.WallClock,
                    Cost = c,
                    MarginalCost = b,
                    Downtime = 0
                });
            }
        }

        /// <summary>
        /// Copies the identity fields shared by all components; Brand is taken from the source's
        /// Manufacturer.
        /// </summary>
        private static void InitializeComponent(Component from, Storage to)
        {
            to.Name = from.Name;
            to.Abbreviation = from.Abbreviation;
            to.Manufacturer = from.Manufacturer;
            to.Website = from.Website;
            to.Url = from.Url;
            to.Notes = from.Notes;
            to.Brand = from.Manufacturer;
            to.ProductImage = from.ProductImage;
            to.RequiresOneMinuteTimestep = from.RequiresOneMinuteTimestep;
        }

        /// <summary>
        /// Flywheels are sized by unit count, with one quantity variable whose cost table copies
        /// the flywheel's cost matrix into a new collection.
        /// </summary>
        private static ObservableCollection<OptimizationVariable> InitializeOptimizationVariables(Flywheel flywheel)
        {
            return new ObservableCollection<OptimizationVariable>
            {
                new OptimizationVariable
                {
                    Name = "Quantity",
                    Units = "#",
                    Model = OptimizationVariable.Models.Quantity,
                    SearchSpace = new SearchSpace<int>{ Values = VariableHelper.Initialize(flywheel.QuantityOptimization, 0) },
                    CostTable = new CostTable
                    {
                        Name = "Quantity",
                        Costs = new ObservableCollection<Cost>(flywheel.CostMatrix),
                        CapitalMultiplier = VariableHelper.Initialize(flywheel.CapitalCostMultiplierSensitivity, 1),
                        ReplacementMultiplier = VariableHelper.Initialize(flywheel.ReplacementCostMultiplierSensitivity, 1),
                        OmMultiplier = VariableHelper.Initialize(flywheel.OmCostMultiplierSensitivity, 1),
                        OmUnits = "$/year"
                    },
                    Lifetimes = new ObservableCollection<Lifetime>
                    {
                        new Lifetime
                        {
                            // Time-based lifetime, 20 years unless the flywheel supplies a
                            // sensitivity.
                            Name = "time",
                            Units = "years",
                            Value = VariableHelper.Initialize( flywheel.LifetimeSensitivity, 20)
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Non-vanadium batteries get one integer Strings variable; vanadium batteries get two
        /// capacity variables, one for power and one for energy.
        /// </summary>
        private static ObservableCollection<OptimizationVariable> InitializeOptimizationVariables(Battery battery)
        {
            if (!battery.Vanadium)
            {
                // The integer optimizer takes its bounds and its advanced-input flag from the
                // battery's optimizer settings.
                var quantityVariable = new OptimizationVariable
                {
                    Name = "Strings",
                    Units = "#",
                    Model = OptimizationVariable.Models.Quantity,
                    SearchSpace = new SearchSpace<int>{Values = VariableHelper.Initialize(battery.NumStringsOptimization, 0)},
                    Optimizer = new Optimizer<int>() { LowerBound = (int)battery.Optimizer.LowerBound, UpperBound = (int)battery.Optimizer.UpperBound, ShowAdvancedInputs = battery.Optimizer.UseOptimizer},
                    UseOptimizer = battery.Optimizer.UseOptimizer,
                    CostTable = new CostTable
                    {
                        Name = "Batteries",
                        Unit = CostTable.CostUnit.Quantity,
                        Costs = new ObservableCollection<Cost>(battery.CostMatrix),
                        CapitalMultiplier = VariableHelper.Initialize(battery.CapitalCostMultiplierSensitivity, 1),
                        ReplacementMultiplier = VariableHelper.Initialize(battery.ReplacementCostMultiplierSensitivity, 1),
                        OmMultiplier = VariableHelper.Initialize(battery.OmCostMultiplierSensitivity, 1),
                        OmUnits = "$/year"
                    },
                    Lifetimes = new ObservableCollection<Lifetime>()
                };
                // Within this branch a time lifetime is added for lifetime model 0 or 2 or for any
                // zinc battery.
                if (battery.LifetimeModel == 0 || battery.LifetimeModel == 2 || battery.Vanadium || battery.Zinc)
                {
                    quantityVariable.Lifetimes.Add(new Lifetime
                    {
                        Name = "time",
                        Units = "years",
                        Value = VariableHelper.Initialize(null, battery.FloatLife)
                    });
                }

                // Throughput lifetime, default 1000 kWh, for lifetime model 1 or 2 on non-zinc
                // batteries; so model 2 gets both lifetimes, and zinc with model 1 gets only the
                // time one.
                if (battery.LifetimeModel == 1 || battery.LifetimeModel == 2)
                {
                    if (!battery.Vanadium && !battery.Zinc)
                    {
                        quantityVariable.Lifetimes.Add(new Lifetime
                        {
                            Name = "throughput",
                            Units = "kWh",
                            Value = VariableHelper.Initialize(battery.ManufacturerLifetimeThroughputSensitivity, 1000)
                        });
                    }
                }
                return new ObservableCollection<OptimizationVariable> { quantityVariable };
            }

            // Listed first, so Cell Stacks is the variable that index 0 refers to for vanadium
            // batteries.
            var powerVariable = new OptimizationVariable
            {
                Name = "Cell Stacks",
                Units = "kW",
                Model = OptimizationVariable.Models.Capacity,
                SearchSpace = new SearchSpace<decimal> { Values = new Variable<decimal>(battery.VrbPowerOptimization) },
                CostTable = new CostTable
                {
                    Name = "Cell Stacks (kW)",
                    Unit = CostTable.CostUnit.Capacity,
                    Costs = new ObservableCollection<Cost>(battery.CostMatrix),
                    CapitalMultiplier = VariableHelper.Initialize(battery.CapitalCostMultiplierSensitivity, 1),
                    ReplacementMultiplier = VariableHelper.Initialize(battery.ReplacementCostMultiplierSensitivity, 1),
                    OmMultiplier = VariableHelper.Initialize(battery.OmCostMultiplierSensitivity, 1),
                    OmUnits = "$/year"
                },
                Lifetimes = new ObservableCollection<Lifetime>
                {
                    new Lifetime
                    {
                        // Cell stacks age by time only, using the battery's cell stack lifetime.
                        Name = "time",
                        Units = "years",
                        Value = VariableHelper.Initialize(null, battery.CellStackLifetime),
                    }
                },
                Optimizer = new Optimizer<decimal>()
            };

            // The electrolyte's fixed O&M multiplier is hidden; its O&M enters through a variable
            // cost taken from the battery's variable O&M sensitivity.
            var energyVariable = new OptimizationVariable
            {
                Name = "Electrolyte",
                Units = "kWh",
                Model = OptimizationVariable.Models.Capacity,
                SearchSpace = new SearchSpace<decimal> { Values = VariableHelper.Initialize(battery.VrbStorageOptimization, 0.0m) },
                CostTable = new CostTable
                {
                    Name = "Electrolyte (kWh)",
                    Unit = CostTable.CostUnit.Capacity,
                    Costs = new ObservableCollection<Cost>(battery.VrbStorageCostMatrix),
                    CapitalMultiplier = VariableHelper.Initialize(battery.VrbStorageCapitalCostMultiplierSensitivity, 1),
                    ReplacementMultiplier = VariableHelper.Initialize(battery.VrbStorageReplacementCostMultiplierSensitivity, 1),
                    OmMultiplier = VariableHelper.Initialize((Variable<decimal>)null, 1),
                    OmHide = true,
                    VariableOmCost = VariableHelper.Initialize(battery.VrbVariableOmCostMultiplierSensitivity, 1)
                },
                Lifetimes = new ObservableCollection<Lifetime>
                {
                    new Lifetime
                    {
                        // The electrolyte ages by time on its own lifetime, apart from the cell
                        // stacks.
                        Name = "time",
                        Units = "years",
                        Value = VariableHelper.Initialize(null, battery.ElectrolyteLifetime)
                    }
                },
                Optimizer = new Optimizer<decimal>()
            };

            return new ObservableCollection<OptimizationVariable> { powerVariable, energyVariable };
        }

        /// <summary>
        /// The kinetic model is used only when a capacity curve is enabled on a battery that is
        /// neither vanadium nor zinc; every other battery gets the idealized model.
        /// </summary>
        private static EnergyModel InitializeModel(Battery b)
        {
            if (b.UseCapacityCurve && !b.Vanadium && !b.Zinc)
            {
                return new KineticEnergyModel
                {
                    CapacityRatio = b.CapacityRatio,
                    MaximumCapacity = b.MaximumCapacity,
                    NominalVoltage = b.NominalVoltage,
                    RateConstant = b.RateConstant,
                    InitialStateOfCharge = VariableHelper.Initialize(b.InitialFractionOfCapacitySensitivity, 100),
                    RoundTripEfficiency = b.RoundtripEfficiency,
                    MinimumStateOfCharge = VariableHelper.Initialize(b.MinFractionOfCapacitySensitivity, 20),
                    ApplyMaximumChargeCurrent = b.ApplyMaxChargeCurrent,
                    ApplyMaximumDischargeCurrent = b.ApplyMaximumDischargeCurrent,
                    ApplyMaximumChargeRate = b.ApplyMaxChargeRate,
                    MaximumChargeCurrent = b.MaxChargeCurrent,
                    MaximumDischargeCurrent = b.MaxDischargeCurrent,
                    MaximumChargeRate = b.MaxChargeRate,
                    CapacityCurve = new ObservableCollection<CapacityCurveEntry>(b.CapacityCurve),
                    UseStringSize = true,
                    StringSize = b.StringSize,
                    UseLifetimeCurve = b.UseLifetimeCurve,
                    LifetimeCurve = b.LifetimeCurve != null ? new ObservableCollection<LifetimeCurveEntry>(b.LifetimeCurve) : null,
                };
            }

            // For vanadium, nominal capacity, current and rate limits and string size are switched
            // off, and string size is set to 0.
            return new IdealizedEnergyModel
            {
                RoundTripEfficiency = b.RoundtripEfficiency,
                InitialStateOfCharge = VariableHelper.Initialize(b.InitialFractionOfCapacitySensitivity, 100),
                MinimumStateOfCharge = VariableHelper.Initialize(b.MinFractionOfCapacitySensitivity, 20),
                ApplyNominalCapacity = !b.Vanadium,
                NominalCapacity = b.NominalCapacity,
                NominalVoltage = b.NominalVoltage,
                ApplyMaximumChargeCurrent = !b.Vanadium && b.ApplyMaxChargeCurrent,
                ApplyMaximumDischargeCurrent = !b.Vanadium && b.ApplyMaximumDischargeCurrent,
                ApplyMaximumChargeRate = !b.Vanadium && b.ApplyMaxChargeRate,
                MaximumChargeCurrent = b.MaxChargeCurrent,
                MaximumDischargeCurrent = b.MaxDischargeCurrent,
                MaximumChargeRate = b.MaxChargeRate,
                UseStringSize = !b.Vanadium,
                StringSize = b.Vanadium ? 0 : b.StringSize,
                UseLifetimeCurve = b.UseLifetimeCurve,
                LifetimeCurve = b.LifetimeCurve != null ? new ObservableCollection<LifetimeCurveEntry>(b.LifetimeCurve) : null,
            };
        }

        /// <summary>
        /// The flywheel model takes its parasitic load and operating reserve from the flywheel, and
        /// fixes the state of charge range at 0 to 100 with all current and rate limits off.
        /// </summary>
        private static EnergyModel InitializeModel(Flywheel f)
        {
            return new FlywheelEnergyModel
            {
                ParasiticLoad = VariableHelper.Initialize(null, f.ParasiticLoad),
                OperatingReserve = VariableHelper.Initialize(null, f.ChargeDischargeCapacity),
                InitialStateOfCharge = VariableHelper.Initialize((Variable<decimal>)null, 100),
                MinimumStateOfCharge = VariableHelper.Initialize((Variable<decimal>)null, 0),
                ApplyMaximumChargeCurrent = false,
                ApplyMaximumDischargeCurrent = false,
                ApplyMaximumChargeRate = false,
                MaximumChargeCurrent = 0,
                MaximumDischargeCurrent = 0,
                MaximumChargeRate = 0
            };
        }

        /// <summary>
        /// Sets the optimizer upper bounds of the optimization variables from the problem's loads.
        /// </summary>
        public void PrepareForCalculate(SolviVelblem p)
        {
            // Each variable is handled independently; the switch below picks the bound rule by
            // variable name.
            foreach (var optimizationVariable in OptimizationVariables)
            {
                // Turning on advanced inputs here makes the check below skip the variable, so in
                // front-of-the-meter mode no bound is recalculated.
                if (ModuleManager.FrontOfTheMeter)
                {
                    optimizationVariable.Optimizer.ShowAdvancedInputs = true;
                }

                // Only variables that use the optimizer with advanced inputs hidden get automatic
                // bounds; the others keep their entered bounds.
                if (!optimizationVariable.UseOptimizer || optimizationVariable.Optimizer.ShowAdvancedInputs)
                {
                    continue;
                }

                // Floor on every upper bound: 10 when precision is 0 or the quotient would
                // overflow an int, else max(10, 0.3 / precision); a precision of 0.01 gives 30 and
                // 0.05 gives 10.
                var maxSearchSize = p.SimulationParameters.SystemControl.Optimizer.SystemDesignPrecision == 0 ? 10 :
                    0.3M / p.SimulationParameters.SystemControl.Optimizer.SystemDesignPrecision >= Int32.MaxValue ? 10 : Math.Max(10, 0.3M / p.SimulationParameters.SystemControl.Optimizer.SystemDesignPrecision);

                // Bound is floor(peak / smallest reserve * 1.1) + 1, raised to the floor; peak
                // 2000 with reserve 100 gives 23, peak 500 gives 6 and so 10.
                if (this.Model is FlywheelEnergyModel f)
                {
                    // Only positive reserves count, so a reserve of zero cannot become the
                    // divisor. If no value is positive, the zero check below takes the floor.
                    var minOperatingCapacity = f.OperatingReserve.Where(x => x > 0).DefaultIfEmpty(0).Min();
                    ((Optimizer<int>)optimizationVariable.Optimizer).UpperBound =
                        minOperatingCapacity == 0
                        || Math.Floor(OptimizerUtils.TotalPeakLoad(p) / minOperatingCapacity * 1.1M) + 1 >= Int32.MaxValue
                        ? (int)maxSearchSize
                        : (int)Math.Max(Math.Floor(OptimizerUtils.TotalPeakLoad(p) / minOperatingCapacity * 1.1M) + 1, maxSearchSize);
                }
                // The flywheel variable is named "Quantity", so none of these cases change its
                // bound a second time.
                switch (optimizationVariable.Name)
                {
                    case "Strings":
                        // Usable energy of one string: nominal kWh times the fraction above the
                        // highest minimum state of charge, times string size; 10 kWh, 20 percent
                        // and size 4 give 32 kWh.
                        var cap = Model.NominalCapacityKwh *
                                  (1 - Model.MinimumStateOfCharge.Max() / 100) *
                                  Model.GetStringSize;
                        ((Optimizer<int>)optimizationVariable.Optimizer).UpperBound =
                            cap == 0
                            || Math.Floor(OptimizerUtils.TotalAverageLoad(p) / cap + 1) >= Int32.MaxValue
                            ? (int)maxSearchSize
                            : (int)Math.Max(Math.Floor(OptimizerUtils.TotalAverageLoad(p) / cap + 1), maxSearchSize);
                        break;

                    // Electrolyte bound is the floored average load plus one, with the same floor;
                    // an average of 123.4 gives 124.
                    case "Electrolyte":
                        ((Optimizer<decimal>)optimizationVariable.Optimizer).UpperBound = Math.Max(Math.Floor(OptimizerUtils.TotalAverageLoad(p)) + 1, maxSearchSize);
                        break;

                    // Cell stack bound follows peak load the same way, since it sizes power rather
                    // than energy.
                    case "Cell Stacks":
                        ((Optimizer<decimal>)optimizationVariable.Optimizer).UpperBound = Math.Max(Math.Floor(OptimizerUtils.TotalPeakLoad(p)) + 1, maxSearchSize);
                        break;
                }
            }
        }

        /// <summary>
        /// We can't assume that this will be based on the name, but it is.
        /// </summary>
        private static ComplexCost CreateDefaultComplexCostTable()
        {
            // Builds only the item layout (names and units) with no amounts; the initializer uses
            // it on load to replace an empty complex cost table on the first variable.
            var nextCostTable = new ComplexCost();
            nextCostTable.DirectCapitalCosts = new ObservableCollection<ComplexCostItem>(new[]
            {
                new ComplexCostItem("")
                {
                    // Six direct capital items, mostly per kW, with the module per kWh and
                    // contingency as a percent of direct capital.
                    Name = "Module",
                    CostUnit = CostUnit.CostPerKwh,
                },
                new ComplexCostItem("")
                {
                    Name = "Power Conversion System",
                    CostUnit = CostUnit.CostPerKw,
                },
                new ComplexCostItem("")
                {
                    Name = "Balance of System",
                    CostUnit = CostUnit.CostPerKw,
                },
                new ComplexCostItem("")
                {
                    Name = "Installation Labor",
                    CostUnit = CostUnit.CostPerKw,
                },
                new ComplexCostItem("")
                {
                    Name = "Installer Overhead and Margin",
                    CostUnit = CostUnit.CostPerKw,
                },
                new ComplexCostItem("")
                {
                    Name = "Contingency",
                    CostUnit = CostUnit.PercentOfDirectCapital,
                },
            });

            nextCostTable.IndirectCapitalCosts = new ObservableCollection<ComplexCostItem>(new[]
            {
                new ComplexCostItem("")
                {
                    // Five indirect capital items: three per kW, a lump-sum working capital
                    // reserve, and sales tax as a percent of direct capital.
                    Name = "Permitting and Environmental",
                    CostUnit = CostUnit.CostPerKw
                },
                new ComplexCostItem("")
                {
                    Name = "Engineering and Developer Overhead",
                    CostUnit = CostUnit.CostPerKw,
                },
                new ComplexCostItem("")
                {
                    Name = "Land Purchase, Preparation and Transmissions",
                    CostUnit = CostUnit.CostPerKw,
                },
                new ComplexCostItem("")
                {
                    Name = "Working Capital Reserve Account",
                    CostUnit = CostUnit.Cost,
                },
                new ComplexCostItem("")
                {
                    Name = "Sales Tax Rate",
                    CostUnit = CostUnit.PercentOfDirectCapital,
                },
            });

            nextCostTable.OperatingCosts = new ObservableCollection<ComplexCostItem>(new[]
            {
                new ComplexCostItem("")
                {
                    // Ten operating items, mixing per-year, per-kWh-year, per-MWh-throughput and
                    // percent-of-capital-per-year units.
                    Name = "Fixed Annual Cost",
                    CostUnit = CostUnit.CostPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Fixed Cost by Capacity",
                    CostUnit = CostUnit.CostPerKwhYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Variable Cost",
                    CostUnit = CostUnit.CostPerMwhThroughput,
                },
                new ComplexCostItem("")
                {
                    Name = "Insurance",
                    CostUnit = CostUnit.PercentOfDirectCapitalPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Audit & Program Management Cost",
                    CostUnit = CostUnit.CostPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Site Lease Cost",
                    CostUnit = CostUnit.CostPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Property Tax Rate",
                    CostUnit = CostUnit.PercentOfDirectCapitalPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Station Power Cost",
                    CostUnit = CostUnit.CostPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Interest on All Reserves",
                    CostUnit = CostUnit.CostPerYear,
                },
                new ComplexCostItem("")
                {
                    Name = "Storage Decommissioning Reserve",
                    CostUnit = CostUnit.CostPerKwhYear,
                },
            });

            nextCostTable.ReplacementCosts = new ObservableCollection<ComplexCostItem>(new[]
            {
                new ComplexCostItem("")
                {
                    // A single replacement item priced per kWh.
                    Name = "Replacement Cost",
                    CostUnit = CostUnit.CostPerKwh,
                },
            });

            return nextCostTable;
        }

        /// <summary>
        /// Enum members are serialized by name, so renaming one breaks stored values; the factories
        /// set only Battery and Flywheel.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum Icons
        {
            [EnumMember]
            Battery,

            [EnumMember]
            SuperCapacitor,

            [EnumMember]
            Flywheel,

            [EnumMember]
            PumpedHydro,

            [EnumMember]
            Other,

            [EnumMember]
            Hydrogen,

            [EnumMember]
            FlywheelStorage,

            [EnumMember]
            Hydrogen2,

            [EnumMember]
            H2VesselUnderwater,
        }
    }
}
