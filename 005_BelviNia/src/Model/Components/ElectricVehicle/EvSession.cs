/*
 * Records of generated charging sessions. The base keeps the start time, vehicle name and power
 * cap, and derives EndDateTime from a Duration that each subclass computes. Deferrable sessions
 * compute it from decimal hours and also carry the energy needed, while fast sessions compute it
 * from minutes.
 */
using System;

namespace BelviNia.Model.Components.ElectricVehicle
{
    public abstract class EvChargingSession
    {
        public DateTime StartDateTime { get; set; }

        public string VehicleName { get; set; }

        public abstract TimeSpan Duration { get; }

        public DateTime EndDateTime => StartDateTime.Add(Duration);

        public decimal MaxPower { get; set; }
    }

    public class DeferrableChargingSession : EvChargingSession
    {
        public decimal RequiredKwh { get; set; }

        public decimal DurationHours { get; set; }

        public override TimeSpan Duration => TimeSpan.FromHours((double)DurationHours);
    }

    public class FastChargingSession : EvChargingSession
    {
        public decimal DurationMinutes { get; set; }

        public override TimeSpan Duration => TimeSpan.FromMinutes((double)DurationMinutes);
    }
}
