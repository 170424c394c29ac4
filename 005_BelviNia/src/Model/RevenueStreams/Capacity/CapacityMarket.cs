/*
 * Sets IsAc to true both on construction and after DataContract deserialization, because the
 * constructor calls the same hook the serializer runs.
 */
using System.Runtime.Serialization;
using BelviNia.Model.Components;

namespace BelviNia.Model.RevenueStreams.Capacity
{
    [DataContract(Namespace = "")]
    [KnownType(typeof(ResourceAdequacy))]
    public class CapacityMarket : Component
    {

        public CapacityMarket()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            IsAc = true;
        }
    }
}
