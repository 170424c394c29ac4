/*
 * Holds the cost data for one optimized component: the cost rows, the capital, replacement and O&M
 * multipliers, a variable O&M cost, and multi-year replacement and operating variables. Both the
 * constructor and deserialization run one initializer. It supplies any missing collection or
 * variable with defaults, attaches the validators through the setters, and then subscribes to this
 * object's own PropertyChanged. From then on, changing Disabled or MultiYearEnabled pushes the
 * matching Disabled state into every child variable, so switching the table off also greys out its
 * multipliers and multi-year inputs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model.Optimization
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Cost Table")]
    public class CostTable : ModelBase
    {
        [DataContract(Namespace = "")]
        public enum CostUnit
        {
            [EnumMember]
            Quantity,
            [EnumMember]
            Capacity
        }

        private Variable<decimal> _variableOmCost;
        private string _name;
        private ObservableCollection<Cost> _costs;
        private string _omUnits;
        private bool _omHide;
        private CostUnit _unit;
        private Variable<decimal> _replacementMultiplier;
        private Variable<decimal> _capitalMultiplier;
        private Variable<decimal> _omMultiplier;
        private string _omFormat;
        private bool _disabled;
        private bool _multiYearEnabled;

        /// <summary>
        /// DataContract deserialization does not run constructors, so new instances call the same
        /// initializer that the serializer calls after loading.
        /// </summary>
        public CostTable()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Costs is read through the property so that a loaded list is kept. It is null only
            // for a new instance or for data that lacks it, and then it is seeded with one row:
            // quantity 1 and all costs 0.
            var costs = Costs;
            if (costs == null)
            {
                costs = new ObservableCollection<Cost>();
                costs.Add(new Cost
                {
                    Quantity = 1,
                    Initial = 0,
                    Replacement = 0,
                    Operating = 0
                });
            }
            Costs = costs;

            // The multipliers default to 1 and the variable O&M cost to 0. Assigning through the
            // setters is also what attaches the non-zero checks to the three multipliers.
            ReplacementMultiplier = VariableHelper.Initialize(ReplacementMultiplier, 1);
            CapitalMultiplier = VariableHelper.Initialize(CapitalMultiplier, 1);
            OmMultiplier = VariableHelper.Initialize(OmMultiplier, 1);
            VariableOmCost = VariableHelper.Initialize(VariableOmCost, 0);
            ReplacementMultiYear = ReplacementMultiYear ?? new MultiYearVariable();
            // The direction is forced to Increasing on every load, which replaces any direction
            // stored in the data.
            ReplacementMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;
            OmMultiYear = OmMultiYear ?? new MultiYearVariable();
            OmMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;

            // Loaded values for Disabled and MultiYearEnabled are set before this handler exists,
            // so the direct UpdateDisabled call below applies them once. After that, the handler
            // keeps the children in step.
            PropertyChanged += OnPropertyChanged;
            UpdateDisabled();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Disabled) ||
                e.PropertyName == nameof(MultiYearEnabled))
            {
                UpdateDisabled();
            }
        }

        /// <summary>
        /// Copies the table's Disabled flag onto the four cost variables. The variable O&amp;M cost
        /// is also disabled when it holds exactly one value and that value is 0. For example, [0]
        /// is disabled while the table is enabled, but [0, 0.01] follows the table. The multi-year
        /// variables stay disabled unless the table is enabled and MultiYearEnabled is true. This
        /// method is private and runs only on load or when those two flags change, so editing the
        /// O&amp;M values alone does not re-evaluate the zero rule.
        /// </summary>
        private void UpdateDisabled()
        {
            CapitalMultiplier.Disabled = Disabled;
            ReplacementMultiplier.Disabled = Disabled;
            OmMultiplier.Disabled = Disabled;
            VariableOmCost.Disabled = Disabled;

            if (VariableOmCost.Count == 1 &&
                VariableOmCost.First() == 0)
            {
                VariableOmCost.Disabled = true;
            }

            ReplacementMultiYear.Disabled = Disabled || !MultiYearEnabled;
            OmMultiYear.Disabled = Disabled || !MultiYearEnabled;
        }

        [DataMember]
        public bool Disabled
        {
            get { return _disabled; }
            set { Set(ref _disabled, value); }
        }

        [DataMember]
        public bool MultiYearEnabled
        {
            get { return _multiYearEnabled; }
            set { Set(ref _multiYearEnabled, value); }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value); }
        }

        [DataMember]
        public ObservableCollection<Cost> Costs
        {
            get { return _costs; }
            set { Set(ref _costs, value); }
        }

        [DataMember]
        public string OmUnits
        {
            // A null or whitespace-only value reads back as "$/year".
            get { return string.IsNullOrWhiteSpace(_omUnits) ? "$/year" : _omUnits; }
            set { Set(ref _omUnits, value); }
        }

        [DataMember]
        public bool OmHide
        {
            get { return _omHide; }
            set { Set(ref _omHide, value); }
        }

        [DataMember]
        public string OmFormat
        {
            get { return _omFormat; }
            set { Set(ref _omFormat, value); }
        }

        [DataMember]
        public CostUnit Unit
        {
            get { return _unit; }
            set { Set(ref _unit, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Replacement Cost Multiplier", "", "", Unit = "*")]
        [DataMember]
        public Variable<decimal> ReplacementMultiplier
        {
            get { return _replacementMultiplier; }
            set
            {
                if (Set(ref _replacementMultiplier, value) == true)
                {
                    // The check is attached only when Set reports a new instance. It ignores its
                    // argument and reads the field, failing when the largest value is 0. For
                    // example, [0, 2] passes, while [0] or [-1, 0] produce the error.
                    _replacementMultiplier.ValueChecker = arg =>
                    {
                        var zero = _replacementMultiplier.Max() == 0;
                        if (zero)
                        {
                            return new List<string>() { $"Must have a non-zero replacement cost multiplier." };
                        }
                        return new List<string>();
                    };
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Capital Cost Multiplier", "", "", Unit = "*")]
        [DataMember]
        public Variable<decimal> CapitalMultiplier
        {
            get { return _capitalMultiplier; }
            set
            {
                if (Set(ref _capitalMultiplier, value) == true)
                {
                    // Uses the same largest-value-is-zero rule as the replacement multiplier.
                    _capitalMultiplier.ValueChecker = arg =>
                    {
                        var zero = _capitalMultiplier.Max() == 0;
                        if (zero)
                        {
                            return new List<string>() { $"Must have a non-zero capital cost multiplier." };
                        }
                        return new List<string>();
                    };
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "O&M Cost Multiplier", "", "", Unit = "*")]
        [DataMember]
        public Variable<decimal> OmMultiplier
        {
            get { return _omMultiplier; }
            set
            {
                if (Set(ref _omMultiplier, value) == true)
                {
                    // Uses the same largest-value-is-zero rule for the O&M multiplier.
                    _omMultiplier.ValueChecker = arg =>
                    {
                        var zero = _omMultiplier.Max() == 0;
                        if (zero)
                        {
                            return new List<string>() { $"Must have a non-zero O&M cost multiplier." };
                        }
                        return new List<string>();
                    };
                }
            }
        }

        /// <summary>
        /// This variable has no validator, so 0 is allowed; a lone 0 disables it instead (see
        /// UpdateDisabled).
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Variable O&M Cost", "", "", Unit = "$/kWh throughput")]
        [DataMember]
        public Variable<decimal> VariableOmCost
        {
            get { return _variableOmCost; }
            set { Set(ref _variableOmCost, value); }
        }

        /// <summary>
        /// Plain auto-properties that raise no change notification. The initializer guarantees they
        /// are non-null.
        /// </summary>
        [DataMember]
        [MultiYearVariable("Replacement Cost")]
        public MultiYearVariable ReplacementMultiYear { get; set; }

        [DataMember]
        [MultiYearVariable("Operating Cost")]
        public MultiYearVariable OmMultiYear { get; set; }

        /// <summary>
        /// On load, OptimizationVariable's initializer moves any list found here into its own
        /// Lifetimes and then sets this property to null.
        /// </summary>
        [DataMember]
        [Obsolete("Use OptimizationVariable.Lifetimes instead")]
        public ObservableCollection<Lifetime> Lifetimes { get; set; }
    }
}
