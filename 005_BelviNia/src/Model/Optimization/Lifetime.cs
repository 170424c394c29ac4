/*
 * A named lifetime with units and a sensitivity variable that defaults to 25. Construction and
 * deserialization share one initializer.
 */
using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.Optimization
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Lifetime")]
    public class Lifetime : ModelBase
    {
        private Variable<decimal> _value;

        public Lifetime()
        {
            OnDeserialized(new StreamingContext());
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Value = VariableHelper.Initialize(Value, 25);
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Units { get; set; }

        [DesignVariable(DecisionKind.Sensitivity, "Lifetime", "", "")]
        [DataMember]
        public Variable<decimal> Value
        {
            get { return _value; }
            set
            {
                // The validator is attached only to a newly assigned, non-null variable. Its
                // findings are classed as Error, and each check passes the values to
                // ValidationUtils.CheckMinStrict with a minimum of 0 under the Lifetime name.
                if (Set(ref _value, value) == true && _value != null)
                {
                    _value.ErrorClassification = ErrorClassification.Error;
                    _value.ValueChecker = arg =>
                    {
                        return ValidationUtils.CheckMinStrict(arg, 0, nameof(Lifetime));
                    };
                }
            }
        }
    }
}
