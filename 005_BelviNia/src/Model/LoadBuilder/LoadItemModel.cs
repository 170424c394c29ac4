using System.Runtime.Serialization;

namespace BelviNia.Model.LoadBuilder
{
    /// <summary>
    /// One kind of appliance in a load built from equipment: Quantity units of PowerKw each,
    /// switched on every day from StartHour up to (not including) EndHour. An end hour at or
    /// before the start wraps past midnight, e.g. 22 to 6.
    /// </summary>
    [DataContract(Namespace = "")]
    public class LoadItemModel : ModelBase
    {
        private string _name;
        private decimal _powerKw;
        private int _quantity;
        private int _startHour;
        private int _endHour;

        public LoadItemModel()
        {
            Quantity = 1;
            EndHour = 24;
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// Power of one unit, in kW.
        /// </summary>
        [DataMember]
        public decimal PowerKw
        {
            get => _powerKw;
            set => Set(ref _powerKw, value);
        }

        [DataMember]
        public int Quantity
        {
            get => _quantity;
            set => Set(ref _quantity, value);
        }

        [DataMember]
        public int StartHour
        {
            get => _startHour;
            set => Set(ref _startHour, value);
        }

        [DataMember]
        public int EndHour
        {
            get => _endHour;
            set => Set(ref _endHour, value);
        }

        /// <summary>
        /// Power of all units together, in kW.
        /// </summary>
        public decimal ConnectedLoad => PowerKw * Quantity;

        /// <summary>
        /// Whether the item runs during the given hour of the day (0-23).
        /// </summary>
        public bool IsOn(int hour)
        {
            var start = StartHour % 24;
            var end = EndHour % 24;
            if (start == end)
            {
                // 0 to 24 (or any equal pair) means all day.
                return true;
            }

            return start < end ? hour >= start && hour < end : hour >= start || hour < end;
        }
    }
}
