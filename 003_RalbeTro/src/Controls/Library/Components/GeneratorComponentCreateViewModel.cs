/*
 * Edits a Generator library item and keeps the fuel selection, a fuel-change warning and the chart
 * data for fuel-consumption and efficiency curves in step with the model. Setting Generator
 * subscribes to the generator's property changes and to its sensitivity collections. Each handler
 * adjusts derived state and then raises a blank property change so that every binding re-reads.
 * Update, called from the setter, matches the generator's fuel by name against the library fuels
 * and falls back to the first fuel. The curve properties are recomputed on every read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvoMex.Model;
using JalleTro;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Library.Components
{
    internal class GeneratorComponentCreateViewModel : ComponentCreateViewModel<Generator>
    {
        private Generator _generator;
        private Fuel _fuel;
        /// <summary>
        /// Set true when ResourceName changes; cleared when a nonlinear coefficient or a slope or
        /// intercept sensitivity changes.
        /// </summary>
        private bool _fuelChangedWarning;
        /// <summary>
        /// Loaded lazily from LibraryService on first read of LibraryFuelResourcesList and cached
        /// afterwards.
        /// </summary>
        private IList<ILibraryItem<Fuel>> _libraryFuelResourcesList;
        private ILibraryItem<Fuel> _selectedLibraryFuelResource;

        public GeneratorComponentCreateViewModel(ILibraryItem<Generator> generator, bool ro)
        {
            ReadOnly = ro;
            // ReadOnly is set first; assigning Generator then runs the subscriptions and Update.
            Generator = generator.Data;
        }

        public Generator Generator
        {
            get { return _generator; }
            set
            {
                // Set returns false for the same instance, so handlers are not attached twice to
                // an unchanged generator.
                if (!Set(ref _generator, value)) return;
                if (_generator != null)
                {
                    _generator.PropertyChanged += (sender, args) =>
                    {
                        // The handler reads the _generator field when the event fires, not the
                        // instance it was attached to.
                        if (_generator == null) return;
                        // Show warning if fuel curve is modified
                        if (args.PropertyName == "ResourceName")
                            FuelChangedWarning = true;
                        if (args.PropertyName == "NonlinearX0" || args.PropertyName == "NonlinearX1" || args.PropertyName == "NonlinearX2")
                            FuelChangedWarning = false;

                        // Default Min Load Ratio Sensitivity should be updated when user changes min or max load
                        if (args.PropertyName == "AllowNegativeMinimumLoad")
                           Generator.MinimumLoadRatioSensitivity = new Variable<decimal>(Generator.MinimumLoadRatioSensitivity);

                        // Keep the cost matrix quantity equal the fixed capacity
                        if (Generator.CostMatrix != null && Generator.CostMatrix.Count > 0 && Generator.CostMatrix[0] != null)
                        {
                            if (_generator.IsFixedCapacity && !_generator.Autosize && args.PropertyName == "FixedCapacity")
                                Generator.CostMatrix[0].Quantity = _generator.FixedCapacity;
                            if (_generator.Autosize && args.PropertyName == "Autosize")
                                Generator.CostMatrix[0].Quantity = 1;
                        }
                        
                        // An empty property name tells WPF bindings that all properties changed,
                        // which refreshes the curves and the intercept as well.
                        RaisePropertyChanged("");
                    };

                    // Intercept and slope changes refresh the bindings and clear the warning. A
                    // heat recovery change only refreshes, because it affects ThermalEfficiency
                    // alone.
                    _generator.FuelCurveInterceptSensitivity.CollectionChanged += (sender, args) => RaisePropertyChanged("");
                    _generator.FuelCurveSlopeSensitivity.CollectionChanged += (sender, args) => RaisePropertyChanged("");
                    _generator.FuelCurveSlopeSensitivity.CollectionChanged += (sender, args) => { FuelChangedWarning = false; };
                    _generator.FuelCurveInterceptSensitivity.CollectionChanged += (sender, args) => { FuelChangedWarning = false; };
                    _generator.HeatRecoveryRatioSensitivity.CollectionChanged += (sender, args) => RaisePropertyChanged("");
                }
                Update();
            }
        }

        public decimal FixedCapacityFuelCurveIntercept
        {
            // Converts the per-capacity intercept to an absolute value: a sensitivity of 0.05 with
            // FixedCapacity 200 gives 10. The setter reverses this, so setting 10 stores 10 / 200
            // = 0.05.
            get { return _generator == null ? 0 : _generator.FuelCurveInterceptSensitivity[0] * _generator.FixedCapacity; }
            set
            {
                // Requires a non-null generator; a FixedCapacity of 0 makes this decimal division
                // throw DivideByZeroException.
                _generator.FuelCurveInterceptSensitivity.SetValue(value / _generator.FixedCapacity);
                RaisePropertyChanged("FixedCapacityFuelCurveIntercept");
            }
        }

        public Fuel Fuel
        {
            get { return _fuel; }
        }

        /// <summary>
        /// List of fuel items found in the library as ILibraryItem of type Fuel
        /// </summary>
        public IList<ILibraryItem<Fuel>> LibraryFuelResourcesList
        {
            get { return _libraryFuelResourcesList ?? (_libraryFuelResourcesList = LibraryService.Instance.GetItems<Fuel>()); }
            protected set
            {
                if (_libraryFuelResourcesList == value) return;
                _libraryFuelResourcesList = value;
                RaisePropertyChanged("LibraryFuelResourcesList");
            }
        }

        /// <summary>
        /// Item from Library that is currently selected.
        /// SelectedLibraryItem = null is allowed
        /// </summary>
        public ILibraryItem<Fuel> SelectedLibraryFuelResource
        {
            get { return _selectedLibraryFuelResource; }
            set
            {
                // Acts only when the selection changed and is not null. Writing ResourceName here
                // is what the generator's ResourceName handler watches to raise the fuel-change
                // warning.
                if (Set(ref _selectedLibraryFuelResource, value) && SelectedLibraryFuelResource != null)
                {
                    _generator.FuelResource = SelectedLibraryFuelResource.Data;
                    _generator.ResourceName = _generator.FuelResource.Name;
                }
            }
        }

        /// <summary>
        /// Used for displaying the Fuel Curve to reflect sensitivity values
        /// </summary>
        public decimal MinimumPower
        {
            // The minimum load ratio is a percentage of the reference capacity: 500 × 25 / 100 =
            // 125.
            get { return Generator == null ? 0 : Generator.FuelCurveReferenceCapacity * Generator.MinimumLoadRatioSensitivity[0] / 100; }
        }
        /// <summary>
        /// Used for displaying the Fuel Curve to reflect sensitivity values
        /// </summary>
        public decimal MaximumPower
        {
            get { return Generator == null ? 0 : Generator.FuelCurveReferenceCapacity; }
        }
        /// <summary>
        /// Used for displaying the Fuel Curve to reflect sensitivity values
        /// </summary>
        public IEnumerable<FuelCurveElement> FuelCurveLine
        {
            get
            {
                List<FuelCurveElement> list = new List<FuelCurveElement>();
                if (Generator == null) return list;
                if (Generator.UseNonlinearFuelCurve)
                {
                    // Just a randomly selected value for the number of data points to use
                    decimal powerInterval = (MaximumPower - MinimumPower) / 25;
                    // Equal minimum and maximum give a zero step, and the loop below would never
                    // advance; a single point is returned instead.
                    if (powerInterval == 0)
                    {
                        list.Add(new FuelCurveElement(MinimumPower, Generator.Consumption(MinimumPower)));
                        return list;
                    }
                    for (decimal power = MinimumPower; power <= MaximumPower; power += powerInterval)
                    {
                        list.Add(new FuelCurveElement(power, Generator.Consumption(power)));
                    }
                }
                else
                {
                    // A linear curve needs only its two endpoints.
                    list.Add(new FuelCurveElement(MinimumPower, Generator.Consumption(MinimumPower)));
                    list.Add(new FuelCurveElement(MaximumPower, Generator.Consumption(MaximumPower)));
                }
                return list;
            }
        }

        // Electrical efficiency is percentage of gross power that becomes electrical power (including internals loads)
        private decimal ElectricalEfficiency(decimal power)
        {
            if (Generator.FuelResource == null)
                return 0;
            decimal fuelProduced;

            switch (Generator.FuelResource.Units)
            {
                case "L":
                    fuelProduced = Generator.FuelResource.LowerHeatingValue * 1000 * Generator.FuelResource.Density * (Generator.Consumption(power) / 1000) * 0.0002777777777777777777777778m;
                    break;
                case "kg":
                    fuelProduced = Generator.FuelResource.LowerHeatingValue * 1000 * Generator.Consumption(power) * 0.0002777777777777777777777778m;
                    break;
                default:
                    fuelProduced = Generator.FuelResource.LowerHeatingValue * 1000 * Generator.FuelResource.Density * Generator.Consumption(power) * 0.0002777777777777777777777778m;
                    break;
            }

            if (fuelProduced == 0)
                return 0;

            return 100 * power / fuelProduced;
        }

        // Thermal efficiency is percentage of gross power that becomes heat power
        private decimal ThermalEfficiency(decimal power)
        {
           // Applies the heat recovery percentage to the share not converted to electricity:
           // electrical 40 and ratio 50 give (100 − 40) × 50 / 100 = 30.
           return (100 - ElectricalEfficiency(power)) * Generator.HeatRecoveryRatioSensitivity[0] / 100;
        }

        public IEnumerable<EfficiencyCurveElement> EfficiencyCurve
        {
            get
            {
                List<EfficiencyCurveElement> list = new List<EfficiencyCurveElement>();
                if (Generator == null) return list;

                decimal maxPower = Generator.FuelCurveReferenceCapacity;
                // A zero reference capacity returns an empty list, which also prevents a zero step
                // in the loop below.
                if (maxPower == 0) return list;

                decimal interval = maxPower / 25; // Just a randomly selected number of data points to use
                // Samples from 0 to the reference capacity in 25 steps, 26 points in all. At power
                // 0 the electrical efficiency is 0.
                for (decimal power = 0; power <= maxPower; power += interval)
                {
                    list.Add(new EfficiencyCurveElement(power, ElectricalEfficiency(power), ThermalEfficiency(power)));
                }
                return list;

            }
        }

        public bool FuelChangedWarning
        {
            get { return _fuelChangedWarning; }
            set { Set(ref _fuelChangedWarning, value); }
        }
        /// <summary>
        /// Exits when there is no generator or the library has no fuels. The fuel resource is
        /// matched on the fuel data's Name and falls back to the first library fuel. The selection
        /// is matched on the library item's Name instead, so it can stay null even when a fuel was
        /// assigned. A non-null selection writes FuelResource and ResourceName back through its
        /// setter.
        /// </summary>
        private void Update()
        {
            if (_generator == null) return;
            if (LibraryFuelResourcesList == null || LibraryFuelResourcesList.Count == 0) return;

            _generator.FuelResource = (LibraryFuelResourcesList.FirstOrDefault(f => f.Data.Name == _generator.ResourceName) ?? LibraryFuelResourcesList[0]).Data;
            _fuel = Generator.FuelResource;

            SelectedLibraryFuelResource = LibraryFuelResourcesList.FirstOrDefault(item => item.Name == _generator.ResourceName);

            RaisePropertyChanged("");
        }

        public override Generator Component
        {
            get
            {
                return Generator;
            }
        }

        public override bool AcOrDc
        {
            get { return true; }
        }
    }
}
