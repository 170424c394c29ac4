using BelviNia.Model.Calculation;
using BelviNia.Model.Optimization;
using BelviNia.Utils;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using static BelviNia.Model.ModelBase;

namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    /// Each concrete energy model must be listed here to deserialize through the abstract type.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(FlywheelEnergyModel))]
    [KnownType(typeof(IdealizedEnergyModel))]
    [KnownType(typeof(KineticEnergyModel))]
    [KnownType(typeof(ModifiedKibamEnergyModel))]
    [KnownType(typeof(CustomEnergyModel))]
    [CompareCategory(Name = "Energy Model")]
    public abstract class EnergyModel : ModelBase
    {
        #region private members
        bool _applyMaximumChargeCurrent;
        decimal _maximumChargeCurrent;
        bool _applyMaximumDischargeCurrent;
        decimal _maximumDischargeCurrent;
        decimal _maximumChargeRate;
        Variable<decimal> _initialStateOfCharge;
        bool _applyMaximumChargeRate;
        Variable<decimal> _minimumStateOfCharge;
        bool _useLifetimeCurve;
        ObservableCollection<LifetimeCurveEntry> _lifetimeCurve;
        int _stringSize;
        ObservableCollection<CapacityCurveEntry> _capacityCurve;
        bool _useStringSize;
        #endregion

        #region properties
        public abstract decimal NominalCapacityKwh { get;  }
        public abstract decimal? Voltage { get; }

        public abstract decimal MaximumDischargePower {  get; }
        #endregion
        #region c'tor
        protected EnergyModel() : base()
        {
            // Subclass hooks run after this one, so subclasses can rely on the SOC variables and
            // curves already being set.
            OnDeserialized();
        }
        /// <summary>
        /// Sets inital values from the spreadsheet.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // The initial state of charge defaults to full (100 %) and the minimum defaults to
            // fully dischargeable (0 %).
            InitialStateOfCharge = VariableHelper.Initialize(InitialStateOfCharge, 100);
            MinimumStateOfCharge = VariableHelper.Initialize(MinimumStateOfCharge, 0);

            CapacityCurve = CapacityCurve ?? new ObservableCollection<CapacityCurveEntry>();
            LifetimeCurve = LifetimeCurve ?? new ObservableCollection<LifetimeCurveEntry>();
        }

        #endregion

        #region help properties

        /// <summary>
        /// Gets or sets the initial state-of-charge in percent, in the range [0,100].
        /// A value of 100 indicates the battery is completely charged, while a value
        /// of 0 indicates that it is completely discharged.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Initial State Of Charge", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> InitialStateOfCharge
        {
            get { return _initialStateOfCharge; }
            set
            {
                // The range checker is attached only on change, so each new variable instance gets
                // its own 0 to 100 check.
                if (Set(ref _initialStateOfCharge, value))
                {
                    // Update Initial SOC Checker.
                    _initialStateOfCharge.SetValueChecker(arg => ValidationUtils.CheckMinMax(arg, 0, 100, "initial state of charge"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum state-of-charge that the battery bank can attain,
        /// in percent, in the range [0,100]. A value of 100 indicates that the storage
        /// bank can never discharge, while a value of 0 indicates that it can fully discharge.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Minimum State Of Charge", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> MinimumStateOfCharge
        {
            get { return _minimumStateOfCharge; }
            set
            {
                if (Set(ref _minimumStateOfCharge, value))
                {
                    // Update Minimum SOC Checker.
                    _minimumStateOfCharge.SetValueChecker(arg => ValidationUtils.CheckMinMax(arg, 0, 100, "minimum state of charge"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag to indicate whether the charge current can be limited.
        /// </summary>
        [DataMember]
        public bool ApplyMaximumChargeCurrent { get => _applyMaximumChargeCurrent; set => Set(ref _applyMaximumChargeCurrent, value); }

        /// <summary>
        /// Gets or sets the maximum current that can flow into the battery bank (overall, not per battery)
        /// during charging. The storage bank charge current is limited if applyMaximumChargeCurrent is true,
        /// otherwise, no constraints are applied to the charge current - in this case the storage bank will
        /// charge as fast as the rated charge limit of the storage technology model allows. The units for this
        /// field are Amperes.
        /// </summary>
        [DataMember]
        public decimal MaximumChargeCurrent
        {
            get { return _maximumChargeCurrent; }
            set
            {
                // A negative current is stored but flagged as a warning.
                if (Set(ref _maximumChargeCurrent, value))
                    SetErrors(ValidationUtils.CheckMin(value, 0, "maximum charge current"), nameof(MaximumChargeCurrent), ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Gets or sets a flag to indicate whether the storage bank discharge current is limited.
        /// </summary>
        [DataMember]
        public bool ApplyMaximumDischargeCurrent { get => _applyMaximumDischargeCurrent; set => Set(ref _applyMaximumDischargeCurrent, value); }

        /// <summary>
        /// Gets or sets the maximum current that can be drawn from the battery bank (overall, not per battery).
        /// The storage bank discharge current is limited if applyMaximumDischargeCurrent is true, otherwise, no constraints
        /// are applied to the discharge current and the storage bank will discharge as fast as the technology model and
        /// system state allows. The response of a specific technology may further limit the maximum discharge current.
        /// Units: Amperes (A).
        /// </summary>
        [DataMember]
        public decimal MaximumDischargeCurrent
        {
            get { return _maximumDischargeCurrent; }
            set
            {
                if (Set(ref _maximumDischargeCurrent, value))
                    SetErrors(ValidationUtils.CheckMin(value, 0, "maximum discharge current"), nameof(MaximumDischargeCurrent), ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Gets or sets a flag to indicate whether the storage bank charge rate is limited.
        /// </summary>
        [DataMember]
        public bool ApplyMaximumChargeRate { get => _applyMaximumChargeRate; set => Set(ref _applyMaximumChargeRate, value); }

        /// <summary>
        /// Gets or sets the maximum rate at which the battery bank can be charged per kWh of nominal capacity.
        /// This model is functionally equivalent to 'StorageMaximumChargeCurrent' (below), however the units are different.
        /// The storage bank charge rate is limited if applyMaximumChargeRate is true, otherwise, no constraints are applied
        /// to the charge rate. Note that the absolute charge rate of the storage bank is scaled with the overall size of the
        /// bank. In addition the units for this field are Watts of power absorbed per KWh of energy storage capacity, and
        /// thus may take on any non-negative real number. For these reasons, this field will provide the same modeling result
        /// as the 'StorageMaximumChargeCurrent' in almost all cases.
        /// </summary>
        [DataMember]
        public decimal MaximumChargeRate
        {
            get { return _maximumChargeRate; }
            set
            {
                if (Set(ref _maximumChargeRate, value))
                    SetErrors(ValidationUtils.CheckMin(value, 0, "charge rate"), nameof(MaximumChargeRate), ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Gets or sets whether the storage should use the Lifetime Curve.
        /// </summary>
        [DataMember]
        public bool UseLifetimeCurve { get => _useLifetimeCurve; set => Set(ref _useLifetimeCurve, value); }

        /// <summary>
        /// Gets or sets the lifetime curve.
        /// </summary>
        [DataMember]
        public ObservableCollection<LifetimeCurveEntry> LifetimeCurve { get => _lifetimeCurve; set => Set(ref _lifetimeCurve, value); }

        /// <summary>
        /// Gets or sets the capacity curve.
        /// </summary>
        [DataMember]
        public ObservableCollection<CapacityCurveEntry> CapacityCurve { get => _capacityCurve; set => Set(ref _capacityCurve, value); }

        /// <summary>
        /// Gets or sets whether to use the string size.
        /// </summary>
        [DataMember]
        public bool UseStringSize { get => _useStringSize; set => Set(ref _useStringSize, value); }
        /// <summary>
        /// Gets or sets the number of batteries in the series string.
        /// </summary>
        [DataMember]
        public int StringSize
        {
            get { return _stringSize; }
            set
            {
                // Voltage depends on StringSize, so its change is raised as well.
                if (Set(ref _stringSize, value))
                {
                    RaisePropertyChanged(nameof(Voltage));
                    // A size below 1 only raises a warning.
                    SetErrors(ValidationUtils.CheckMin(value, 1, "string size"), nameof(StringSize), ErrorClassification.Warning);
                }
            }
        }

        /// <summary>
        /// With string sizing off, each battery counts as its own string of 1.
        /// </summary>
        public int GetStringSize => UseStringSize ? StringSize : 1;

        /// <summary>
        /// Returns whether this energy model uses the lifetime curve to limit technical model lifetime.
        /// </summary>
        public virtual bool UseTechnicalModelLifetime => false;
        #endregion
    }

}
