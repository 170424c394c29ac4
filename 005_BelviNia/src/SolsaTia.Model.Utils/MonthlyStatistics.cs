using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;

namespace SolsaTia.Model.Utils
{
    /// <summary>
    /// Statistics of one calendar month of a yearly time series, as shown in the monthly charts
    /// and tables: the extremes, the mean, the mean of the daily extremes, the energy (or amount)
    /// of the month and of an average day, and the average day hour by hour.
    /// The series is taken to start on 1 January and to span one year of equal time steps; the
    /// step length follows from the number of values (8760 values are hourly). A year of 366 days
    /// is used only when the given year is a leap year and the values fill 366 whole days.
    /// </summary>
    public class MonthlyStatistics
    {
        /// <summary>
        /// The statistics of one hour of the day over a month.
        /// </summary>
        public class HourlyStatistics
        {
            public int Hour { get; set; }
            public decimal Minimum { get; set; }
            public decimal Average { get; set; }
            public decimal Maximum { get; set; }
        }

        /// <summary>1 to 12.</summary>
        public int Month { get; set; }

        public string MonthName => CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(Month);

        public int Days { get; set; }

        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; }

        /// <summary>The mean of all values of the month.</summary>
        public decimal Average { get; set; }

        /// <summary>The mean over the days of each day's lowest value.</summary>
        public decimal AverageDailyMinimum { get; set; }

        /// <summary>The mean over the days of each day's highest value.</summary>
        public decimal AverageDailyMaximum { get; set; }

        /// <summary>
        /// The amount of an average day: a power series in kW gives kWh/day.
        /// </summary>
        public decimal AverageDaily { get; set; }

        /// <summary>
        /// The amount of the month: each value times the hours of its time step, so a power
        /// series in kW gives kWh.
        /// </summary>
        public decimal MonthlyTotal { get; set; }

        /// <summary>
        /// Set by ComputeMonthlySolarStatistics only: the average day's radiation over the
        /// radiation at the top of the atmosphere.
        /// </summary>
        public decimal? ClearnessIndex { get; set; }

        /// <summary>24 entries, hour 0 to 23.</summary>
        public List<HourlyStatistics> AverageHourly { get; set; } = new List<HourlyStatistics>();

        public override string ToString()
        {
            return $"{MonthName}: min {Minimum}, avg {Average}, max {Maximum}";
        }

        #region Compute

        public static List<MonthlyStatistics> ComputeMonthlyStatistics(IEnumerable<decimal> values, int year = 2007)
        {
            return Compute(values?.ToList() ?? new List<decimal>(), year, null);
        }

        public static List<MonthlyStatistics> ComputeMonthlyStatistics(IEnumerable<float> values, int year = 2007)
        {
            return Compute(values?.Select(x => x.SafeToDecimal()).ToList() ?? new List<decimal>(), year, null);
        }

        public static List<MonthlyStatistics> ComputeMonthlyStatistics(IEnumerable<double> values, int year = 2007)
        {
            return Compute(values?.Select(x => MathUtils.SafeToDecimal(x)).ToList() ?? new List<decimal>(), year, null);
        }

        /// <summary>
        /// Statistics of a time series with its own year and time step. A null series gives an
        /// empty list.
        /// </summary>
        public static List<MonthlyStatistics> ComputeMonthlyStatistics(ITimeSeries series)
        {
            if (series == null)
            {
                return new List<MonthlyStatistics>();
            }
            var year = series.Year > 0 ? series.Year : 2007;
            var stepsPerDay = series.TimeStepSizeInMinutes > 0 ? 1440 / series.TimeStepSizeInMinutes : (int?)null;
            return Compute(series.Values ?? new List<decimal>(), year, stepsPerDay);
        }

        /// <summary>
        /// Statistics of the electric load of a result, electric vehicle charging included.
        /// </summary>
        public static List<MonthlyStatistics> ComputeMonthlyLoadStatistics(TimeSeriesData timeSeries, int year)
        {
            if (timeSeries == null)
            {
                return new List<MonthlyStatistics>();
            }
            var stepsPerDay = timeSeries.SecondsPerTimestep > 0 ? 86400 / timeSeries.SecondsPerTimestep : (int?)null;
            return Compute(GetLoadIncludingEvs(timeSeries), year, stepsPerDay);
        }

        /// <summary>
        /// Statistics of a solar radiation series (kW/m²) with the clearness index of each month
        /// at the given latitude (degrees, north positive).
        /// </summary>
        public static List<MonthlyStatistics> ComputeMonthlySolarStatistics(IEnumerable<decimal> radiation, decimal latitude, int year)
        {
            var result = ComputeMonthlyStatistics(radiation, year);
            foreach (var month in result)
            {
                month.ClearnessIndex = SolarRadiation.ClearnessIndex(month.AverageDaily, month.Month, latitude);
            }
            return result;
        }

