using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using BelviNia.Model.LoadFancy;

namespace BelviNia.Model.Loads
{
    /// <summary>
    /// Expands 12 months of 24 hourly weekday and weekend values into a noisy 365-day series. The
    /// profile lists hold 288 entries, indexed as month*24+hour.
    /// </summary>
    [Obsolete("Use LoadFancy")]
    [DataContract(Namespace = "")]
    public class SyntheticData: ModelBase
    {
        [DataMember(Name = "DailyNoise")]
        decimal _dailyNoise;
        [DataMember(Name = "TimeStepNoise")]
        decimal _timestepNoise;
        [DataMember(Name = "ScaledAnnualAverage")]
        decimal _scaledAnnualAverage;
        [DataMember(Name = "TypicalLoadsForWeekdays")]
        readonly ObservableCollection<float> _typicalLoadsForWeekdays;
        [DataMember(Name = "TypicalLoadsForWeekends")]
        readonly ObservableCollection<float> _typicalLoadsForWeekends;
        [IgnoreDataMember]
        ObservableCollection<float> _timeSeries;
        [DataMember(Name = "TimeStepsPerHour")]
        readonly int _timestepsPerHour;
        [DataMember(Name = "TimeStepsPerYear")]
        readonly int _timestepsPerYear;
        [DataMember(Name = "TimeStepsPerDay")]
        readonly int _timestepsPerDay;

        const int HoursPerDay = 24,
            MonthsPerYear = 12,
            DaysPerYear = 365;

        decimal _hourlyAverage,
            _peak;

        List<float> _monthlyAverage;

        [DataMember(Name = "Year")]
        int _year;

        public SyntheticData()
        {
        }

        /// <summary>
        /// Gets the pre-defined load description for which the name matches the supplied name.
        /// </summary>
        /// <param name="loadName"></param>
        /// <param name="minutesPerTimestep"></param>
        /// <param name="year"></param>
        /// <param name="useInvariantName">When true the name is matched against the invariant name of the built-in loads.</param>
        public SyntheticData(string loadName, int minutesPerTimestep, int year, bool useInvariantName = false)
        {
            _year = year;
            // minutesPerTimestep must be nonzero. Non-divisors of 60 truncate, e.g. 7 gives 8
            // steps per hour. With 15: 4 per hour, 96 per day, 35040 per year.
            _timestepsPerHour = 60 / minutesPerTimestep;
            _timestepsPerDay = HoursPerDay * _timestepsPerHour;
            _timestepsPerYear = _timestepsPerDay * DaysPerYear;

            //This appears to allow for the creation of a synthetic load with a name
            //not defined among the built-ins.
            if (string.IsNullOrWhiteSpace(loadName))
            {
                _typicalLoadsForWeekdays = new ObservableCollection<float>();
                _typicalLoadsForWeekends = new ObservableCollection<float>();

                // 288 zeros matching the month*24+hour layout. Recalculate is not called here, so
                // TimeSeries stays null until a setter triggers it.
                for(int i = 0; i < MonthsPerYear * HoursPerDay; i++)
                {
                    _typicalLoadsForWeekdays.Add(0);
                    _typicalLoadsForWeekends.Add(0);
                }

                _dailyNoise = 0;
                _timestepNoise = 0;
                // Called directly because constructors never pass through the deserialization
                // callback; this supplies the default year when none was given.
                OnDeserialized(default(StreamingContext));
                return;
            }

            foreach (var defaultSynthLoad in DefaultSyntheticLoad.SyntheticLoads)
            {
                if ((useInvariantName ? defaultSynthLoad.NameInvariant : defaultSynthLoad.Name) == loadName)
                {
                    _typicalLoadsForWeekdays = new ObservableCollection<float>(defaultSynthLoad.TypicalLoadsForWeekdays);
                    _typicalLoadsForWeekends = new ObservableCollection<float>(defaultSynthLoad.TypicalLoadsForWeekends);
                    _dailyNoise = defaultSynthLoad.DailyNoise;
                    _timestepNoise = defaultSynthLoad.HourlyNoise;
                    OnDeserialized(default(StreamingContext));
                    return;
                }
            }

            // Reached only when no built-in load matches the name.
            throw new ArgumentException("Unknown synthetic load type: " + loadName);
        }

