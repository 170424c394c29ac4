/*
 * Holds one serializable pairing of a lifetime value with a temperature; both are data members
 * under an empty namespace, and each setter stores through ModelBase's Set with its property name.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace BelviNia.Model.Components.Storage
{
    [DataContract(Namespace = "")]
    public class LifetimeTemperatureEntry : ModelBase
    {
        private decimal _lifetime;
        private decimal _temperature;

        [DataMember]
        public decimal Lifetime
        {
            get { return _lifetime; }
            set { Set(ref _lifetime, value, "Lifetime"); }
        }

        [DataMember]
        public decimal Temperature
        {
            get { return _temperature; }
            set { Set(ref _temperature, value, "Temperature"); }
        }
    }
}
