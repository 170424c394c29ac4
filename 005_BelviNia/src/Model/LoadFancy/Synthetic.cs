/*
 * Generates a year of load values from 12×24 weekday and weekend hourly profiles plus daily and
 * per-timestep noise. The profiles come from a named default, a single 24-hour profile or explicit
 * arrays. Every profile, noise and year setter leads into Update, which rebuilds the series and
 * its statistics. The _constructed flag keeps Update idle until a constructor finishes through
 * OnDeserialized, and blocks re-entry while Update runs. Only the profiles, noise, step size, year
 * and connected load are serialized, so the callback regenerates the series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Loads;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Synthetic Load Data")]
    public class Synthetic : ModelBase, ITimeSeriesLoadData, IMonthlyProfile
    {
        /// <summary>
        /// False during construction and while Update runs; Update returns at once whenever it is
        /// false.
        /// </summary>
        private bool _constructed;

        public Synthetic(string loadName, PeakMonth peak, int minutesPerTimestep, int modelYear,
            bool useInvariantName = false)
        {
            Year = modelYear;
            _minutesPerTimestep = minutesPerTimestep;
            // The first default whose display or invariant name matches wins; an unmatched name
            // falls through to all-zero profiles.
            foreach (var load in DefaultSyntheticLoad.SyntheticLoads)
                if ((useInvariantName ? load.NameInvariant : load.Name) == loadName)
                {
                    // Copies the default profiles into new arrays, so the in-place multiplication
                    // in ScaleForPeak touches only this instance's arrays.
                    Weekdays = new List<float>(load.TypicalLoadsForWeekdays).ToArray();
                    Weekends = new List<float>(load.TypicalLoadsForWeekends).ToArray();
                    DailyNoise = load.DailyNoise;
                    TimestepNoise = load.HourlyNoise;
                    ScaleForPeak(peak);
                    OnDeserialized();
                    return;
                }

            Weekdays = new float[12 * 24];
            Weekends = new float[12 * 24];
            OnDeserialized();
        }

        public Synthetic(IList<decimal> dailyProfile, int minutesPerTimestep, int modelYear, decimal? totalConnectedLoad = default)
        {
            Year = modelYear;
            TotalConnectedLoad = totalConnectedLoad;
            _minutesPerTimestep = minutesPerTimestep;
            Weekdays = new float[12 * 24];
            Weekends = new float[12 * 24];
            // Profiles built from a single day get fixed noise levels of 10 and 20.
            DailyNoise = 10;
            TimestepNoise = 20;
            // Repeats the 24-value profile for every month and for both day types, e.g. i = 30
            // takes hour 6 for February; dailyProfile needs at least 24 entries.
            for (var i = 0; i < 12 * 24; i++)
            {
                Weekdays[i] = (float)dailyProfile[i % 24];
                Weekends[i] = (float)dailyProfile[i % 24];
            }

            OnDeserialized();
        }

        public Synthetic(IEnumerable<float> typicalLoadsForWeekdays, IEnumerable<float> typicalLoadsForWeekends,
            decimal dailyNoise, decimal timeStepNoise, int minutesPerTimestep, int modelYear)
        {
            Year = modelYear;
            _minutesPerTimestep = minutesPerTimestep;
            Weekdays = new List<float>(typicalLoadsForWeekdays).ToArray();
            Weekends = new List<float>(typicalLoadsForWeekends).ToArray();
            DailyNoise = dailyNoise;
            TimestepNoise = timeStepNoise;
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            _constructed = true;
            Update(Year);
        }

        private float[] _weekdays;

        [DataMember]
        public float[] Weekdays
        {
            get => _weekdays;
            set
            {
                if (Set(ref _weekdays, value)) Update(Year);
            }
        }

        private float[] _weekends;

        [DataMember]
        public float[] Weekends
        {
            get => _weekends;
            set
            {
                if (Set(ref _weekends, value)) Update(Year);
            }
        }

        private decimal _timestepNoise;

        [DataMember]
        public decimal TimestepNoise
        {
            get => _timestepNoise;
            set
            {
                if (Set(ref _timestepNoise, value)) Update(Year);
            }
        }

        private decimal _dailyNoise;

        [DataMember]
        public decimal DailyNoise
        {
            get => _dailyNoise;
            set
            {
                if (Set(ref _dailyNoise, value)) Update(Year);
            }
        }

        private string _peakMonth;

        [IgnoreDataMember]
        public string PeakMonth
        {
            get => _peakMonth;
            private set { Set(ref _peakMonth, value); }
        }

        private int _minutesPerTimestep;

        [DataMember]
        public int MinutesPerTimestep
        {
            get => _minutesPerTimestep;
            private set { Set(ref _minutesPerTimestep, value); }
        }

        private float[] _timeSeries;

        [IgnoreDataMember]
        public float[] TimeSeries
        {
            get => _timeSeries;
            private set { Set(ref _timeSeries, value); }
        }

        private decimal _peak;

        [IgnoreDataMember]
        public decimal Peak
        {
            get => _peak;
            private set { Set(ref _peak, value); }
        }

        private float[] _monthlyAverages;

        [IgnoreDataMember]
        public float[] MonthlyAverages
        {
            get => _monthlyAverages;
            private set { Set(ref _monthlyAverages, value); }
        }

        private decimal _hourlyAverage;

        [IgnoreDataMember]
        public decimal HourlyAverage
        {
            get => _hourlyAverage;
            private set { Set(ref _hourlyAverage, value); }
        }

        [DataMember]
        public decimal? TotalConnectedLoad { get; private set; }

        [IgnoreDataMember]
        public decimal DailyAverage => HourlyAverage * 24;

        [IgnoreDataMember]
        public decimal LoadFactor => Peak != 0 ? HourlyAverage / Peak : 0;

        [IgnoreDataMember]
        public string CrestFactor => TimeSeries?.Length > 0 ? TimeSeries.CrestFactor().ToString("N2") : string.Empty;

        private int _year;

        [DataMember]
        public int Year
        {
            get => _year;
            set
            {
                // ChangeYear runs before the field changes and passes the new year on, because
                // Update would otherwise build the series for the old _year.
                if (_year == value) return;
                ChangeYear(_year, value);
                Set(ref _year, value);
            }
        }

        public bool IsSynthetic => true;

        private void ChangeYear(int fromYear, int toYear)
        {
            // Skips the first assignment away from 0; the _constructed check also keeps
            // constructors from regenerating early.
            if (_constructed && fromYear != 0) Update(toYear);
        }

        private void Update(int year)
        {
            if (!_constructed) return;
            _constructed = false;

            // Integer steps: 15 minutes give 4 per hour, 96 per day and 35040 values; 0 minutes
            // throws DivideByZeroException.
            var timestepsPerHour = 60 / _minutesPerTimestep;
            var timestepsPerDay = 24 * timestepsPerHour;
            var series = new float[timestepsPerDay * 365];
            var i = 0;
            for (var month = 0; month < 12; month++)
            {
                var days = DateTime.DaysInMonth(year, month + 1);
                for (var day = 0; day < days; day++)
                {
                    // The series holds only 365 days, so in a leap year this stops filling before
                    // 31 December.
                    if (i == series.Length) break;
                    var date = new DateTime(year, month + 1, day + 1);
                    // t / timestepsPerHour is the hour of day, e.g. step 10 at 4 steps per hour
                    // reads hour 2 of that month's row.
                    if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                        for (var t = 0; t < timestepsPerDay; t++)
                            series[i++] = Weekends[month * 24 + t / timestepsPerHour];
                    else
                        for (var t = 0; t < timestepsPerDay; t++)
                            series[i++] = Weekdays[month * 24 + t / timestepsPerHour];
                }
            }

            // Noise is applied to series before the comparison, so the dirty check sees the
            // finished values.
            Noise.AddNoiseToTimeSeries(series, timestepsPerDay, (float)DailyNoise, (float)TimestepNoise);
            var dirty = false;
            if (TimeSeries == null)
                dirty = true;
            else if (TimeSeries.Length != series.Length)
                dirty = true;
            else if (series.Where((t, index) => TimeSeries[index] != t).Any()) dirty = true;
            // An identical result leaves the statistics and TimeSeries untouched and only restores
            // the flag.
            if (!dirty)
            {
                _constructed = true;
                return;
            }

            var monthlyAverages = new List<float>();
            for (var month = 0; month < 12; month++)
            {
                var wd = 0f;
                var wed = 0f;
                for (var hour = 0; hour < 24; hour++)
                {
                    wd += Weekdays[month * 24 + hour];
                    wed += Weekends[month * 24 + hour];
                }

                wd /= 24;
                wed /= 24;
                // Uses the same 5/7 weekday and 2/7 weekend weighting of mean hours as the
                // imported data, scaled to a day.
                monthlyAverages.Add(24 * (wd * (5f / 7f) + wed * (2f / 7f)));
            }

            PeakMonth = monthlyAverages.ComputePeakMonth();
            MonthlyAverages = monthlyAverages.ToArray();
            HourlyAverage = (decimal)series.Average();
            Peak = (decimal)series.Max();
            // The statistics are set before TimeSeries, and the flag is restored last, so setters
            // raised in the meantime do not rerun Update.
            TimeSeries = series;
            _constructed = true;
        }

        private void ScaleForPeak(PeakMonth peak)
        {
            // None leaves the profiles unchanged; January uses the January scale and every other
            // value uses the July scale, with one factor per month.
            if (peak == BelviNia.Model.LoadFancy.PeakMonth.None) return;
            var options = peak == BelviNia.Model.LoadFancy.PeakMonth.January
                ? DefaultSyntheticLoad.JanuaryPeakScale
                : DefaultSyntheticLoad.JulyPeakScale;
            for (var month = 0; month < 12; month++)
            {
                for (var hour = 0; hour < 24; hour++)
                {
                    Weekdays[month * 24 + hour] *= options[month];
                    Weekends[month * 24 + hour] *= options[month];
                }
            }
        }
    }
}
