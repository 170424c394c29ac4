using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.TimeSeries.Import;

namespace BelviNia.Model.Loads
{
    /// <summary>
    /// This class represents imported load data from a text file
    /// </summary>
    [DataContract(Namespace = "")]
    public class ImportedData : ModelBase
    {
        [DataMember(Name = "FileName")] private string _filename;
        [DataMember(Name = "AverageWeekdays")] private List<float> _averageWeekdays;
        [DataMember(Name = "AverageWeekends")] private List<float> _averageWeekends;
        [DataMember(Name = "TimeSeries")] private ObservableCollection<float> _timeSeries;

        [DataMember(Name = "DailyNoise")]
        private decimal? _dailyNoise;

        [DataMember(Name = "TimeStepNoise")]
        private decimal? _timestepNoise;

        [DataMember(Name = "Year")] private int _year;

        /// <summary>
        /// Standard constructor for This class
        /// </summary>
        /// <param name="name">The file name</param>
        /// <param name="timeSeries">the actual data presented as a time series</param>
        /// <param name="minutesPerStep">the number of minutes per time step in the data</param>
        /// <param name="dataYear">the model year that the data is based on</param>
        /// <param name="modelYear">the year for the simulation model</param>
        public ImportedData(string name,
            IEnumerable<float> timeSeries,
            decimal minutesPerStep,
            int dataYear,
            int modelYear)
        {
            _year = modelYear;
            _filename = name;
            _timeSeries = new ObservableCollection<float>(timeSeries);
            // The cast truncates fractional minutes, so 7.5 becomes 7.
            MinutesPerTimestep = (int) minutesPerStep;
            // Must run after _timeSeries is set, since the roll reads and replaces it.
            ChangeYear(dataYear, modelYear);
        }

        /// <summary>
        /// Standard constructor for This class
        /// </summary>
        /// <param name="name">The file name</param>
        /// <param name="timeSeries">the actual data presented as a time series</param>
        /// <param name="minutesPerStep">the number of minutes per time step in the data</param>
        /// <param name="dataYear">the model year that the data is based on</param>
        /// <param name="modelYear">the year for the simulation model</param>
        public ImportedData(string name,
            IEnumerable<decimal> timeSeries,
            decimal minutesPerStep,
            int dataYear,
            int modelYear)
        {
            _year = modelYear;
            _filename = name;
            _timeSeries = new ObservableCollection<float>(timeSeries.Select(x => (float) x));
            MinutesPerTimestep = (int) minutesPerStep;
            ChangeYear(dataYear, modelYear);
        }

        /// <summary>
        /// This constructor reads the data from the file
        /// </summary>
        /// <param name="filename">the filename that has the data</param>
        /// <param name="dataYear">the year of the imported data</param>
        /// <param name="modelYear">the year that the simulation model is running</param>
        public ImportedData(string filename, int dataYear, int modelYear)
        {
            _year = modelYear;
            var data = TimeSeriesReader.ReadFile(filename, TimeSeriesReaderKind.General);
            _timeSeries = new ObservableCollection<float>(
                data.Select(Convert.ToSingle));
            _filename = filename;
            // Assumes the file covers 365 days; 8760 rows give 60 and integer division truncates
            // uneven counts.
            MinutesPerTimestep = 60 * 24 * 365 / data.Count;
            ChangeYear(dataYear,
                modelYear);
        }

        /// <summary>
        /// This is the number of minutes per time step in the data
        /// </summary>
        public int MinutesPerTimestep { get; }

        /// <summary>
        /// The name of the file that was read for This data
        /// </summary>
        public string Filename => _filename;

        /// <summary>
        /// All of the data points in the original file
        /// </summary>
        public ObservableCollection<float> TimeSeries => _timeSeries;

        /// <summary>
        /// The year for the simulation model
        /// </summary>
        public int Year
        {
            get => _year;

            set
            {
                // Averages are rebuilt only when the year actually changes, because the weekday of
                // each step depends on it; the series itself is not rolled again here.
                if (Set(ref _year,
                    value))
                {
                    CalculateAverages();
                }
            }
        }

        /// <summary>
        /// The average month/hour profile of a typical weekday
        /// </summary>
        public List<float> AverageWeekdays
        {
            get
            {
                // Computed on first read; a deserialized instance reuses the stored lists when
                // they are present.
                if (_averageWeekdays == null)
                {
                    CalculateAverages();
                }

                return _averageWeekdays;
            }
        }

        /// <summary>
        /// The average month/hour profile of a typical weekend
        /// </summary>
        public List<float> AverageWeekends
        {
            get
            {
                if (_averageWeekends == null)
                {
                    CalculateAverages();
                }

                return _averageWeekends;
            }
        }

        /// <summary>
        /// The daily noise in the data
        /// </summary>
        public decimal DailyNoise
        {
            get
            {
                // One calculation fills both noise values, so reading either one caches the other.
                if (_dailyNoise == null)
                {
                    CalculateNoise();
                }

                return _dailyNoise.Value;
            }
        }


        /// <summary>
        /// The time step noise in the data
        /// </summary>
        public decimal TimestepNoise
        {
            get
            {
                if (_timestepNoise == null)
                {
                    CalculateNoise();
                }

                return _timestepNoise.Value;
            }
        }