        /// <summary>
        /// Initializes a new SyntheticData from a supplied 24 hour profile plus noise values
        /// </summary>
        /// <param name="dailyProfile"></param>
        /// <param name="minutesPerTimestep"></param>
        /// <param name="year"></param>
        public SyntheticData(IList<decimal> dailyProfile, int minutesPerTimestep, int year)
        {
            _year = year;
            _typicalLoadsForWeekdays = new ObservableCollection<float>();
            _typicalLoadsForWeekends = new ObservableCollection<float>();
            // Fixed noise percentages for profiles built from a single day.
            _dailyNoise = 10;
            _timestepNoise = 20;

            for (int i = 0; i < HoursPerDay * MonthsPerYear; i++)
            {
                // dailyProfile needs at least 24 entries. The same day is repeated for every month
                // and for both day types.
                TypicalLoadForWeekdays.Add((float)dailyProfile[i % HoursPerDay]);
                TypicalLoadForWeekends.Add((float)dailyProfile[i % HoursPerDay]);
            }
            _timestepsPerHour = 60 / minutesPerTimestep;
            _timestepsPerDay = HoursPerDay * _timestepsPerHour;
            _timestepsPerYear = _timestepsPerDay * DaysPerYear;

            OnDeserialized(default(StreamingContext));
            Recalculate();
        }

        /// <summary>
        /// Full constructor from all available parameters.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="typicalLoadsForWeekdays"></param>
        /// <param name="typicalLoadsForWeekends"></param>
        /// <param name="dailyNoise"></param>
        /// <param name="timeStepNoise"></param>
        /// <param name="minutesPerTimestep"></param>
        /// <param name="year"></param>
        public SyntheticData(string name, IEnumerable<decimal> typicalLoadsForWeekdays, IEnumerable<decimal> typicalLoadsForWeekends, decimal dailyNoise, decimal timeStepNoise, int minutesPerTimestep, int year)
        {
            _year = year;
            // Each sequence needs at least 288 entries, or the month*24+hour lookups go out of
            // range.
            _typicalLoadsForWeekdays = new ObservableCollection<float>(typicalLoadsForWeekdays.Select(x => (float)x));
            _typicalLoadsForWeekends = new ObservableCollection<float>(typicalLoadsForWeekends.Select(x => (float)x));
            _dailyNoise = dailyNoise;
            _timestepNoise = timeStepNoise;
            _timestepsPerHour = 60 / minutesPerTimestep;
            _timestepsPerDay = HoursPerDay * _timestepsPerHour;
            _timestepsPerYear = _timestepsPerDay * DaysPerYear;
            OnDeserialized(default(StreamingContext)); 
            Recalculate();
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // A zero year means the field was absent from the stored data.
            if (_year == 0)
            {
                _year = 2007;   //For backwards compatibility when old files are loaded
            }
        }

        bool _calculating;

        /// <summary>
        /// Calculate monthly average load
        /// 
        /// This should really be calculated on demand at get time, but due to weirdness in the
        /// Computed Loads view model where the Mean TS Load is used to determine the mean hourly
        /// load instead of than the metered load the behavior of this command has to be replicated here.
        /// If this is changed things will get out of sync and the file load tests will fail.
        /// </summary>
        public void Recalculate()
        {
            // Guards against re-entry: property changes raised during calculation would otherwise
            // recurse into another calculation.
            if (_calculating)
            {
                return;
            }

            _calculating = true;
            CalculateTimeSeries();
            _calculating = false;
        }

        public int Year
        {
            get { return _year; }
            set
            {
                // Changing the year moves which dates fall on weekends, so the series must be
                // rebuilt.
                if (Set(ref _year, value))
                    Recalculate();
            }
        }

        public decimal DailyNoise
        {
            get { return _dailyNoise; }
            set
            {
                if (Set(ref _dailyNoise, value))
                    Recalculate();
            }
        }

        public decimal TimestepNoise
        {
            get { return _timestepNoise; }
            set
            {
                if (Set(ref _timestepNoise, value))
                    Recalculate();
            }
        }

        /// <summary>
        /// Obsolete.  Delete after old views, in particular LoadSpec_ViewAndEditSyntheticLoad_View, no longer reference this.
        /// </summary>
        public decimal ScaledAnnualAverage
        {
            get { return _scaledAnnualAverage; }
            set { Set(ref _scaledAnnualAverage, value); }
        }

        /// <summary>
        /// Weekday tpyical load for a single annual cycle.
        /// </summary>
        public ObservableCollection<float> TypicalLoadForWeekdays
        {
            get { return _typicalLoadsForWeekdays; }
        }

        /// <summary>
        /// Weekend typical load for a single annual cycle.
        /// </summary>
        public ObservableCollection<float> TypicalLoadForWeekends
        {
            get { return _typicalLoadsForWeekends; }
        }

        /// <summary>
        /// Typical load replicated, with noise, over one year.
        /// </summary>
        public ObservableCollection<float> TimeSeries
        {
            get { return _timeSeries; }
        }

        /// <summary>
        /// Mean of the time series.
        /// </summary>
        public decimal HourlyAverage
        {
            get { return _hourlyAverage; }
        }

