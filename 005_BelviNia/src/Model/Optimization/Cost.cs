using System.Runtime.Serialization;

namespace BelviNia.Model.Optimization
{
    /// <summary>
    /// One row of a cost table: the costs of a given size or quantity. Initial is the capital
    /// cost, Replacement the cost of each replacement, Operating the yearly operation and
    /// maintenance cost.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Cost : ModelBase
    {
        private decimal _quantity;
        private decimal _initial;
        private decimal _replacement;
        private decimal _operating;

        public Cost()
        {
        }

        public Cost(decimal initial, decimal operating, decimal quantity, decimal replacement)
        {
            _initial = initial;
            _operating = operating;
            _quantity = quantity;
            _replacement = replacement;
        }

        [DataMember]
        public decimal Quantity
        {
            get => _quantity;
            set => Set(ref _quantity, value);
        }

        [DataMember]
        public decimal Initial
        {
            get => _initial;
            set => Set(ref _initial, value);
        }

        [DataMember]
        public decimal Replacement
        {
            get => _replacement;
            set => Set(ref _replacement, value);
        }

        [DataMember]
        public decimal Operating
        {
            get => _operating;
            set => Set(ref _operating, value);
        }

        public override string ToString()
        {
            return $"{Quantity}: {Initial}/{Replacement}/{Operating}";
        }
    }
}