        /// <summary>
        /// Invoke the noise calculation engine
        /// </summary>
        private void CalculateNoise()
        {
            float dailyNoise;
            float timestepNoise;
            var count = _timeSeries.Count;
            // Integer count of steps per day, the same rule DataIndex uses.
            var dataPerDay = count / 365;
            Noise.CalculateDailyAndTimestepNoise(_timeSeries,
                out dailyNoise,
                out timestepNoise,
                dataPerDay);
            // The float results are widened to decimal and cached; later changes to the series do
            // not refresh them.
            _dailyNoise = (decimal) dailyNoise;
            _timestepNoise = (decimal) timestepNoise;
        }

        /// <summary>
        /// This calculates all of the averages for the month/hour (i.e. the daily profile)
        /// </summary>
        private void CalculateAverages()
        {
            var intervals = 24 * 12; // hours per day * months per year
            var weekend = new float[intervals];
            var weekendCount = new int[intervals];
            var weekday = new float[intervals];
            var weekdayCount = new int[intervals];
            // Spreads the series evenly over 365 days, so 8760 values give 60 minutes per step and
            // 35040 give 15; this is derived from Count, not from MinutesPerTimestep.
            var minutesPerTimestep = 1.0 / (_timeSeries.Count / 365.0 / 24 / 60);

            for (var i = 0; i < _timeSeries.Count; i++)
            {
                // Dates are laid on the current Year, so the weekday and weekend split follows the
                // simulated calendar that ChangeYear aligned the data to.
                var date = new DateTime(Year, 1, 1).AddMinutes(i * minutesPerTimestep);
                if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                {
                    // Bucket index is hour + (month - 1) * 24, so 14:00 in March lands in slot 62;
                    // the lists are 12 blocks of 24 hours.
                    weekend[date.Hour + (date.Month - 1) * 24] += _timeSeries[i];
                    weekendCount[date.Hour + (date.Month - 1) * 24]++;
                }
                else
                {
                    weekday[date.Hour + (date.Month - 1) * 24] += _timeSeries[i];
                    weekdayCount[date.Hour + (date.Month - 1) * 24]++;
                }
            }

            for (var i = 0; i < intervals; i++)
            {
                // A slot with no samples divides 0 by 0 and becomes NaN, which is carried into the
                // averages unchanged.
                weekday[i] /= weekdayCount[i];
                weekend[i] /= weekendCount[i];
            }

            _averageWeekdays = new List<float>(weekday);
            _averageWeekends = new List<float>(weekend);
        }

        /// <summary>
        /// This decides if it is necessary to roll forward the data if the data year starts on a different day
        /// than the simulation model year
        /// </summary>
        /// <param name="dataYear">year that the data was gathered</param>
        /// <param name="modelYear">year for the simulation model</param>
        private void ChangeYear(int dataYear,
            int modelYear)
        {
            var startOfData = new DateTime(dataYear,
                1,
                1);
            var startOfModel = new DateTime(modelYear,
                1,
                1);
            // if the days are on the same weekday then there is no roll needed
            if (startOfData.DayOfWeek == startOfModel.DayOfWeek)
            {
                return;
            }

            // A new collection is built because reading and writing the same one in place would
            // overwrite values not yet copied; anything holding the old TimeSeries instance does
            // not see the roll.
            var translate = new ObservableCollection<float>();
            for (var i = 0; i < _timeSeries.Count; i++)
            {
                translate.Add(_timeSeries[DataIndex(dataYear,
                    modelYear,
                    i)]);
            }

            _timeSeries = translate;
        }

        /// <summary>
        /// This function finds the walk this (wrap-around) loads the data based on the simulation model year
        /// </summary>
        /// <param name="dataYear">the data collection year</param>
        /// <param name="modelYear">the simulation model year</param>
        /// <param name="modelIndex">the current index in the loop for the new data</param>
        private int DataIndex(int dataYear,
            int modelYear,
            int modelIndex)
        {
            var dataStart = new DateTime(dataYear,
                    1,
                    1)
                .DayOfWeek;
            var modelStart = new DateTime(modelYear,
                    1,
                    1)
                .DayOfWeek;
            // Integer division; a leap-year series of 8784 hourly values still gives 24 steps per
            // day, and fewer than 365 values gives 0, which makes every shift zero.
            var count = _timeSeries.Count / 365;
            // DayOfWeek difference lies in -6..6, so the shift is whole days of steps; with 24
            // steps per day, Monday minus Wednesday gives -2 * 24 = -48, so model index 0 reads
            // data index Count - 48.
            var dayDiff = (modelStart - dataStart) * count;
            var index = modelIndex + dayDiff;
            // A single wrap each way is enough only while |dayDiff| stays below Count, which holds
            // when a day has fewer than Count / 6 steps.
            if (index >= _timeSeries.Count)
            {
                index -= _timeSeries.Count;
            }

            if (index < 0)
            {
                index += _timeSeries.Count;
            }

            // Reached only if the wrap above did not bring the index into range; it stops the
            // translation instead of indexing out of bounds.
            if (index < 0 || index >= _timeSeries.Count)
            {
                throw new ArgumentException("Bad import translation");
            }

            return index;
        }
    }
}