        public decimal Peak
        {
            get { return _peak; }
        }

        public List<float> MonthlyAverage
        {
            get { return _monthlyAverage; }
        }

        private List<float> ComputeMonthlyAverage()
        {
            List<float> retVal = new List<float>();

            for (int i = 0; i < MonthsPerYear; i++)
            {
                float fWeekdayAvg = 0;
                float fWeekendAvg = 0;

                for (int j = 0; j < HoursPerDay; j++)
                {
                    fWeekdayAvg += TypicalLoadForWeekdays[i * HoursPerDay + j];
                    fWeekendAvg += TypicalLoadForWeekends[i * HoursPerDay + j];
                }

                fWeekdayAvg /= HoursPerDay;
                fWeekendAvg /= HoursPerDay;

                // Average daily energy weighting 5 weekdays and 2 weekend days per week, taken
                // from the typical profiles rather than the noisy series. Example: weekday mean 10
                // and weekend mean 6 give 24*(50/7+12/7) = 212.57.
                retVal.Add(24.0f * (fWeekdayAvg * (5.0f / 7) + fWeekendAvg * (2.0f / 7)));
            }

            return retVal;
        }

        /// <summary>
        /// Scale for either January or July peak.
        /// </summary>
        public void ScaleForPeak(Load.PeakMonth peak)
        {
            // None leaves the profile untouched. Any value other than January uses the July scale.
            if (peak == Load.PeakMonth.None)
            {
                return;
            }

            List<float> afScale;

            if (peak == Load.PeakMonth.January)
            {
                afScale = DefaultSyntheticLoad.JanuaryPeakScale;
            }
            else
            {
                afScale = DefaultSyntheticLoad.JulyPeakScale;
            }
            
            // Only the typical profiles are scaled. TimeSeries is not rebuilt here.
            for (int i = 0; i < MonthsPerYear; i++)
            {
                for (int j = 0; j < HoursPerDay; j++)
                {
                    TypicalLoadForWeekdays[i * HoursPerDay + j] *= afScale[i];
                    TypicalLoadForWeekends[i * HoursPerDay + j] *= afScale[i];
                }
            }
        }

        private void CalculateTimeSeries()
        {
            // Sized for 365 days. It is always filled exactly because the leap day is skipped
            // below.
            IList<float> time_series = new float[_timestepsPerYear];
            int time_step_count = 0;

            for (int month = 0; month < MonthsPerYear; month++)
            {
                int daysInMonth = DateTime.DaysInMonth(_year, month + 1);
                for (int day_of_month = 0; day_of_month < daysInMonth; day_of_month++)
                {
                    //the series covers a 365 day year, so a leap day is skipped
                    if (month == 1 && day_of_month == 28)
                    {
                        continue;
                    }

                    var date = new DateTime(_year, month + 1, day_of_month + 1);
                    if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        //weekend
                        for (int day_time_steps = 0; day_time_steps < _timestepsPerDay; day_time_steps++)
                        {
                            // Integer division maps a sub-hourly step to its hour; e.g. with 4
                            // steps per hour, step 37 reads hour 9.
                            time_series[time_step_count++] = TypicalLoadForWeekends[month * HoursPerDay + day_time_steps / _timestepsPerHour];
                        }
                    }
                    else
                    {
                        //weekday
                        for (int day_time_steps = 0; day_time_steps < _timestepsPerDay; day_time_steps++)
                        {
                            time_series[time_step_count++] = TypicalLoadForWeekdays[month * HoursPerDay + day_time_steps / _timestepsPerHour];
                        }
                    }
                }
            }

            // The noise restarts from the same seed each time, so identical inputs produce an
            // identical series.
            Noise.AddNoiseToTimeSeries(time_series, _timestepsPerDay, (float)DailyNoise, (float)TimestepNoise);

            bool changed = false;

            if (_timeSeries == null)
            {
                changed = true;
            }
            else if (_timeSeries.Count != time_series.Count)
            {
                changed = true;
            }
            else
            {
                // Element-wise comparison, so an unchanged result raises no change event.
                changed = time_series.Where((t, i) => _timeSeries[i] != t).Any();
            }

            // Replaced with a new collection even when the values are unchanged.
            _timeSeries = new ObservableCollection<float>(time_series);

            if (changed)
            {
                _hourlyAverage = (decimal)_timeSeries.Average();
                _peak = (decimal)_timeSeries.Max();
                _monthlyAverage = ComputeMonthlyAverage();

                //Raise this to make sure any computed load views are updated.  This is problematic because the CL view's event handling
                //is shared across scenarios so cross-scenario calls can occur.  CL will need to be refactored unless we want to continue
                //dealing with this annoyance.
                RaisePropertyChanged("TimeSeries");
            }
        }
    }
}
