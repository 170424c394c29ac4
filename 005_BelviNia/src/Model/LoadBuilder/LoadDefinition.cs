using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model.LoadBuilder
{
    /// <summary>
    /// A load being assembled from equipment items; GenerateDayProfile turns it into the 24-hour
    /// profile of a synthetic load.
    /// </summary>
    [DataContract(Namespace = "")]
    public class LoadDefinition : ModelBase
    {
        private string _name;
        private ObservableCollection<LoadItemModel> _items;

        public LoadDefinition()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? "Electric Load";
            Items = Items ?? new ObservableCollection<LoadItemModel>();
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public ObservableCollection<LoadItemModel> Items
        {
            get => _items;
            set => Set(ref _items, value);
        }

        /// <summary>
        /// Sum of the power of every unit, in kW, whether or not they run at the same time.
        /// </summary>
        public decimal TotalConnectedLoad => Items.Sum(x => x.ConnectedLoad);

        /// <summary>
        /// The load in kW for each hour of the day, 0 to 23: the sum of the items running then.
        /// </summary>
        public IList<decimal> GenerateDayProfile()
        {
            return Enumerable.Range(0, 24)
                .Select(hour => Items.Where(x => x.IsOn(hour)).Sum(x => x.ConnectedLoad))
                .ToList();
        }

        /// <summary>
        /// Empties the definition for the next load.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }
    }
}
