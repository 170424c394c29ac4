/*
 * Models a hydroelectric component as a set of Variable<decimal> inputs (costs, lifetime, head,
 * flows, efficiency and pipe loss), plus two capacities derived from the first value of the head,
 * flow and efficiency variables. Construction and deserialization share one hook that fills in any
 * missing variable and the pipe calculator, going through the property setters. On a real change,
 * those setters attach a value checker to the new Variable. For head, design flow, maximum flow
 * and efficiency, the setter also subscribes to CollectionChanged, so the derived capacities are
 * re-announced whenever those values are edited.
 */
using System.Runtime.Serialization;
using JetBrains.Annotations;
using BelviNia.Properties;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Hydro")]
    public class Hydroelectric : Component
    {
        /// <summary>
        /// Plain serialized container for pipe length, diameter and material; nothing here
        /// validates them or computes a head loss from them.
        /// </summary>
        [DataContract(Namespace = "")]
        public class PipeHeadLossCalculator : ModelBase
        {
            [DataMember]
            public decimal PipeLength
            {
                get => _pipeLength;
                set => Set(ref _pipeLength, value);
            }

            [DataMember]
            public decimal PipeDiameter
            {
                get => _pipeDiameter;
                set => Set(ref _pipeDiameter, value);
            }

            [DataMember]
            public string PipeMaterial
            {
                get => _pipeMaterial;
                set => Set(ref _pipeMaterial, value);
            }

            private decimal _pipeLength;
            private decimal _pipeDiameter;
            private string _pipeMaterial;
        }

        public Hydroelectric()
        {
            // The data contract serializer does not run this constructor, so both paths share one
            // initializer and end with the same non-null state.
            OnDeserialized(new StreamingContext());
        }

        /// <summary>
        /// Each ?? assignment passes through the setter, so a freshly created Variable also gets
        /// its checker and change handlers, while an existing instance is handed back to Set
        /// unchanged. CostMultiYearEnabled is forced on every time, overriding any stored value.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            CostMultiYearEnabled = true;

            CapitalCostSensitivity = CapitalCostSensitivity ?? new Variable<decimal>();
            ReplacementCostSensitivity = ReplacementCostSensitivity ?? new Variable<decimal>();
            OmCostSensitivity = OmCostSensitivity ?? new Variable<decimal>();
            LifetimeSensitivity = LifetimeSensitivity ?? new Variable<decimal>();
            AvailableHeadSensitivity = AvailableHeadSensitivity ?? new Variable<decimal>();
            DesignFlowRateSensitivity = DesignFlowRateSensitivity ?? new Variable<decimal>();
            MinimumFlowRateSensitivity = MinimumFlowRateSensitivity ?? new Variable<decimal>();
            MaximumFlowRateSensitivity = MaximumFlowRateSensitivity ?? new Variable<decimal>();
            EfficiencySensitivity = EfficiencySensitivity ?? new Variable<decimal>();
            PipeHeadLossSensitivity = PipeHeadLossSensitivity ?? new Variable<decimal>();
            Calculator = Calculator ?? new PipeHeadLossCalculator();
        }

        [DataMember]
        public PipeHeadLossCalculator Calculator
        {
            get { return _pipeHeadLossCalculator; }
            // Private setter: only initialization and the serializer replace the calculator;
            // callers edit its fields in place.
            private set { Set(ref _pipeHeadLossCalculator, value); }
        }

        [DataMember]
        public bool ConsiderSystemsWithoutHydro
        {
            get { return _considerSystemsWithoutHydro; }
            set { Set(ref _considerSystemsWithoutHydro, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, nameof(Properties.Resources.CapitalCost), Unit = "$")]
        [DataMember]
        public Variable<decimal> CapitalCostSensitivity
        {
            get { return _capitalCost; }
            set { Set(ref _capitalCost, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, nameof(Properties.Resources.ReplacementCost), Unit = "$")]
        [DataMember]
        public Variable<decimal> ReplacementCostSensitivity
        {
            get { return _replacementCost; }
            set { Set(ref _replacementCost, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, nameof(Properties.Resources.OmCost), Unit = "$")]
        [DataMember]
        public Variable<decimal> OmCostSensitivity
        {
            get { return _omCost; }
            set { Set(ref _omCost, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, nameof(Properties.Resources.Lifetime), Unit = "years")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity
        {
            get { return _lifetime; }
            set
            {
                // The checker is attached only when Set reports a change. Lifetime must be
                // strictly above zero, and this is the only variable here whose violations are
                // classed as an Error.
                if (Set(ref _lifetime, value))
                {
                    _lifetime.ErrorClassification = ErrorClassification.Error;
                    _lifetime.ValueChecker = x => ValidationUtils.CheckMinStrict(x, decimal.Zero, "Lifetime");
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "AvailableHead", Unit = "m")]
        [DataMember]
        public Variable<decimal> AvailableHeadSensitivity
        {
            get { return _availableHead; }
            set
            {
                // Returning early when nothing changed keeps a repeated assignment of the same
                // instance from adding a second CollectionChanged handler.
                if (!Set(ref _availableHead, value))
                {
                    return;
                }
                _availableHead.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "Available head");
                // Both capacities read the first value of this variable, so any edit to its
                // contents re-announces them to bindings.
                _availableHead.CollectionChanged += (sender, args) =>
                {
                    RaisePropertyChanged(nameof(NominalCapacity));
                    RaisePropertyChanged(nameof(MaximumCapacity));
                };
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "FlowRate", Unit = "L_s")]
        [DataMember]
        public Variable<decimal> DesignFlowRateSensitivity
        {
            get { return _designFlowRate; }
            set
            {
                if (!Set(ref _designFlowRate, value))
                {
                    return;
                }
                _designFlowRate.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "Design flow rate");
                _designFlowRate.CollectionChanged += (sender, args) =>
                {
                    RaisePropertyChanged(nameof(NominalCapacity));
                    RaisePropertyChanged(nameof(MaximumCapacity));
                };
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "MinimumFlow", Unit = "%")]
        [DataMember]
        public Variable<decimal> MinimumFlowRateSensitivity
        {
            get { return _minimumFlowRate; }
            set
            {
                if (Set(ref _minimumFlowRate, value))
                {
                    // Minimum flow feeds neither capacity, so it gets only a non-negative check
                    // and no change handler.
                    _minimumFlowRate.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "Minimum flow rate");
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "MaximumFlow", Unit = "%")]
        [DataMember]
        public Variable<decimal> MaximumFlowRateSensitivity
        {
            get { return _maximumFlowRate; }
            set
            {
                if (!Set(ref _maximumFlowRate, value))
                {
                    return;
                }
                _maximumFlowRate.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "Maximum flow rate");
                // Maximum flow enters MaximumCapacity alone, so only that property is
                // re-announced.
                _maximumFlowRate.CollectionChanged += (sender, args) =>
                {
                    RaisePropertyChanged(nameof(MaximumCapacity));
                };
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Efficiency", Unit = "%")]
        [DataMember]
        public Variable<decimal> EfficiencySensitivity
        {
            get { return _efficiency; }
            set
            {
                if (!Set(ref _efficiency, value))
                {
                    return;
                }
                // The accepted range is 0 to 100, matching the division by 100 in both capacity
                // formulas.
                _efficiency.ValueChecker = x => ValidationUtils.CheckMinMax(x, decimal.Zero, 100m, "Efficiency", "");
                _efficiency.CollectionChanged += (sender, args) =>
                {
                    RaisePropertyChanged(nameof(NominalCapacity));
                    RaisePropertyChanged(nameof(MaximumCapacity));
                };
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "PipeHeadLoss", Unit = "%")]
        [DataMember]
        public Variable<decimal> PipeHeadLossSensitivity
        {
            get { return _pipeHeadLoss; }
            // No checker or change handler: pipe head loss is stored and serialized but takes no
            // part in the capacities below.
            set { Set(ref _pipeHeadLoss, value); }
        }

        public decimal NominalCapacity
        {
            get
            {
                // Guards only against null variables and uses index 0 of each. Head 50, flow 200
                // and efficiency 80 give 50 × 200 × 0.8 × 9.81 / 1000 = 78.48.
                if (AvailableHeadSensitivity != null && DesignFlowRateSensitivity != null && EfficiencySensitivity != null)
                {
                    return AvailableHeadSensitivity[0] * DesignFlowRateSensitivity[0] * (EfficiencySensitivity[0] / 100) * 9.81m / 1000;
                }
                return 0.0m;
            }
        }

        public decimal MaximumCapacity
        {
            get
            {
                // Nominal capacity scaled by maximum flow as a percentage, so the same inputs with
                // maximum flow 120 give 78.48 × 1.2 = 94.176. Any of the four variables being null
                // yields 0.
                return AvailableHeadSensitivity != null && DesignFlowRateSensitivity != null && MaximumFlowRateSensitivity != null && EfficiencySensitivity != null
                    ? AvailableHeadSensitivity[0] * DesignFlowRateSensitivity[0] * (MaximumFlowRateSensitivity[0] / 100) * (EfficiencySensitivity[0] / 100) * 9.81m / 1000
                    : 0.0m;
            }
        }

        /// <summary>
        /// Excluded from serialization, so it reads false after a load. The setter bypasses Set, so
        /// bindings are not notified. UsedImplicitly marks the getter as used for JetBrains
        /// analysis.
        /// </summary>
        [IgnoreDataMember]
        public bool BaseCaseInOut
        {
            [UsedImplicitly]get { return _inOut; }
            set { _inOut = value; }
        }

        private Variable<decimal> _capitalCost;
        private Variable<decimal> _replacementCost;
        private Variable<decimal> _omCost;

        private Variable<decimal> _lifetime;
        private Variable<decimal> _availableHead;
        private Variable<decimal> _designFlowRate;
        private Variable<decimal> _minimumFlowRate;
        private Variable<decimal> _maximumFlowRate;
        private Variable<decimal> _efficiency;
        private Variable<decimal> _pipeHeadLoss;
        private PipeHeadLossCalculator _pipeHeadLossCalculator;
        private bool _considerSystemsWithoutHydro;

        private bool _inOut;
    }
}
