/*
 * Acts as the view model for an idealized energy storage component. It exposes the model's
 * lifetime curve, a throughput version of that curve and the graph axis limits. It also lets the
 * user choose a lifetime model (time, throughput or both), stored as named Lifetime entries on the
 * first optimization variable of the Storage. Assigning IdealizedEnergyModel subscribes to the
 * model's PropertyChanged, so every model change reruns Update, which recomputes the axis maxima,
 * refreshes the enable flags through UpdateLifetimeCurve and notifies all bindings. The LifeTime
 * and ThroughPut getters remember the last value read, so a removed entry can later be re-added
 * with its former value. Replacement intervals read and write the first lifetime of the "Cell
 * Stacks" and "Electrolyte" variables when those exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RalbeTro.Properties;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using BelviNia.Utils;
using BelviNia.Utils.Ported;
using JalleTro;

namespace RalbeTro.Controls.Library.Components.Storage
{
    public class IdealizedEnergyViewModel : EnergyViewModel<EnergyModel>
    {
        private IdealizedEnergyModel _idealizedEnergyModel;
        private bool _enableLifetimeCurve;
        private bool _enableFloatLife;
        private bool _enableThroughput;
        /// <summary>
        /// Last values read from the "time" and "throughput" entries, returned while the matching
        /// entry is absent.
        /// </summary>
        private decimal _timePrevious;
        private decimal _throughputPrevious;

        public IdealizedEnergyViewModel(BelviNia.Model.Components.Storage.Storage s, bool ro) : base(s)
        {
            // With no storage, nothing below runs: ReadOnly, the model and the command all stay
            // unset.
            if (s == null) return;
            ReadOnly = ro;
            // The as-cast yields null for any other model type, and Update then returns at once.
            IdealizedEnergyModel = s.Model as IdealizedEnergyModel;
            CalculateThroughputCommand = new RelayCommand(CalculateThroughput, "Calculate throughput");
            // Editing any lifetime value re-notifies ThroughPut and LifeTime. Only lifetimes
            // present now are hooked, so entries added later by AddLifetime get no handler.
            s.OptimizationVariables.ForEach(ov => ov.Lifetimes.ForEach(lt => lt.Value.CollectionChanged += (n, a) => { RaisePropertyChanged("ThroughPut"); RaisePropertyChanged("LifeTime"); }));
        }

        public IdealizedEnergyModel IdealizedEnergyModel
        {
            get { return _idealizedEnergyModel; }
            set 
            {                
                // The body runs only when Set reports that the value differs from the current one.
                if (Set(ref _idealizedEnergyModel, value))
                {
                    if (_idealizedEnergyModel != null)
                    {
                        // From here on, any property change on the model recomputes the axes and
                        // enable flags.
                        _idealizedEnergyModel.PropertyChanged += (sender, args) =>
                        {
                            Update();                            
                        };                        
                    }
                    Update();
                }
            }
        }

        private void Update()
        {
            if (_idealizedEnergyModel == null) return;
            // Axis limits are only recomputed when the curve has points; otherwise the previous
            // maxima stay.
            if (_idealizedEnergyModel.LifetimeCurve != null && _idealizedEnergyModel.LifetimeCurve.Count > 0)
            {
                decimal lower;
                decimal upper;
                // The largest depth of discharge plus 30% headroom is passed to
                // DetermineCleverExtrema, and its upper bound is clamped to 100. For example, a
                // maximum depth of 80 passes 104, and any bound above 100 becomes 100.
                MathFunctions.DetermineCleverExtrema(0, _idealizedEnergyModel.LifetimeCurve.Max(x => x.DepthOfDischarge) * 1.3m,
                    out lower, out upper, false);
                MaximumGraphDischarge = upper < 100 ? upper : 100;

                MathFunctions.DetermineCleverExtrema(0, _idealizedEnergyModel.LifetimeCurve.Max(x => x.CyclesToFailure) * 1.3m, out lower, out upper, false);
                MaximumGraphCycles = upper;

                // ThroughputCurve is non-null here because the curve count was checked above.
                MathFunctions.DetermineCleverExtrema(0, ThroughputCurve.Max(x => x.CyclesToFailure) * 1.3m, out lower, out upper, false);
                MaximumGraphThroughput = upper;
            }
            UpdateLifetimeCurve();

            // The MaximumGraph properties are plain auto-properties without notification, so this
            // broadcast is what makes bound axes pick up their new values.
            RaisePropertyChanged(""); // Raise updates on each of the pieces                        
        }

        public override EnergyModel EnergyModel
        {
            get { return IdealizedEnergyModel; }
        }

        public string SearchSpaceHeader
        {
            // A string size above 1 selects the strings header; otherwise the batteries header is
            // used.
            get { return _idealizedEnergyModel.GetStringSize > 1 ? Properties.Resources.BatteryView_SearchSpace_Strings : Properties.Resources.BatteryView_SearchSpace_Batteries; }
        }

        public string Voltage
        {
            get { return String.Format(Properties.Resources.BatteryView_NominalVoltage, _idealizedEnergyModel.Voltage);  }
        }

        public decimal MaximumGraphCycles { get; set; }

        public decimal MaximumGraphDischarge { get; set; }

        public decimal MaximumGraphThroughput { get; set; }

        public List<LifetimeCurveEntry> ThroughputCurve
        {
            // Builds a new list on every read, and returns null rather than an empty list when the
            // curve has no points.
            get { return _idealizedEnergyModel.LifetimeCurve.Count == 0 ? null: _idealizedEnergyModel.LifetimeCurve.Select(CreateThroughput).ToList();  }
        }

        private LifetimeCurveEntry CreateThroughput(LifetimeCurveEntry l)
        {
            // Turns cycles into energy: cycles × depth fraction × nominal capacity × nominal
            // voltage / 1000. For example, 1000 cycles at 50% with capacity 100 and voltage 12
            // give 1000 × 0.5 × 100 × 12 / 1000 = 600.
            return new LifetimeCurveEntry { DepthOfDischarge = l.DepthOfDischarge, CyclesToFailure = l.CyclesToFailure * (l.DepthOfDischarge/100) * _idealizedEnergyModel.NominalCapacity * _idealizedEnergyModel.NominalVoltage / 1000 };
        }

        public List<LifetimeCurveEntry> LifetimeThroughput
        {
            get 
            {
                // Two points form a flat line at SuggestedLifetimeThroughput from depth 0 up to
                // 100 minus the first minimum state of charge. A minimum of 40 ends the line at
                // depth 60.
                return new List<LifetimeCurveEntry>()
                {
                    new LifetimeCurveEntry { DepthOfDischarge = 0, CyclesToFailure = _idealizedEnergyModel.SuggestedLifetimeThroughput },
                    new LifetimeCurveEntry {DepthOfDischarge = 100 - _idealizedEnergyModel.MinimumStateOfCharge[0], CyclesToFailure = _idealizedEnergyModel.SuggestedLifetimeThroughput}
                };                
            }
        }

        
        /// <summary>
        /// Removes only the first entry with the given name; an absent name leaves the list
        /// unchanged.
        /// </summary>
        private void DeleteLifetime(string s)
        {
            if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == s))
            {
                Storage.OptimizationVariables[0].Lifetimes.Remove(Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == s));
            }
        }

        private void AddLifetime(string name, string unit, decimal value)
        {           
            // The new lifetime holds a single value, which the LifeTime and ThroughPut accessors
            // read and write at index 0.
            Storage.OptimizationVariables[0].Lifetimes.Add(new Lifetime { Name = name, Units = unit, Value = new Variable<decimal>() { value }});
        }

        /// <summary>
        /// Model 0 keeps only "time", model 1 keeps only "throughput" and any other model ensures
        /// both exist. A false value changes nothing, so clearing one option leaves the entries as
        /// they are.
        /// </summary>
        private void LifeTimeModelChange(string s, bool value, int model)
        {
            if (value)
            {
                if (model == 0)
                {
                    if (!Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == s))
                    {
                        // LifeTime falls back to the cached _timePrevious when no "time" entry
                        // exists, so switching back restores the last value seen.
                        AddLifetime(s, "years", LifeTime);
                    }

                    if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput"))
                    {
                        // Removing the other entry keeps the time-only mode exclusive, which the
                        // LifetimeModelTime getter requires.
                        DeleteLifetime("throughput");
                    }
                }
                else  if (model == 1)
                {
                    if (!Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == s))
                    {
                        AddLifetime(s, "kWh", ThroughPut);
                    }

                    if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time"))
                    {
                        DeleteLifetime("time");
                    }                                        
                }
                else
                {
                    // If both entries already exist, nothing is added. If neither exists, only
                    // "time" is added, which leaves the state at time-only rather than both.
                    if (!(Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time") && Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput")))
                    {
                        if (Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time"))
                        {
                            AddLifetime("throughput", "kWh", ThroughPut);
                        }
                        else
                        {
                            AddLifetime("time", "years", LifeTime);
                        }
                    }
                }
                // The enable flags are refreshed only when an option was switched on.
                UpdateLifetimeCurve();
            }
        }

        public bool LifetimeModelTime
        {
            get 
            { 
                // The three mode getters are derived from which entries exist, so at most one is
                // true, and all are false when neither entry exists.
                return Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time") && !Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");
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
                return !Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time") && Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");
                    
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
                return Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time") &&
                   Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");
            }
            set
            {
                // The name argument is not used by the model-2 branch.
                LifeTimeModelChange("throughput", value, 2);
            }
        }

        public bool EnableLifetimeCurve
        {
            get { return _enableLifetimeCurve; }
            set { Set(ref _enableLifetimeCurve, value); }
        }

        public bool EnableFloatLife
        {
            get { return _enableFloatLife; }
            set { Set(ref _enableFloatLife, value); }
        }

        public bool EnableThroughput
        {
            get { return _enableThroughput; }
            set { Set(ref _enableThroughput, value); }
        }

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
                // The setter requires a "time" entry, since First throws InvalidOperationException
                // when none matches.
                var lt = Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == "time");
                if (lt.Value[0] == value) return;

                lt.Value[0] = value;
                // Notifies only when the stored value actually changed, because the equality check
                // above returns early.
                RaisePropertyChanged("LifeTime");
            }
        }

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
                // The setter requires a "throughput" entry, for the same reason as the LifeTime
                // setter.
                var tp = Storage.OptimizationVariables[0].Lifetimes.First(x => x.Name == "throughput");
                if (tp.Value[0] == value) return;
                tp.Value[0] = value;

                RaisePropertyChanged("ThroughPut");
            }
        }

        private void UpdateLifetimeCurve()
        {
            bool time = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "time");
            bool throughput = Storage.OptimizationVariables[0].Lifetimes.Any(x => x.Name == "throughput");

            // When neither entry exists, none of the branches runs and all flags keep their
            // previous values.
            if (time && throughput)
            {
                EnableLifetimeCurve = true;
                EnableFloatLife = true;
                EnableThroughput = true;
            }
            else if (time)
            {
                EnableLifetimeCurve = false;
                // Time-only mode also turns off UseLifetimeCurve on the model itself, not just the
                // UI flag.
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
            // The notification uses the method's own name rather than any property name shown
            // here.
            RaisePropertyChanged("UpdateLifetimeCurve");
        }

        public ICommand CalculateThroughputCommand { get; set; }

        private void CalculateThroughput()
        {
            // This guard is needed because ThroughputCurve returns null for an empty curve.
            if (_idealizedEnergyModel.LifetimeCurve == null || _idealizedEnergyModel.LifetimeCurve.Count == 0) return;
            // The suggested throughput is the mean of the throughput points; points of 600 and 800
            // give 700.
            _idealizedEnergyModel.SuggestedLifetimeThroughput = ThroughputCurve.Average(l => l.CyclesToFailure);
        }

        // If the component has only one optimization variable, it's Nom Cap only
        public bool PowerCapacityOptimization 
        {
            get
            {
                // The property is true only with exactly two optimization variables.
                return Storage.OptimizationVariables.Count == 2;
            }
        }

        public decimal CellStackReplacementInterval
        {
            get
            {
                var cellStacks = Storage.OptimizationVariables.Where(ov => ov.Name == "Cell Stacks").ToList();
                // Without a "Cell Stacks" variable the interval reads as 1. Otherwise only the
                // first match and its first lifetime are used.
                return cellStacks.Count == 0
                    ? 1
                    : cellStacks[0].Lifetimes[0].Value[0];
            }
            set
            {
                var cellStacks = Storage.OptimizationVariables.Where(ov => ov.Name == "Cell Stacks").ToList();
                // Writes are dropped when no "Cell Stacks" variable exists.
                if (cellStacks.Count == 0) return;

                cellStacks[0].Lifetimes[0].Value.SetValue(value);               
            }
        }

        public decimal ElectrolyteReplacementInterval
        {
            get
            {
                var electrolyte = Storage.OptimizationVariables.Where(ov => ov.Name == "Electrolyte").ToList();
                // Without an "Electrolyte" variable the interval reads as 1. Otherwise only the
                // first match and its first lifetime are used.
                return electrolyte.Count == 0
                    ? 1
                    : electrolyte[0].Lifetimes[0].Value[0];
            }
            set
            {
                var electrolyte = Storage.OptimizationVariables.Where(ov => ov.Name == "Electrolyte").ToList();
                // Writes are dropped when no "Electrolyte" variable exists.
                if (electrolyte.Count == 0) return;

                electrolyte[0].Lifetimes[0].Value.SetValue(value);                
            }
        }

        
    }
}
