/*
 * Defines the serializable data model for user-defined custom components: a base Custom class,
 * four subclasses, the dedicated converter each custom component owns, and two efficiency-table
 * row types. Every class fills in missing defaults in a private OnDeserialized callback. Each
 * constructor calls that same callback, so objects built in code and objects read back by the
 * DataContract serializer, which skips constructors, end up with the same non-null members.
 * Property setters go through Set, and several then attach value checkers or call SetErrors, so
 * range problems are recorded as warnings rather than rejected. A DedicatedConverter keeps its
 * optimization variable's Disabled flag in step with UseDedicatedConverter through its own
 * PropertyChanged event.
 */
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;
using BelviNia.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// The KnownType list lets the DataContract serializer read any of these four subclasses where
    /// a Custom is declared; a new subclass must be added here too, or documents containing it will
    /// not deserialize.
    /// </summary>
    [KnownType(typeof(InternalCustom))]
    [KnownType(typeof(ExternalCustom))]
    [KnownType(typeof(MatlabCustom))]
    [KnownType(typeof(PvPowerCustom))]
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Custom")]
    public class Custom : Component, IDedicatedConverter, IMaintenanceSchedule, IOptimizationVariable
    {
        private OptimizationVariable _optimizationVariable;

        private MaintenanceSchedule _maintenance;

        private DedicatedConverter _dedicatedConverter;

        private Variable<decimal> _operatingReserve;

        private bool _supportsDedicatedConverter;

        private bool _supportsMaintenanceSchedule;

        private decimal _renewablePercentage;

        private Variable<decimal> _deratingFactor;

        private MultiYearVariable _degradationMultiYear;

        private ObservableCollection<ResourceDependency> _resourceDependencies;

        private Icons _icon;

        /// <summary>
        /// Runs the same default-filling routine the serializer calls, so a new instance never has
        /// null Maintenance, DedicatedConverter, OptimizationVariable or multi-year degradation.
        /// </summary>
        public Custom()
        {
            OnDeserialized();
        }

        /// <summary>
        /// Called by the serializer after reading, and by the constructor. Each step only replaces
        /// a member that is null or empty, so values read from a file are kept and repeated calls
        /// leave the object unchanged. Subclasses define their own private callback with the same
        /// name; base and derived callbacks are separate methods, and each one is invoked.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Maintenance = Maintenance ?? new MaintenanceSchedule();

            DedicatedConverter = DedicatedConverter ?? new DedicatedConverter();

            // Operating reserve defaults to 0 and derating sensitivity to 100; both go through
            // their property setters so the value checkers get attached.
            OperatingReserve = VariableHelper.Initialize(OperatingReserve, 0);
            DeratingFactorSensitivity = VariableHelper.Initialize(DeratingFactorSensitivity, 100);

            // Degradation MYV
            DegradationMultiYear = DegradationMultiYear ?? new MultiYearVariable { Direction = MultiYearVariable.DirectionKind.Decreasing };

            // Dedicated Converter
            if (DedicatedConverter != null)
            {
                // A converter read back with a blank name or abbreviation has both reset together,
                // so the pair is never half-filled.
                if (string.IsNullOrEmpty(DedicatedConverter.Name) || string.IsNullOrEmpty(DedicatedConverter?.Abbreviation))
                {
                    DedicatedConverter.ChangeNameAbbreviation();
                }
            }

            // The default capacity optimization variable takes the component's Name at the moment
            // it is created; later renames do not reach it through this code. Its search space
            // holds the single value 1 and its lifetime is 20 years.
            OptimizationVariable = OptimizationVariable ?? new OptimizationVariable()
            {
                Name = Name,
                Model = OptimizationVariable.Models.Capacity,
                SearchSpace = new SearchSpace<decimal> { Values = new Variable<decimal> { 1 } },
                CostTable = new CostTable(),
                Lifetimes = new ObservableCollection<Lifetime> { new Lifetime { Name = "time", Units = "years", Value = new Variable<decimal> { 20 } } },
            };

            // OptimizationVariable
            OptimizationVariable.Optimizer.ShowAdvancedInputs = true;
            // Repairs a loaded variable whose lifetime list is null or empty. This fallback uses
            // 25 years, while a freshly created variable gets 20.
            if (OptimizationVariable.Lifetimes == null || OptimizationVariable.Lifetimes.Count == 0)
            {
                OptimizationVariable.Lifetimes = new ObservableCollection<Lifetime>
                                                                   {
                                                                       new Lifetime
                                                                           {
                                                                               Name = "time",
                                                                               Units = "years",
                                                                               Value = new Variable<decimal> { 25 }
                                                                           }
                                                                   };
            }


            // This assumes CostTable is non-null; a loaded variable with no cost table would throw
            // here.
            OptimizationVariable.CostTable.MultiYearEnabled = true;
        }

        [DataMember]
        public OptimizationVariable OptimizationVariable
        {
            get => _optimizationVariable;
            // Set stores the value and raises change notification; every property in this file
            // routes through it so bound views refresh.
            set => this.Set(ref _optimizationVariable, value);
        }


        /// <summary>
        /// Only stores the flag; nothing here makes the converter depend on it.
        /// </summary>
        [DataMember]
        public bool SupportsDedicatedConverter
        {
            get => _supportsDedicatedConverter;
            set => this.Set(ref _supportsDedicatedConverter, value);
        }

        [DataMember]
        public DedicatedConverter DedicatedConverter
        {
            get => _dedicatedConverter;
            set => Set(ref _dedicatedConverter, value);
        }

        [DataMember]
        public bool SupportsMaintenanceSchedule
        {
            get => _supportsMaintenanceSchedule;
            set => this.Set(ref _supportsMaintenanceSchedule, value);
        }

        [DataMember]
        public MaintenanceSchedule Maintenance
        {
            get => _maintenance;
            set => base.Set(ref _maintenance, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "Operating Reserve", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> OperatingReserve
        {
            get => _operatingReserve;
            set
            {
                // The checker is attached only when Set returns true, that is, for a new variable
                // instance; the null-conditional skips the case where null was assigned. The
                // checker limits each entry to 0–100 percent.
                if (Set(ref _operatingReserve, value))
                {
                    _operatingReserve?.SetValueChecker(arg =>
                        ValidationUtils.CheckMinMax(arg, 0, 100, "Operating reserve (%)", ""));
                }
            }
        }

        /// <summary>
        /// Renewable share in percent.
        /// </summary>
        [DataMember]
        public decimal RenewablePercentage
        {
            get => _renewablePercentage;
            set
            {
                // The value is always stored first, then validated. For example, 120 is kept and a
                // Warning is recorded against RenewablePercentage, so a bad value never blocks
                // loading a file.
                Set(ref _renewablePercentage, value);
                SetErrors(ValidationUtils.CheckMinMax(value, 0, 100, "Renewable percentage (%)", ""),
                    nameof(RenewablePercentage), ErrorClassification.Warning);
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Derating", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> DeratingFactorSensitivity
        {
            get => _deratingFactor;
            set
            {
                // As with OperatingReserve, a checker is installed only on change; derating has a
                // lower bound of 0 and no upper bound, so 150 passes but −5 is flagged.
                if (Set(ref _deratingFactor, value))
                {
                    _deratingFactor.ValueChecker = arg =>
                        ValidationUtils.CheckMin(arg, 0, BelviNia.Properties.Resources.DeratingFactor);
                }
            }
        }

        /// <summary>
        /// Exposed to multi-year analysis under the label "Degradation".
        /// </summary>
        [MultiYearVariable("Degradation", "")]
        [DataMember]
        public MultiYearVariable DegradationMultiYear
        {
            get => _degradationMultiYear;
            set => Set(ref _degradationMultiYear, value);
        }
        /// <summary>
        /// Null on Custom itself; each subclass's callback supplies a list, and only InternalCustom
        /// seeds it with a default entry.
        /// </summary>
        [DataMember]
        public ObservableCollection<ResourceDependency> ResourceDependencies
        {
            get => _resourceDependencies;
            set => Set(ref _resourceDependencies, value);
        }

        [DataMember]
        public Icons Icon
        {
            get => _icon;
            set => Set(ref _icon, value);
        }

        /// <summary>
        /// Enum members serialize by name because EnumMember sets no Value, so renaming any member
        /// makes stored files that use it unreadable.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum Icons
        {
            [EnumMember]
            // ReSharper disable once InconsistentNaming
            Custom,
            [EnumMember]
            PV,
            [EnumMember]
            WindTurbine,
            [EnumMember]
            Hydro,
            [EnumMember]
            Hydrokinetic,
            [EnumMember]
            Grid
        }

    }

    /// <summary>
    /// A custom component that carries its own energy price and a default power-output resource.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Internal Custom")]
    public class InternalCustom : Custom
    {
        private Variable<decimal> _energyPrice;

        private bool _useEnergyPrice;

        /// <summary>
        /// Base constructor runs first and fills the shared defaults; this adds the internal-only
        /// ones.
        /// </summary>
        public InternalCustom()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Energy price defaults to 0 through VariableHelper.Initialize, which the base class
            // also uses for its sensitivity variables.
            EnergyPrice = VariableHelper.Initialize(EnergyPrice, 0);

            // A new or unset list gets one "Power Output" dependency in kW. A loaded list, even an
            // empty one, is left as is because only null triggers the default.
            ResourceDependencies = ResourceDependencies ?? new ObservableCollection<ResourceDependency>
            {
                new ResourceDependency
                {
                    ResourceType = "Power Output",
                    Units = "kW"
                }
            };

        }
        [DesignVariable(DecisionKind.Sensitivity, "Energy Price", "", "", Unit = "$/kWh")]
        [DataMember]
        public Variable<decimal> EnergyPrice
        {
            get => _energyPrice;
            set => Set(ref _energyPrice, value);
        }

        /// <summary>
        /// Only stores the flag; no code in this file reads it.
        /// </summary>
        [DataMember]
        public bool UseEnergyPrice
        {
            get => _useEnergyPrice;
            set => Set(ref _useEnergyPrice, value);
        }
    }

    /// <summary>
    /// A custom component backed by an external library, with a free-form parameter list.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "External Custom")]
    public class ExternalCustom : Custom, IExtensionLibrary
    {
        private string _extensionDll;

        private string _librarySearchPath;

        private bool _showLibrarySearchPath;

        private List<Extensions.Parameter> _parameters;

        private ObservableCollection<ExtensionLibrary> _extensions;

        public ExternalCustom()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Both collections start empty rather than null so callers can add to them without
            // checks.
            Parameters = Parameters ?? new List<Extensions.Parameter>();

            ResourceDependencies = ResourceDependencies ?? new ObservableCollection<ResourceDependency>();
        }

        [DataMember]
        public List<Extensions.Parameter> Parameters
        {
            get => _parameters;
            set => this.Set(ref _parameters, value);
        }

        /// <summary>
        /// The backing field name differs from the property name; serialization uses the property
        /// name, Filename.
        /// </summary>
        [DataMember]
        public string Filename
        {
            get => _extensionDll;
            set => Set(ref _extensionDll, value);
        }

        [DataMember]
        public string LibrarySearchPath
        {
            get => _librarySearchPath;
            set => Set(ref _librarySearchPath, value);
        }

        [DataMember]
        public bool ShowLibrarySearchPath
        {
            get => _showLibrarySearchPath;
            set => Set(ref _showLibrarySearchPath, value);
        }

        /// <summary>
        /// Not defaulted in OnDeserialized, so this stays null until assigned.
        /// </summary>
        [DataMember]
        public ObservableCollection<ExtensionLibrary> Extensions
        {
            get => _extensions;
            set => Set(ref _extensions, value);
        }
    }

    /// <summary>
    /// A custom component backed by a MATLAB library, with a working directory and the method name
    /// used to update state.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Matlab Custom")]
    public class MatlabCustom : Custom, IExtensionLibrary
    {
        private string _matlabLibrary;

        private string _librarySearchPath;

        private string _workingDirectory;

        private string _updateStateMethod;

        private ObservableCollection<ExtensionLibrary> _extensions;

        public MatlabCustom()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Only the dependency list is defaulted; all string members and Extensions may stay
            // null.
            ResourceDependencies = ResourceDependencies ?? new ObservableCollection<ResourceDependency>();
        }

        [DataMember]
        public string Filename
        {
            get => _matlabLibrary;
            set => Set(ref _matlabLibrary, value);
        }

        [DataMember]
        public string LibrarySearchPath
        {
            get => _librarySearchPath;
            set => Set(ref _librarySearchPath, value);
        }

        [DataMember]
        public string WorkingDirectory
        {
            get => _workingDirectory;
            set => Set(ref _workingDirectory, value);
        }

        /// <summary>
        /// Stored as plain text; no check on its form is made here.
        /// </summary>
        [DataMember]
        public string UpdateStateMethod
        {
            get => _updateStateMethod;
            set => Set(ref _updateStateMethod, value);
        }

        [DataMember]
        public ObservableCollection<ExtensionLibrary> Extensions
        {
            get => _extensions;
            set => Set(ref _extensions, value);
        }
    }

    /// <summary>
    /// Adds no members of its own; the subclass exists so the type is preserved through
    /// serialization and shown under its own compare category.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "PvPowerCustom Custom")]
    public class PvPowerCustom : Custom
    {
        public PvPowerCustom()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            ResourceDependencies = ResourceDependencies ?? new ObservableCollection<ResourceDependency>();
        }
    }

    /// <summary>
    /// The converter attached to each Custom, with rectifier and inverter efficiency sensitivities,
    /// a relative rectifier capacity and its own capacity optimization variable.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Dedicated Converter")]
    public class DedicatedConverter : Component
    {
        private Variable<decimal> _rectifierEfficiencySensitivity;

        private Variable<decimal> _inverterEfficiencySensitivity;

        private Variable<decimal> _relativeRectifierCapacitySensitivity;

        private bool _useEfficiencyTable;

        private bool _useDedicatedConverter;


        private OptimizationVariable _optimizationVariable;


        public DedicatedConverter()
        {
            OnDeserialized();
        }

        /// <summary>
        /// Fills defaults after reading or construction: all three sensitivities become the single
        /// value 100, and the efficiency table starts empty.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            RectifierEfficiencySensitivity = RectifierEfficiencySensitivity ?? new Variable<decimal>()
            {
                100
            };

            InverterEfficiencySensitivity = InverterEfficiencySensitivity ?? new Variable<decimal>()
            {
                100
            };

            RectifierRelativeCapacitySensitivity = RectifierRelativeCapacitySensitivity ?? new Variable<decimal>()
            {
                100
            };

            EfficiencyTable = EfficiencyTable ?? new ObservableCollection<DcEfficiencyTableItem>();
            OptimizationVariable = OptimizationVariable ?? new OptimizationVariable()
            {
                Name = "Dedicated Converter",
                Model = OptimizationVariable.Models.Capacity,
                SearchSpace = new SearchSpace<decimal> { Values = new Variable<decimal> { 1 } },
                CostTable = new CostTable(),
                Lifetimes = new ObservableCollection<Lifetime> { new Lifetime { Name = "time", Units = "years", Value = new Variable<decimal> { 20 } } },
            };



            // A cost table whose unit is still the enum's default value is treated as unset and
            // switched to capacity pricing in kW; any other stored unit is left alone.
            if (OptimizationVariable.CostTable.Unit == default(CostTable.CostUnit))
            {
                OptimizationVariable.CostTable.Unit = CostTable.CostUnit.Capacity;
                OptimizationVariable.Units = "kW";
            }
            // Lifetime repair here falls back to 20 years, matching the default for a new
            // variable.
            if (OptimizationVariable.Lifetimes == null || OptimizationVariable.Lifetimes.Count == 0)
            {
                OptimizationVariable.Lifetimes = new ObservableCollection<Lifetime>
                                                                           {
                                                                               new Lifetime
                                                                                   {
                                                                                       Name = "time",
                                                                                       Units = "years",
                                                                                       Value = new Variable<decimal> { 20 }
                                                                                   }
                                                                           };
            }

            OptimizationVariable.CostTable.MultiYearEnabled = true;

            // The handler is attached here rather than in the constructor because the serializer
            // skips constructors; since the constructor also calls this method, each instance
            // subscribes once either way.
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Mirrors the use flag onto the optimization variable: turning UseDedicatedConverter off
        /// sets Disabled to true. It reacts only to change events, so a loaded object keeps
        /// whatever Disabled value it was stored with until the flag next changes.
        /// </summary>
        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(UseDedicatedConverter))
            {
                OptimizationVariable.Disabled = !_useDedicatedConverter;
            }
        }

        [DataMember]
        public bool UseDedicatedConverter
        {
            get => _useDedicatedConverter;
            set => Set(ref _useDedicatedConverter, value);
        }
        [DataMember]
        public bool UseEfficiencyTable
        {
            get => _useEfficiencyTable;
            set => this.Set(ref _useEfficiencyTable, value);
        }
        /// <summary>
        /// Auto-property with no change notification, so replacing the whole list does not refresh
        /// bindings; edits to the items are seen through the collection itself.
        /// </summary>
        [DataMember]

        public ObservableCollection<DcEfficiencyTableItem> EfficiencyTable { get; set; }

        [DesignVariable(DecisionKind.Sensitivity, "Rectifier Efficiency", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> RectifierEfficiencySensitivity
        {
            get => _rectifierEfficiencySensitivity;
            set
            {
                // Each efficiency sensitivity gets a 0–100 checker only when a new non-null
                // instance is assigned.
                if (Set(ref _rectifierEfficiencySensitivity, value))
                {
                    if (_rectifierEfficiencySensitivity != null)
                        _rectifierEfficiencySensitivity.ValueChecker =
                        arg => ValidationUtils.CheckMinMax(arg, 0, 100, "Rectifier Efficiency", "");
                }
            }
        }
        [DesignVariable(DecisionKind.Sensitivity, "Inverter Efficiency", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> InverterEfficiencySensitivity
        {
            get => _inverterEfficiencySensitivity;
            set
            {
                if (Set(ref _inverterEfficiencySensitivity, value))
                {
                    if (_inverterEfficiencySensitivity != null)
                        _inverterEfficiencySensitivity.ValueChecker =
                        arg => ValidationUtils.CheckMinMax(arg, 0, 100, "Inverter Efficiency", "");
                }
            }
        }
        [DesignVariable(DecisionKind.Sensitivity, "Relative Rectifier Capacity", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> RectifierRelativeCapacitySensitivity
        {
            get => _relativeRectifierCapacitySensitivity;
            set
            {
                if (Set(ref _relativeRectifierCapacitySensitivity, value))
                {
                    // Relative capacity has only a lower bound of 0, so values above 100 percent
                    // are accepted.
                    if (_relativeRectifierCapacitySensitivity != null)
                        _relativeRectifierCapacitySensitivity.ValueChecker =
                        arg => ValidationUtils.CheckMin(arg, 0, "Relative Rectifier Capacity");
                }
            }
        }

        [DataMember]
        public OptimizationVariable OptimizationVariable
        {
            get => _optimizationVariable;
            set => Set(ref _optimizationVariable, value);
        }

        /// <summary>
        /// Resets the converter to fixed defaults; Custom calls this when a loaded converter is
        /// missing either its name or its abbreviation.
        /// </summary>
        public void ChangeNameAbbreviation()
        {
            Name = "Dedicated Converter";
            Abbreviation = "conv";
        }
    }

    /// <summary>
    /// One row of a converter efficiency table: an input load level with rectifier and inverter
    /// efficiencies, each starting at 100.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DcEfficiencyTableItem : ModelBase
    {
        private decimal _inputPercentage = 100;
        [DataMember]
        public decimal InputPercentage
        {
            get => _inputPercentage;
            set
            {
                // The value is kept regardless; the error list combines a strict-minimum check at
                // 0 with a maximum check at 100, and any result is recorded as a Warning under
                // this property's name.
                Set(ref _inputPercentage, value);
                SetErrors((ValidationUtils.CheckMinStrict(value, 0, BelviNia.Properties.Resources.Percentage_of_capacity).Concat(
                                          ValidationUtils.CheckMax(value, 100, BelviNia.Properties.Resources.Percentage_of_capacity))).ToList(),
                                      nameof(InputPercentage), ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Same store-then-warn pattern as InputPercentage, with the lower and upper bounds of 0
        /// and 100.
        /// </summary>
        private decimal _rectifierEfficiency = 100;
        [DataMember]
        public decimal RectifierEfficiency
        {
            get => _rectifierEfficiency;
            set
            {
                Set(ref _rectifierEfficiency, value);
                SetErrors((ValidationUtils.CheckMinStrict(value, 0, "Rectifier Efficiency").Concat(
                                          ValidationUtils.CheckMax(value, 100, "Rectifier Efficiency"))).ToList(),
                                      nameof(RectifierEfficiency), ErrorClassification.Warning);
            }
        }

        private decimal _inverterEfficiency = 100;
        [DataMember]
        public decimal InverterEfficiency
        {
            get => _inverterEfficiency;
            set
            {
                Set(ref _inverterEfficiency, value);
                SetErrors((ValidationUtils.CheckMinStrict(value, 0, "Inverter Efficiency").Concat(
                                          ValidationUtils.CheckMax(value, 100, "Inverter Efficiency"))).ToList(),
                                      nameof(InverterEfficiency), ErrorClassification.Warning);
            }
        }
    }

    /// <summary>
    /// A simpler two-column efficiency row whose fields start at 0 and are each checked with a
    /// single 0–100 range.
    /// </summary>
    [DataContract(Namespace = "")]
    public class EfficiencyTableItem : ModelBase
    {
        private decimal _inputPercentage;
        [DataMember]
        public decimal InputPercentage
        {
            get => _inputPercentage;
            set
            {
                Set(ref _inputPercentage, value);
                // Unlike the converter table rows, this uses one CheckMinMax call, so both bounds
                // come from the same check.
                SetErrors(ValidationUtils.CheckMinMax(value, 0, 100, BelviNia.Properties.Resources.Percentage_of_capacity, ""),
                                      nameof(InputPercentage), ErrorClassification.Warning);
            }
        }

        private decimal _efficiency;
        [DataMember]
        public decimal Efficiency
        {
            get => _efficiency;
            set
            {
                Set(ref _efficiency, value);
                SetErrors(ValidationUtils.CheckMinMax(value, 0, 100, BelviNia.Properties.Resources.Efficiency, ""),
                                      nameof(Efficiency), ErrorClassification.Warning);
            }
        }
    }
}
