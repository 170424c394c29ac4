/*
 * Edits a kinetic storage model by keeping graph axis maxima in step with the model, fitting
 * capacity-curve parameters, deriving throughput curves and choosing a lifetime mode. Every model
 * PropertyChanged reruns Update, which rescales the axes, refreshes the lifetime flags and
 * notifies all bindings. The lifetime mode is not stored separately: it is read from whether
 * entries named "time" and/or "throughput" exist in the Lifetimes of the first optimization
 * variable. The three mode properties add or remove those entries. The two cached previous values
 * let a removed entry be re-added with its last known value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using RalbeTro.Properties;
using BelviNia.Model.Optimization;
using BelviNia.Utils;
using BelviNia.Utils.Ported;
using JalleTro;
using Lifetime = BelviNia.Model.Optimization.Lifetime;

namespace RalbeTro.Controls.Library.Components.Storage
{
    public class KineticEnergyViewModel : EnergyViewModel<BelviNia.Model.Components.Storage.EnergyModel>
    {
        private BelviNia.Model.Components.Storage.KineticEnergyModel _kineticEnergyModel;
        private bool _enableLifetimeCurve;
        private bool _enableFloatLife;
        private bool _enableThroughput;
        /// <summary>
        /// Last value read from the "time" entry; LifeTime returns it while that entry is absent,
        /// so re-adding "time" through AddLifetime restores the earlier value.
        /// </summary>
        private decimal _timePrevious;
        private decimal _throughputPrevious;

        public KineticEnergyViewModel(BelviNia.Model.Components.Storage.Storage s, bool ro) : base(s)
        {
            // With a null storage the model, commands and subscriptions stay unset.
            if (s == null) return;
            ReadOnly = ro;
            KineticEnergyModel = s.Model as BelviNia.Model.Components.Storage.KineticEnergyModel;
            CalculateCapacityCommand = new RelayCommand(CalculateCapacityParameters, "Calculate capacity");
            CalculateThroughputCommand = new RelayCommand(CalculateThroughput, "Calculate throughput");
            // Hooks only the lifetime value collections present at construction; entries added
            // later by AddLifetime get no handler from here.
            s.OptimizationVariables.ForEach(ov => ov.Lifetimes.ForEach(lt => lt.Value.CollectionChanged += (n, a) =>
            {
                RaisePropertyChanged("ThroughPut");
                RaisePropertyChanged("LifeTime");
            }));
        }

        public BelviNia.Model.Components.Storage.KineticEnergyModel KineticEnergyModel
        {
            get { return _kineticEnergyModel; }
            set
            {
                // Set returns true only when the value actually changes, so assigning the same
                // model again neither adds another handler nor reruns Update.
                if (Set(ref _kineticEnergyModel, value, "KineticEnergyModel"))
                {
                    if (_kineticEnergyModel != null)
                        _kineticEnergyModel.PropertyChanged += (sender, args) => Update();

                    Update();
                }
            }
        }

        /// <summary>
        /// Each axis maximum is found by passing 0 and 1.3 times the largest data value to
        /// DetermineCleverExtrema and keeping its upper result; for example a peak current of 100
        /// passes 130 as the upper bound.
        /// </summary>
        private void Update()
        {
            if (_kineticEnergyModel == null)
                return;
            if (_kineticEnergyModel.CapacityCurve.Count > 0)
            {
                decimal maximum;
                MathFunctions.DetermineCleverExtrema(0,
                    _kineticEnergyModel.CapacityCurve.Max(x => x.Current)* 1.3m, out _, out maximum);
                MaximumGraphCurrent = maximum;

                MathFunctions.DetermineCleverExtrema(0,
                    _kineticEnergyModel.CapacityCurve.Max(x => x.Capacity)*1.3m, out _, out maximum);
                MaximumGraphCapacity = maximum;
            }

            if (_kineticEnergyModel.LifetimeCurve != null && _kineticEnergyModel.LifetimeCurve.Count > 0)
            {
                decimal maximum;
                MathFunctions.DetermineCleverExtrema(0,
                    _kineticEnergyModel.LifetimeCurve.Max(x => x.DepthOfDischarge) * 1.3m, out _, out maximum);
                // Depth of discharge is a percentage axis, so the result is capped at 100; a
                // computed 120 becomes 100.
                MaximumGraphDischarge = maximum < 100 ? maximum : 100;

                MathFunctions.DetermineCleverExtrema(0,
                    _kineticEnergyModel.LifetimeCurve.Max(x => x.CyclesToFailure) * 1.3m, out _, out maximum);
                MaximumGraphCycles = maximum;

                // ThroughputCurve is not null here because LifetimeCurve was just checked to have
                // entries.
                MathFunctions.DetermineCleverExtrema(0,
                    ThroughputCurve.Max(x => x.CyclesToFailure) * 1.3m, out _, out maximum);
                MaximumGraphThroughput = maximum;
            }
            UpdateLifetimeCurve();

            // An empty property name notifies bindings that every property changed, which also
            // refreshes the plain auto-properties set above.
            RaisePropertyChanged("");
        }

        public override BelviNia.Model.Components.Storage.EnergyModel EnergyModel { get { return KineticEnergyModel; } }
        public string SearchSpaceHeader { get { return _kineticEnergyModel.GetStringSize > 1 ? Properties.Resources.BatteryView_SearchSpace_Strings : Properties.Resources.BatteryView_SearchSpace_Batteries; } }

        public string Voltage { get { return string.Format(Properties.Resources.BatteryView_NominalVoltage, _kineticEnergyModel.Voltage); } }

        public decimal MaximumGraphCurrent { get; set; }
        public decimal MaximumGraphCapacity { get; set; }

        /// <summary>
        /// Samples the fitted model at the current parameters for plotting: q starts at a
        /// thousandth of the axis maximum and steps by a twentieth while below it. For a maximum of
        /// 200 that gives 0.2, 10.2 … 190.2, which is 20 points. NaN results are skipped, and a
        /// maximum of 0 yields an empty list. With three or fewer measured points it returns null.
        /// </summary>
        public System.Collections.Generic.List<BelviNia.Model.Components.CapacityCurveEntry> BestFit
        {
            get
            {
                if (_kineticEnergyModel.CapacityCurve.Count <= 3)
                    return null;
                var kibam = new KineticBatteryModel((double)_kineticEnergyModel.MaximumCapacity, (double)_kineticEnergyModel.CapacityRatio, (double)_kineticEnergyModel.RateConstant);
                var results = new System.Collections.Generic.List<BelviNia.Model.Components.CapacityCurveEntry>();
                for (decimal q = MaximumGraphCurrent / 1000; q < MaximumGraphCurrent; q += MaximumGraphCurrent / 20)
                {
                    var sim = kibam.SimBattery((double)q);
                    if (double.IsNaN(sim))
                        continue;
                    results.Add(new BelviNia.Model.Components.CapacityCurveEntry() { Current = q, Capacity = (decimal)sim });
                }
                return results;
            }
        }


#region Capacity curve

        public System.Windows.Input.ICommand CalculateCapacityCommand { get; set; }

        /// <summary>
        /// Needs more than three capacity points. The fitted Qmax, C and K are written back only
        /// after CalculateAsync completes. An exception is traced rather than rethrown, so none
        /// escapes this async void method, and parameters assigned before the failure stay
        /// assigned.
        /// </summary>
        private async void CalculateCapacityParameters()
        {
            if (_kineticEnergyModel.CapacityCurve.Count <= 3)
                return;
            try
            {
                var kibam = new KineticBatteryModel(_kineticEnergyModel.CapacityCurve);
				await kibam.CalculateAsync();
                _kineticEnergyModel.MaximumCapacity = (decimal)kibam.Qmax;
                _kineticEnergyModel.CapacityRatio = (decimal)kibam.C;
                _kineticEnergyModel.RateConstant = (decimal)kibam.K;
                RaisePropertyChanged("");
            }
            catch (Exception ex)
            {
                Trace.TraceError("Battery model exception: " + ex.Message);
            }
        }
        #endregion

#region Lifetime curve
        public decimal MaximumGraphCycles { get; set; }
        public decimal MaximumGraphDischarge { get; set; }
        public decimal MaximumGraphThroughput { get; set; }

        public System.Collections.Generic.List<BelviNia.Model.Components.LifetimeCurveEntry> ThroughputCurve
        {
            get
            {
                if (_kineticEnergyModel.LifetimeCurve.Count == 0)
                    return null;
                return _kineticEnergyModel.LifetimeCurve.Select(CreateThroughput).ToList();
            }
        }

        /// <summary>
        /// Converts one lifetime point into total throughput while keeping its depth of discharge,
        /// and reuses CyclesToFailure to carry the result. For example 2000 cycles at 80 % with
        /// capacity 100 and voltage 48 give 2000 × 0.8 × 100 × 48 / 1000 = 7680.
        /// </summary>
        private BelviNia.Model.Components.LifetimeCurveEntry CreateThroughput(BelviNia.Model.Components.LifetimeCurveEntry l)
        {
            return new BelviNia.Model.Components.LifetimeCurveEntry()
            {
                DepthOfDischarge = l.DepthOfDischarge,
                CyclesToFailure = l.CyclesToFailure * (l.DepthOfDischarge / 100) * _kineticEnergyModel.MaximumCapacity * _kineticEnergyModel.NominalVoltage / 1000
            };
        }

        /// <summary>
        /// Two points form a flat line at the suggested lifetime throughput, from zero depth of
        /// discharge to 100 minus the first minimum state of charge; a minimum of 20 ends the line
        /// at 80.
        /// </summary>
        public System.Collections.Generic.List<BelviNia.Model.Components.LifetimeCurveEntry> LifetimeThroughput
        {
            get
            {
                return new System.Collections.Generic.List<BelviNia.Model.Components.LifetimeCurveEntry>()
                {
                    new BelviNia.Model.Components.LifetimeCurveEntry()
                {
                    DepthOfDischarge = 0,
                    CyclesToFailure = _kineticEnergyModel.SuggestedLifetimeThroughput
                },
                new BelviNia.Model.Components.LifetimeCurveEntry()
                {
                    DepthOfDischarge = 100 - _kineticEnergyModel.MinimumStateOfCharge[0],
                    CyclesToFailure = _kineticEnergyModel.SuggestedLifetimeThroughput
                }};
            }
        }

        /// <summary>
        /// Removes only the first entry with that name, and does nothing when there is none.
        /// </summary>
        void DeleteLifetime(string s)
        {
            if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == s))
                Storage.OptimizationVariables[0].Lifetimes.Remove(Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == s));
        }

        void AddLifetime(string name, string unit, decimal value)
        {
            Storage.OptimizationVariables[0].Lifetimes.Add(new Lifetime()
            {
                Name = name,
                Units = unit,
                Value = new BelviNia.Model.Variable<decimal> { value }
            });
        }

        /// <summary>
        /// A false value is ignored, so only the option being switched on acts. Mode 0 keeps "time"
        /// and drops "throughput", and mode 1 does the reverse; new entries are seeded from the
        /// cached LifeTime or ThroughPut. Mode 2 adds whichever entry is missing, but when neither
        /// exists it adds only "time".
        /// </summary>
        void LifeTimeModelChange(string s, bool value, int model)
        {
            if (value)
            {
                if (model == 0)
                {
                    if (!Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == s))
                        AddLifetime(s, "years", LifeTime);

                    if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput"))
                        DeleteLifetime("throughput");
                }
                else if (model == 1)
                {
                    if (!Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == s))
                        AddLifetime(s, "kWh", ThroughPut);

                    if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time"))
                        DeleteLifetime("time");
                }
                else if (!(Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time") && Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput")))
                {
                    if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time"))
                        AddLifetime("throughput", "kWh", ThroughPut);
                    else
                        AddLifetime("time", "years", LifeTime);
                }
                UpdateLifetimeCurve();
            }
        }

        /// <summary>
        /// The three mode getters are mutually exclusive, and all three read false when neither
        /// entry exists.
        /// </summary>
        public bool LifetimeModelTime
        {
            get
            {
                bool time = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time");
                bool throughput = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");
                return time && !throughput;
            }
            set
            {
                LifeTimeModelChange("time", value, 0);
            }
        }

        public bool LifetimeModelThroughput
        {
            get
            {
                bool time = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time");
                bool throughput = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");
                return !time && throughput;
            }
            set
            {
                LifeTimeModelChange("throughput", value, 1);
            }
        }

        public bool LifetimeModelTimeAndThroughput
        {
            get
            {
                bool time = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time");
                bool throughput = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");
                return time && throughput;
            }

            set
            {
                LifeTimeModelChange("throughput", value, 2);
            }
        }

        public bool EnableLifetimeCurve
        {
            get { return _enableLifetimeCurve; }
            set { Set(ref _enableLifetimeCurve, value, "EnableLifetimeCurve"); }
        }

        public bool EnableFloatLife
        {
            get { return _enableFloatLife; }
            set { Set(ref _enableFloatLife, value, "EnableFloatLife"); }
        }

        public bool EnableThroughput
        {
            get { return _enableThroughput; }
            set { Set(ref _enableThroughput, value, "EnableThroughput"); }
        }

        /// <summary>
        /// Reading refreshes the cache from the first value of the "time" entry. Setting requires
        /// that entry to exist, since First throws otherwise, and skips notification when the value
        /// is unchanged.
        /// </summary>
        public decimal LifeTime
        {
            get
            {
               
                if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time"))
                {
                    decimal value = Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == "time").Value[0];
                    _timePrevious = value;
                    return value;
                }
                return _timePrevious;
            }
            set
            {
                var lifetime = Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == "time");
                if (lifetime.Value[0] == value)
                    return;
                lifetime.Value[0] = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Mirrors LifeTime for the "throughput" entry and its own cache.
        /// </summary>
        public decimal ThroughPut
        {
            get
            {
                if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput"))
                {
                    decimal value = Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == "throughput").Value[0];
                    _throughputPrevious = value;
                    return value;
                }
                return _throughputPrevious;
               
            }
            set
            {
                var lifetime = Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == "throughput");
                if (lifetime.Value[0] == value) return;
                lifetime.Value[0] = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Time-only mode also switches the model's lifetime-curve use off. When neither entry
        /// exists, all three flags keep their previous values.
        /// </summary>
        private void UpdateLifetimeCurve()
        {
            bool time = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time");
            bool throughput = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");

            if (time && throughput)
            {
                EnableLifetimeCurve = true;
                EnableFloatLife = true;
                EnableThroughput = true;
            }
            else if (time)
            {
                EnableLifetimeCurve = false;
                EnergyModel.UseLifetimeCurve = false;
                EnableFloatLife = true;
                EnableThroughput = false;
            }
            else if (throughput)
            {
                EnableLifetimeCurve = true;
                EnableFloatLife = false;
                EnableThroughput = true;
            }
        }

        public System.Windows.Input.ICommand CalculateThroughputCommand { get; set; }

        private void CalculateThroughput()
        {
            if (_kineticEnergyModel.LifetimeCurve == null || _kineticEnergyModel.LifetimeCurve.Count == 0)
                return;
            // The suggestion is the plain mean of the derived throughput points; for example 7680
            // and 9600 give 8640.
            _kineticEnergyModel.SuggestedLifetimeThroughput = ThroughputCurve.Average(l => l.CyclesToFailure);
        }

        #endregion
    }
}
