using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using BelviNia.Model.Calculation;
using BelviNia.Model.Grids;
using BelviNia.Model.Optimization;
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace BelviNia.Model.Components.Utility
{
    /// <summary>
    /// The empty contract namespace keeps serialized element names unqualified.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Utility")]
    public class Utility : Component, IPrepareForCalculate, IOptimizationVariable
    {
        #region private members

        OptimizationVariable _optimizationVariable;
        Variable<decimal> _emissionsFactorSo2;
        Variable<decimal> _emissionsFactorCo2;
        Variable<decimal> _emissionsFactorCo;
        Variable<decimal> _emissionsFactorNOx;
        Variable<decimal> _emissionsFactorPm;
        Variable<decimal> _emissionsFactorUhc;
        Variable<decimal> _interconnectionCharge;
        Variable<decimal> _standbyCharge;
        Variable<decimal> _saleCapacity;
        MultiYearVariable _priceMultiYear;
        decimal _multiyearCostMultiplier;
        bool _considerSystemsWithoutGrid;
        UtilityModel _model;
        bool _basecase;
        List<float> _consumptionRateCache;
        List<float> _demandRateCache;
        List<UtilityCostSummaryItem> _utilityBillCache;
        /// <summary>
        /// Shared by both change handlers so that a property copied from Utility to the tariff, or
        /// back, does not bounce between them without end.
        /// </summary>
        bool _reentryGaurd;

        #endregion

        #region properties

        [DataMember]
        public OptimizationVariable OptimizationVariable
        {
            get => _optimizationVariable;
            set => Set(ref _optimizationVariable, value);
        }

        #endregion

        #region c'tors

        public Utility() : base()
        {
            // The constructor calls the deserialization hook so that new and deserialized
            // instances get the same defaults.
            OnDeserialized();
        }


        /// <summary>
        /// Sets inital values from the spreadsheet.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Multi-year cost is always switched off here, on deserialization as well, so a saved
            // value for it does not survive loading.
            CostMultiYearEnabled = false;
            // Initialize keeps an existing variable and otherwise supplies the default of 0, so
            // loaded values are preserved.
            EmissionsFactorSo2Sensitivity = VariableHelper.Initialize(EmissionsFactorSo2Sensitivity, 0);
            EmissionsFactorCo2Sensitivity = VariableHelper.Initialize(EmissionsFactorCo2Sensitivity, 0);
            EmissionsFactorCoSensitivity = VariableHelper.Initialize(EmissionsFactorCoSensitivity, 0);
            EmissionsFactorNOxSensitivity = VariableHelper.Initialize(EmissionsFactorNOxSensitivity, 0);
            EmissionsFactorPmSensitivity = VariableHelper.Initialize(EmissionsFactorPmSensitivity, 0);
            EmissionsFactorUhcSensitivity = VariableHelper.Initialize(EmissionsFactorUhcSensitivity, 0);
            InterconnectionChargeSensitivity = VariableHelper.Initialize(InterconnectionChargeSensitivity, 0);
            StandbyChargeSensitivity = VariableHelper.Initialize(StandbyChargeSensitivity, 0);
            SaleCapacitySensitivity = VariableHelper.Initialize(SaleCapacitySensitivity, 0);
            // The ??= pattern means the default optimization variable is built only when none was
            // loaded, and a saved one is kept.
            OptimizationVariable = OptimizationVariable ?? new OptimizationVariable()
            {
                Name = "Size",
                Units = "kW",
                Model = OptimizationVariable.Models.Capacity,
                SearchSpace = new SearchSpace<decimal>()
                {
                    //Default to a value to stop search.
                    Values = new Variable<decimal>() { 1m },
                },
                Optimizer = new Optimizer<decimal>
                {
                    LowerBound = Optimizer.LowerBound,
                    UpperBound = Optimizer.UpperBound,
                    BaseCase = Optimizer.BaseCase,
                    MinimumSpacing = Optimizer.MinimumSpacing,
                    ShowAdvancedInputs = false,
                },
                UseOptimizer = Optimizer.UseOptimizer,
                CostTable = new CostTable
                {
                    Name = "Interconnection Limit",
                    Unit = CostTable.CostUnit.Capacity,
                    Costs = new System.Collections.ObjectModel.ObservableCollection<Cost>(CostMatrix),

                    CapitalMultiplier = VariableHelper.Initialize(CapitalCostMultiplierSensitivity.Clone(), 1m),
                    ReplacementMultiplier = VariableHelper.Initialize(ReplacementCostMultiplierSensitivity.Clone(), 1m),
                    OmMultiplier = VariableHelper.Initialize(OmCostMultiplierSensitivity.Clone(), 1m),
                    OmUnits = "$/year",
                },
                Lifetimes = new System.Collections.ObjectModel.ObservableCollection<Lifetime>() { new Lifetime()
                    {
                        Name = "time",
                        Units = "years",
                        Value = VariableHelper.Initialize(new Variable<decimal>() { 2000 }, 0)
                    }
                },
            };

            // New price schedules default to an increasing direction.
            PriceMultiYear = PriceMultiYear ?? new MultiYearVariable() { Direction = MultiYearVariable.DirectionKind.Increasing };

            // The subscription is made on deserialization too, because event handlers are not
            // serialized.
            PropertyChanged += Utility_PropertyChanged;

            // Only a tariff-based model that already has a tariff needs the name and code kept in
            // sync.
            if (Model is GenabilityUtilityModel && ((GenabilityUtilityModel)Model).Tariff != null)
                ((GenabilityUtilityModel)Model).Tariff.PropertyChanged += Tariff_PropertyChanged;
        }

        private void Tariff_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The guard blocks the echo when this handler itself writes Name or Abbreviation back
            // to Utility.
            if (_reentryGaurd)
                return;

            _reentryGaurd = true;
            if (e.PropertyName == "TariffName")
            {
                // The model is checked again because it may have been replaced since the handler
                // was attached.
                if (Model is GenabilityUtilityModel)
                    Name = ((GenabilityUtilityModel)Model).Tariff.TariffName;
            }
            if (e.PropertyName == "TariffCode")
            {
                if (Model is GenabilityUtilityModel)
                    Abbreviation = ((GenabilityUtilityModel)Model).Tariff.TariffCode;
            }
            // The guard is not reset if an assignment throws, so later events would then be
            // ignored.
            _reentryGaurd = false;
        }

        private void Utility_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The guard blocks the echo when the tariff handler writes back into this object.
            if (_reentryGaurd)
                return;

            _reentryGaurd = true;

            if (e.PropertyName == nameof(Name))
            {
                if (Model is GenabilityUtilityModel && ((GenabilityUtilityModel)Model).Tariff != null)
                    ((GenabilityUtilityModel)Model).Tariff.TariffName = Name;
            }
            // A newly assigned tariff model must be subscribed to; the previous tariff is not
            // unsubscribed.
            if (e.PropertyName == nameof(Model))
            {
                // if Model changes, need to get events.
                if (Model is GenabilityUtilityModel && ((GenabilityUtilityModel)Model).Tariff != null)
                    ((GenabilityUtilityModel)Model).Tariff.PropertyChanged += Tariff_PropertyChanged;
            }
            if (e.PropertyName == nameof(Abbreviation))
            {
                if (Model is GenabilityUtilityModel && ((GenabilityUtilityModel)Model).Tariff != null)
                    ((GenabilityUtilityModel)Model).Tariff.TariffCode = Abbreviation;
            }

            _reentryGaurd = false;
        }

        #endregion



        #region User Input and sensitivity variables


        #region Utility Model

        [DataMember]
        public UtilityModel Model
        {
            get => _model;
            set
            {
                // Set raises the change notification before the tariff version is stamped, so the
                // replaced instance is stored without another notification.
                Set(ref _model, value);
                if (_model is GenabilityUtilityModel)
                    _model = BrinotiaTariffVersion.AddBrinotiaTariffVersionNumber(_model as GenabilityUtilityModel);
            }
        }
        #endregion


        #region Sensitivity variables

        #region "Maximum Sales Capacity"

        /// <summary>
        /// Gets or sets whether systems without the grid are considered.
        /// </summary>
        [DataMember]
        public bool ConsiderSystemsWithoutGrid { get => _considerSystemsWithoutGrid; set => Set(ref _considerSystemsWithoutGrid, value); }

        #endregion
        #region Basecase


        /// <summary>
        /// Gets or sets whether to use this as the basecase for optimization.
        /// </summary>
        [DataMember]
        public bool Basecase
        {
            get => _basecase;
            set => Set(ref _basecase, value);
        }
        #endregion

        #region cost multi year
        /// <summary>
        /// Gets or sets the multiyear variable to price scaling.
        /// Only the Year, Month, Price fields are used for final calculation.
        /// </summary>
        [MultiYearVariable("GridPrice", "")]
        [DataMember]
        public MultiYearVariable PriceMultiYear
        {
            get => _priceMultiYear;
            set => Set(ref _priceMultiYear, value);
        }

        /// <summary>
        /// Not a DataMember, so this value is not serialized and starts at 0 after loading.
        /// </summary>
        public decimal MultiyearCostMultiplier { get => _multiyearCostMultiplier; set => Set(ref _multiyearCostMultiplier, value); }

        #endregion

        /// <summary>
        /// Gets or sets the variable used in power sales constraints; it determines the amount of
        /// power that can be sold to the grid. If the variable is negative, no constraint on power sales is applied.
        /// Units: kilowatts (kW).
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "SaleCapacity", "", "", Unit = "kW")]
        [DataMember]
        public Variable<decimal> SaleCapacitySensitivity
        {
            get => _saleCapacity;
            set => Set(ref _saleCapacity, value);
        }
        /// <summary>
        /// Gets or sets the fixed cost charged to the user for parallel operation of the utility and homer system. 
        /// The charge is incurred only if electricity sales from the system to the utility take place. 
        /// Usually, this charge represents the cost of any additional protective equipment needed for safe paralleling of the system with the utility.
        /// Units: Unspecified monetary unit (Unspecified).
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "InterconnectionCharge", "", "", Unit = "$")]
        [DataMember]
        public Variable<decimal> InterconnectionChargeSensitivity
        {
            get => _interconnectionCharge;
            set => Set(ref _interconnectionCharge, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the fixed cost of maintaining the connection with the grid.
        /// Units: Unspecified monetary unit / year.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "StandbyCharge", "", "", Unit = "dollars_yr")]
        [DataMember]
        public Variable<decimal> StandbyChargeSensitivity
        {
            get => _standbyCharge;
            set => Set(ref _standbyCharge, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the CO2 emitted per kWh drawn from the grid.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Grid CO2")]
        [DataMember]
        public Variable<decimal> EmissionsFactorCo2Sensitivity
        {
            get => _emissionsFactorCo2;
            set => Set(ref _emissionsFactorCo2, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the CO emitted per kWh drawn from the grid.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Grid CO")]
        [DataMember]
        public Variable<decimal> EmissionsFactorCoSensitivity
        {
            get => _emissionsFactorCo;
            set => Set(ref _emissionsFactorCo, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the NOx emitted per kWh drawn from the grid.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Grid NOx")]
        [DataMember]
        public Variable<decimal> EmissionsFactorNOxSensitivity
        {
            get => _emissionsFactorNOx;
            set => Set(ref _emissionsFactorNOx, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the Pm (particulate matter) emitted per kWh drawn from the grid.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Grid Pm")]
        [DataMember]
        public Variable<decimal> EmissionsFactorPmSensitivity
        {
            get => _emissionsFactorPm;
            set => Set(ref _emissionsFactorPm, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the UHC (unburned hydrocarbons) emitted per kWh drawn from the grid.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Grid UHC")]
        [DataMember]
        public Variable<decimal> EmissionsFactorUhcSensitivity
        {
            get => _emissionsFactorUhc;
            set => Set(ref _emissionsFactorUhc, value);
        }

        /// <summary>
        /// Gets or sets the parameter represents the SO2 emitted per kWh drawn from the grid.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Grid Sulfur Pm")]
        [DataMember]
        public Variable<decimal> EmissionsFactorSo2Sensitivity
        {
            get => _emissionsFactorSo2;
            set => Set(ref _emissionsFactorSo2, value);
        }

        #endregion

        #region Cache
        #region Costs

        /// <summary>
        /// The cached utility bill summary.
        /// </summary>
        [DataMember]
        public List<UtilityCostSummaryItem> UtilityBillCache
        {
            get => _utilityBillCache;
            set => Set(ref _utilityBillCache, value);
        }

        /// <summary>
        /// The demand cost at each hour.
        /// </summary>
        [DataMember]
        public List<float> DemandRateCache
        {
            get => _demandRateCache;
            set => Set(ref _demandRateCache, value);
        }

        /// <summary>
        /// The consumption cost at each hour.
        /// </summary>
        [DataMember]
        public List<float> ConsumptionRateCache
        {
            get => _consumptionRateCache;
            set => Set(ref _consumptionRateCache, value);
        }
        #endregion
        #endregion
        #endregion //end user input and sensitivity variables


        #region IOptimizationMethods
        /// <summary>
        /// Intentionally empty; this component needs no preparation before calculation.
        /// </summary>
        public void PrepareForCalculate(SolviVelblem p)
        {
        }
        #endregion
    }
}
