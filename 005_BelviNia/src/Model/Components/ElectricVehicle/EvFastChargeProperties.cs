/*
 * Vehicle type for fast charging. It adds AverageChargingDuration in minutes, which FastCharger
 * scales by noise and rounds to whole minutes for each session.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.ElectricVehicle
{
    [DataContract(Namespace = "")]
    public class EvFastChargeProperties : ElectricVehicleProperties
    {
        private decimal _averageChargingDuration;

        [DataMember]
        public decimal AverageChargingDuration
        {
            get => _averageChargingDuration;
            set => Set(ref _averageChargingDuration, value);
        }
    }
}
