/*
 * Holds a measured load series built from floats, decimals or a file, and keeps the raw data
 * beside a version shifted from the data year to the model year. Init and the Year setter fill
 * TimeSeries, and Update then runs CalculateNoise and CalculateAverages. These fill the profile
 * arrays, monthly averages, peak month, mean and peak that are read through ITimeSeriesLoadData
 * and IMonthlyProfile. Only the series, filename and years are serialized, so the deserialization
 * callback rebuilds every derived value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Loads;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Utils;

namespace BelviNia.Model.LoadFancy
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Imported Load Data")]
    public sealed class Imported : ModelBase, ITimeSeriesLoadData, IMonthlyProfile
    {
        public Imported(IEnumerable<float> timeSeries, int dataYear, int modelYear)
        {
            Init(timeSeries.ToArray(), dataYear, modelYear);
        }

        public Imported(IEnumerable<decimal> timeSeries, int dataYear, int modelYear)
        {
            Init(timeSeries.Select(Convert.ToSingle).ToArray(), dataYear, modelYear);
        }

        public Imported(string filename, int dataYear, int modelYear)
        {
            Filename = filename;
            var data = TimeSeriesReader.ReadFile(filename, TimeSeriesReaderKind.General);
            Init(data.Select(Convert.ToSingle).ToArray(), dataYear, modelYear);
        }

        private void Init(float[] timeSeries, int dataYear, int modelYear)
        {
            DataTimeSeries = timeSeries;
            // Both properties start as the same array, and DataTimeSeries is assigned before Year
            // so that the Year setter has data to pass to ShiftByDays.
            TimeSeries = DataTimeSeries;
            DataYear = dataYear;
            Year = modelYear;
            // For any nonzero modelYear, setting Year above has already shifted and updated. This
            // call covers matching years, including both being 0, where the setter returns early.
            // A modelYear of 0 with a different data year computes nothing here.
            if (Year == DataYear)
            {
                Update();
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Update();
        }

        [DataMember]
        public string Filename { get; private set; }
        [DataMember]
        public float[] TimeSeries { get; private set; }
        [DataMember]
        public float[] DataTimeSeries { get; private set; }

        [IgnoreDataMember]
        public float[] Weekdays { get; set; }

        [IgnoreDataMember]
        public float[] Weekends { get; set; }

        [IgnoreDataMember]
        public decimal TimestepNoise { get; set; }

        [IgnoreDataMember]
        public decimal DailyNoise { get; set; }

        [IgnoreDataMember]
        public decimal Peak { get; private set; }

        [IgnoreDataMember]
        public string PeakMonth { get; private set; }

        [IgnoreDataMember]
        public float[] MonthlyAverages { get; private set; }

        [IgnoreDataMember]
        public decimal HourlyAverage { get; private set; }

        /// <summary>
        /// 525600 is the number of minutes in a 365-day year, so 8760 values give 60 and 35040 give
        /// 15; integer division, and 0 when there is no data.
        /// </summary>
        [IgnoreDataMember]
        public int MinutesPerTimestep => TimeSeries?.Length > 0 ? 525600 / TimeSeries.Length : 0;

        [IgnoreDataMember]
        public decimal? TotalConnectedLoad => null;

        [IgnoreDataMember]
        public decimal DailyAverage => HourlyAverage * 24;

        /// <summary>
        /// Mean over peak, e.g. a mean of 50 and a peak of 200 give 0.25; a zero peak returns 0
        /// instead of dividing.
        /// </summary>
        [IgnoreDataMember]
        public decimal LoadFactor => Peak != 0 ? HourlyAverage / Peak : 0;

        [IgnoreDataMember]
        public string CrestFactor => TimeSeries?.Length > 0 ? TimeSeries.CrestFactor().ToString("N2") : string.Empty;

        [DataMember]
        public int DataYear { get; private set; }
        private int _year;

        [DataMember]
        public int Year
        {
            get => _year;
            set
            {
                if (value == _year) return;
                // Set first, so Update's averages date the values in the new year.
                Set(ref _year, value);
                if (DataTimeSeries != null)
                {
                    TimeSeries = DataTimeSeries.ShiftByDays(DataYear, value);
                    Update();
                }
            }
        }

        public bool IsSynthetic => false;

        private void Update()
        {
            CalculateNoise();
            CalculateAverages();
            RaisePropertyChanged("");
            RaisePropertyChanged(nameof(TimeSeries));
        }

        private void CalculateNoise()
        {
            Noise.CalculateDailyAndTimestepNoise(TimeSeries, out var dailyNoiseF, out var timestepNoiseF, TimeSeries.Length / 365);
            DailyNoise = (decimal)dailyNoiseF;
            TimestepNoise = (decimal)timestepNoiseF;
        }

        private void CalculateAverages()
        {
            // The 288 slots are 12 months by 24 hours; the float arrays accumulate sums and the
            // int arrays count the samples in each slot.
            var weekendCount = new float[288];
            var weekendTotals = new int[288];
            var weekdayCount = new float[288];
            var weekdayTotals = new int[288];
            // Equals 525600 / length, e.g. 60 for 8760 values, and serves as the minute step
            // passed to AddMinutes.
            var secondsPerTimestep = 1.0 / (TimeSeries.Length / 365.0 / 24.0 / 60.0);
            for (var i = 0; i < TimeSeries.Length; i++)
            {
                // Dates start on 1 January of the model year so weekdays and months line up.
                var date = new DateTime(Year, 1, 1).AddMinutes(i * secondsPerTimestep);
                if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                {
                    // The slot index is the hour plus 24 per month, e.g. 14:00 in March lands in
                    // 14 + 2 * 24 = 62.
                    weekendCount[date.Hour + (date.Month - 1) * 24] += TimeSeries[i];
                    weekendTotals[date.Hour + (date.Month - 1) * 24]++;
                }
                else
                {
                    weekdayCount[date.Hour + (date.Month - 1) * 24] += TimeSeries[i];
                    weekdayTotals[date.Hour + (date.Month - 1) * 24]++;
                }
            }
            for (var i = 0; i < 288; i++)
            {
                // Turns sums into means; a slot with no samples divides 0 by 0 in float and
                // becomes NaN.
                weekdayCount[i] /= weekdayTotals[i];
                weekendCount[i] /= weekendTotals[i];
            }
            Weekdays = weekdayCount;
            Weekends = weekendCount;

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
                // Weights the mean weekday hour and the mean weekend hour by 5/7 and 2/7 and
                // scales the result to a day, e.g. means of 10 and 3 give 24 * (50/7 + 6/7) = 192.
                monthlyAverages.Add(24 * (wd * (5f / 7f) + wed * (2f / 7f)));
            }

            PeakMonth = monthlyAverages.ComputePeakMonth();
            MonthlyAverages = monthlyAverages.ToArray();
            // Average and Max run over the whole current series; LINQ throws on an empty array.
            HourlyAverage = (decimal)TimeSeries.Average();
            Peak = (decimal)TimeSeries.Max();
        }
    }
}