        public static List<MonthlyStatistics> ComputeMonthlySolarStatistics(IEnumerable<float> radiation, decimal latitude, int year)
        {
            return ComputeMonthlySolarStatistics(radiation?.Select(x => x.SafeToDecimal()), latitude, year);
        }

        /// <summary>
        /// The electric load served each time step: AC and DC primary load plus the total EV
        /// charging. Columns missing from the result count as zero; an empty result gives an empty
        /// list.
        /// </summary>
        public static List<decimal> GetLoadIncludingEvs(TimeSeriesData timeSeries)
        {
            if (timeSeries == null)
            {
                return new List<decimal>();
            }

            var columns = new[]
                {
                    TimeSeriesData.ColumnName.AcPrimaryLoad,
                    TimeSeriesData.ColumnName.DcPrimaryLoad,
                    TimeSeriesData.ColumnName.EvChargerTotal
                }
                .Select(c => Column(timeSeries, c))
                .Where(c => c != null)
                .Select(c => c.Values)
                .ToList();

            var length = columns.Count == 0 ? 0 : columns.Max(c => c.Count);
            var result = new List<decimal>(length);
            for (var i = 0; i < length; i++)
            {
                result.Add(columns.Sum(c => i < c.Count ? c[i] : 0m));
            }
            return result;
        }

        private static TimeSeriesColumn Column(TimeSeriesData timeSeries, TimeSeriesData.ColumnName name)
        {
            try
            {
                return timeSeries.GetTimeSeriesColumn(name);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Twelve entries, January first. Months the values do not reach are all zero.
        /// </summary>
        private static List<MonthlyStatistics> Compute(IList<decimal> values, int year, int? stepsPerDayGiven)
        {
            var n = values.Count;
            var leap = DateTime.IsLeapYear(year);
            var daysInYear = leap && n > 0 && n % 366 == 0 && n % 365 != 0 ? 366 : 365;
            var stepsPerDay = stepsPerDayGiven ?? Math.Max(1, n / daysInYear);
            if (stepsPerDay < 1) stepsPerDay = 1;
            var hoursPerStep = 24m / stepsPerDay;

            var result = new List<MonthlyStatistics>(12);
            var firstDay = 0;
            for (var month = 1; month <= 12; month++)
            {
                var daysInMonth = month == 2 && daysInYear == 365 ? 28 : DateTime.DaysInMonth(daysInYear == 366 ? 2000 : 2001, month);
                var stats = new MonthlyStatistics { Month = month };

                var start = firstDay * stepsPerDay;
                var end = Math.Min(n, (firstDay + daysInMonth) * stepsPerDay);
                firstDay += daysInMonth;

                var hourly = Enumerable.Range(0, 24)
                    .Select(h => new { Hour = h, Values = new List<decimal>() })
                    .ToList();

                if (start < end)
                {
                    var dailyMinimums = new List<decimal>();
                    var dailyMaximums = new List<decimal>();
                    decimal sum = 0;
                    var minimum = decimal.MaxValue;
                    var maximum = decimal.MinValue;
                    for (var dayStart = start; dayStart < end; dayStart += stepsPerDay)
                    {
                        var dayEnd = Math.Min(end, dayStart + stepsPerDay);
                        var dayMinimum = decimal.MaxValue;
                        var dayMaximum = decimal.MinValue;
                        for (var i = dayStart; i < dayEnd; i++)
                        {
                            var v = values[i];
                            sum += v;
                            if (v < minimum) minimum = v;
                            if (v > maximum) maximum = v;
                            if (v < dayMinimum) dayMinimum = v;
                            if (v > dayMaximum) dayMaximum = v;
                            hourly[(i - dayStart) * 24 / stepsPerDay].Values.Add(v);
                        }
                        dailyMinimums.Add(dayMinimum);
                        dailyMaximums.Add(dayMaximum);
                    }

                    var count = end - start;
                    stats.Days = dailyMinimums.Count;
                    stats.Minimum = minimum;
                    stats.Maximum = maximum;
                    stats.Average = sum / count;
                    stats.AverageDailyMinimum = dailyMinimums.Average();
                    stats.AverageDailyMaximum = dailyMaximums.Average();
                    stats.MonthlyTotal = sum * hoursPerStep;
                    stats.AverageDaily = stats.MonthlyTotal * stepsPerDay / count;
                }

                stats.AverageHourly = hourly
                    .Select(h => new HourlyStatistics
                    {
                        Hour = h.Hour,
                        Minimum = h.Values.Count == 0 ? 0 : h.Values.Min(),
                        Average = h.Values.Count == 0 ? 0 : h.Values.Average(),
                        Maximum = h.Values.Count == 0 ? 0 : h.Values.Max()
                    })
                    .ToList();

                result.Add(stats);
            }

            return result;
        }

        #endregion
    }
}
