using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// Dispatch that the engine optimizes over a forecast of load and resources. Storage
    /// aggressiveness weighs how readily storage is cycled; zero or less barely uses it.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Optimal Controller")]
    public class OptimalController : Controller
    {
        private decimal _storageAggressiveness;

        public OptimalController()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            if (string.IsNullOrEmpty(Name))
            {
                Name = "Optimal Dispatch";
            }

            if (string.IsNullOrEmpty(Abbreviation))
            {
                Abbreviation = "OD";
            }
        }

        [DataMember]
        public decimal StorageAggressiveness
        {
            get => _storageAggressiveness;
            set => Set(ref _storageAggressiveness, value);
        }
    }
}
