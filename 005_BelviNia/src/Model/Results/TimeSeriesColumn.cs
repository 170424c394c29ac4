/*
 * Exposes one named column of a binary time-series result as decimals, single floats or
 * time-stamped steps, reading lazily from the stream held by its parent TimeSeriesData. The parent
 * sets each column's byte offset after parsing the header, and every read then seeks the shared
 * stream to that offset first. Full reads are cached in lists. TimeSteps is built from the cached
 * values plus the parent's year and step size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;

namespace BelviNia.Model.Results
{
    public class TimeSeriesColumn : ModelBase, ITimeSeries
    {
        public TimeSeriesData TimeSeries
        {
            get { return _timeSeries; }
        }

        private readonly TimeSeriesData _timeSeries;
        private string _units;
        /// <summary>
        /// Byte position of this column's first float in the parent stream. It stays 0 until
        /// SetOffset is called, so a read before that starts at the beginning of the file.
        /// </summary>
        private long Offset { get; set; }

        private List<decimal> _values;
        private List<decimal> _precisionvalues;

        private List<TimeStepData> _timeSteps;

        /// <summary>
        /// Builds an in-memory column with an empty value list, so Values returns that empty list
        /// and never touches a stream. Count still reports size through the parent created here.
        /// </summary>
        public TimeSeriesColumn(int size)
        {
            _values = new List<decimal>(size);
            _timeSeries = new TimeSeriesData(size);
            _units = string.Empty;
        }

        /// <summary>
        /// Values stay null here, so the first Values, PrecisionValues or Value call reads from the
        /// parent's stream.
        /// </summary>
        public TimeSeriesColumn(TimeSeriesData timeSeries, string name, string id, string units)
        {
            _timeSeries = timeSeries;
            Name = name;
            Id = id;
            Units = units;
        }

        /// <summary>
        /// Integer division: a 30-second step reports 0 minutes.
        /// </summary>
        public int TimeStepSizeInMinutes
        {
            get { return _timeSeries.SecondsPerTimestep / 60; }
        }

        public string Name { get; }
        public string Id { get; }

        public string Units
        {
            get
            {
                // Only the label changes to gallons; the stored values are not converted here.
                if (_units == "L" && _timeSeries.ConvertLitersToGallons)
                {
                    return "gal";
                }
                if (_units == "m3")
                {
                    return "m³";
                }
                // Otherwise a "$" becomes the UI culture's currency symbol, so "$/kWh" shows as
                // "€/kWh" under a euro culture and the result depends on the calling thread's
                // culture.
                return _units.Replace("$", Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencySymbol);
            }
            set { _units = value; }
        }

        public int Year
        {
            get { return _timeSeries.Year; }
        }

        public void SetOffset(long offset)
        {
            Offset = offset;
        }

        public List<decimal> Values
        {
            get
            {
                if (_values != null)
                {
                    return _values;
                }
                // Seeking first is required because every column shares the parent's stream, and
                // any other column's read may have moved its position.
                TimeSeries.FileStream.Seek(Offset, SeekOrigin.Begin);
                var reader = new EngineBinaryReader(TimeSeries.FileStream);
                _values = new List<decimal>(TimeSeries.NumberOfTimesteps);
                for (var index = 0; index < TimeSeries.NumberOfTimesteps; index++)
                {
                    var value = reader.ReadSingle();
                    _values.Add(value.SafeToDecimal());
                }
                return _values;
            }
        }

        /// <summary>
        /// Reads the same floats as Values into a separate cache, converting each through its
        /// 17-digit text form so the full float value survives, e.g. 0.1f becomes
        /// 0.10000000149011612. NaN and positive infinity become decimal.MaxValue and negative
        /// infinity becomes decimal.MinValue, since decimal has no such values.
        /// </summary>
        public List<decimal> PrecisionValues
        {
            get
            {
                if (_precisionvalues != null)
                {
                    return _precisionvalues;
                }
                TimeSeries.FileStream.Seek(Offset, SeekOrigin.Begin);
                var reader = new EngineBinaryReader(TimeSeries.FileStream);
                _precisionvalues = new List<decimal>(TimeSeries.NumberOfTimesteps);
                for (var index = 0; index < TimeSeries.NumberOfTimesteps; index++)
                {
                    var value = reader.ReadSingle();
                    if (float.IsNaN(value) || float.IsPositiveInfinity(value))
                    {
                        _precisionvalues.Add(decimal.MaxValue);
                    }
                    else if (float.IsNegativeInfinity(value))
                    {
                        _precisionvalues.Add(decimal.MinValue);
                    }
                    else
                    {
                        _precisionvalues.Add(decimal.Parse(value.ToString("G17"), System.Globalization.NumberStyles.Float));
                    }
                }
                return _precisionvalues;
            }
        }

        /// <summary>
        /// Returns one value without caching it. If Values is already loaded it reads from there;
        /// otherwise it seeks to Offset plus four bytes per earlier float, so index 10 reads at
        /// Offset + 40. A loaded PrecisionValues list is not used here.
        /// </summary>
        public float Value(int index)
        {
            if (_values != null)
            {
                return (float)_values[index];
            }
            TimeSeries.FileStream.Seek(Offset + index * 4, SeekOrigin.Begin);
            return new EngineBinaryReader(TimeSeries.FileStream).ReadSingle();
        }

        public int Count
        {
            get { return _timeSeries.NumberOfTimesteps; }
        }

        public override string ToString()
        {
            return Name + ":" + Units + "/" + Id;
        }

        public List<TimeStepData> TimeSteps
        {
            get
            {
                if (_timeSteps == null)
                {
                    BuildTimeSteps();
                }
                return _timeSteps;
            }
        }

        /// <summary>
        /// Each step is stamped at the start of its interval, Jan 1 of Year plus i steps, so index
        /// 0 is midnight; TimeSeriesData.Time returns the end of the interval instead.
        /// </summary>
        private void BuildTimeSteps()
        {
            _timeSteps = Enumerable.Range(0, Values.Count)
                .Select(i => new TimeStepData
                {
                    Value = Values[i],
                    Time = new DateTime(Year, 1, 1).AddSeconds(i * TimeSeries.SecondsPerTimestep)
                })
                .ToList();
            _timeSteps.TrimExcess();
        }
    }
}
