/*
 * Vehicle type for deferrable charging. It adds AverageEnergyRequired, the mean kWh that
 * DeferrableCharger scales by each session's drawn duration.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.ElectricVehicle
{
    [DataContract(Namespace = "")]
    public class EvDeferrableProperties : ElectricVehicleProperties
    {
        private decimal _averageEnergyRequired;

        [DataMember]
        public decimal AverageEnergyRequired
        {
            get => _averageEnergyRequired;
            set => Set(ref _averageEnergyRequired, value);
        }
    }
}
