using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// One point on a battery capacity curve: discharge current in A against the capacity in Ah
    /// delivered at that current.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityCurveEntry : ModelBase
    {
        [DataMember]
        public decimal Current
        {
            get { return _current; }
            set
            {
                if (Set(ref _current, value))
                {
                    SetErrors(ValidationUtils.CheckMinStrict(value, decimal.Zero, "current"), nameof(Current), ErrorClassification.Warning);
                }
            }
        }

        [DataMember]
        public decimal Capacity
        {
            get { return _capacity; }
            set
            {
                if (Set(ref _capacity, value))
                {
                    SetErrors(ValidationUtils.CheckMinStrict(value, decimal.Zero, "capacity"), nameof(Capacity), ErrorClassification.Warning);
                }
            }
        }

        private decimal _current;
        private decimal _capacity;
    }
}
