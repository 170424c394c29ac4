/*
 * Models a fuel-burning generator for simulation and optimization. It holds its capacity and
 * fuel-curve data, emissions factors, schedule and maintenance, and it turns fuel-curve points
 * into either a linear slope and intercept or quadratic coefficients that Consumption evaluates.
 * OnDeserialized runs for both new and loaded objects: it applies defaults and wires change
 * events, so that editing the curve points or the reference capacity refits the curve. Before a
 * run, PrepareForCalculate can autosize the capacity from the system's loads, reserves and other
 * generators. It then aligns the cost table with the fixed capacity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;
using BelviNia.Properties;
using BelviNia.Utils;
using Newtonsoft.Json;

namespace BelviNia.Model.Components {
    /// <summary>
    /// Serialized by member name with an empty namespace, so the data member names below are the
    /// stored format.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Generator")]
    public class Generator : Component, IFuelComponent, IMaintenanceSchedule, IPrepareForCalculate {
        #region Fields
        private decimal _emissionsSulfurPmRatio;
        private decimal _emissionsFactorCo;
        private decimal _emissionsFactorNOx;
        private decimal _emissionsFactorPm;
        private decimal _emissionsFactorUhc;
        /// <summary>
        /// Coefficients of the quadratic curve, written as X2·x² + X1·x + X0 with x = power /
        /// reference capacity. They are either fitted in OnFuelCurveChange or defaulted in
        /// OnDeserialized.
        /// </summary>
        private bool _useNonlinearFuelCurve = false;
        private decimal _nonlinearX0 = 0;
        private decimal _nonlinearX1 = 0;
        private decimal _nonlinearX2 = 0;
        /// <summary>
        /// Derived by CalculateSlopeIntercept from the quadratic coefficients. They are stored per
        /// unit of reference capacity.
        /// </summary>
        private decimal _nonlinearSlope = 0;
        private decimal _nonlinearIntercept = 0;
        private Fuel _fuelResource;
        private string _resourceName;
        private Variable<decimal> _substitutionRatio;

        /// <summary>
        /// Older maintenance list read from stored data. OnDeserialized converts it into
        /// Maintenance and then sets it to null.
        /// </summary>
        [DataMember(Name = "MaintenanceSchedule")]
        private ObservableCollection<MaintenanceItem> _maintenanceSchedule;
        private bool _isCofiredWithBiogas;
        private Variable<decimal> _deratingFactor;
        private Variable<decimal> _minimumFossilFraction;
        private Variable<decimal> _heatRecoveryRatio;
        private Variable<decimal> _fuelCurveSlope;
        private Variable<decimal> _fuelCurveIntercept;
        private Variable<decimal> _lifetime;
        private Variable<decimal> _capacity;
        private Variable<decimal> _minimumLoadRatio;
        private Variable<decimal> _minimumRuntime;
        private ObservableCollection<FuelCurveElement> _fuelCurve;
        /// <summary>
        /// Other generators' autosizing skips this generator when any slot of this schedule equals
        /// 1.
        /// </summary>
        private List<int[]> _schedule;
        private bool _autosize;
        private bool _isFixedCapacity;
        private decimal _fixedCapacity;
        private bool _alwaysIncluded;
        /// <summary>
        /// Zero means not yet known. The FuelCurveReferenceCapacity getter then fills it from the
        /// largest capacity option.
        /// </summary>
        private decimal _fuelCurveReferenceCapacity;
        private decimal _initialHours;
        private bool _hasInitialHours;
        /// <summary>
        /// Set while AutosizeRecalculate rebuilds the fuel curve, so that clearing and adding
        /// points does not make OnFuelCurveChange refit after each point.
        /// </summary>
        private bool _pauseOnFuelCurveChange;
        /// <summary>
        /// Re-entry guard for AutosizeRecalculate.
        /// </summary>
        private bool _autosizeRecalculating = false;
        /// <summary>
        /// Last rounded autosize result. The curve and capacity are rewritten only when a new
        /// result differs from it.
        /// </summary>
        private decimal _oldRv;
        private MaintenanceSchedule _maintenance;
        private bool _allowNegativeMinimumLoad;
        #endregion


        #region Properties

        #region CapacityOptimization

        /// <summary>
        /// The setter runs its setup only when Set returns true. It marks capacity errors as
        /// blocking, requires values of zero or more, and raises change notifications for the
        /// nonlinear slope and intercept whenever the capacity list changes. It does not recompute
        /// them.
        /// </summary>
        [DesignVariable(DecisionKind.Optimization, "Capacity", "", "", Unit = "kW")]
        [DataMember]
        public Variable<decimal> CapacityOptimization {
            get => _capacity;
            set {
                if (!Set(ref _capacity, value)) return;
                _capacity.ErrorClassification = ErrorClassification.Error;
                _capacity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, Properties.Resources.Capacity);
                _capacity.CollectionChanged += (sender, args) => {
                    RaisePropertyChanged(nameof(NonlinearIntercept));
                    RaisePropertyChanged(nameof(NonlinearSlope));
                };
            }
        }
        #endregion

        #region InitialHours
        /// <summary>
        /// Initial operating hours
        /// </summary>
        [DataMember]
        public decimal InitialHours {
            get => _initialHours;
            set => Set(ref _initialHours, value);
        }

        #endregion

        #region HasInitialHours

        [DataMember]
        public bool HasInitialHours {
            get => _hasInitialHours;
            set => Set(ref _hasInitialHours, value);
        }

        #endregion


        #region FixedCapacity

        /// <summary>
        /// When fixed capacity is on, a change raises FuelCurveReferenceCapacity. The
        /// PropertyChanged handler from OnDeserialized then calls OnFuelCurveChange to refit the
        /// curve.
        /// </summary>
        [DataMember]
        public decimal FixedCapacity {
            get => _fixedCapacity;
            set {
                if (Set(ref _fixedCapacity, value) && _isFixedCapacity)
                    RaisePropertyChanged(nameof(FuelCurveReferenceCapacity));
            }
        }
        #endregion

        #region IsFixedCapacity

        /// <summary>
        /// Notifies FuelCurveReferenceCapacity only when switched on. Switching off raises just the
        /// IsFixedCapacity change.
        /// </summary>
        [DataMember]
        public bool IsFixedCapacity {
            get => _isFixedCapacity;
            set {
                if (Set(ref _isFixedCapacity, value)) {
                    if (_isFixedCapacity) RaisePropertyChanged(nameof(FuelCurveReferenceCapacity));
                }
            }
        }
        #endregion

        #region AlwaysIncluded

        [DataMember]
        public bool AlwaysIncluded {
            get => _alwaysIncluded;
            set => Set(ref _alwaysIncluded, value);
        }
        #endregion

        #region AllowNegativeMinimumLoad

        [DataMember]
        public bool AllowNegativeMinimumLoad {
            get => _allowNegativeMinimumLoad;
            set => Set(ref _allowNegativeMinimumLoad, value);
        }
        #endregion

        #region MinimumLoadRatioOptimization

        /// <summary>
        /// The checker is chosen when a new variable is assigned. With AllowNegativeMinimumLoad it
        /// caps values at 100 only, otherwise it keeps them within 0 to 100. Changing
        /// AllowNegativeMinimumLoad later leaves the existing checker in place until the variable
        /// is reassigned.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Minimum Load Ratio", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> MinimumLoadRatioSensitivity {
            get => _minimumLoadRatio;
            set {
                if (!Set(ref _minimumLoadRatio, value)) return;
                if (AllowNegativeMinimumLoad)
                    _minimumLoadRatio.ValueChecker = x => ValidationUtils.CheckMax(x, 100, "Minimum Load Ratio");
                else
                    _minimumLoadRatio.ValueChecker =
                        x => ValidationUtils.CheckMinMax(x, 0, 100, "Minimum Load Ratio", "");
            }
        }

        #endregion

        #region MinimumFossilFraction

        [DesignVariable(DecisionKind.Sensitivity, "Minimum Fossil Fraction", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> MinimumFossilFractionSensitivity {
            get => _minimumFossilFraction;
            set {
                if (Set(ref _minimumFossilFraction, value)) {
                    _minimumFossilFraction.ValueChecker =
                        x => ValidationUtils.CheckMinMax(x, 0, 100, "Minimum Fossil Fraction", "");
                }
            }
        }

        #endregion

        #region DeratingFactor

        [DesignVariable(DecisionKind.Sensitivity, "Derating Factor", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> DeratingFactorSensitivity {
            get => _deratingFactor;
            set {
                if (Set(ref _deratingFactor, value)) {
                    _deratingFactor.ValueChecker = x => ValidationUtils.CheckMinMax(x, 0, 100, "Derating Factor", "");
                }
            }
        }

        #endregion

        #region Schedule

        [DataMember]
        public List<int[]> Schedule {
            get => _schedule;
            set => Set(ref _schedule, value);
        }

        #endregion

        #region EmissionsFactorCo

        [DataMember]
        public decimal EmissionsFactorCo {
            get => _emissionsFactorCo;
            set => Set(ref _emissionsFactorCo, value);
        }
        #endregion

        #region EmissionsFactorNOx

        [DataMember]
        public decimal EmissionsFactorNOx {
            get => _emissionsFactorNOx;
            set => Set(ref _emissionsFactorNOx, value);
        }
        #endregion

        #region EmissionsFactorPm

        [DataMember]
        public decimal EmissionsFactorPm {
            get => _emissionsFactorPm;
            set => Set(ref _emissionsFactorPm, value);
        }
        #endregion

        #region EmissionsFactorUhc

        [DataMember]
        public decimal EmissionsFactorUhc {
            get => _emissionsFactorUhc;
            set => Set(ref _emissionsFactorUhc, value);
        }
        #endregion

        #region EmissionsSulfurPmRatio

        [DataMember]
        public decimal EmissionsSulfurPmRatio {
            get => _emissionsSulfurPmRatio;
            set => Set(ref _emissionsSulfurPmRatio, value);
        }
        #endregion

        #region MinimumRuntime

        [DesignVariable(DecisionKind.Sensitivity, "Minimum Runtime", "", "", Unit = "minutes")]
        [DataMember]
        public Variable<decimal> MinimumRuntimeSensitivity {
            get => _minimumRuntime;
            set {
                if (Set(ref _minimumRuntime, value)) {
                    _minimumRuntime.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, Properties.Resources.MinimumRuntime);
                }
            }
        }
        #endregion

        #region HeatRecoveryRatio

        [DesignVariable(DecisionKind.Sensitivity, "Heat Recovery Ratio", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> HeatRecoveryRatioSensitivity {
            get => _heatRecoveryRatio;
            set {
                if (Set(ref _heatRecoveryRatio, value)) {
                    _heatRecoveryRatio.ValueChecker =
                        x => ValidationUtils.CheckMinMax(x, 0, 100, "Heat Recovery Ratio", "");
                }
            }
        }

        #endregion

        #region IsCofiredWithBiogas

        [DataMember]
        public bool IsCofiredWithBiogas {
            get => _isCofiredWithBiogas;
            set => Set(ref _isCofiredWithBiogas, value);
        }

        #endregion

        #region IsCofiredWithBiogasSensitivity

        /// <summary>
        /// Serialized wrapper that stores the bool as a one-element Variable. On read, only the
        /// first element is used, and a null or empty value leaves IsCofiredWithBiogas unchanged.
        /// </summary>
        [DataMember]
        [DesignVariableIgnore]
        private Variable<bool> IsCofiredWithBiogasSensitivity {
            get => new Variable<bool> { IsCofiredWithBiogas };
            set {
                if (value != null && value.Count > 0) IsCofiredWithBiogas = value[0];
            }
        }
        #endregion

        #region Lifetime

        [DesignVariable(DecisionKind.Sensitivity, "Lifetime", "", "", Unit = "hours")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity {
            get => _lifetime;
            set {
                if (Set(ref _lifetime, value)) {
                    _lifetime.ErrorClassification = ErrorClassification.Error;
                    _lifetime.ValueChecker = x => ValidationUtils.CheckMinStrict(x, 0, "Lifetime");
                }
            }
        }
        #endregion
        
        #region ResourceName

        [DataMember]
        public string ResourceName {
            get => _resourceName;
            set => Set(ref _resourceName, value);
        }
        #endregion

        #region ResourceInstance

        [DataMember(IsRequired = false)]
        [DesignVariableIgnore]
        [MultiYearVariableIgnore]
        public Fuel FuelResource {
            get => _fuelResource;
            set => Set(ref _fuelResource, value);

        }
        #endregion

        #region InterceptOptimization

        /// <summary>
        /// Stored per unit of reference capacity: Consumption multiplies it by
        /// FuelCurveReferenceCapacity, and the linear fit divides the fitted intercept by that
        /// capacity.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Fuel Curve Intercept", "", "", Unit = "fci_units")]
        [DataMember]
        public Variable<decimal> FuelCurveInterceptSensitivity {
            get => _fuelCurveIntercept;
            set => Set(ref _fuelCurveIntercept, value);
        }
        #endregion

        #region SlopeOptimization

        [DesignVariable(DecisionKind.Sensitivity, "Fuel Curve Slope", "", "", Unit = "fcs_units")]
        [DataMember]
        public Variable<decimal> FuelCurveSlopeSensitivity {
            get => _fuelCurveSlope;
            set {
                if (Set(ref _fuelCurveSlope, value)) {
                    _fuelCurveSlope.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, Properties.Resources.FuelCurveSlope);
                }
            }
        }
        #endregion

        #region SubstitutionRatioOptimization

        /// <summary>
        /// Accepts only values strictly above zero.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Substitution Ratio", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> SubstitutionRatioSensitivity {
            get => _substitutionRatio;
            set {
                if (Set(ref _substitutionRatio, value)) {
                    _substitutionRatio.ValueChecker =
                        arg => ValidationUtils.CheckMinStrict(arg, 0, Properties.Resources.SubstitutionRatio);
                }
            }
        }

        #endregion

        #region FuelCurve

        /// <summary>
        /// Calculates Fuel Consumption in single float data slope and intercept values
        /// </summary>
        /// <param name="power">Output Power to the System</param>
        /// <returns>Fuel Consumption Rate</returns>
        public decimal Consumption(decimal power) {
            // Returns 0 when no reference capacity is known. Linear example: slope 0.27, intercept
            // 0.04, capacity 100 and power 50 give 13.5 + 4 = 17.5. Nonlinear example with the
            // default coefficients at power 50 (x = 0.5): 0.1111 + 0.1008 + 0.1784 = 0.3903.
            var curveCapacity = FuelCurveReferenceCapacity;
            if (curveCapacity == 0) return 0;
            return UseNonlinearFuelCurve
                ? NonlinearX2 * (decimal)Math.Pow((double)(power / curveCapacity), 2) + NonlinearX1 * (power / curveCapacity) + NonlinearX0
                : FuelCurveSlopeSensitivity[0] * power + FuelCurveInterceptSensitivity[0] * curveCapacity;
        }

        #endregion

        #region FuelCurve

        [DataMember]
        public ObservableCollection<FuelCurveElement> FuelCurve { get => _fuelCurve; set => Set(ref _fuelCurve, value); }

        #endregion

        #region FuelCurveReferenceCapacity

        /// <summary>
        /// The getter can write the backing field: when the value is zero and capacity options
        /// exist, it stores their maximum, for example 200 from options 50, 100 and 200. Fixed
        /// capacity overrides the result but does not change the stored value.
        /// </summary>
        [DataMember]
        public decimal FuelCurveReferenceCapacity {
            get {
                if (_fuelCurveReferenceCapacity == 0 && CapacityOptimization != null && !CapacityOptimization.IsEmpty()) {
                    _fuelCurveReferenceCapacity = CapacityOptimization.Max();
                }
                return _isFixedCapacity ? _fixedCapacity : _fuelCurveReferenceCapacity;
            }
            set => Set(ref _fuelCurveReferenceCapacity, value);
        }
        #endregion

        /// <summary>
        /// Refits the curve from the FuelCurve points. For the quadratic fit, output power is
        /// divided by the reference capacity first, so the coefficients work on a 0–1 load
        /// fraction. For the linear fit, raw points are used and the intercept is then divided by
        /// capacity. If the fit reports failure, the current coefficients are kept and no
        /// "FuelCurveFitted" notification is raised.
        /// </summary>
        private void OnFuelCurveChange() {
            if (_pauseOnFuelCurveChange) return;
            var maxcap = FuelCurveReferenceCapacity;
            if (maxcap == 0) return;

            if (UseNonlinearFuelCurve) {
                if (!LeastSquares.FitFuelCurve(_fuelCurve
                        .Select(f => new FuelCurveElement { FuelConsumption = f.FuelConsumption, OutputPower = f.OutputPower / maxcap }).ToList(),
                    out var x0Derived, out var x1Derived, out var x2Derived)) return;
                // Each of these setters may call CalculateSlopeIntercept while the nonlinear curve
                // is on, so the derived slope and intercept follow the newly fitted coefficients.
                NonlinearX0 = x0Derived;
                NonlinearX1 = x1Derived;
                NonlinearX2 = x2Derived;
            } else {
                if (!LeastSquares.FitFuelCurve(_fuelCurve, out var dSlope, out var dIntercept)) return;
                FuelCurveSlopeSensitivity[0] = dSlope;
                FuelCurveInterceptSensitivity[0] = dIntercept / maxcap;
            }
            RaisePropertyChanged("FuelCurveFitted");
        }
        #region MaintenanceSchedule

        [DataMember]
        public MaintenanceSchedule Maintenance {
            get => _maintenance;
            set => Set(ref _maintenance, value);
        }
        #endregion

        #region UseNonlinearFuelCurve

        /// <summary>
        /// If false, Normal Brinotia Fuel Curve (linear) is used in the Calculations
        /// If true, Nonlinear Shaft Power | Non-DC-Specific Fuel Curve (2nd degree) is used in the Calculations
        /// </summary>
        [DataMember]
        public bool UseNonlinearFuelCurve {
            get => _useNonlinearFuelCurve;
            set => Set(ref _useNonlinearFuelCurve, value);
        }
        #endregion

        #region NonlinearB0

        /// <summary>
        /// Set's result is ignored here, so the derived slope and intercept are recomputed on every
        /// assignment while the nonlinear curve is on, even when the value is unchanged.
        /// </summary>
        [DataMember]
        public decimal NonlinearX0 {
            get => _nonlinearX0;
            set {
                Set(ref _nonlinearX0, value);
                if (UseNonlinearFuelCurve) CalculateSlopeIntercept();
            }
        }
        #endregion

        #region NonlinearB1

        [DataMember]
        public decimal NonlinearX1 {
            get => _nonlinearX1;
            set {
                Set(ref _nonlinearX1, value);
                if (UseNonlinearFuelCurve) CalculateSlopeIntercept();
            }
        }
        #endregion

        #region NonlinearB2

        [DataMember]
        public decimal NonlinearX2 {
            get => _nonlinearX2;
            set {
                Set(ref _nonlinearX2, value);
                if (UseNonlinearFuelCurve) CalculateSlopeIntercept();
            }
        }
        #endregion

        #region NonlinearSlope

        [DataMember]
        public decimal NonlinearSlope {
            get => _nonlinearSlope;
            set => Set(ref _nonlinearSlope, value);
        }
        #endregion

        #region NonlinearIntercept

        [DataMember]
        public decimal NonlinearIntercept {
            get => _nonlinearIntercept;
            set => Set(ref _nonlinearIntercept, value);
        }
        #endregion

        /// <summary>
        /// Uses the first minimum-load option, so MinimumLoadRatioSensitivity must already hold a
        /// value.
        /// </summary>
        private void CalculateSlopeIntercept() => CalculateSlopeIntercept(MinimumLoadRatioSensitivity[0]);

        /// <summary>
        /// Builds a straight line from the quadratic. The slope is the derivative taken halfway
        /// between the minimum load and full load, and the line passes through the curve at minimum
        /// load. Both results are then divided by the reference capacity. Example with the defaults
        /// and a 25% minimum: ratio 0.25, midpoint 0.625, slope 0.7571, consumption at minimum
        /// 0.256575, intercept numerator 0.256575 − 0.7571·0.25 = 0.0673.
        /// </summary>
        public void CalculateSlopeIntercept(decimal minimumLoad) {
            if (CapacityOptimization.Count == 0) return;
            decimal derived_min_load_ratio = (minimumLoad) / 100;
            decimal avg_power = (derived_min_load_ratio + 1) / 2;
            var curveCapacity = FuelCurveReferenceCapacity;
            if (curveCapacity == 0) return;
            //2*B2*C11+B1
            decimal slope = 2 * NonlinearX2 * avg_power + NonlinearX1;
            decimal minimumConsumption = NonlinearX2 * (decimal)Math.Pow((double)derived_min_load_ratio, 2) + NonlinearX1 * derived_min_load_ratio + NonlinearX0;
            // C14-(C15*C11)
            NonlinearIntercept = (minimumConsumption - slope * derived_min_load_ratio) / curveCapacity;
            // C15
            NonlinearSlope = slope / curveCapacity;

        }
        #endregion

        #region Autosize

        /// <summary>
        /// Switching autosize on disables the capacity variable, because AutosizeRecalculate then
        /// writes the capacity itself.
        /// </summary>
        [DataMember]
        public bool Autosize {
            get => _autosize;
            set {
                if (Set(ref _autosize, value)) CapacityOptimization?.SetDisabled(Autosize);
            }
        }
        #endregion
        /// <summary>
        /// Sizes the generator to cover the load on its own bus, plus the other bus's load
        /// reflected through the converter, minus what other dependable generators supply, plus an
        /// operating reserve. The result is rounded up, and when it changes, capacity, reference
        /// capacity, fuel-curve coefficients and a six-point fuel curve are all rewritten. It does
        /// nothing unless autosize is on, and it returns early if it is already running.
        /// </summary>
        public void AutosizeRecalculate(SolviVelblem p) {
            if (!Autosize) return;
            if (_autosizeRecalculating) return;
            _autosizeRecalculating = true;


            decimal rv = 0;
            decimal ac = 0;
            decimal dc = 0;
            decimal oth = 0;
            decimal othParasitic = 0;
            int defInd = -1;
            // Sums peak electric load per bus and skips thermal and hydrogen loads. If several
            // deferrable loads exist, only the last one's index is kept.
            for (int i = 0; i < p.LoadFancy.Count; i++) {
                LoadBase load = p.LoadFancy[i];
                if (load is Thermal || load is Hydrogen) continue;

                // With multi-year enabled, each peak is scaled by that load's largest yearly
                // multiplier over years 0 to ceil(project lifetime) − 1. Otherwise the multiplier
                // is 1.
                var multiplier = p.SimulationParameters.SystemControl.MultiYear.IsEnabled
                    ? Enumerable.Range(0, (int)Math.Ceiling(p.SimulationParameters.Economics.ProjectLifetimeSensitivity.Max())).Select(year => load.ScaledAnnualAverageMultiYear.GetMultiplierForYear(year)).Max()
                    : 1m;

                if (load is Electric e1) {
                    if (e1.IsAc) ac += e1.ScaledPeak * multiplier;
                    else dc += e1.ScaledPeak * multiplier;
                } else if (load is DeferrableClassic) defInd = i;
            }

            // Flywheel storage counts its largest parasitic load as extra load on its bus.
            foreach (Storage.Storage s in p.Storage) 
                if (s.Model is FlywheelEnergyModel fly) {
                    if (s.IsAc) ac += fly.ParasiticLoad.Max();
                    else dc += fly.ParasiticLoad.Max();
                }

            // Other generators count as available supply only when none of their schedule slots is
            // 1, they have no maintenance downtime and their fuel quantity is not limited. Each
            // adds its smallest capacity option to the AC or DC total.
            foreach (Generator g in p.Generators) {
                if (ReferenceEquals(g, this)) continue;
                    
                if (g.Schedule.Any(arr => arr.Any(elem => elem == 1))) continue;
                
                if (g.Maintenance.UseMaintenanceSchedule && g.Maintenance.MaintenanceItems.Any(i => i.Downtime > 0))
                    continue;
                if (g.FuelResource?.LimitQuantity ?? false) continue;
                if (g.IsAc) othParasitic += g.CapacityOptimization.Min();
                else oth += g.CapacityOptimization.Min();
                
            }

            // EV charger peaks are always counted on the AC bus.
            foreach (EvCharger ev in p.EvChargers) ac += ev.PeakPower;

            // Re-labels the totals from this generator's point of view: "ac" means its own bus and
            // "dc" means the opposite bus, whichever of AC or DC that is.
            var acPeak = IsAc ? ac : dc;
            var acGen = IsAc ? othParasitic : oth;
            var dcPeak = IsAc ? dc : ac;
            var dcGen = IsAc ? oth : othParasitic;

            rv += acPeak - acGen;
            // The opposite bus's net load is carried across the converter. For example, 90 kW
            // through a 90% efficient converter becomes 100 kW.
            rv += reflectedLoad(IsAc, !IsAc, dcPeak - dcGen, p.Converter);

            // The reserve for load peaks is the larger of the own-bus peak and the reflected
            // opposite-bus peak, times the sum of the peak and timestep reserve percentages. For
            // example, 200 kW at 10% + 5% gives 30 kW.
            var opPeak = Math.Max(acPeak, reflectedLoad(IsAc, !IsAc, dcPeak, p.Converter)) * (p.SimulationParameters.Constraints.OperatingReserveLoadPeakSensitivity[0] + p.SimulationParameters.Constraints.OperatingReserveLoadTimestepSensitivity[0]) / 100m;
            var opDef = 0.0m;
            // The deferrable load's reserve is its largest monthly value, or if none is positive
            // its scaled annual average, divided by 24. It is raised to at least its minimum-load
            // percentage of its peak.
            if (defInd >= 0) {
                DeferrableClassic def = p.LoadFancy[defInd] as DeferrableClassic;
                if (def.MonthlyLoads.Max() > 0) opDef = (decimal)(def.MonthlyLoads.Max() / 24d);
                else opDef = def.ScaledAnnualAverageSensitivity.Max() / 24.0m;
                opDef = Math.Max(opDef, def.MinimumLoadRatioSensitivity.Max() / 100 * def.PeakLoadSensitivity.Max());
            }
            rv += Math.Max(opPeak, opDef);

            // Only solar reserve above 100% adds capacity, and only the excess counts: 150% on 200
            // kW of PV adds 100 kW.
            if (p.SimulationParameters.Constraints.OperatingReserveSolarSensitivity.Max() > 100) {
                decimal peakPv = p.Pvs.Sum(pv => (pv.OptimizationVariable.SearchSpace as SearchSpace<decimal>).Values.Max());
                rv += peakPv * (p.SimulationParameters.Constraints.OperatingReserveSolarSensitivity.Max() / 100m - 1);
            }

            if (p.SimulationParameters.Constraints.OperatingReserveWindSensitivity.Max() > 100) {
                // Peak wind is the largest turbine quantity option times the turbine capacity,
                // summed over all turbines.
                decimal peakWind = p.WindTurbines.Sum(wt => wt.QuantityOptimization.Max() * wt.Capacity);
                rv += peakWind * (p.SimulationParameters.Constraints.OperatingReserveWindSensitivity.Max() / 100m - 1);
            }

            // Rounds up to two significant digits: 1234 gives a step of 100 and becomes 1300, 47
            // stays 47, and 0.5 stays 0.5. Zero or negative results become 0, because Log10 needs
            // a positive value.
            if (rv > 0) {
                decimal mag = (decimal)Math.Pow(10, Math.Floor(Math.Log10((double)rv)) - 1);
                rv = Math.Ceiling(rv / mag) * mag;
            } else rv = 0;

            if (rv != _oldRv) {
                _oldRv = rv;
                _pauseOnFuelCurveChange = true;
                // Written to the backing fields rather than through the property setters, so no
                // fixed-capacity or reference-capacity change events fire here.
                _capacity[0] = rv;
                _fixedCapacity = rv;
                _fuelCurveReferenceCapacity = rv;

                var eta1 = 2.322m;
                // Piecewise in rv, with branch edges at the values shown: a constant below the
                // first edge, a different power law in each of the middle two ranges, and a
                // constant from 2250 upward.
                var eta2 = (decimal)(rv < 52.0442m
                    ? 0.55
                    : rv < 450.7226m
                        ? 3.508893723 * Math.Pow((double)rv, -0.493016692)
                        : rv < 2250m
                            ? 0.397841161 * Math.Pow((double)rv, -0.131353258)
                            : 0.144340969642575);
                _fuelCurveSlope[0] = ConvertEfficiencyToFuelCurve(eta1);
                _fuelCurveIntercept[0] = ConvertEfficiencyToFuelCurve(eta2);

                // Replaces the points with six evenly spaced ones from 0 to rv. For example, rv
                // 100 gives outputs 0, 20, 40, 60, 80 and 100, each with fuel equal to
                // intercept·rv + slope·output.
                _fuelCurve.Clear();
                for (int i = 0; i <= 5; i++) {
                    _fuelCurve.Add(new FuelCurveElement { OutputPower = rv * i / 5, FuelConsumption = FuelCurveInterceptSensitivity[0] * rv + FuelCurveSlopeSensitivity[0] * rv * i / 5 });
                }

                _pauseOnFuelCurveChange = false;
            }
            // The guard is cleared on every path that set it, whether or not the size changed.
            _autosizeRecalculating = false;
        }

        /// <summary>
        /// Needs a FuelResource, because it is dereferenced without a check. Units "kg" use the
        /// value as computed, "m3" or "m³" are divided by density, and any other unit is divided by
        /// density and multiplied by 1000, so density must be non-zero for those units.
        /// </summary>
        private decimal ConvertEfficiencyToFuelCurve(decimal eta) {
            var c1 = eta / 1000 * 3600 / FuelResource.LowerHeatingValue;
            if (FuelResource.Units == "kg") return c1;
            if (FuelResource.Units == "m3" || FuelResource.Units == "m³") return c1 / FuelResource.Density;
            return c1 / FuelResource.Density * 1000;
        }

        /// <summary>
        /// Returns the load unchanged when both sides are on the same bus. A DC load seen from an
        /// AC generator is divided by the rectifier efficiency, and other cross-bus cases by the
        /// inverter efficiency. It returns 0 when the needed converter or a positive efficiency is
        /// absent.
        /// </summary>
        private decimal reflectedLoad(bool genAc, bool loadAc, decimal load, Converter converter) {

            if (genAc == loadAc) return load;
            if (genAc && converter != null && converter.RectifierEfficiencySensitivity[0] > 0)
                return load / (converter.RectifierEfficiencySensitivity[0] / 100);
            if (converter != null && converter.InverterEfficiencySensitivity[0] > 0)
                return load / (converter.InverterEfficiencySensitivity[0] / 100);
            return 0;

        }




        /// <summary>
        /// Collapses the cost table to one row interpolated at the given capacity, using quantity 1
        /// when autosizing. It does nothing if the table is already that single row.
        /// </summary>
        private void FixedCapacityCostTable(decimal capacity) {
            if (Autosize) capacity = 1;
            if (CostMatrix.Count == 1 && CostMatrix[0].Quantity == capacity) return;
            CostMatrix = new ObservableCollection<Cost> {
                CostUtils.InterpolateCost(CostMatrix, capacity)
            };
        }

        #region Constructor

        /// <summary>
        /// New objects run the same setup as loaded ones, so the defaults and event wiring live
        /// only in OnDeserialized.
        /// </summary>
        public Generator() {
            Schedule = ScheduleUtils.CreateEmptySchedule();
            CapacityOptimization = new Variable<decimal>();
            OnDeserialized();
        }
        #endregion

        #region OnDeserialized

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext)) {
            CostMultiYearEnabled = true;
            // Capacity is set up first, because CalculateSlopeIntercept and the reference capacity
            // below read it.
            CapacityOptimization = VariableHelper.Initialize(CapacityOptimization, 0);
            CapacityOptimization.Disabled = Autosize;

            SubstitutionRatioSensitivity = VariableHelper.Initialize(SubstitutionRatioSensitivity, 8.5m);
            DeratingFactorSensitivity = VariableHelper.Initialize(DeratingFactorSensitivity, (decimal)70.0);
            MinimumFossilFractionSensitivity = VariableHelper.Initialize(MinimumFossilFractionSensitivity, (decimal)(20.0));
            HeatRecoveryRatioSensitivity = VariableHelper.Initialize(HeatRecoveryRatioSensitivity, (decimal)(0.0));
            FuelCurveSlopeSensitivity = VariableHelper.Initialize(FuelCurveSlopeSensitivity, (decimal)0.27);
            FuelCurveInterceptSensitivity = VariableHelper.Initialize(FuelCurveInterceptSensitivity, (decimal)0.04);
            LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 15000);
            // The minimum load ratio is set before the default quadratic coefficients, because
            // their setters and CalculateSlopeIntercept read its first element.
            MinimumLoadRatioSensitivity = VariableHelper.Initialize(MinimumLoadRatioSensitivity, 25);
            MinimumRuntimeSensitivity = VariableHelper.Initialize(MinimumRuntimeSensitivity, 0);
            FuelCurve ??= new ObservableCollection<FuelCurveElement>();

            // All-zero coefficients are treated as unset. The explicit call afterwards fills the
            // derived slope and intercept even when the nonlinear curve is off, since the setters
            // then skip it.
            if (NonlinearX0 == 0 && NonlinearX1 == 0 && NonlinearX2 == 0) {
                NonlinearX2 = 0.4444m;
                NonlinearX1 = 0.2016m;
                NonlinearX0 = 0.1784m;
                CalculateSlopeIntercept();
            }
            // Resets the stored reference capacity to the largest capacity option, or 0 when there
            // are none.
            FuelCurveReferenceCapacity = CapacityOptimization?.Count is null or 0 ? 0 : CapacityOptimization.Max();

            // Editing a point's values and adding or removing points both trigger a refit.
            FuelCurve.ChildrenPropertyChanged((sender, args) => OnFuelCurveChange());
            FuelCurve.CollectionChanged += (sender, args) => OnFuelCurveChange();

            PropertyChanged += (sender, args) => {
                if (args.PropertyName == nameof(FuelCurveReferenceCapacity)) OnFuelCurveChange();
                // Rechecked on every property change of this generator: a biofuel resource
                // together with biogas co-firing produces a warning, and otherwise the warning is
                // cleared.
                if (FuelResource != null && FuelResource.BioFuel && IsCofiredWithBiogas) {
                    SetErrors(new List<string> { "Can't have biofuel and cofire with biogas." }, nameof(IsCofiredWithBiogas), ErrorClassification.Warning);
                } else ClearErrors(nameof(IsCofiredWithBiogas));
            };

            ResourceName ??= FuelResource?.Name;

            Maintenance ??= new MaintenanceSchedule();
            // Moves any older maintenance list into Maintenance. Afterwards only Maintenance holds
            // it.
            Maintenance.Convert(_maintenanceSchedule);
            _maintenanceSchedule = null;

            // old files
            if (IsFixedCapacity) FixedCapacityCostTable(FixedCapacity);
            // Seeds the last autosize result from the loaded capacity, so the next
            // AutosizeRecalculate rewrites the curve only if the size actually changes.
            if (Autosize) _oldRv = _capacity[0];
        }
        #endregion

        #region IPrepareForCalculate
        /// <summary>
        /// Autosizing runs first so that any new fixed capacity is in place before the cost table
        /// is checked. Fixed capacity then requires exactly one cost row, with quantity 1 under
        /// autosize or FixedCapacity otherwise, the same rule FixedCapacityCostTable applies. The
        /// code reads CostMatrix[0], so the table must not be empty.
        /// </summary>
        public void PrepareForCalculate(SolviVelblem p) {
            if (_autosize) AutosizeRecalculate(p);
            if (IsFixedCapacity) {
                if (CostMatrix.Count != 1) {
                    // Keeps the first row and removes all the rest.
                    Trace.WriteLine($"Generator {Name} is fixed capacity but cost table has length {CostMatrix.Count}. Trimming...");
                    while (CostMatrix.Count > 1) CostMatrix.RemoveAt(1);
                }
                if (Autosize) {
                    if (CostMatrix[0].Quantity != 1) {
                        Trace.WriteLine($"Generator {Name} is Autosize and FixedCapacity but CostMatrix[0].Quantity != 1. Fixing...");
                        // The single row is corrected in place and the change is logged through
                        // Trace.
                        CostMatrix[0].Quantity = 1;
                    }
                }
                else if (CostMatrix[0].Quantity != FixedCapacity) {
                    Trace.WriteLine($"Generator {Name} is fixed capacity but CostMatrix[0].Quantity != FixedCapacity. Fixing...");
                    // A fixed-capacity row must carry the fixed capacity as its quantity, so a
                    // mismatch is overwritten and logged.
                    CostMatrix[0].Quantity = FixedCapacity;
                }
            }
        }
        #endregion
    }
}
