/*
 * Generates deferrable EV charging sessions for a year and turns them into a constant-power load
 * series. GetChargingSessions takes arrival times from the inherited monthly profile. For each
 * arrival it draws a vehicle, a noisy duration and a noisy energy, and it drops arrivals that find
 * every plug busy. GetTimeSeries then spreads each session's average power over the timesteps it
 * covers. One Random seeded from randomSeed is shared by the arrival, vehicle and noise draws, so
 * equal seeds give equal sessions.
 */
using BelviNia.Model.Parameters;
using BelviNia.Model.TimeSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.ElectricVehicle
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "EV Charger")]
    public class DeferrableCharger : MonthlyProfileEvCharger
    {
        /// <summary>
        /// Calls the same hook the serializer runs after deserialization; it sets nothing here, and
        /// the base classes apply their own defaults.
        /// </summary>
        public DeferrableCharger()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {

        }

        #region Variables

        private decimal _durationMeanHours;

        private decimal _durationVariabilityPercent;

        private decimal _chargedKwhVariabilityPercent;

        #endregion

        #region Properties

        /// <summary>
        /// The population is cast to EvDeferrableProperties, so every entry must be that type. Zero
        /// mean duration counts as zero load because GetChargingSessions then returns no sessions
        /// at all.
        /// </summary>
        public override bool IsZeroLoad
        {
            get
            {
                if (ElectricVehiclePopulation.Cast<EvDeferrableProperties>().All(ev => ev.AverageEnergyRequired == 0)
                    && ChargedKwhVariabilityPercent == 0)
                {
                    return true;
                }

                if (DurationMeanHours == 0)
                {
                    return true;
                }

                return base.IsZeroLoad;
            }
        }

        /// <summary>
        /// Mean session length in hours. Zero makes GetChargingSessions return an empty list, which
        /// also keeps the kWh-per-hour division below from dividing by zero.
        /// </summary>
        [DataMember]
        public decimal DurationMeanHours
        {
            get => _durationMeanHours;
            set => Set(ref _durationMeanHours, value);
        }

        /// <summary>
        /// Standard deviation of the duration noise, in percent. The noise factor is clamped to
        /// [-1, 1], so a drawn duration lies between 0 and twice DurationMeanHours.
        /// </summary>
        [DataMember]
        public decimal DurationVariabilityPercent
        {
            get => _durationVariabilityPercent;
            set => Set(ref _durationVariabilityPercent, value);
        }

        /// <summary>
        /// Standard deviation of the energy noise, in percent, clamped the same way, so the energy
        /// multiplier lies between 0 and 2.
        /// </summary>
        [DataMember]
        public decimal ChargedKwhVariabilityPercent
        {
            get => _chargedKwhVariabilityPercent;
            set => Set(ref _chargedKwhVariabilityPercent, value);
        }

        #endregion

        public override List<EvChargingSession> GetChargingSessions(
            decimal scaledAverageDailyCharges,
            int year,
            int randomSeed)
        {
            List<EvChargingSession> sessions = new List<EvChargingSession>();

            // An empty population would leave DrawVehicle nothing to pick from, so no arrivals are
            // processed.
            if (ElectricVehiclePopulation.IsEmpty() || DurationMeanHours == 0)
            {
                return sessions;
            }

            Random random = new Random(randomSeed);
            List<DateTime> chargingArrivals = GetChargingArrivals(scaledAverageDailyCharges, year, random);
            // Holds the end times of sessions that still occupy a plug, one entry per busy plug.
            List<DateTime> currentChargingTimes = new List<DateTime>();

            foreach (DateTime plugInTime in chargingArrivals)
            {
                EvDeferrableProperties ev = DrawVehicle(random) as EvDeferrableProperties;
                // Example: a 4 h mean with a drawn factor of 0.25 gives (1 + 0.25) * 4 = 5 h.
                decimal durationHours = (1 + DrawNoiseFactor(random, DurationVariabilityPercent)) * DurationMeanHours;
                // Energy scales with the drawn duration: mean 20 kWh over 4 h, drawn 5 h and no
                // energy noise gives 20 / 4 * 5 = 25 kWh. DurationMeanHours is nonzero here.
                decimal kwhRequired = ev.AverageEnergyRequired / DurationMeanHours
                                      * (1 + DrawNoiseFactor(random, ChargedKwhVariabilityPercent))
                                      * durationHours;
                decimal maxPower = Math.Min(ev.MaxPower, MaxPowerPerPlug);

                //Removing already completed charges
                for (int i = currentChargingTimes.Count - 1; i >= 0; i--)
                {
                    // Only sessions that end strictly before this arrival free their plug; one
                    // ending exactly at plugInTime still counts as busy.
                    if (plugInTime > currentChargingTimes[i])
                    {
                        currentChargingTimes.RemoveAt(i);
                    }
                }

                // With every plug busy the arrival is dropped, not queued. Its vehicle and noise
                // values were already drawn, so the random sequence advances the same way either
                // way.
                if (currentChargingTimes.Count >= PlugQuantity)
                {
                    continue;
                }

                DeferrableChargingSession session = new DeferrableChargingSession
                {
                    StartDateTime = plugInTime,
                    DurationHours = durationHours,
                    RequiredKwh = Math.Min(kwhRequired, maxPower * durationHours),
                    MaxPower = maxPower,
                    VehicleName = ev.Name
                };
                sessions.Add(session);
                currentChargingTimes.Add(plugInTime.AddHours((double)durationHours));
            }
            return sessions;
        }

        public override SimpleTimeSeries GetTimeSeries(
            decimal scaledAverageDailyCharges,
            int year,
            int minutesPerTimestep,
            int randomSeed)
        {
            // The year is always 365 days long; 60-minute steps give 8760 values.
            int timestepsInYear = (365 * 24 * 60) / minutesPerTimestep;
            List<decimal> values = Enumerable.Repeat(0m, timestepsInYear).ToList();
            List<EvChargingSession> chargingSessions
                = GetChargingSessions(scaledAverageDailyCharges, year, randomSeed);

            foreach (DeferrableChargingSession chargingSession in chargingSessions)
            {
                // The loop runs for every whole or partial step: 2.5 h at 60-minute steps gives
                // durationTimesteps 2.5, so i takes the values 0, 1 and 2. Each step gets the
                // session's average power, e.g. 15 kWh / 5 h = 3 kW.
                decimal durationTimesteps = chargingSession.DurationHours * 60 / minutesPerTimestep;
                //We are doing charging at a constant power, so we need to divide by the number of timesteps it will take.

                for (int i = 0; i < durationTimesteps; i++)
                {
                    // The start minute is converted to its step, then offset by i. Steps past the
                    // end of the year are cut off.
                    int chargingTimestep = MinuteOfYear(chargingSession.StartDateTime) /
                                           minutesPerTimestep + i;
                    if (chargingTimestep >= values.Count)
                    {
                        break;
                    }
                    values[chargingTimestep] += chargingSession.RequiredKwh / chargingSession.DurationHours;
                }
            }

            return new SimpleTimeSeries(values, minutesPerTimestep, "","","", year);
        }
    }
}
