/*
 * Models the AC–DC converter's design inputs as Variable values with defaults and value checkers.
 * The constructor and the OnDeserialized hook run the same initialization, so new and loaded
 * converters start alike. By language rule the base Component constructor runs before this one.
 * Each Variable setter attaches its checker only when Set returns true and the new Variable is not
 * null. The checker therefore follows whichever instance is assigned, including one read from
 * file.
 */
using System.Runtime.Serialization;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// The system converter between the AC and DC buses: an inverter (DC to AC) sized by
    /// CapacityOptimization and a rectifier (AC to DC) sized relative to it. The cost table rows
    /// are in kW of inverter capacity.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Converter")]
    public class Converter : Component
    {
        private Variable<decimal> _capacity;
        private Variable<decimal> _lifetime;
        private Variable<decimal> _inverterEfficiency;
        private Variable<decimal> _rectifierEfficiency;
        private Variable<decimal> _relativeRectifierCapacity;
        private bool _isInverterAbleToParallelWithGenerator;

        public Converter()
        {
            // Same defaults for new and deserialized instances.
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Forced to true on every load, overriding a saved false. Through the Component setter
            // this switches the replacement and O&M multi-year projections back on.
            CostMultiYearEnabled = true;
            // Defaults are a 0 kW capacity, a 15-year lifetime, 95% inverter and 90% rectifier
            // efficiency, and a rectifier sized at 100% of the inverter.
            CapacityOptimization = VariableHelper.Initialize(CapacityOptimization, 0);
            LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 15);
            InverterEfficiencySensitivity = VariableHelper.Initialize(InverterEfficiencySensitivity, 95);
            RectifierEfficiencySensitivity = VariableHelper.Initialize(RectifierEfficiencySensitivity, 90);
            RelativeRectifierCapacitySensitivity = VariableHelper.Initialize(RelativeRectifierCapacitySensitivity, 100);
        }

        /// <summary>
        /// Inverter capacity, in kW.
        /// </summary>
        [DesignVariable(DecisionKind.Optimization, "Capacity", "", "", Unit = "kW")]
        [DataMember]
        public Variable<decimal> CapacityOptimization
        {
            get => _capacity;
            set
            {
                // Assigning the same instance again makes Set return false, so the checker is not
                // reattached. Assigning null leaves the field null with no checker.
                if (Set(ref _capacity, value) && _capacity != null)
                {
                    // Capacity gets only a lower bound of 0 and keeps the Variable's own
                    // ErrorClassification.
                    _capacity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, "Capacity");
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Lifetime", "", "", Unit = "years")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity
        {
            get => _lifetime;
            set
            {
                if (Set(ref _lifetime, value) && _lifetime != null)
                {
                    // Unlike the other converter inputs, lifetime problems are classified as Error
                    // rather than left at the Variable's own classification.
                    _lifetime.ErrorClassification = ErrorClassification.Error;
                    _lifetime.ValueChecker = arg => ValidationUtils.CheckMinStrict(arg, 0, "Lifetime");
                }
            }
        }

        /// <summary>
        /// Inverter efficiency, in percent.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Inverter Efficiency", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> InverterEfficiencySensitivity
        {
            get => _inverterEfficiency;
            set
            {
                if (Set(ref _inverterEfficiency, value) && _inverterEfficiency != null)
                {
                    // Bounded 0 to 100 because the value is a percentage: 95 lies inside the
                    // range, 105 lies outside.
                    _inverterEfficiency.ValueChecker = arg => ValidationUtils.CheckMinMax(arg, 0, 100, "Inverter efficiency");
                }
            }
        }

        /// <summary>
        /// Rectifier efficiency, in percent.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Rectifier Efficiency", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> RectifierEfficiencySensitivity
        {
            get => _rectifierEfficiency;
            set
            {
                if (Set(ref _rectifierEfficiency, value) && _rectifierEfficiency != null)
                {
                    _rectifierEfficiency.ValueChecker = arg => ValidationUtils.CheckMinMax(arg, 0, 100, "Rectifier efficiency");
                }
            }
        }

        /// <summary>
        /// Rectifier capacity as a percentage of the inverter capacity.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Rectifier Relative Capacity", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> RelativeRectifierCapacitySensitivity
        {
            get => _relativeRectifierCapacity;
            set
            {
                if (Set(ref _relativeRectifierCapacity, value) && _relativeRectifierCapacity != null)
                {
                    // Only a lower bound applies, so a rectifier larger than the inverter is
                    // allowed. For example, a 10 kW inverter at 150% gives a 15 kW rectifier.
                    _relativeRectifierCapacity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, "Rectifier relative capacity");
                }
            }
        }

        /// <summary>
        /// Whether the inverter may run in parallel with an AC generator.
        /// </summary>
        [DataMember]
        public bool IsInverterAbleToParallelWithGenerator
        {
            get => _isInverterAbleToParallelWithGenerator;
            set => Set(ref _isInverterAbleToParallelWithGenerator, value);
        }
    }
}
