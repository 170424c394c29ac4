using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using BelviNia.Model.Optimization;
using BelviNia.Utils;
using MathNet.Numerics;
using MathNet.Numerics.LinearRegression;

namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    /// Represents an Energy Storage device based operating using kinetics.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Modified Kibam")]
    // ReSharper disable once InconsistentNaming
    public class ModifiedKibamEnergyModel : EnergyModel
    {
        private decimal _q;
        private decimal _r0;
        private decimal _k;
        private decimal _v0;
        private decimal _c;
        private int _randomSeed;
        private decimal _cycleLifeA;
        private decimal _cycleLifeBeta;
        private decimal _capacityTemperatureD0;
        private decimal _capacityTemperatureD1;
        private decimal _capacityTemperatureD2;
        private bool _ignoreCapacityVsTemperatureInModel;
        private decimal _arrheniusDegredationD;
        private decimal _arrheniusDegredationB;
        private Variable<decimal> _capacityDegradationLimit;
        private decimal _maximumOperatingTemperature;
        private ObservableCollection<CapacityTemperatureEntry> _capacityVsTemperatureTable;
        private ObservableCollection<LifetimeTemperatureEntry> _lifetimeVsTemperatureTable;
        private Variable<decimal> _thermalH;
        private Variable<decimal> _thermalCSpecific;
        private bool _ignoreTemperatureEffectOnLifetime;
        private decimal _simpleLifetimeInYears;
        private decimal _minimumOperatingTemperature;
        private bool _useFixedTemperature;
        private Variable<decimal> _fixedTemperature;
        private Variable<decimal> _otherLosses;
        private decimal _capacityDegradationLimitForFitCyclelifetimeModel;
        private decimal _capacityDegradationLimitForFitLifetimeTemperatureModel;
        private bool _additiveEndOfLifeCalculation;
        private decimal _mass;
        private bool _degradationUsesNominalSoc;
        private decimal _estimatedThroughputKwh;

        /// <summary>
        /// Creates an Instance.
        /// </summary>
        public ModifiedKibamEnergyModel()
        {
            OnDeserialized(new StreamingContext());
        }

        
        /// <summary>
        ///     Initializes members after deserialization.
        /// </summary>
        [OnDeserialized]
        [SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "Runs after deserialization")]
        private void OnDeserialized(StreamingContext context = default)
        {
            CapacityVsTemperatureTable = CapacityVsTemperatureTable ?? new ObservableCollection<CapacityTemperatureEntry>();
            LifetimeCurve = LifetimeCurve ?? new ObservableCollection<LifetimeCurveEntry>();
            LifetimeVsTemperatureTable = LifetimeVsTemperatureTable ?? new ObservableCollection<LifetimeTemperatureEntry>();

            ThermalH = VariableHelper.Initialize(ThermalH, 0M);
            ThermalCSpecific = VariableHelper.Initialize(ThermalCSpecific, 0M);
            CapacityDegradationLimit = VariableHelper.Initialize(CapacityDegradationLimit, 0M);

            InitialStateOfCharge = VariableHelper.Initialize(InitialStateOfCharge, 0);
            FixedTemperature = VariableHelper.Initialize(FixedTemperature, 20);
            OtherLosses = VariableHelper.Initialize(OtherLosses, 0);

            if (CapacityDegradationLimitForFitCyclelifetimeModel == Constants.CommonZeroValue)
                CapacityDegradationLimitForFitCyclelifetimeModel = CapacityDegradationLimit[0];
            if (CapacityDegradationLimitForFitLifetimeTemperatureModel == Constants.CommonZeroValue)
                CapacityDegradationLimitForFitLifetimeTemperatureModel = CapacityDegradationLimit[0];

            if (EstimatedThroughputKwh == Constants.CommonZeroValue)
                EstimatedThroughputKwh = CalculateEstimatedThroughtputKwh();
        }

        /// <summary>
        /// Notifies the ui of changes.
        /// </summary>
        public void Update()
        {
            RaisePropertyChanged("");
        }

        /// <summary>
        /// Gets or sets the R0 Kibam Constant. (Ohm)
        /// </summary>
        [DataMember]
        public decimal R0
        {
            get { return _r0; }
            set
            {
                if (Set(ref _r0, value))
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "effective series resistance"), "R0");
            }
        }

        /// <summary>
        /// Gets or sets the Nominal voltage. (RatedVoltage, Vdc)
        /// </summary>
        [DataMember]
        public decimal V0
        {
            get { return _v0; }
            set
            {
                if (Set(ref _v0, value))
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "nominal voltage"), "V0");
                RaisePropertyChanged("NominalCapacityKwh");
            }
        }

        /// <summary>
        /// Gets the Voltage.
        /// </summary>
        public override decimal? Voltage => UseStringSize ? StringSize * V0 : null;

		/// <summary>
		/// Gets or sets the Q Kibam Constant. (/kWh)
		/// </summary>
		[DataMember]
		public decimal Q
        {
            get { return _q; }
            set
            {
                if (Set(ref _q, value))
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "maximum capacity"), "Q");
                RaisePropertyChanged("NominalCapacityKwh");
            }
        }

		/// <summary>
		/// Gets or sets the k Kibam Constant. (/hr)
		/// </summary>
		[DataMember]
		public decimal K
        {
            get { return _k; }
            set
            {
                if (Set(ref _k, value))
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "rate constant"), "K");
            }
        }

		/// <summary>
		/// Gets or sets the c Kibam Constant. (Unitless)
		/// </summary>
		[DataMember]
		public decimal C
        {
            get { return _c; }
            set
            {
                if (Set(ref _c, value))
                    SetErrors(ValidationUtils.CheckMinMax(value, Constants.CommonZeroValue, 1, "capacity ratio"), "C");
            }
        }

        /// <summary>
        ///     Gets the NominalCapacityKwh.(Kwh)
        /// </summary>
        public override decimal NominalCapacityKwh => _v0 * _q / 1000;

