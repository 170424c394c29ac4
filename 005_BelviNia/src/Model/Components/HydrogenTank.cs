/*
 * Models a hydrogen tank through four Variable inputs (capacity, lifetime, and relative and
 * absolute tank levels) plus two plain flags. Construction and deserialization share one
 * initializer that runs each variable through VariableHelper.Initialize with a default and assigns
 * the result via the setter. There, a real change attaches that variable's value checker.
 * UseAbsoluteTankLevel and YearEndExceedInitial are stored and serialized, but nothing here reads
 * them.
 */
using System.Runtime.Serialization;
using JetBrains.Annotations;
using BelviNia.Properties;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "HydrogenTank")]
    public class HydrogenTank : Component
    {
        public HydrogenTank()
        {
            // Runs the same initializer the serializer calls after load, since the data contract
            // serializer skips constructors.
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Defaults are 0 kg capacity, 25 years lifetime, 10 % relative level and 0 kg absolute
            // level. Assignment goes through the setters, so checkers attach whenever Initialize
            // returns a different instance.
            CapacityOptimization = VariableHelper.Initialize(CapacityOptimization, 0);
            LifetimeSensitivity = VariableHelper.Initialize(LifetimeSensitivity, 25);
            RelativeTankLevelSensitivity = VariableHelper.Initialize(RelativeTankLevelSensitivity, 10);
            AbsoluteTankLevelSensitivity = VariableHelper.Initialize(AbsoluteTankLevelSensitivity, 0);
        }

        [DesignVariable(DecisionKind.Optimization, nameof(Properties.Resources.Capacity), Unit = "kg")]
        [DataMember]
        public Variable<decimal> CapacityOptimization
        {
            get { return _capacity; }
            set
            {
                if (Set(ref _capacity, value))
                {
                    // Capacity may be zero but not negative.
                    _capacity.ValueChecker = arg => ValidationUtils.CheckMin(arg, 0, Properties.Resources.Capacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, nameof(Properties.Resources.Lifetime), Unit = "years")]
        [DataMember]
        public Variable<decimal> LifetimeSensitivity
        {
            get { return _lifetime; }
            set
            {
                if (Set(ref _lifetime, value))
                {
                    // Lifetime must be strictly above zero, and a violation is classed as an
                    // Error.
                    _lifetime.ErrorClassification = ErrorClassification.Error;
                    _lifetime.ValueChecker = x => ValidationUtils.CheckMinStrict(x, decimal.Zero, "Lifetime");
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "RelativeTankLevel", Unit = "%")]
        [DataMember]
        public Variable<decimal> RelativeTankLevelSensitivity
        {
            get { return _relativeTankLevel; }
            set
            {
                if (Set(ref _relativeTankLevel, value))
                {
                    // The relative level is a percentage accepted from 0 to 100; the absolute
                    // level below only has to be non-negative.
                    _relativeTankLevel.ValueChecker = x => ValidationUtils.CheckMinMax(x, decimal.Zero, 100m, "Relative Tank Level", "");
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "AbsoluteTankLevel", Unit = "kg")]
        [DataMember]
        public Variable<decimal> AbsoluteTankLevelSensitivity
        {
            get { return _absoluteTankLevel; }
            set
            {
                if (Set(ref _absoluteTankLevel, value))
                {
                    _absoluteTankLevel.ValueChecker = x => ValidationUtils.CheckMin(x, decimal.Zero, "Absolute Tank Level");
                }
            }
        }

        [DataMember]
        public bool YearEndExceedInitial
        {
            get { return _yearEndExceedInitial; }
            set { Set(ref _yearEndExceedInitial, value); }
        }

        [DataMember]
        public bool UseAbsoluteTankLevel
        {
            get { return _useAbsoluteTankLevel; }
            set { Set(ref _useAbsoluteTankLevel, value); }
        }

        private Variable<decimal> _capacity;
        private Variable<decimal> _lifetime;
        private Variable<decimal> _relativeTankLevel;
        private Variable<decimal> _absoluteTankLevel;
        private bool _useAbsoluteTankLevel;
        private bool _yearEndExceedInitial;
    }
}
