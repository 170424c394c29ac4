/*
 * Holds one decimal input of an extension together with the lower and upper bound the editor
 * offers for it. All three members are data contract members written through the base class's Set
 * helper.
 */
using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// A number input with the range the editor offers.
    /// </summary>
    [DataContract(Namespace = "")]
    public class NumericalValue : Parameter
    {
        private decimal _value;
        /// <summary>
        /// The bounds start at the decimal extremes, so a new object has an open range. A data
        /// contract serializer does not run field initializers, so a stored object without Minimum
        /// or Maximum reads back 0 for that bound.
        /// </summary>
        private decimal _minimum = decimal.MinValue;
        private decimal _maximum = decimal.MaxValue;

        [DataMember]
        public decimal Value
        {
            get => _value;
            set => Set(ref _value, value);
        }

        [DataMember]
        public decimal Minimum
        {
            get => _minimum;
            set => Set(ref _minimum, value);
        }

        [DataMember]
        public decimal Maximum
        {
            get => _maximum;
            set => Set(ref _maximum, value);
        }
    }
}