// ReSharper disable once InconsistentNaming

        
        private decimal CircuitModelMaximumCurrent => _r0 != 0 ? (_v0 / (2 * _r0))  // Max Power Point
            : 999e18M;

        /// <summary>
        /// Random seed for the metaposa optimization.
        /// </summary>
        [DataMember]
        public int RandomSeed
        {
            get { return _randomSeed; }
            set { Set(ref _randomSeed, value); }
        }

        /// <summary>
        ///     Fits the defined battery to the modified kibam model.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="progress"></param>
        public bool FitModifiedKibamModel(CancellationToken cancellationToken, IProgress<int> progress)
        {
            if (_v0 == 0)
                return false;
            if (CapacityCurve.Count < 4)
                return false;
            if (CapacityCurve.Max(r => r.Current) == 0)
                return false;

            try
            {
                var p = CapacityCurve.Select(r => (double)r.Current).ToArray();
                var Qdata = CapacityCurve.Select(r => (double)r.Capacity).ToArray();

                // polynomial fit, order 3, by minimum norm of least squared errors
                // the regression is linear, using linear solver by QR decomposition
                var coeff = Fit.Polynomial(p, Qdata, 3, DirectRegressionMethod.QR);

                // The cubic fit's constant term is the capacity extrapolated to zero current, in
                // Wh, so dividing by V0 gives Q in Ah; for example 10,000 Wh at 48 V gives Q of
                // about 208.3.
                _q = (decimal)coeff[0] / _v0;
                // At maximum power transfer R0 equals V0^2 / (4 P), so the largest measured power
                // bounds R0 from above; this bound is the search scale for R0, not a hard limit.
                var maxR0 = Math.Pow((double)_v0, 2) / (4 * (double)CapacityCurve.Max(r => r.Current));

                // The start values and scales are ordered R0, c, k, matching the order TestBattery
                // reads them in and the order the solution is copied back below.
                var inits = new[] { 1e-9, 0.0, 1e-9 };
                var scales = new[] { maxR0, 1, 100 };

                // The solver draws from a generator seeded with RandomSeed, so repeating a fit
                // with the same seed and the same curve gives the same constants.
                var meta = new MetaAmoeba(TestBattery, 3, 3, inits, scales, 100, new Random(_randomSeed));
                meta.Solve(cancellationToken, progress);

                // The constants are written straight to the fields, which skips validation and
                // change notification; the single RaisePropertyChanged after the try block is the
                // only notification sent.
                _r0 = (decimal)meta.Solution[0];
                _c = (decimal)meta.Solution[1];
                _k = (decimal)meta.Solution[2];
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
                return false;
            }

            RaisePropertyChanged("FitModifiedKibamModel");

            return true;
        }

        /// <summary>
        /// This is the objective for the fit: it returns the summed squared capacity error across
        /// the capacity curve, and double.MaxValue for any point outside the physical range.
        /// </summary>
        private double TestBattery(double[] x)
        {
            var r0 = (decimal)x[0];
            var c = (decimal)x[1];
            var k = (decimal)x[2];

            // Rejecting out-of-range candidates with MaxValue keeps the search inside 0 <= c <= 1
            // with k and R0 non-negative; no other bound is applied.
            if (c < 0 || c > 1 || k < 0 || r0 < 0) return double.MaxValue;

            decimal qOut;
            var finalError = 0.0;

            foreach (var r in CapacityCurve)
            {
                // Each measured capacity is passed in as the starting guess for its own point, so
                // the fixed-point iteration starts near the answer.
                var err = SimBattery(r.Current, r.Capacity, r0, _v0, c, k, _q, out qOut);

                // A single point with no physical solution discards the whole candidate, even when
                // the other points fit well.
                if (err < 0) return double.MaxValue;

                finalError += Math.Pow((double)(qOut - r.Capacity),2);
            }

            return finalError;
        }

        /// <summary>
        /// Integrator function for model, uses Model specific variables for solution constants
        /// </summary>
        public int SimBattery(decimal p, out decimal qOut)
        {
            // With no measured value available, half of Q is used as the starting guess for the
            // iteration.
            return SimBattery(p, _q / 2, _r0, _v0, _c, _k, _q, out qOut);
        }

        /// <summary>
        ///     Integrator function for battery model
        /// </summary>
        /// <param name="p">Power setpoint (kW)</param>
        /// <param name="qguess"> Capacity guess (kWh) </param>
        /// <param name="r0">R0 value</param>
        /// <param name="v0">V0 value</param>
        /// <param name="cc">C value</param>
        /// <param name="k">K value</param>
        /// <param name="q">capacity</param>
        /// <param name="qOut">calculated capacity (kWh)</param>
        /// <returns>error if negative</returns>
        private int SimBattery(decimal p, decimal qguess, decimal r0, decimal v0, decimal cc, decimal k, decimal q,
            out decimal qOut)
        {
            qOut = 0.0M;

            // A zero capacity returns success with qOut of 0, so callers cannot tell it apart from
            // a real zero result.
            if (q == 0) return 0; // catch div 0

            // Zero or negative power means no draw, so the full stored energy Q * V0 is reported.
            if (p <= 0)
            {
                qOut = q * v0;
                return 0;
            }

            // The iteration below divides by g, which is zero for every input when c is 0 or k is
            // 0, so both are rejected first.
            if (cc == 0.0M || k == 0.0M)
                return -1; // this is an error, but if we got here, set to min and return error

            // from Matlab: syms P V0 R0 I positive
            // from Matlab: [imax,~] = solve([I == (V0 - V)/R0, I*V == P],[I,V]);

            decimal i;
            // With no series resistance there is no voltage drop, so the current is simply P / V0.
            if (r0 == 0)
                // I = P / V0
                i = p / v0;
            else
            {
                // The current comes from R0 I^2 - V0 I + P = 0, which has a real root only while
                // V0^2 >= 4 R0 P; above that power the battery cannot deliver P at all.
                if (Math.Pow((double) v0, 2) - (double) (4 * r0 * p) < 0)
                    // sqrt of negative means the V equation is non-physical at this power
                    return -1;

                i = (-v0 + (decimal)Math.Sqrt(Math.Pow((double)v0, 2) - (double)(4 * r0 * p))) / (-2 * r0);
            }

            // This guards the divisions by i in the loop; here qOut is already 0.
            if (i == 0)
            {
                qOut = default;
                return 0;
            }

            var kx = k;
            var qNew = 0.000M;

            // iteration limit 10,000
            for (var n = 0; n < 10000; n++)
            {
                // ee is the discharge time implied by the current capacity guess; the loop repeats
                // until the KiBaM capacity at that time agrees with the guess to within 0.001.
                var ee = qguess / i;
                var g = 1.0M - (decimal)Math.Exp((double)(-kx * ee)) + cc * (kx * ee - 1.0M + (decimal)Math.Exp((double)(-kx * ee)));
                qNew = kx * cc * q * ee / g;

                // After 10,000 passes without converging, the last iterate is used anyway and
                // success is still returned.
                if (Math.Abs(qNew - qguess) < 0.001M)
                    break;
                qguess = qNew;
            }

            // The terminal voltage under load scales the charge result to energy, so qOut is in
            // the same energy units as the capacity curve.
            var vOut = v0 - i * r0;

            qOut = vOut * qNew;

            return 0;
        }


        #region Thermal Model Parameters

        /// <summary>
        /// Gets or sets a value indicating whether to use a fixed temperature.
        /// </summary>
        [DataMember]
        public bool UseFixedTemperature
        {
            get { return _useFixedTemperature; }
            set
            {
                if (Set(ref _useFixedTemperature, value))
                {
                    // A fixed temperature and the thermal parameters are mutually exclusive: only
                    // the fixed temperature is enabled when UseFixedTemperature is on, and only
                    // the thermal parameters when it is off.
                    _fixedTemperature?.SetDisabled(!_useFixedTemperature);
                    _thermalH?.SetDisabled(_useFixedTemperature);
                    _thermalCSpecific?.SetDisabled(_useFixedTemperature);
                }
            }
        }

        /// <summary>
        /// Gets or sets the fixed temperature value (deg C).
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Fixed battery temperature", Unit = "C")]
        [DataMember]
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Required by use case")]
        public Variable<decimal> FixedTemperature
        {
            get { return _fixedTemperature; }
            set
            {
                if (Set(ref _fixedTemperature, value))
                {
                    _fixedTemperature?.SetDisabled(!_useFixedTemperature);
                    // The checker reads the operating limits each time it runs, so changing either
                    // limit only needs a call to Check, as those setters do.
                    _fixedTemperature?.SetValueChecker(arg =>
                        ValidationUtils.CheckMinMax(arg, MinimumOperatingTemperature, MaximumOperatingTemperature, "battery temperature"));
                }
            }
        }

        /// <summary>
        /// Gets or sets other losses as percent of 100.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Other round-trip losses", Unit = "%")]
        [DataMember]
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Required by use case")]
        public Variable<decimal> OtherLosses
        {
            get { return _otherLosses; }
            set
            {
                if (Set(ref _otherLosses, value))
                {
                    _otherLosses?.SetValueChecker(arg =>
                        ValidationUtils.CheckMinMax(arg, 0.0M, 100.0M, "other losses"));
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the conductance value (W/K).
        /// </summary>
        [DesignVariable( DecisionKind.Sensitivity, "Thermal Conductance", Unit="W/K" )]
        [DataMember]
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Required by use case")]
        public Variable<decimal> ThermalH
        {
            get { return _thermalH; }
            set
            {
                if (Set(ref _thermalH, value))
                {
                    _thermalH?.SetDisabled(_useFixedTemperature);
                    _thermalH?.SetValueChecker(arg => ValidationUtils.CheckMin(arg, Constants.CommonZeroValue, "thermal conductance"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the specific heat capacity value (J/kgK).
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Heat Capacity", Unit = "J/kgK")]
        [DataMember]
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Required by use case")]
        public Variable<decimal> ThermalCSpecific
        {
            get { return _thermalCSpecific; }
            set
            {
                if (Set(ref _thermalCSpecific, value))
                {
                    // Unlike the other Variable setters, this one has no null check, so assigning
                    // null throws.
                    _thermalCSpecific.SetDisabled(_useFixedTemperature);
                    _thermalCSpecific.SetValueChecker(arg => ValidationUtils.CheckMin(arg, 0.0M, "specific heat capacity"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum operating temperature (deg C).
        /// </summary>
        [DataMember]
        public decimal MaximumOperatingTemperature
        {
            get { return _maximumOperatingTemperature; }
            set
            {
                if (Set(ref _maximumOperatingTemperature, value))
                {
                    // Both limits are checked again on every change so that the error on the other
                    // limit clears once they are back in order.
                    SetErrors(ValidationUtils.CheckMin(_maximumOperatingTemperature, _minimumOperatingTemperature, "maximum operating temperature"), "MaximumOperatingTemperature");
                    SetErrors(ValidationUtils.CheckMax(_minimumOperatingTemperature, _maximumOperatingTemperature, "minimum operating temperature"), "MinimumOperatingTemperature");
                    // This throws if FixedTemperature is still null, for example when a
                    // temperature limit is set before OnDeserialized has run.
                    FixedTemperature.Check();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum operating temperature (deg C).
        /// </summary>
        [DataMember]
        public decimal MinimumOperatingTemperature
        {
            get { return _minimumOperatingTemperature; }
            set
            {
                if (Set(ref _minimumOperatingTemperature, value))
                {
                    SetErrors(ValidationUtils.CheckMax(_minimumOperatingTemperature, _maximumOperatingTemperature, "minimum operating temperature"), "MinimumOperatingTemperature");
                    SetErrors(ValidationUtils.CheckMin(_maximumOperatingTemperature, _minimumOperatingTemperature, "maximum operating temperature"), "MaximumOperatingTemperature");
                    FixedTemperature.Check();
                }
            }
        }

        /// <summary>
        /// Gets or sets the mass of the battery in kg.
        /// </summary>
        [DataMember]
        public decimal Mass
        {
            get { return _mass; }
            set { Set(ref _mass, value); }
        }

        #endregion

        #region Battery Lifetime Parameters


        /// <summary>
        /// Gets or sets cycle life equation A.
        /// </summary>
        [DataMember]
        public decimal CycleLifeA
        {
            get { return _cycleLifeA; }
            set
            {
                if (Set(ref _cycleLifeA, value))
                    SetErrors(ValidationUtils.CheckMinMax(value, Constants.CommonZeroValue, 1, "cycle life coefficient A"), "CycleLifeA");
            }
        }

        /// <summary>
        /// Gets or sets cycle life equation Beta (a.k.a b) ( Ahr = A* pow(DOD, beta))
        /// </summary>
        [DataMember]
        public decimal CycleLifeBeta
        {
            get { return _cycleLifeBeta; }
            set
            {
                if (Set(ref _cycleLifeBeta, value))
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "cycle life exponent beta"), "CycleLifeBeta");
            }
        }

        /// <summary>
        /// Gets the degradationLimit percentage when fitting a cycle-lifetime curve.
        /// </summary>
        [DataMember]
        public decimal CapacityDegradationLimitForFitCyclelifetimeModel
        {
            get { return _capacityDegradationLimitForFitCyclelifetimeModel; }
            set
            {
                if (Set(ref _capacityDegradationLimitForFitCyclelifetimeModel, value))
                    SetErrors(ValidationUtils.CheckMinMax(value, 0, 100, "degradation limit for fitting the cycle life model"), "CapacityDegradationLimitForFitCyclelifetimeModel");
            }
        }

        /// <summary>
        /// Gets the throughput estimated from fitted model parameters.
        /// </summary>
        [DataMember]
        public decimal EstimatedThroughputKwh
        {
            get { return _estimatedThroughputKwh; }
            set
            {
                // The value is revalidated on every assignment, even an unchanged one, and it must
                // be strictly positive.
                Set(ref _estimatedThroughputKwh, value);
                SetErrors(ValidationUtils.CheckMinStrict(value, Constants.CommonZeroValue, "Estimated lifetime throughput (kWh)"), nameof(EstimatedThroughputKwh));
            }
        }

        /// <summary>
        /// Calculates the estimated throughput in kWh from the cycle-lifetime exponential parameters.
        /// </summary>
        public decimal CalculateEstimatedThroughtputKwh()
        {
            try
            {
                // Below beta = 2 the closed form integrates damage over depth of discharge down to
                // the minimum SoC; the (2 - beta) divisor is why beta = 2 is switched to the other
                // form.
                if (CycleLifeBeta < 2)
                    return CapacityDegradationLimitForFitCyclelifetimeModel / 100M * NominalCapacityKwh / (CycleLifeA * (1M - MinimumStateOfCharge[0] / 100M) * (2 - CycleLifeBeta))
                       * (decimal) Math.Pow(1 - (double) MinimumStateOfCharge[0] / 100, 2 - (double) CycleLifeBeta);
                else
                    return CapacityDegradationLimitForFitCyclelifetimeModel / 100M * NominalCapacityKwh / CycleLifeA
                        * (decimal)Math.Pow((1 - (double)MinimumStateOfCharge.Max() / 100) / 2, 1 - (double)CycleLifeBeta);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine($"Modified Kibam CalculateEstimatedThroughputKwh failed: {e}");
                // Any arithmetic failure, for example CycleLifeA of 0, yields 0, which the
                // EstimatedThroughputKwh validation then flags as an error.
                return 0;
            }
        }

        /// <summary>
        /// Fits the cycle-lifetime curve to A*DOD^Beta.
        /// </summary>
        public void FitCyclelifetimeModel(decimal degradationLimit)
        {
            if (LifetimeCurve.Count == 0)
                return;
            if (LifetimeCurve.Count == 1)
            {
                var entry = LifetimeCurve[0];
                // Depth of discharge is a percentage, so 5,000 cycles at 80% give 4,000
                // full-equivalent cycles.
                var throughput = entry.CyclesToFailure * (entry.DepthOfDischarge / 100) ;
                if (throughput == 0)
                    return;
                // With one point, beta is fixed at 1 and A is the degradation fraction per full
                // cycle; for example a 20% limit over 4,000 cycles gives A = 0.00005.
                _cycleLifeA = degradationLimit / 100 / throughput;
                _cycleLifeBeta = 1;

                RaisePropertyChanged("FitCyclelifetimeModel");

                return;
            }

            // Taking logs turns fraction = A * DOD^beta into a straight line, with ln A as the
            // intercept and beta as the slope.
            var x = LifetimeCurve.Select( r => Math.Log((double)r.DepthOfDischarge / 100)).ToArray();  // Normalized DOD
            var y = LifetimeCurve.Select( r => Math.Log((double)degradationLimit / 100 / (double)r.CyclesToFailure)).ToArray(); // Throughput fraction

            var coeff = Fit.Line(x, y);

            if (!FitIsValid(coeff))
                return;
            // Clamp linear a coefficient to avoid Inf
            if (coeff.Item1 > Math.Log(7.922816251426434E+28))
                return;

            // The cycle life values here go through their validating setters, unlike the
            // single-point branch above, which writes the fields directly.
            CycleLifeA = (decimal)Math.Exp(coeff.Item1);
            CycleLifeBeta = (decimal)coeff.Item2;

            RaisePropertyChanged("FitCyclelifetimeModel");
        }

        /// <summary>
        /// Calculated the cycles-to-failure of the model at a depth of discharge.
        /// </summary>
        /// <param name="dod">Integer number percent percent as defined by the DegradationLimit.</param>
        /// <param name="degradationLimit">Integer number percent percent as defined by the DegradationLimit.</param>
        public decimal CyclesToFailure(decimal dod, decimal degradationLimit)
        {
            // The damage per cycle at this depth is A * (dod/100)^beta, and the cycles to failure
            // are the limit fraction divided by it; zero damage returns 0 rather than infinity.
            var th = _cycleLifeA * (decimal) Math.Pow((double)dod / 100, (double)_cycleLifeBeta);

            if (th != 0)
                return degradationLimit / 100 / th;

            return 0;
        }

        #endregion

        #region Battery Capacity Curve Parameters

        /// <summary>
        /// Gets or sets a value indicating whether to use the capacity versus temperature table from the battery, or to ignore it.
        /// </summary>
        [DataMember]
        public bool IgnoreCapacityVsTemperatureInModel
        {
            get { return _ignoreCapacityVsTemperatureInModel; }
            set { Set(ref _ignoreCapacityVsTemperatureInModel, value); }
        }

        /// <summary>
        /// Gets or sets the d0 constant.
        /// </summary>
        [DataMember]
        public decimal CapacityTemperatureD0
        {
            get { return _capacityTemperatureD0; }
            set
            {
                if (Set(ref _capacityTemperatureD0, value))
                    CheckCapacityTemperatureCurve();
            }
        }

        /// <summary>
        /// Gets or sets the d1 constant.
        /// </summary>
        [DataMember]
        public decimal CapacityTemperatureD1
        {
            get { return _capacityTemperatureD1; }
            set
            {
                if (Set(ref _capacityTemperatureD1, value))
                    CheckCapacityTemperatureCurve();
            }
        }

        /// <summary>
        /// Gets or sets the d2 constant.
        /// </summary>
        [DataMember]
        public decimal CapacityTemperatureD2
        {
            get { return _capacityTemperatureD2; }
            set
            {
                if (Set(ref _capacityTemperatureD2, value))
                {
                    SetErrors(ValidationUtils.CheckMaxStrict(value, Constants.CommonZeroValue, "quadratic coefficient 'fitted d2'"), "CapacityTemperatureD2");
                    CheckCapacityTemperatureCurve();
                }
            }
        }

        private void CheckCapacityTemperatureCurve()
        {
            // The checks only apply to a downward-opening parabola; the D2 setter already flags a
            // non-negative D2.
            if (_capacityTemperatureD2 >= Constants.CommonZeroValue)
                return;

            // This is the vertex of the quadratic, where capacity peaks; it counts only when it
            // lies strictly inside the operating range.
            var xMax = -CapacityTemperatureD1 / (2 * CapacityTemperatureD2);

            decimal rcMax;
            if (MinimumOperatingTemperature < xMax && xMax < MaximumOperatingTemperature)
                rcMax = RelativeCapacityAtTemperature(xMax);
            else
                rcMax = Math.Max(RelativeCapacityAtTemperature(MinimumOperatingTemperature), RelativeCapacityAtTemperature(MaximumOperatingTemperature));
            var rcMin = Math.Min(RelativeCapacityAtTemperature(MinimumOperatingTemperature), RelativeCapacityAtTemperature(MaximumOperatingTemperature));

            // Across the operating range, the peak multiplier must lie in [1, 1.5] and the lowest
            // in [0, 1].
            SetErrorsCapacityTemperatureCurve(ValidationUtils.CheckMinMax(rcMax, 1.0M, 1.5M, "maximum temperature capacity multiplier function value"));
            SetErrorsCapacityTemperatureCurve(ValidationUtils.CheckMinMax(rcMin, Constants.CommonZeroValue, 1.0M, "minimum temperature capacity multiplier function value"));
        }

        /// <summary>
        /// The same errors are set on all three coefficients, because the fault belongs to the
        /// curve as a whole.
        /// </summary>
        private void SetErrorsCapacityTemperatureCurve(List<string> errors)
        {
            SetErrors(errors, "CapacityTemperatureD0");
            SetErrors(errors, "CapacityTemperatureD1");
            SetErrors(errors, "CapacityTemperatureD2");
        }

        /// <summary>
        /// Gets or sets the capacity vs temperature table.
        /// </summary>
        [DataMember]
        public ObservableCollection<CapacityTemperatureEntry> CapacityVsTemperatureTable
        {
            get { return _capacityVsTemperatureTable; }
            set { Set(ref _capacityVsTemperatureTable, value); }
        }

        /// <summary>
        /// Fits the curve modifier for capacity versus temperature.
        /// </summary>
        public void FitCapacityTemperatureModel()
        {
            // Ignoring the table makes the multiplier a constant 1 at every temperature; the
            // fields are set directly without notification.
            if (_ignoreCapacityVsTemperatureInModel)
            {
                _capacityTemperatureD0 = 1;
                _capacityTemperatureD1 = 0;
                _capacityTemperatureD2 = 0;
                return;
            }
            // A quadratic needs at least three points; with fewer, the coefficients stay as they
            // were.
            if (_capacityVsTemperatureTable.Count < 3)
                return;

            var p = _capacityVsTemperatureTable.Select(r => (double)r.Temperature).ToArray();
            // Table capacities are percentages, so the fitted curve gives a fraction, with 1.0
            // meaning rated capacity.
            var capacity = _capacityVsTemperatureTable.Select(r => (double)r.Capacity / 100).ToArray();

            // polynomial fit, order 2, by minimum norm of least squared errors
            // the regression is linear, using linear solver by QR decomposition
            var coeff = Fit.Polynomial(p, capacity, 2, DirectRegressionMethod.QR);

            if (!FitIsValid(coeff))
                return;

            _capacityTemperatureD0 = (decimal)coeff[0];
            _capacityTemperatureD1 = (decimal)coeff[1];
            _capacityTemperatureD2 = (decimal)coeff[2];

            RaisePropertyChanged("FitCapacityTemperatureModel");
        }

        /// <summary>
        /// Calculates the cacapcity as a function of temperature.
        /// </summary>
        /// <param name="T"></param>
        /// <returns></returns>
        public decimal RelativeCapacityAtTemperature( decimal T )
        {
            return _capacityTemperatureD0 + _capacityTemperatureD1 * T + _capacityTemperatureD2 * (decimal) Math.Pow((double) T, 2);
        }
        #endregion

        #region Battery Lifetime Versus Temperature Parameters

        /// <summary>
        /// Gets or sets a value indicating whether to use the temperature effect on lifetime.
        /// </summary>
        [DataMember]
        public bool IgnoreTemperatureEffectOnLifetime
        {
            get { return _ignoreTemperatureEffectOnLifetime; }
            set
            {
                // When the flag is cleared, any earlier lifetime error is left as it was.
                Set(ref _ignoreTemperatureEffectOnLifetime, value);
                if (IgnoreTemperatureEffectOnLifetime)
                    SetErrors(ValidationUtils.CheckMin(_simpleLifetimeInYears, 1, "simple lifetime in years"), "SimpleLifetimeInYears");
            }
        }

        /// <summary>
        /// Gets or sets the value of the lifetime in years to use when ignoring temperature effect on lifetime.
        /// </summary>
        [DataMember]
        public decimal SimpleLifetimeInYears
        {
            get { return _simpleLifetimeInYears; }
            set
            {
                if (Set(ref _simpleLifetimeInYears, value))
                    if (IgnoreTemperatureEffectOnLifetime)
                    SetErrors(ValidationUtils.CheckMin(value, 1, "simple lifetime in years"), "SimpleLifetimeInYears");
            }
        }

        /// <summary>
        /// Gets or sets fit parameter d of Arrhenius Degradation.
        /// </summary>
        [DataMember]
        public decimal ArrheniusDegredationD
        {
            get { return _arrheniusDegredationD; }
            set
            {
                if (Set(ref _arrheniusDegredationD, value))
                {
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "temperature degradation Arrhenius' equation exponent d"), "ArrheniusDegredationD");
                    CheckLifetimeCurve();
                }
            }
        }

        /// <summary>
        /// Gets or sets fit parameter b of Arrhenius Degradation.
        /// </summary>
        [DataMember]
        public decimal ArrheniusDegredationB
        {
            get { return _arrheniusDegredationB; }
            set
            {
                if (Set(ref _arrheniusDegredationB, value))
                {
                    SetErrors(ValidationUtils.CheckMin(value, Constants.CommonZeroValue, "temperature degradation Arrhenius' equation coefficient B"), "ArrheniusDegredationB");
                    CheckLifetimeCurve();
                }
            }
        }
        
        private void CheckLifetimeCurve()
        {
            // With no positive degradation limit there is no lifetime to check.
            if (_capacityDegradationLimit == null || _capacityDegradationLimit.Min() == Constants.CommonZeroValue)
                return;
            if (MaximumOperatingTemperature + Constants.CelsiusToKelvin == 0)
                return;
            var r = _arrheniusDegredationB * (decimal)Math.Exp(-(double) (_arrheniusDegredationD / (MaximumOperatingTemperature + Constants.CelsiusToKelvin)));
            // Despite the name, this value is in hours, matching the message; it must be at least
            // 100 hours at the maximum operating temperature.
            var years = r == 0 ? decimal.MaxValue : _capacityDegradationLimit.Min() / 100 / r;
            SetErrors(ValidationUtils.CheckMin(years, 100, "battery lifetime hours at maximum operating temperature"), nameof(ArrheniusDegredationB));
            SetErrors(ValidationUtils.CheckMin(years, 100, "battery lifetime hours at maximum operating temperature"), nameof(ArrheniusDegredationD));
        }

        /// <summary>
        /// Gets or sets the lifetime vs temperature table.
        /// </summary>
        [DataMember]
        public ObservableCollection<LifetimeTemperatureEntry> LifetimeVsTemperatureTable
        {
            get { return _lifetimeVsTemperatureTable; }
            set { Set(ref _lifetimeVsTemperatureTable, value); }
        }

        /// <summary>
        /// Gets the degradationLimit percentage when fitting a cycle-lifetime curve.
        /// </summary>
        [DataMember]
        public decimal CapacityDegradationLimitForFitLifetimeTemperatureModel
        {
            get { return _capacityDegradationLimitForFitLifetimeTemperatureModel; }
            set
            {
                if (Set(ref _capacityDegradationLimitForFitLifetimeTemperatureModel, value))
                    SetErrors(ValidationUtils.CheckMinMax(value, 0, 100, "degradation limit for fitting the temperature versus lifetime model"), "CapacityDegradationLimitForFitLifetimeTemperatureModel");
            }
        }

        /// <summary>
        /// Fits the curve modifier for lifetime versus temperature.
        /// </summary>
        public void FitLifetimeTemperatureModel(decimal degradationLimit)
        {
            if (_ignoreTemperatureEffectOnLifetime)
            {
                // With the temperature effect ignored, B becomes a constant hourly rate that uses
                // up the limit in SimpleLifetimeInYears; for example 20% over 10 years gives about
                // 2.28e-6 per hour.
                _arrheniusDegredationB = _simpleLifetimeInYears == 0 ? 0 : degradationLimit / 100 / (_simpleLifetimeInYears * Constants.HoursPerYear);
                _arrheniusDegredationD = 0;
                return;
            }
            if (_lifetimeVsTemperatureTable.Count < 2)
                return;
            // The check stops a division by zero at absolute zero in the 1/T step below.
            if (_lifetimeVsTemperatureTable.Any(r => (double)r.Temperature +273.15 == 0))
                return;

            var x = _lifetimeVsTemperatureTable.Select(r => 1 / ((double)r.Temperature+273.15)).ToArray();
            // Lifetimes are given in years and converted to hours with 365 * 24 here, while
            // elsewhere Constants.HoursPerYear is used.
            var y = _lifetimeVsTemperatureTable.Select(r => Math.Log((double)degradationLimit / 100 / ((double)r.Lifetime * 365 * 24))).ToArray();
            // Y = b*exp(-A*X), ln(Y) = ln(b) -A*X

            var coeff = Fit.Line(x, y);

            if (!FitIsValid(coeff))
                return;
            // Clamp linear a coefficient to avoid Inf
            if (coeff.Item1 > Math.Log(7.922816251426434E+28))
                return;

            _arrheniusDegredationB = (decimal) Math.Exp(coeff.Item1);
            // The slope of ln(rate) against 1/T is -D, so D is the negated slope.
            _arrheniusDegredationD = (decimal) -coeff.Item2;

            CheckLifetimeCurve();

            RaisePropertyChanged("FitLifetimeTemperatureModel");
        }

        /// <summary>
        /// Calculates the lifetime as a function of temperature.
        /// </summary>
        /// <param name="T">Temperature in Celsius</param>
        /// <param name="degradationLimit">Percent capacity when lifetime ends.</param>
        /// <returns>lifetime in years</returns>
        public decimal LifetimeAtTemperature(decimal T, decimal degradationLimit)
        {
            if ((double)T + 273.15 == 0)
                return 0;
            // This uses the same Arrhenius rate as the fit: B * exp(-D / T_K), per hour.
            var r = _arrheniusDegredationB * (decimal)Math.Exp(-(double) _arrheniusDegredationD / ((double)T + 273.15));

            if (r == 0)
                return 0;
            
            return degradationLimit / 100 / r / Constants.HoursPerYear;
        }
        #endregion

        #region Battery Degradation Parameters

        /// <summary>
        /// Gets the battery degradation limit. When the battery capacity falls bellow this percentage of the initial
        /// capacity, the battery is considered too degraded to contribute to the microgrid.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Degradation limit", Unit = "%")]
        [DataMember]
        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Required by the design variable UI use case")]
        public Variable<decimal> CapacityDegradationLimit
        {
            get { return _capacityDegradationLimit; }
            set
            {
                if (Set(ref _capacityDegradationLimit, value))
                {
                    // Limits must lie strictly between 0 and 100, and a breach is classed as an
                    // error rather than a warning.
                    _capacityDegradationLimit.ErrorClassification = ModelBase.ErrorClassification.Error;
                    _capacityDegradationLimit.SetValueChecker(arg => 
                        ValidationUtils.CheckMinMaxStrict(arg, Constants.CommonZeroValue, 100.0M, "degradation limit"));
                    // A handler is added to every Variable assigned; none is ever removed from a
                    // replaced Variable, so an old one keeps notifying this model.
                    _capacityDegradationLimit.CollectionChanged += (sender, args) =>
                    {
                        RaisePropertyChanged(nameof(CapacityDegradationLimit));
                    };
                }
            }
        }

        #endregion

        /// <summary>
        ///  Gets or sets a value that selects additive end of lifetime calculation, as apposed to simultaneous eol calculation.
        /// </summary>
        [DataMember]
        public bool AdditiveEndOfLifeCalculation
        {
            get { return _additiveEndOfLifeCalculation; }
            set { Set(ref _additiveEndOfLifeCalculation, value); }
        }

        /// <summary>
        ///  Gets or sets a value that selects use of nominal capacity versus pre-dispatch soc value during degradation calculations.
        /// </summary>
        [DataMember]
        public bool DegradationUsesNominalSoc
        {
            get { return _degradationUsesNominalSoc; }
            set { Set(ref _degradationUsesNominalSoc, value); }
        }

        /// <summary>
        /// Creates a default model for this model.
        /// </summary>
        public static Storage Create(Battery b)
        {
            var storage = Storage.Create(b);

            var model = new ModifiedKibamEnergyModel
            {

                // EnergyStorageModel
                ApplyMaximumChargeCurrent = b.ApplyMaxChargeCurrent,
                MaximumChargeCurrent = b.MaxChargeCurrent,
                ApplyMaximumChargeRate = b.ApplyMaxChargeRate,
                MaximumChargeRate = b.MaxChargeRate,
                ApplyMaximumDischargeCurrent = b.ApplyMaximumDischargeCurrent,
                MaximumDischargeCurrent = b.MaxDischargeCurrent,
                CapacityCurve = b.CapacityCurve,

                // ModifiedKibamEnergyModel
                Q = b.MaximumCapacity,
                K = b.RateConstant,
                C = b.CapacityRatio,
                R0 = Constants.CommonZeroValue,
                V0 = b.NominalVoltage,
                InitialStateOfCharge = b.InitialFractionOfCapacitySensitivity,
                MinimumStateOfCharge = b.MinFractionOfCapacitySensitivity,
                ThermalCSpecific = new Variable<decimal> { 1000 },
                ThermalH = new Variable<decimal> { 800 },
                CapacityDegradationLimit = new Variable<decimal> { 0.01M },
                IgnoreCapacityVsTemperatureInModel = true,
                LifetimeCurve = new ObservableCollection<LifetimeCurveEntry>
                {
                    new LifetimeCurveEntry
                    {
                        // The manufacturer's lifetime throughput divided by nominal kWh gives full
                        // cycles at 100% depth; for model types other than 1 and 2, 1,000,000
                        // cycles stands in for no cycle wear.
                        CyclesToFailure = b.LifetimeModel == 1 || b.LifetimeModel == 2 ? b.ManufacturerLifetimeThroughputSensitivity[0] / (b.MaximumCapacity * b.NominalVoltage / 1000) : 1000000,
                        DepthOfDischarge = 100
                    }
                },
                IgnoreTemperatureEffectOnLifetime = true,
                SimpleLifetimeInYears = b.LifetimeModel == 0 || b.LifetimeModel == 2 ? b.FloatLife : 10000,
            };
            // The fits run after the initializer because they read
            // IgnoreCapacityVsTemperatureInModel, LifetimeCurve and SimpleLifetimeInYears set
            // above.
            model.FitCapacityTemperatureModel();
            model.FitCyclelifetimeModel( model.CapacityDegradationLimit[0]);
            model.FitLifetimeTemperatureModel(model.CapacityDegradationLimit[0]);
            model.CapacityDegradationLimitForFitCyclelifetimeModel = model.CapacityDegradationLimit[0];
            model.EstimatedThroughputKwh = model.CalculateEstimatedThroughtputKwh();

            storage.Model = model;

            return storage;
        }

        /// <summary>
        /// Creates a default model for this model.
        /// </summary>
        public static ModifiedKibamEnergyModel Create(Storage s)
        {
            // This cast throws InvalidCastException when the storage's model is not a
            // KineticEnergyModel.
            var modelIn = (KineticEnergyModel) s.Model;

            var model = new ModifiedKibamEnergyModel
            {

                // EnergyStorageModel
                ApplyMaximumChargeCurrent = modelIn.ApplyMaximumChargeCurrent,
                MaximumChargeCurrent = modelIn.MaximumChargeCurrent,
                ApplyMaximumChargeRate = modelIn.ApplyMaximumChargeRate,
                MaximumChargeRate = modelIn.MaximumChargeRate,
                ApplyMaximumDischargeCurrent = modelIn.ApplyMaximumDischargeCurrent,
                MaximumDischargeCurrent = modelIn.MaximumDischargeCurrent,
                CapacityCurve = modelIn.CapacityCurve,

                // ModifiedKibamEnergyModel
                Q = modelIn.MaximumCapacity,
                K = modelIn.RateConstant,
                C = modelIn.CapacityRatio,
                R0 = Constants.CommonZeroValue,
                V0 = modelIn.NominalVoltage,
                InitialStateOfCharge = modelIn.InitialStateOfCharge,
                MinimumStateOfCharge = modelIn.MinimumStateOfCharge
            };
            // These run after the initializer, so the Ignore flags are already set when the three
            // fits below run.
            model.ThermalCSpecific = new Variable<decimal> { 1000 };
            model.ThermalH = new Variable<decimal> { 800 };
            model.CapacityDegradationLimit = new Variable<decimal> { 0.001M };
            model.IgnoreCapacityVsTemperatureInModel = true;
            model.IgnoreTemperatureEffectOnLifetime = true;
            model.FitCapacityTemperatureModel();
            model.FitCyclelifetimeModel(model.CapacityDegradationLimit[0]);
            model.FitLifetimeTemperatureModel(model.CapacityDegradationLimit[0]);
            model.CapacityDegradationLimitForFitCyclelifetimeModel = model.CapacityDegradationLimit[0];
            model.EstimatedThroughputKwh = model.CalculateEstimatedThroughtputKwh();

            return model;
        }

        /// <summary>
        /// Creates a fictitious model.
        /// </summary>
        public static ModifiedKibamEnergyModel Create(EnergyModel model, ObservableCollection<Lifetime> lifetimes)
        {
            var newModel = new ModifiedKibamEnergyModel
            {
                AdditiveEndOfLifeCalculation = true,
                ApplyMaximumChargeCurrent = model.ApplyMaximumChargeCurrent,
                ApplyMaximumChargeRate = model.ApplyMaximumChargeRate,
                ApplyMaximumDischargeCurrent = model.ApplyMaximumDischargeCurrent,
                MaximumChargeCurrent = model.MaximumChargeCurrent,
                MaximumChargeRate = model.MaximumChargeRate,
                MaximumDischargeCurrent = model.MaximumDischargeCurrent,
                StringSize = model.StringSize,
                UseStringSize = model.UseStringSize,
                CapacityCurve = model.CapacityCurve,
                InitialStateOfCharge = model.InitialStateOfCharge,
                LifetimeCurve = model.LifetimeCurve,
                UseLifetimeCurve = model.UseLifetimeCurve,
                CapacityDegradationLimit = new Variable<decimal> { 30 },
                CapacityDegradationLimitForFitCyclelifetimeModel = 30,
                CapacityDegradationLimitForFitLifetimeTemperatureModel = 30,
                DegradationUsesNominalSoc = true,
                IgnoreCapacityVsTemperatureInModel = true,
                UseFixedTemperature = true,
                FixedTemperature = new Variable<decimal> { 20 },
                IgnoreTemperatureEffectOnLifetime = true,
                MaximumOperatingTemperature = 60,
                MinimumOperatingTemperature = -10,
                V0 = model.Voltage ?? 1,
                R0 = Constants.CommonZeroValue,
            };
            // Ignoring the table means this only resets the multiplier to a constant 1.
            newModel.FitCapacityTemperatureModel();
            switch (model)
            {
                case KineticEnergyModel m:
                    newModel.C = m.CapacityRatio;
                    newModel.K = m.RateConstant;
                    newModel.Q = m.MaximumCapacity;
                    break;
                default:
                    newModel.C = 1.0M;
                    newModel.K = 1.0M;
                    // Q is derived from the source energy; for example 10 kWh at 48 V gives about
                    // 208.3.
                    newModel.Q = model.NominalCapacityKwh * 1000 / newModel.V0;
                    switch (model)
                    {
                        case IdealizedEnergyModel m:
                            // Whatever round-trip efficiency the source lacks becomes other
                            // losses; for example 90% efficiency gives 10%.
                            newModel.OtherLosses.SetValue(100 - m.RoundTripEfficiency);
                            break;
                    }
                    break;
            }

            // This is the lifetime throughput in full equivalent cycles; with no entry named
            // "throughput" the result is 0, and A is set to 0 as well.
            var throughput = (lifetimes.FirstOrDefault(l => l.Name == "throughput")?.Value[0] ?? 0) / newModel.NominalCapacityKwh;
            // The 0.3 here is the 30% degradation limit set above as a fraction, spread over the
            // rated cycles with beta = 1.
            newModel._cycleLifeA = throughput == 0 ? 0 : (3e-1M)/throughput;
            newModel._cycleLifeBeta = 1;
            if (throughput > 0)
            {
                newModel.LifetimeCurve = new ObservableCollection<LifetimeCurveEntry>
                {
                    new LifetimeCurveEntry
                    {
                        CyclesToFailure = throughput,
                        DepthOfDischarge = 100
                    }
                };
                newModel.UseLifetimeCurve = true;
            }

            var life = lifetimes.FirstOrDefault(l => l.Name == "time");
            newModel.SimpleLifetimeInYears = life?.Value[0] ?? 0;
            // The lifetime fit has to follow SimpleLifetimeInYears, since it derives B from that
            // value.
            newModel.FitLifetimeTemperatureModel(30);

            // The estimate is computed only after all cycle and capacity constants are final.
            newModel.EstimatedThroughputKwh = newModel.CalculateEstimatedThroughtputKwh();

            return newModel;
        }

        private bool FitIsValid(Tuple<double, double> fit)
        {
            return FitIsValid(new[] { fit.Item1, fit.Item2 });
        }

        private bool FitIsValid(double[] fit)
        {
            return fit.All(f => !double.IsNaN(f) && !double.IsInfinity(f));
        }

        /// <summary>
        /// Gets a value indicating whether the model should use the lifetime based throughput that will be used by the device during component replacement calculations.
        /// </summary>
        /// <remarks>Models should return true if they have a meaningful lifetime throughput that can be used in among other things, costing and other models.</remarks>
        public override bool UseTechnicalModelLifetime => true;

        /// <summary>
        ///     Gets the MaximumDischargePower. (kW)
        /// </summary>
        public override decimal MaximumDischargePower
        {
            get
            {
                // Without a current limit, power is capped at one C-rate, meaning the nominal kWh
                // drawn over an hour.
                var powerMaxApplied = ApplyMaximumDischargeCurrent
                    ? MaximumDischargeCurrent * V0 / 1000
                    : NominalCapacityKwh; // kw has to come from technical modelcapacity
                // The circuit limit is the power at the maximum power point, V0^2 / (4 R0); with
                // R0 of 0 the limit is huge and not binding.
                var powerCircuitMax = CircuitModelMaximumCurrent * V0 / 1000;
                return Math.Min( powerMaxApplied, powerCircuitMax );
            }
        }

        /// <summary>
        /// For testing only, set the degradation rate reproducibly, ignoring the effects of temperature and cycling.
        /// </summary>
        /// <param name="degradationLimit">Percentage at which lifetime ends.</param>
        /// <param name="percentPerYear">The degradation in percent per year.</param>
        public void SetConstantDegradationRate(decimal percentPerYear, decimal degradationLimit)
        {
            _cycleLifeA = 0.0M;
            _cycleLifeBeta = decimal.One;
            _arrheniusDegredationB = percentPerYear / 100 / Constants.HoursPerYear;
            _arrheniusDegredationD = Constants.CommonZeroValue;
            // Years to reach the limit: for example a 20% limit at 2% per year gives 10 years,
            // while zero degradation uses 1,000,000 years.
            _simpleLifetimeInYears = percentPerYear > 0 ? degradationLimit / percentPerYear : 1e6M;
        }
    }
}
