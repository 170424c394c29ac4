/*
 * Serializable description of one vehicle type in a charger's population. Frequency is a relative
 * weight that DrawVehicle uses to pick vehicles, and MaxPower is capped by the charger's per-plug
 * limit when a session is created. The KnownType attributes let the deferrable and fast-charge
 * subclasses be deserialized where this type is declared.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.ElectricVehicle
{
    [KnownType(typeof(EvDeferrableProperties))]
    [KnownType(typeof(EvFastChargeProperties))]
    [DataContract(Namespace = "")]
    public class ElectricVehicleProperties : ModelBase
    {
        private string _name;
        private decimal _frequency;
        private decimal _maxPower;
        
        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public decimal Frequency
        {
            get => _frequency;
            set => Set(ref _frequency, value);
        }

        [DataMember]
        public decimal MaxPower
        {
            get => _maxPower;
            set => Set(ref _maxPower, value);
        }
    }
}
