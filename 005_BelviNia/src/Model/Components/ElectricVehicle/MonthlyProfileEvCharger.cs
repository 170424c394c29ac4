/*
 * Turns a monthly hourly arrival profile into a year of random arrival times, shared by both
 * charger subclasses. Weekdays and Weekends hold expected arrivals per hour, indexed month * 24 +
 * hour. GetChargingArrivals scales the profile so its daily average matches the requested daily
 * charges, and it applies one noise value per day plus one per hour. It then rounds each hour's
 * expectation to a whole count at random. The SystemControl overload of GetTimeSeries fills in the
 * year, step size and seed, then calls the subclass override.
 */
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.TimeSeries;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using MathNet.Numerics.Distributions;

namespace BelviNia.Model.Components.ElectricVehicle
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "EV Charger")]
    [KnownType(typeof(FastCharger))]
    [KnownType(typeof(DeferrableCharger))]
    public class MonthlyProfileEvCharger : EvCharger, IMonthlyProfile
    {
        public MonthlyProfileEvCharger()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            // The default holds 288 zeros: 24 hours for each of 12 months.
            Weekdays = Weekdays ?? new ObservableCollection<decimal>(Enumerable.Repeat(0m, 24 * 12));
            Weekends = Weekends ?? new ObservableCollection<decimal>(Enumerable.Repeat(0m, 24 * 12));
        }

        #region Variables

        private ObservableCollection<decimal> _weekdays;

        private ObservableCollection<decimal> _weekends;

        private decimal _timestepNoise;

        private decimal _dailyNoise;

        #endregion

        #region Properties

        [DataMember]
        public decimal TimestepNoise
        {
            get => _timestepNoise;
            set => Set(ref _timestepNoise, value);
        }

        [DataMember]
        public decimal DailyNoise
        {
            get => _dailyNoise;
            set => Set(ref _dailyNoise, value);
        }

        [DataMember]
        public ObservableCollection<decimal> Weekdays
        {
            get => _weekdays;
            set => Set(ref _weekdays, value);
        }

        [DataMember]
        public ObservableCollection<decimal> Weekends
        {
            get => _weekends;
            set => Set(ref _weekends, value);
        }

        #endregion

        /// <summary>
        /// The interface view converts to and from float arrays. Its setter replaces the whole
        /// collection rather than editing it.
        /// </summary>
        float[] IMonthlyProfile.Weekdays
        {
            get => Weekdays.Select(d => (float) d).ToArray();
            set => Weekdays = new ObservableCollection<decimal>(value.Select(f => (decimal) f));
        }

        float[] IMonthlyProfile.Weekends
        {
            get => Weekends.Select(d => (float) d).ToArray();
            set => Weekends = new ObservableCollection<decimal>(value.Select(f => (decimal) f));
        }

        public bool IsSynthetic => true;

        /// <summary>
        /// Scaled average daily charges / profile daily charges
        /// </summary>
        /// <param name="scaledAverageDailyCharges"></param>
        /// <returns></returns>
        public decimal ScaleFactor(decimal scaledAverageDailyCharges)
        {
            // Example: a profile averaging 8 arrivals a day with 20 requested gives a factor of
            // 2.5. A zero profile average returns 1 instead of dividing by zero.
            if (ProfileDailyAverage != 0)
            {
                return scaledAverageDailyCharges / ProfileDailyAverage;
            }
            return 1;
        }

        /// <summary>
        /// Mean hourly value weighted 2/7 weekend and 5/7 weekday, times 24. Hourly means of 0.25
        /// on weekends and 0.5 on weekdays give (0.5 + 2.5) / 7 * 24 ≈ 10.29 arrivals per day.
        /// </summary>
        public decimal ProfileDailyAverage =>
            (Weekends.Average() * 2m / 7m + Weekdays.Average() * 5 / 7) * 24;

        public SimpleTimeSeries GetTimeSeries(decimal scaledAverageDailyCharges,
            SystemControl systemControl)
        {
            // Adding 0.5 before the int cast rounds a non-negative seed half up: 3.6 becomes 4.
            return GetTimeSeries(scaledAverageDailyCharges,
                systemControl?.Year ?? 2007,
                systemControl?.TimestepInMinutes ?? 60,
                (int)((systemControl?.RandomSeed[0] ?? 0) + 0.5m));
        }

        public virtual SimpleTimeSeries GetTimeSeries(
            decimal scaledAverageDailyCharges,
            int year,
            int minutesPerTimestep,
            int randomSeed)
        {
            // Only the subclasses build series; calling this on the base type throws.
            throw new NotSupportedException();
        }

        protected List<DateTime> GetChargingArrivals(
            decimal scaledAverageDailyCharges,
            int year,
            Random random)
        {
            List<DateTime> chargingArrivals = new List<DateTime>();

            if (scaledAverageDailyCharges > MaxDailyChargeSessions)
            {
                return chargingArrivals;
            }

            // The weekday of January 1 comes from the current culture's calendar, and the code
            // then advances it by hand for each day.
            DayOfWeek day = CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(new DateTime(year, 1, 1));
            int dayCount = 0; //To stop the loops once it's a full year.
            for (int month = 0; month < 12; month++)
            {
                for (int dayInMonth = 0; dayInMonth < DateTime.DaysInMonth(year, month + 1); dayInMonth++)
                {
                    // Stops after 365 days, so in a leap year December 31 gets no arrivals; this
                    // keeps the arrivals aligned with the 365-day series.
                    if (dayCount++ >= 365)
                    {
                        break;
                    }

                    bool weekday = day != DayOfWeek.Saturday && day != DayOfWeek.Sunday;
                    // One daily factor shifts every hour of the day, and each hour adds its own
                    // noise on top.
                    decimal dailyFactor = DrawNoiseFactor(random, DailyNoise);
                    for (int hour = 0; hour < 24; hour++)
                    {
                        // The multiplier is clamped at zero. A daily factor of -0.3 and an hourly
                        // factor of -0.8 give 1 - 1.1, which becomes 0, so the multiplier stays
                        // within 0 to 3.
                        decimal current = Math.Max(1 + dailyFactor + DrawNoiseFactor(random, TimestepNoise), 0);
                        decimal expectedVehiclesForAnHour = (weekday ? Weekdays : Weekends)[month * 24 + hour]
                                                            * ScaleFactor(scaledAverageDailyCharges)
                                                            * current;


                        // Random rounding keeps the expected count: 2.3 becomes 2, plus 1 more
                        // with probability 0.3.
                        decimal fullVehicles = Math.Floor(expectedVehiclesForAnHour);
                        decimal remainder = expectedVehiclesForAnHour - fullVehicles;
                        int numberOfVehicles = (int)expectedVehiclesForAnHour + ((decimal)random.NextDouble() < remainder ? 1 : 0);

                        // Minutes are drawn uniformly from 0 to 59, and duplicates are allowed.
                        // Sorting them keeps the whole list chronological, which FastCharger's
                        // minute-by-minute walk relies on.
                        List<int> minutes = Enumerable.Range(0, numberOfVehicles)
                            .Select(x => random.Next(0, 60)).ToList();
                        minutes.Sort();

                        chargingArrivals.AddRange(minutes.Select(minute =>
                            new DateTime(year, month + 1, dayInMonth + 1, hour, minute, 0)));
                    }

                    // The enum is advanced by hand and wraps from Saturday back to Sunday.
                    day++;
                    if (day > DayOfWeek.Saturday)
                    {
                        day = DayOfWeek.Sunday;
                    }
                }
            }
            return chargingArrivals;
        }

        /// <summary>
        /// Normal noise with a standard deviation of noisePercent / 100, so 20 percent gives 0.2.
        /// The result is clamped to [-1, 1], which keeps 1 + factor between 0 and 2.
        /// </summary>
        protected static decimal DrawNoiseFactor(Random random, decimal noisePercent)
        {
            return Math.Min(1,
                Math.Max(-1,
                    (decimal) Normal.Sample(random, 0, (double) noisePercent / 100d)));
        }

        /// <summary>
        /// Seconds are ignored: January 2 at 01:30 gives 1 * 1440 + 60 + 30 = 1530.
        /// </summary>
        protected static int MinuteOfYear(DateTime dt)
        {
            return (new DateTime(dt.Year, dt.Month, dt.Day).DayOfYear - 1) * 24 * 60 + dt.Hour * 60 + dt.Minute;
        }

        /// <summary>
        /// Zero load when every scaled daily-charge value is zero or the profile is all zero, since
        /// either way no arrivals are generated; otherwise the base checks decide.
        /// </summary>
        public override bool IsZeroLoad =>
            ScaledAverageDailyCharges.Max() == 0 || ProfileDailyAverage == 0 || base.IsZeroLoad;
    }
}
