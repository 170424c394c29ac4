/*
 * Simulates a fast-charging site one minute at a time over a year. Plugged-in and waiting users
 * are kept as lists of remaining minutes. Each minute, the simulation frees finished plugs, moves
 * waiting users onto free plugs and counts down the waiting users. It then handles that minute's
 * arrivals, connecting them, queuing them for 30 minutes when QueueWhenFull is set, or dropping
 * them. GetTimeSeries adds each resulting session's power into timestep buckets.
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
    public class FastCharger : MonthlyProfileEvCharger
    {
        public FastCharger()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {

        }

        /// <summary>
        /// The cast requires every population entry to be EvFastChargeProperties. When every
        /// average duration is zero, every session rounds to zero minutes and adds no power.
        /// </summary>
        public override bool IsZeroLoad =>
            ElectricVehiclePopulation.Cast<EvFastChargeProperties>()
                .All(ev => ev.AverageChargingDuration == 0) || base.IsZeroLoad;

        #region Variables

        private decimal _chargingDurationNoise;

        private bool _queueWhenFull;

        #endregion

        #region Properties

        [DataMember]
        public decimal ChargingDurationNoise
        {
            get => _chargingDurationNoise;
            set => Set(ref _chargingDurationNoise, value);
        }

        /// <summary>
        /// When false, arrivals that find every plug busy are dropped.
        /// </summary>
        [DataMember]
        public bool QueueWhenFull
        {
            get => _queueWhenFull;
            set => Set(ref _queueWhenFull, value);
        }

        #endregion

        public override List<EvChargingSession> GetChargingSessions(
            decimal scaledAverageDailyCharges,
            int year,
            int randomSeed)
        {
            List<int> currentChargingUsers = new List<int>();
            List<int> usersWaiting = new List<int>();
            Random random = new Random(randomSeed);
            List<DateTime> chargingArrivals = GetChargingArrivals(scaledAverageDailyCharges, year, random);
            List<EvChargingSession> chargingSessions = new List<EvChargingSession>();
            for (int month = 0; month < 12; month++)
            {
                for (int day = 0; day < DateTime.DaysInMonth(year, month + 1); day++)
                {
                    for (int hour = 0; hour < 24; hour++)
                    {
                        for (int minute = 0; minute < 60; minute++)
                        {
                            DateTime now = new DateTime(year, month + 1, day + 1, hour, minute, 0);
                            // Plugs are freed before anyone connects, so a plug whose counter
                            // reached zero last minute is available this minute.
                            UpdateUsers(currentChargingUsers);

                            // In case someone was waiting to connect, this transforms them into connected users if they can be connected
                            while (currentChargingUsers.Count < PlugQuantity && usersWaiting.Count > 0)
                            {
                                usersWaiting.RemoveAt(0);
                                chargingSessions.Add(StartCharging(currentChargingUsers, random, now));
                            }

                            // A user queued at minute t can connect at any minute from t+1 through
                            // t+31: its entry reaches 0 at t+30 and is only removed after the
                            // connection step at t+31.
                            UpdateUsers(usersWaiting);

                            // The arrivals are chronological and fall on whole minutes of the
                            // year, so comparing the head of the list with now consumes every
                            // arrival exactly at its minute.
                            while (!chargingArrivals.IsEmpty() && chargingArrivals[0] == now)
                            {
                                if (currentChargingUsers.Count < PlugQuantity)
                                {
                                    //We can connect right away
                                    chargingSessions.Add(StartCharging(currentChargingUsers, random, now));
                                }
                                else if (QueueWhenFull)
                                {
                                    //We are full, and wait 30 minutes
                                    usersWaiting.Add(30);
                                }
                                // Each arrival is removed whether it was connected, queued or
                                // dropped.
                                chargingArrivals.RemoveAt(0);
                            }
                        }
                    }
                }
            }

            return chargingSessions;
        }

        /// <summary>
        /// Entries are remaining minutes: zero entries are removed and the rest are decremented.
        /// The loop walks backwards so RemoveAt does not skip entries. Example: a duration of 3
        /// added at minute t reaches 0 at t+3 and frees its plug at t+4.
        /// </summary>
        private static void UpdateUsers(List<int> users)
        {
            for (int i = users.Count - 1; i >= 0; i--)
            {
                if (users[i] == 0)
                {
                    //We release a plug that has been used.
                    users.RemoveAt(i);
                }
                else
                {
                    //We reduce the remaining charging time of a plug.
                    users[i] = users[i] - 1;
                }
            }
        }

        /// <summary>
        /// Draws a vehicle and a noisy duration, records the duration as a busy plug, and returns
        /// the session. An average of 30 minutes with a factor of 0.1 gives 33. Math.Round on a
        /// decimal rounds halves to even, so 32.5 gives 32.
        /// </summary>
        private FastChargingSession StartCharging(List<int> users, Random random, DateTime now)
        {
            EvFastChargeProperties ev = (EvFastChargeProperties)DrawVehicle(random);
            int duration = (int)Math.Round(ev.AverageChargingDuration * (DrawNoiseFactor(random, ChargingDurationNoise) + 1));
            users.Add(duration);
            return new FastChargingSession
            {
                DurationMinutes = duration,
                StartDateTime = now,
                MaxPower = Math.Min(ev.MaxPower, MaxPowerPerPlug),
                VehicleName = ev.Name
            };
        }

        public override SimpleTimeSeries GetTimeSeries(
            decimal scaledAverageDailyCharges,
            int year,
            int minutesPerTimestep,
            int randomSeed)
        {
            // A 365-day year, matching the arrival generator, which stops after 365 days.
            int numberOfMinutes = 365 * 24 * 60;
            int timestepsInYear = numberOfMinutes / minutesPerTimestep;
            List<decimal> values = Enumerable.Repeat(0m, timestepsInYear).ToList();

            // Returns an all-zero series without generating sessions, since DrawVehicle needs at
            // least one vehicle.
            if (ElectricVehiclePopulation.IsEmpty())
            {
                return new SimpleTimeSeries(values, minutesPerTimestep, Name + " Power", Name + "_power", "kW", year);
            }

            List<EvChargingSession> chargingSessions = GetChargingSessions(scaledAverageDailyCharges, year, randomSeed);

            foreach (FastChargingSession chargingSession in chargingSessions.OfType<FastChargingSession>())
            {
                for (int i = 0; i < chargingSession.DurationMinutes; i++)
                {
                    // Minute i of the session is mapped to its bucket: a start at minute 125 with
                    // 15-minute steps puts i = 0 into bucket 8.
                    int chargingTimestep =
                        (i + MinuteOfYear(chargingSession.StartDateTime)) / minutesPerTimestep;
                    if (chargingTimestep >= values.Count)
                    {
                        break;
                    }

                    // Each minute adds MaxPower / minutesPerTimestep, so a bucket holds the
                    // average kW over its step. A 50 kW session covering 6 minutes of a 15-minute
                    // step adds 50 / 15 * 6 = 20 kW.
                    values[chargingTimestep] += chargingSession.MaxPower / minutesPerTimestep;
                }
            }

            return new SimpleTimeSeries(values, minutesPerTimestep, Name + " Power", Name + "_power", "kW", year);
        }

        public static string TimeseriesFileName => "ev_fast_charger";
    }

    /// <summary>
    /// Exposes a fast charger's yearly series as float values for ITimeSeriesData, together with
    /// its step size and file name.
    /// </summary>
    public class FastChargerTimeseriesInfo : ITimeSeriesData
    {
        public FastChargerTimeseriesInfo(FastCharger fc, decimal scaledAvg, SystemControl sc)
        {
            ScaledAverage = scaledAvg;
            // Uses the SystemControl overload, which fills in a fallback year, 60-minute steps and
            // seed 0 when sc is null.
            TimeSeriesData = fc.GetTimeSeries(scaledAvg, sc)
                .Values.Select(x => (float)x).ToList();
            // The step size is recovered from the count: 8760 values give 525600 / 8760 = 60
            // minutes.
            TimeStepSizeInMinutes = (365 * 24 * 60) / TimeSeriesData.Count;
        }

        public decimal ScaledAverage { get; }

        public IList<float> TimeSeriesData { get; }

        public int TimeStepSizeInMinutes { get; }

        public string TimeSeriesFileName => FastCharger.TimeseriesFileName;

        public bool IsTimeSeriesData => true;
    }
}
