/*
 * Models a photovoltaic array and its optional dedicated converter as a component whose settings
 * are validated as they are set, migrated and defaulted on load, and adjusted just before a
 * calculation runs. The constructor and deserialization share one path, OnDeserialized, which
 * fills missing variables. It folds the legacy capacity, lifetime, optimizer and cost fields into
 * a single OptimizationVariable and then resets those legacy fields. After that, a
 * property-changed handler keeps the converter's capacity, ratio and lifetime inputs enabled or
 * disabled to match the DcMatchToPv and UseDcAcRatio flags. PrepareForCalculate derives azimuth,
 * slope and optimizer bounds from the project's location and load. The time-series members expose
 * imported yearly production in place of computed output.
 */
using BelviNia.Model.Calculation;
using BelviNia.Model.Optimization;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// Besides the base component data, implements three roles: preparation before calculation, a
    /// single optimization variable for sizing and cost, and an optional imported time series.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "PV")]
    public class PV : Component, IPrepareForCalculate, IOptimizationVariable, ITimeSeriesData
    {
        #region Member Variables
        /// <summary>
        /// Backing store for the obsolete CapacityOptimization; it is read once during migration
        /// and then set to null.
        /// </summary>
        private Variable<decimal> _capacity;
        /// <summary>
        /// Percent derating; the setter validates it as non-negative.
        /// </summary>
        private Variable<decimal> _deratingFactor;
        /// <summary>
        /// Only validated while CPv is true; the initializer applies only to instances built
        /// through the constructor.
        /// </summary>
        private decimal _dniRatingCondition = 0.85M; // 85% on per unit basis
        private Variable<decimal> _azimuth;
        /// <summary>
        /// When true, PrepareForCalculate overwrites the azimuth from the site latitude.
        /// </summary>
        private bool _useDefaultAzimuth = true;
        private Variable<decimal> _slope;
        /// <summary>
        /// When true, PrepareForCalculate overwrites the slope with the absolute latitude.
        /// </summary>
        private bool _useDefaultSlope = true;
        /// <summary>
        /// Backing store for the obsolete LifetimeSensitivity; it is consumed by migration and then
        /// cleared.
        /// </summary>
        private Variable<decimal> _lifetime;
        private Variable<decimal> _groundReflectance;

        // Dedicated converter
        private Variable<decimal> _dcLifetime;
        /// <summary>
        /// Used only when neither DcMatchToPv nor UseDcAcRatio is set.
        /// </summary>
        private Variable<decimal> _dcCapacity;
        /// <summary>
        /// Used only when UseDcAcRatio is set and DcMatchToPv is not.
        /// </summary>
        private Variable<decimal> _dcAcRatioOptimization;

        private Variable<decimal> _nominalOperatingCellTemperature;
        private Variable<decimal> _temperatureCoefficientOfPower;
        private Variable<decimal> _efficiencyAtStc;
        /// <summary>
        /// Raw stored tracking index from 0 to 6; the Tracking getter ignores it and returns 6
        /// whenever CPv is true.
        /// </summary>
        private int _tracking = 0;  // tracking systems
        private bool _cPv = false;
        private bool _dcMatchToPv = false;
        private bool _useDcAcRatio = false;
        private bool _considerTemperatureEffect;

        /// <summary>
        /// Selects between the efficiency table and the constant DcEfficiency for the dedicated
        /// converter.
        /// </summary>
        private bool _hasDcEfficiencyTable;
        private ObservableCollection<EfficiencyTableItem> _dcEfficiencyTable;
        private decimal _dcEfficiency;
        /// <summary>
        /// Cost rows for the dedicated converter, kept separately from the PV cost table inside
        /// OptimizationVariable.
        /// </summary>
        private ObservableCollection<Cost> _dcCostMatrix;

        /// <summary>
        /// Marked Decreasing during OnDeserialized.
        /// </summary>
        private MultiYearVariable _degradationMultiYear;

        /// <summary>
        /// Holds PV size, search space, optimizer bounds, cost tables and lifetimes; it replaces
        /// the obsolete per-component fields.
        /// </summary>
        private OptimizationVariable _optimizationVariable;

        /// <summary>
        /// Switches the component to report ImportedProductionData through the time-series members.
        /// </summary>
        bool _useImportedProductionData;
        /// <summary>
        /// One value per time step across a year; its count sets TimeStepSizeInMinutes.
        /// </summary>
        List<decimal> _importedProductionData;
        #endregion

        #region Constructor
        /// <summary>
        /// DataContract deserialization does not run constructors, so OnDeserialized is the shared
        /// setup path and is called here for instances created in code.
        /// </summary>
        public PV()
        {
            // we need to call this method otherwise it won't be called
            OnDeserialized();
        }

        /// <summary>
        /// Runs for every property change once OnDeserialized has attached it, so all later edits
        /// pass through here.
        /// </summary>
        private void PV_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Multi-year costs are turned off on the component itself after any property change;
            // PV multi-year costs are carried by OptimizationVariable.CostTable instead.
            CostMultiYearEnabled = false;

            // Only these three flags decide which converter inputs apply, so only their changes
            // need to refresh enabled states and table errors.
            if (new[]{ "DcMatchToPv", "UseDcAcRatio", "HasDcEfficiencyTable" }.Contains(e.PropertyName))
            {
                // Example: DcMatchToPv false and UseDcAcRatio true disables capacity and enables
                // the ratio; with DcMatchToPv true, both are disabled.
                DcCapacityOptimization?.SetDisabled(!DcCapacityOptimizationEnabled);
                DcAcRatioOptimization?.SetDisabled(!DcAcRatioOptimizationEnabled);
                // A matched converter follows the PV, so its own lifetime and multi-year costs are
                // disabled.
                DcLifetimeSensitivity?.SetDisabled(DcMatchToPv);
                DcReplacementCostMultiYear.Disabled = DcMatchToPv;
                DcOperatingCostMultiYear.Disabled = DcMatchToPv;

                // Re-checks the efficiency table, because turning DcMatchToPv off or
                // HasDcEfficiencyTable on can expose an empty table.
                UpdateDcEfficiencyTableErrors();
                // These two are computed properties without setters, so the UI is told here that
                // they may have changed.
                RaisePropertyChanged(nameof(DcCapacityOptimizationEnabled));
                RaisePropertyChanged(nameof(DcAcRatioOptimizationEnabled));
            }

            // DcName and DcLongName are derived from IsAc and raise no events of their own.
            if (e.PropertyName == nameof(IsAc))
            {
                RaisePropertyChanged(nameof(DcName));
                RaisePropertyChanged(nameof(DcLongName));
            }
        }

        /// <summary>
        /// Order matters. Variables are filled before the handler is attached, so these early
        /// assignments do not trigger it. The migration reads the legacy fields before they are
        /// reset. OptimizationVariable is guaranteed non-null before its ComplexCost and Lifetimes
        /// are inspected.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Fill in any missing variables with default values
            DeratingFactorSensitivity = VariableHelper.Initialize(DeratingFactorSensitivity, 0);
            // Azimuth and slope start at 0, but PrepareForCalculate replaces them while the
            // matching UseDefault flag is true.
            AzimuthSensitivity = VariableHelper.Initialize(AzimuthSensitivity, 0);
            SlopeSensitivity = VariableHelper.Initialize(SlopeSensitivity, 0);
            GroundReflectanceSensitivity = VariableHelper.Initialize(GroundReflectanceSensitivity, 0);

            // Dedicated converter
            DcLifetimeSensitivity = VariableHelper.Initialize(DcLifetimeSensitivity, 20);
            // Defaults for the converter: capacity 100, DC/AC ratio 1 and, above, a lifetime of
            // 20.
            DcCapacityOptimization = VariableHelper.Initialize(DcCapacityOptimization, 100);
            DcAcRatioOptimization = VariableHelper.Initialize(DcAcRatioOptimization, 1);

            // Defaults for the temperature model: operating cell temperature 47, power coefficient
            // -0.5 and STC efficiency 13.
            NominalOperatingCellTemperatureSensitivity = VariableHelper.Initialize(NominalOperatingCellTemperatureSensitivity, 47);
            TemperatureCoefficientOfPowerSensitivity = VariableHelper.Initialize(TemperatureCoefficientOfPowerSensitivity, -0.5M);
            EfficiencyAtStcSensitivity = VariableHelper.Initialize(EfficiencyAtStcSensitivity, 13);

            // The collection setters validate and subscribe on a changed value, so assigning the
            // existing collection again changes nothing.
            DcCostMatrix = DcCostMatrix ?? new ObservableCollection<Cost>();
            // Assigned through the setter so that a new empty table gets its CollectionChanged
            // subscription.
            DcEfficiencyTable = DcEfficiencyTable ?? new ObservableCollection<EfficiencyTableItem>();

            // Attached after the collections are in place. The handler reads
            // DcReplacementCostMultiYear and DcOperatingCostMultiYear, which are created in the
            // next lines before any user change can reach it.
            PropertyChanged += PV_PropertyChanged;

            // Dedicate converter multiyear
            DcReplacementCostMultiYear = DcReplacementCostMultiYear ?? new MultiYearVariable();
            // Direction is set every time, not only when the variable is newly created, so loaded
            // data always ends up with this direction.
            DcReplacementCostMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;
            DcOperatingCostMultiYear = DcOperatingCostMultiYear ?? new MultiYearVariable();
            DcOperatingCostMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;

            DegradationMultiYear = DegradationMultiYear ?? new MultiYearVariable();
            // Degradation reduces output over the years, so its direction is Decreasing, unlike
            // the converter costs.
            DegradationMultiYear.Direction = MultiYearVariable.DirectionKind.Decreasing;

            // We need to update the new PV design variables with the current, hidden, legacy values
            OptimizationVariable = OptimizationVariable ?? CompatibleOptimizationVariable(CapacityOptimization, LifetimeSensitivity, this);
            // The legacy fields are cleared only after the migration above has read them. Clearing
            // them first would migrate empty values.
            CapacityOptimization = null;
            LifetimeSensitivity = null;
            // The component-level optimizer and cost matrix are replaced with inert defaults,
            // because sizing and costs now live in OptimizationVariable.
            Optimizer = new Optimizer { UseOptimizer = false, ShowAdvancedInputs = false };
            CostMatrix = new ObservableCollection<Cost>();
            // Each legacy multiplier is reduced to a single value of 1. The migrated copies were
            // built from Clone() results before this point.
            CapitalCostMultiplierSensitivity.Clear();
            CapitalCostMultiplierSensitivity.Add(1M);
            ReplacementCostMultiplierSensitivity.Clear();
            ReplacementCostMultiplierSensitivity.Add(1M);
            OmCostMultiplierSensitivity.Clear();
            OmCostMultiplierSensitivity.Add(1M);

            // Enabled states are set once here, since the handler only reacts to later changes of
            // the three flags.
            DcCapacityOptimization?.SetDisabled(!DcCapacityOptimizationEnabled);
            DcAcRatioOptimization?.SetDisabled(!DcAcRatioOptimizationEnabled);
            DcLifetimeSensitivity?.SetDisabled(DcMatchToPv);
            DcReplacementCostMultiYear.Disabled = DcMatchToPv;
            DcOperatingCostMultiYear.Disabled = DcMatchToPv;

            // Only an empty complex cost is filled, so a user-entered cost structure survives
            // reloading.
            if (OptimizationVariable.ComplexCost.IsEmpty)
            {
                OptimizationVariable.ComplexCost = CreateDefaultComplexCostTable();
            }

            // Provides a 25-year lifetime when loaded data has none. A migrated lifetime always
            // has one entry and is kept.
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

            // Forced on at every load, regardless of what was stored.
            OptimizationVariable.CostTable.MultiYearEnabled = true;
        }

        /// <summary>
        /// Construct an equivalent global optimization variables for the PV component based on the provided Capacity variable
        /// </summary>
        /// <param name="capacity"></param>
        /// <param name="lifetime"></param>
        /// <returns></returns>
        static OptimizationVariable CompatibleOptimizationVariable(Variable<decimal> capacity, Variable<decimal> lifetime, Component component)
        {
            // Reads the component's base optimizer settings before OnDeserialized replaces that
            // optimizer. Without this, the bounds and base case would come from the inert
            // replacement.
            var optimizer = component.Optimizer;
            // The legacy capacity values become the search space, and the legacy lifetime becomes
            // the single "time" lifetime. The cost rows and the three multipliers move into a
            // capacity-based cost table. Missing variables fall back to 0 or 1 through
            // VariableHelper.Initialize.
            return new OptimizationVariable
            {
                Name = "Size",
                Units = "kW",
                Model = OptimizationVariable.Models.Capacity,
                SearchSpace = new SearchSpace<decimal> { Values = VariableHelper.Initialize(capacity, 0) },
                Optimizer = new Optimizer<decimal>
                {
                    LowerBound = optimizer.LowerBound,
                    UpperBound = optimizer.UpperBound,
                    BaseCase = optimizer.BaseCase,
                    MinimumSpacing = optimizer.MinimumSpacing,
                    ShowAdvancedInputs = false
                },

                UseOptimizer = optimizer.UseOptimizer,
                CostTable = new CostTable
                {
                    Name = "PV",
                    Unit = CostTable.CostUnit.Capacity,
                    Costs = new ObservableCollection<Cost>(component.CostMatrix),
                    CapitalMultiplier = VariableHelper.Initialize(component.CapitalCostMultiplierSensitivity.Clone(), 1),
                    ReplacementMultiplier = VariableHelper.Initialize(component.ReplacementCostMultiplierSensitivity.Clone(), 1),
                    OmMultiplier = VariableHelper.Initialize(component.OmCostMultiplierSensitivity.Clone(), 1),
                    OmUnits = "$/year"
                },
                Lifetimes = new ObservableCollection<Lifetime>(){
                    new Lifetime
                    {
                        Name = "time",
                        Units = "years",
                        Value = VariableHelper.Initialize(lifetime, 0)
                    }
                }
            };
        }

        /// <summary>
        /// Populate a new empty complex cost with our default items
        /// </summary>
        private static ComplexCost CreateDefaultComplexCostTable()
        {
            // Builds four groups of named rows that each carry only a unit: direct capital,
            // indirect capital, operating and replacement. No amounts are set here.
            var complexCosts = new ComplexCost();

            // Most direct items are priced per DC watt; Contingency is a percentage of direct
            // capital.
            complexCosts.DirectCapitalCosts = new ObservableCollection<ComplexCostItem>(
                new[]
                {
                    new ComplexCostItem
                    {
                        Name = "Module",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Power Conversion System",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Balance of System",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Installation Labor",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Installer Overhead and Margin",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Contingency",
                        CostUnit = CostUnit.PercentOfDirectCapital
                    }
                }
            );

            // Indirect items mix per-watt rows, one flat cost row and a percentage of direct
            // capital.
            complexCosts.IndirectCapitalCosts = new ObservableCollection<ComplexCostItem>(
                new[]
                {
                    new ComplexCostItem
                    {
                        Name = "Permitting and Environmental",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Engineering and Developer Overhead",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Land Purchase, Preparation and Transmissions",
                        CostUnit = CostUnit.CostPerWattDc
                    },
                    new ComplexCostItem
                    {
                        Name = "Working Capital Reserve Account",
                        CostUnit = CostUnit.Cost
                    },
                    new ComplexCostItem
                    {
                        Name = "Sales Tax Rate",
                        CostUnit = CostUnit.PercentOfDirectCapital
                    },
                }
            );

            // Operating rows use yearly, per-kW-DC-per-year, per-MWh-AC and
            // percent-of-direct-capital-per-year units.
            complexCosts.OperatingCosts = new ObservableCollection<ComplexCostItem>(
                new[]
                {
                    new ComplexCostItem
                    {
                        Name = "Fixed Annual Cost",
                        CostUnit = CostUnit.CostPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Fixed Cost by Capacity",
                        CostUnit = CostUnit.CostPerKwDcYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Variable Cost by PV Generation",
                        CostUnit = CostUnit.CostPerMwhAc
                    },
                    new ComplexCostItem
                    {
                        Name = "Insurance",
                        CostUnit = CostUnit.PercentOfDirectCapitalPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Audit & Program Management Cost",
                        CostUnit = CostUnit.CostPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Site Lease Cost",
                        CostUnit = CostUnit.CostPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Property Tax Rate",
                        CostUnit = CostUnit.PercentOfDirectCapitalPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Station Power Cost",
                        CostUnit = CostUnit.CostPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Interest on All Reserves",
                        CostUnit = CostUnit.CostPerYear
                    },
                    new ComplexCostItem
                    {
                        Name = "Solar Decommissioning Reserve",
                        CostUnit = CostUnit.CostPerKwDcYear
                    }
                }
            );

            // Replacement cost table
            complexCosts.ReplacementCosts = new ObservableCollection<ComplexCostItem>(
                new[]
                {
                    new ComplexCostItem
                    {
                        // A single replacement row, priced per DC watt.
                        Name = "Replacement Cost",
                        CostUnit = CostUnit.CostPerWattDc
                    }
                }
            );

            return complexCosts;
        }

        #endregion

        #region "IOptimizationVariable methods"

        /// <summary>
        /// Serialized, so loaded data that already contains it skips the legacy migration in
        /// OnDeserialized.
        /// </summary>
        [DataMember]
        public OptimizationVariable OptimizationVariable
        {
            get => _optimizationVariable;
            set => Set(ref _optimizationVariable, value);
        }

        /// <summary>
        /// Capacity to be considered during optimization
        /// </summary>
        [Obsolete("Use OptimizationVariable for PV")]
        [DataMember]
        public Variable<decimal> CapacityOptimization
        {
            // Null after OnDeserialized; it is read only by the migration.
            get { return _capacity; }
            set { Set(ref _capacity, value); }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Derating Factor for sensitivity analysis
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Derating", Unit = "%")]
        [DataMember]
        public Variable<decimal> DeratingFactorSensitivity
        {
            get { return _deratingFactor; }
            set
            {
                // The range checker is attached only when Set reports a new instance, so every
                // assigned variable gets its own checker.
                if (Set(ref _deratingFactor, value))
                {
                    // Only a lower bound of 0 applies; there is no upper limit.
                    _deratingFactor.ValueChecker = (arg => ValidationUtils.CheckMin(arg, 0, Properties.Resources.DeratingFactor));
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Reflectance", Unit = "%")]
        [DataMember]
        public Variable<decimal> GroundReflectanceSensitivity
        {
            get { return _groundReflectance; }
            set
            {
                if (Set(ref _groundReflectance, value))
                {
                    // Reflectance must lie from 0 to 100 inclusive.
                    _groundReflectance.ValueChecker = (arg => ValidationUtils.CheckMinMax(arg, 0, 100, Properties.Resources.Reflectance, ""));
                }
            }
        }

        /// <summary>
        /// Orientation of the PV Array in degrees with respect to south (negative values will represent West of South)
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Azimuth", Unit = "degrees_WofS")]
        [DataMember]
        public Variable<decimal> AzimuthSensitivity
        {
            get { return _azimuth; }
            set
            {
                if (Set(ref _azimuth, value))
                {
                    // Accepts -360 to 360 inclusive, so equivalent angles such as 90 and -270 both
                    // pass.
                    _azimuth.ValueChecker = (arg => ValidationUtils.CheckMinMax(arg, -360, 360, Properties.Resources.Azimuth, ""));
                }
            }
        }

        /// <summary>
        /// Opt to use PV Modules Default azimuth
        /// </summary>
        [DataMember]
        public bool UseDefaultAzimuth
        {
            get { return _useDefaultAzimuth; }
            set { Set(ref _useDefaultAzimuth, value); }
        }

        /// <summary>
        /// Tilt of the PV Array above the horizontal. This is an important factor in deciding the solar insolation incident on the PV array surface
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Slope", Unit = "degrees")]
        [DataMember]
        public Variable<decimal> SlopeSensitivity
        {
            get { return _slope; }
            set
            {
                if (Set(ref _slope, value))
                {
                    // Accepts -180 to 180 inclusive.
                    _slope.ValueChecker = (arg => ValidationUtils.CheckMinMax(arg, -180, 180, Properties.Resources.Slope, ""));
                }
            }
        }

        /// <summary>
        /// Opt to use PV Modules Default slope
        /// </summary>
        [DataMember]
        public bool UseDefaultSlope
        {
            get { return _useDefaultSlope; }
            set { Set(ref _useDefaultSlope, value); }
        }

        /// <summary>
        /// Lifetime of the PV Array
        /// </summary>
        [Obsolete("Use OptimizationVariable for PV")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity
        {
            // Null after OnDeserialized; the lifetime now lives in OptimizationVariable.Lifetimes.
            get { return _lifetime; }
            set { Set(ref _lifetime, value); }
        }

        /// <summary>
        /// Consider Temperature effect
        /// </summary>
        [DataMember]
        public bool ConsiderTemperatureEffect
        {
            get { return _considerTemperatureEffect; }
            set { Set(ref _considerTemperatureEffect, value); }
        }

        /// <summary>
        /// This only exists for compatibility with the built-in data structures which have a 'requirement' that Design Variables
        /// be not just serializable, but also be a vector of the same type as the enclosing class.  This attribute
        /// will not be manipulated in the UI
        /// </summary>
        [DataMember]
        [DesignVariableIgnore]
        Variable<bool> ConsiderTemperatureEffectSensitivity
        {
            // Each get wraps the bool in a new one-element variable, so edits made to the returned
            // object are not kept.
            get { return new Variable<bool>{ConsiderTemperatureEffect}; }
            // Null or empty input leaves the flag unchanged; only the first element is used.
            set { if( value !=null && value.Count > 0) ConsiderTemperatureEffect = value[0]; }
        }
        
        /// <summary>
        /// Text version of CPv.
        /// </summary>
        public string PanelType
        {
            get
            {
                // Derived from CPv; the CPv setter raises its change notice.
                return CPv ? "Concentrating" : "Flat plate";
            }
        }

        /// <summary>
        /// Indiciates the module is a concentrating PV array
        /// </summary>
        [DataMember]
        public bool CPv
        {
            get { return _cPv; }
            set
            {
                // Changing CPv also changes what Tracking and TrackingSystem return, so their
                // change notices are raised here.
                if (Set(ref _cPv, value))
                {
                    RaisePropertyChanged(nameof(PanelType));
                    RaisePropertyChanged(nameof(Tracking));
                    RaisePropertyChanged(nameof(TrackingSystem));
                }
            }
        }

        /// <summary>
        /// Rating condition for Direct Normal Irradiance, in kW per square meter
        /// </summary>
        [DataMember]
        public decimal DniRatingCondition
        {
            get { return _dniRatingCondition; } 
            set
            {
                // Stored even when the value is invalid; a non-positive value is only flagged as a
                // warning.
                Set(ref _dniRatingCondition, value);
                // Validation happens only if CPv is already true when the value is set.
                if (CPv)
                {
                    SetErrors(ValidationUtils.CheckMinStrict(value, 0M, Properties.Resources.DNI_rating_condition), "DniRatingCondition", ErrorClassification.Warning);
                }
            }
        } 

        /// <summary>
        /// If true, replace production calculations with imported production data in TimeSeriesData
        /// </summary>
        [DataMember]
        public bool UseImportedProductionData
        {
            get { return _useImportedProductionData; }
            set { Set(ref _useImportedProductionData, value); }
        }

        /// <summary>
        /// Time-series data based on aggregate electric production from a PV system in one-year increments.
        /// </summary>
        [DataMember]
        public List<decimal> ImportedProductionData
        {
            // The list is stored as given; TimeSeriesData converts it on each read.
            get { return _importedProductionData; }
            set { Set(ref _importedProductionData, value); }
        }

        /// <summary>
        /// PV conversion efficiency under Standard Test Conditions (STC)
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Efficiency", Unit = "%")]
        [DataMember]
        public Variable<decimal> EfficiencyAtStcSensitivity
        {
            get { return _efficiencyAtStc; }
            set
            {
                if (Set(ref _efficiencyAtStc, value))
                {
                    // Unlike derating or reflectance, problems with these three temperature and
                    // efficiency inputs are classified as errors.
                    _efficiencyAtStc.ErrorClassification = ErrorClassification.Error;
                    // Strict bounds: both 0 and 100 are rejected.
                    _efficiencyAtStc.ValueChecker = (arg => ValidationUtils.CheckMinMaxStrict(arg, 0, 100, Properties.Resources.Efficiency));
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "OperatingCellTemp", Unit = "degrees_C")]
        [DataMember]
        public Variable<decimal> NominalOperatingCellTemperatureSensitivity
        {
            get { return _nominalOperatingCellTemperature; }
            set
            {
                if (Set(ref _nominalOperatingCellTemperature, value))
                {
                    _nominalOperatingCellTemperature.ErrorClassification = ErrorClassification.Error;
                    // Accepts -40 to 200 inclusive.
                    _nominalOperatingCellTemperature.ValueChecker = (arg => ValidationUtils.CheckMinMax(arg, -40, 200, Properties.Resources.OperatingCellTemp, ""));
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "TempCop", Unit = "percent_degreesC")]
        [DataMember]
        public Variable<decimal> TemperatureCoefficientOfPowerSensitivity
        {
            get { return _temperatureCoefficientOfPower; }
            set
            {
                if (Set(ref _temperatureCoefficientOfPower, value))
                {
                    _temperatureCoefficientOfPower.ErrorClassification = ErrorClassification.Error;
                    // Accepts -100 to 100 inclusive; the default of -0.5 falls within this range.
                    _temperatureCoefficientOfPower.ValueChecker = (arg => ValidationUtils.CheckMinMax(arg, -100, 100, Properties.Resources.TempCop, ""));
                }
            }
        }

        /// <summary>
        /// Tracking options:
        /// 0 = No tracking
        /// 1 = Horizontal Axis, monthly adjustment
        /// 2 = Horizontal Axis, weekly adjustment
        /// 3 = Horizontal Axis, daily adjustment
        /// 4 = Horizontal Axis, continuous adjustment
        /// 5 = Vertical Axis, continuous adjustment
        /// 6 = Two Axis
        ///
        /// CPV has the only option of "Two Axis" to track
        /// </summary>
        [DataMember]
        public int Tracking
        {
            get
            {
                // CPv overrides the stored value. Example: stored 2 with CPv true reads as 6, and
                // turning CPv off reads 2 again.
                return CPv ? 6 : _tracking;
            }
            set
            {
                // The value is stored first; under CPv it is then overwritten with 6, so the field
                // stays consistent with the getter.
                if (Set(ref _tracking, value))
                {
                    // If CPV, just fix the Tracking value to 6
                    if (CPv)
                    {
                        _tracking = 6;
                    }
                }
            }
        }

        /// <summary>
        /// Drives dropdown combo box
        /// </summary>
        static readonly List<string> _trackingSystems = new List<string>()
        {
            "No Tracking",
            "Horizontal Axis, monthly adjustment",
            "Horizontal Axis, weekly adjustment",
            "Horizontal Axis, daily adjustment",
            "Horizontal Axis, continuous adjustment",
            "Vertical Axis, continuous adjustment",
            "Two Axis"
        };

        /// <summary>
        /// Populates dropdown combo box, assuming it will hold the values for Tracking
        /// </summary>
        public IList<string> TrackingSystems
        {
            // The position of each entry equals its Tracking code, which is what lets
            // TrackingSystem convert both ways by index.
            get { return _trackingSystems; }
        }

        /// <summary>
        /// Drives combo box.
        /// </summary>
        public string TrackingSystem
        {
            // Uses Tracking directly as an index into the list, so it relies on the value being
            // from 0 to 6.
            get { return TrackingSystems[Tracking]; }
            set
            {
                // Linear search for an exact string match. The index found becomes the Tracking
                // code, and an unknown string leaves Tracking unchanged.
                for (int i = 0; i < TrackingSystems.Count; i++)
                {
                    if (value == TrackingSystems[i])
                    {
                        Tracking = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Decline in output due to deterioration of the solar cells as a function of time. BRINOTIA applies derating only to a PV array, not to a CPV array
        /// </summary>
        [MultiYearVariable("Degradation", "")]
        [DataMember]
        public MultiYearVariable DegradationMultiYear
        {
            get { return _degradationMultiYear; }
            set { Set(ref _degradationMultiYear, value); }
        }
        #region Dedicated converter 

        /// <summary>
        /// Display name for this component. For example "Inverter" for Converter component.
        /// </summary>
        public string DcName
        {
            // AC coupling shows as an inverter, otherwise as MPPT; the handler refreshes this when
            // IsAc changes.
            get { return IsAc ? "Inverter" : "MPPT"; }
        }

        /// <summary>
        /// Display name for this component, descriptive version. For example "Inverter" for Converter component.
        /// </summary>
        public string DcLongName
        {
            get { return IsAc ? "Inverter" : "Maximum Power Point Tracker"; }
        }

        /// <summary>
        /// Sets the dedicated converter to the same size as the converter.
        /// </summary>
        [DataMember]
        public bool DcMatchToPv
        {
            get { return _dcMatchToPv; }
            // Changing it triggers the handler, which disables the converter's own capacity,
            // ratio, lifetime and multi-year costs.
            set { Set(ref _dcMatchToPv, value); }
        }


        /// <summary>
        /// If true, restricts the dedicated converter to be a set ratio of the PV (AC) capacity
        /// </summary>
        [DataMember]
        public bool UseDcAcRatio
        {
            get { return _useDcAcRatio; }
            // Chooses between sizing the converter by DcAcRatioOptimization and sizing it by
            // DcCapacityOptimization.
            set { Set(ref _useDcAcRatio, value); }
        }

        /// <summary>
        /// Mutually exclusive with DcAcRatioOptimizationEnabled; at most one of the two is true,
        /// and both are false when DcMatchToPv is set.
        /// </summary>
        public bool DcCapacityOptimizationEnabled => !DcMatchToPv && !UseDcAcRatio;

        public bool DcAcRatioOptimizationEnabled => !DcMatchToPv && UseDcAcRatio;

        /// <summary>
        /// True if the dedicated converter uses an efficiency table.
        /// </summary>
        [DataMember]
        public bool HasDcEfficiencyTable
        {
            get { return _hasDcEfficiencyTable; }
            // Changing it triggers the handler, which re-runs the empty-table check.
            set { Set(ref _hasDcEfficiencyTable, value); }
        }

        /// <summary>
        /// Empty if the dedicated converter has constant efficiency.
        /// </summary>
        [DataMember]
        public ObservableCollection<EfficiencyTableItem> DcEfficiencyTable
        {
            get { return _dcEfficiencyTable; }
            set
            {
                // Only a newly assigned collection is subscribed, so edits to it keep the table
                // error current.
                if (Set(ref _dcEfficiencyTable, value))
                {
                    DcEfficiencyTable.CollectionChanged += (s, a) =>
                    {
                        UpdateDcEfficiencyTableErrors();
                    };
                }
            }
        }

        private void UpdateDcEfficiencyTableErrors()
        {
            // Flagged only while the converter is independent, a table is selected and the table
            // has no rows. The error is keyed on HasDcEfficiencyTable rather than on the table.
            if (!_dcMatchToPv && _hasDcEfficiencyTable && _dcEfficiencyTable.IsEmpty())
            {
                SetErrors(
                    new List<string> {"Dedicated converter efficiency table must have at least one entry."}, 
                    nameof(HasDcEfficiencyTable), 
                    ErrorClassification.Error);
            }
            else
            {
                // Any other combination removes the error, for example when DcMatchToPv is turned
                // on.
                ClearErrors(nameof(HasDcEfficiencyTable));
            }
        }

        /// <summary>
        /// The efficiency of the dedicated converter. Used if HasDcEfficiencyTable is false.
        /// </summary>
        [DataMember]
        public decimal DcEfficiency
        {
            get { return _dcEfficiency; }
            set
            {
                Set(ref _dcEfficiency, value);
                // Checked on every set, not only on change. A value outside 0 to 100 inclusive is
                // a warning, not an error.
                SetErrors(ValidationUtils.CheckMinMax(
                    value, 
                    0, 
                    100, 
                    "Dedicated Converter Efficiency",
                    ""), 
                    nameof(DcEfficiency), 
                    ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Fixed and replacement costs of the dedicated converter
        /// </summary>
        [DataMember]
        public ObservableCollection<Cost> DcCostMatrix
        {
            get { return _dcCostMatrix; }
            set { Set(ref _dcCostMatrix, value); }
        }



        /// <summary>
        /// Auto-property with no change notice, created and set to Increasing in OnDeserialized,
        /// and disabled while DcMatchToPv is true.
        /// </summary>
        [DataMember]
        [MultiYearVariable("Conv Replacement Cost", "")]
        public MultiYearVariable DcReplacementCostMultiYear { get; set; }

        /// <summary>
        /// Same handling as the replacement-cost variable: Increasing, and disabled while matched.
        /// </summary>
        [DataMember]
        [MultiYearVariable("Conv Operating Cost", "")]
        public MultiYearVariable DcOperatingCostMultiYear { get; set; }

        /// <summary>
        /// Capacity of the dedicated converter
        /// </summary>
        [DesignVariable(DecisionKind.Optimization, "DcCapacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> DcCapacityOptimization
        {
            get { return _dcCapacity; }
            set
            {
                if (Set(ref _dcCapacity, value))
                {
                    // Null-conditional calls let a null assignment pass without a checker; a
                    // non-null variable must be at least 0.
                    _dcCapacity?.SetValueChecker(arg => ValidationUtils.CheckMin(arg, 0, "Dedicated Converter Capacity"));
                    // The enabled state is recomputed from the current flags whenever a new
                    // variable is assigned, for example on load.
                    _dcCapacity?.SetDisabled(!DcCapacityOptimizationEnabled);
                }
            }
        }

        /// <summary>
        /// Ratio between the PV and the dedicated converter capacity
        /// </summary>
        [DesignVariable(DecisionKind.Optimization, "DcAcRatio", Unit = "")]
        [DataMember]
        public Variable<decimal> DcAcRatioOptimization
        {
            get { return _dcAcRatioOptimization; }
            set
            {
                if (Set(ref _dcAcRatioOptimization, value))
                {
                    // The ratio must be strictly positive; 0 is rejected.
                    _dcAcRatioOptimization?.SetValueChecker(arg => ValidationUtils.CheckMinStrict(arg, 0, "Dedicated Converter PV Conversion Ratio"));
                    _dcAcRatioOptimization?.SetDisabled(!DcAcRatioOptimizationEnabled);
                }
            }
        }

        /// <summary>
        /// Lifetime of the dedicated converter
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "DcLifetime", Unit = "years")]
        [DataMember]
        public Variable<decimal> DcLifetimeSensitivity
        {
            get { return _dcLifetime; }
            set
            {
                if (Set(ref _dcLifetime, value))
                {
                    // The lifetime must be strictly positive, and it is disabled while the
                    // converter matches the PV.
                    _dcLifetime?.SetValueChecker(arg => ValidationUtils.CheckMinStrict(arg, 0, "Dedicated Converter Lifetime"));
                    _dcLifetime?.SetDisabled(DcMatchToPv);
                }
            }
        }
        #endregion

        #endregion


        #region IPrepareForCalculate methods
        /// <summary>
        /// Prepare variable for calculation. Should be called before calculation. 
        /// </summary>
        /// <param name="p">Needed to access sensitivity variables and latitude/longitude for 
        /// optimizer bounds</param>
        public void PrepareForCalculate(SolviVelblem p)
        {
            // Chooses azimuth from the hemisphere: latitude 40 gives 0, while latitude -33 or
            // exactly 0 gives 180.
            if (UseDefaultAzimuth)
            {
                decimal val = p.Locale.Latitude.GetInDegrees() > 0 ? 0 : 180;
                AzimuthSensitivity.SetValue(val);
            }

            if (UseDefaultSlope)
            {
                // Slope equals the absolute latitude; for example, -33.9 degrees gives 33.9.
                SlopeSensitivity.SetValue(Math.Abs(p.Locale.Latitude.GetInDegrees()));
            }

            // Front-of-the-meter mode forces advanced optimizer inputs, which also skips the
            // automatic bounds below.
            if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
            {
                OptimizationVariable.Optimizer.ShowAdvancedInputs = true;
            }

            // Set Optimizer Bounds
            // If the bounds are not manually set, make it up to 1 kW above the
            // average load.
            if (OptimizationVariable.UseOptimizer &&
                OptimizationVariable.Optimizer.ShowAdvancedInputs == false)
            {
                // The automatic bounds are decimal values, so any other optimizer type is rejected
                // with an exception.
                var opt = OptimizationVariable.Optimizer as Optimizer<decimal>;
                if (opt == null)
                    throw new ArgumentException("PV: Incorrect OptimizationVariable");
                // Example: a total average load of 12.7 floors to 12, giving an upper bound of 13
                // and a lower bound of 0.
                opt.UpperBound = Math.Floor(OptimizerUtils.TotalAverageLoad(p)) + 1;
                opt.LowerBound = 0;
            }
        }
        #endregion IPrepareForCalculate methods

        /// <summary>
        /// Follows the flag alone; it does not check whether any imported data is present.
        /// </summary>
        public bool IsTimeSeriesData => UseImportedProductionData;

        /// <summary>
        /// Converts each decimal to float on every read, and returns null when no data has been
        /// imported.
        /// </summary>
        public IList<float> TimeSeriesData => ImportedProductionData?.Select(d => (float) d).ToList();

        /// <summary>
        /// A year has 525600 minutes, and integer division spreads them over the entries: 8760
        /// entries give 60 and 35040 give 15. With no data, the null result falls back to 60.
        /// </summary>
        public int TimeStepSizeInMinutes => (525600 / TimeSeriesData?.Count) ?? 60;

        /// <summary>
        /// A fixed name for this component's time-series output.
        /// </summary>
        public string TimeSeriesFileName => "pv_power";
    }
}
