/*
 * Supports the demand-response result view by turning tariff rates or program occurrences into
 * event time windows and cutting time-series points to them. EventDefinition holds an event's
 * start and end in a chosen year, plus a padded plot window aligned to whole hours. The selection
 * helpers filter points to either window. Window bounds are moved back by the daylight-saving
 * shift before filtering stored times, and the kept points are moved forward again. Float arrays
 * get their times from the first column of a TimeSeriesData. ConvertToFlatLines doubles points so
 * a plot draws steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using HomerConstants;
using TimeSeriesColumn = BelviNia.Model.Results.TimeSeriesColumn;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// One row of a text table; the unit defaults to an empty string.
    /// </summary>
    public class TextTableRow
    {

        public TextTableRow(string title, string value, string unit = "")
        {
            Title = title;
            Value = value;
            Unit = unit;
        }

        public string Title { get; set; }

        public string Value { get; set; }
        public string Unit { get; set; }
    }
    public class EventDefinition
    {
        /// <summary>
        /// Takes the incentive from the first rate band and the bids from the rate's
        /// demand-response event. Start and end join the season's from/to month and day with the
        /// first time-of-use period's hours and minutes, all placed in the given year.
        /// </summary>
        public EventDefinition(TariffRate r, int year)
        {
            Name = r.RateName;
            ProgramName = r.RateGroupName;
            // A null rate amount becomes an incentive of 0.
            DemandIncentive = (decimal?)r.RateBands[0].RateAmount ?? 0;
            ReductionBid = r.DemandResponseEvent.RequiredReductionKw;
            HasReductionBid = r.DemandResponseEvent.HasRequiredReduction;
            FixedBid = r.DemandResponseEvent.HardLimitKw;
            HasFixedBid = r.DemandResponseEvent.HasHardLimit;
            StartTime = new DateTime(year, r.TimeOfUse.Season.SeasonFromMonth, r.TimeOfUse.Season.SeasonFromDay,
                r.TimeOfUse.TouPeriods[0].FromHour,
                r.TimeOfUse.TouPeriods[0].FromMinute, 0);
            EndTime = new DateTime(year, r.TimeOfUse.Season.SeasonToMonth, r.TimeOfUse.Season.SeasonToDay,
                r.TimeOfUse.TouPeriods[0].ToHour,
                r.TimeOfUse.TouPeriods[0].ToMinute, 0);
        }

        /// <summary>
        /// Describes one occurrence of a program starting at dt. Only the first element of each
        /// incentive and bid array is used, and the bid type sets one of the two flags.
        /// </summary>
        public EventDefinition(DemandResponseProgram dre, DateTime dt, int year)
        {
            Name = string.Format("{0}: {1:dd-MMM}", dre.Name, dt);
            ProgramName = dre.Name;
            DemandIncentive = dre.DemandIncentive[0];
            ReductionBid = dre.ReductionBid[0];
            HasReductionBid = dre.BidType == DemandResponseProgram.BidTypes.ReductionBid;
            FixedBid = dre.GoalBid[0];
            HasFixedBid = dre.BidType == DemandResponseProgram.BidTypes.FixedBid;
            // Keeps dt's month, day and time of day but moves it into the requested year; the end
            // is the start plus the program's duration.
            StartTime = new DateTime(year, dt.Month, dt.Day, dt.Hour, dt.Minute,
                dt.Second);
            EndTime = StartTime.AddHours((double)(double)dre.EventDurationHours);
        }
        public string Name { get; set; }
        public string ProgramName { get; set; }
        public bool SkippedForOutage { get; set; }
        public decimal DemandIncentive { get; set; }
        public decimal ConsumptionIncentive { get; set; }
        public decimal ReductionBid { get; set; }

        public bool HasReductionBid { get; set; }

        public decimal FixedBid { get; set; }

        public bool HasFixedBid { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Truncates the padded start to the whole hour, e.g. 13:30 becomes 13:00.
        /// </summary>
        public DateTime PlotStart
        {
            get
            {
                return new DateTime(PlotStartRaw.Year, PlotStartRaw.Month, PlotStartRaw.Day, PlotStartRaw.Hour, 0, 0);
            }
        }

        DateTime PlotStartRaw
        {
            get
            {
                // Moves back by the padding but never before January 1 of the start year.
                return StartTime.Subtract(this.Padding) >= YearBegin ? StartTime.Subtract(this.Padding) : YearBegin;
            }
        }

        public DateTime PlotEnd
        {
            get
            {
                // Rounds up to the next whole hour when minutes remain. For example, 19:30 becomes
                // 20:00, but 19:00 stays. Only minutes are checked, not seconds.
                return new DateTime(PlotEndRaw.Year, PlotEndRaw.Month, PlotEndRaw.Day, PlotEndRaw.Hour, 0, 0).AddHours(PlotEndRaw.Minute > 0 ? 1 : 0);
            }
        }

        DateTime PlotEndRaw
        {
            get
            {
                // Moves forward by the padding but never past January 1 of the year after the
                // start year.
                return EndTime.Add(Padding) <= YearEnd
                    ? EndTime.Add(Padding)
                    : YearEnd;
            }
        }

        public TimeSpan Duration => EndTime.Subtract(StartTime);

        public TimeSpan PlotDuration => PlotEnd.Subtract(PlotStart);

        /// <summary>
        /// Padding is the event length divided by five, rounded up to whole hours. For a
        /// 14:30–18:30 event, 4/5 rounds up to 1 hour, so the plot runs 13:00–20:00. A 12-hour
        /// event gets 3 hours.
        /// </summary>
        private TimeSpan Padding => new TimeSpan((int)Math.Ceiling(this.Duration.TotalHours/5),0,0);
        
        DateTime YearBegin => new DateTime(StartTime.Year, 1, 1);
        DateTime YearEnd => new DateTime(StartTime.Year + 1, 1, 1);
    }

    public static class DemandResponseResultUtils
    {
        /// <summary>
        /// Uses the day of year minus one, capped at 364, times Constant.HoursInDay, then adds hour
        /// minus one and the fraction of the hour from minutes. For example, January 1 at 01:30
        /// gives 0.5.
        /// </summary>
        public static decimal HourOfYear(this DateTime dt, ResultModel result) => (Math.Min((dt.DayOfYear - 1), 364) * Constant.HoursInDay) + dt.Hour - 1 + ((decimal)dt.Minute / 60);

        /// <summary>
        /// Returns a new list; each point's time is shifted by AddForDst and its value copied.
        /// </summary>
        public static List<TimeStepData> CorrectForDst(this IEnumerable<TimeStepData> data, ResultModel result)
        {
            List<TimeStepData> ret = new List<TimeStepData>();
            foreach (var tsd in data)
                ret.Add(new TimeStepData() { Time = tsd.Time.AddForDst(result), Value = tsd.Value });
            return ret;
        }

        public static DateTime SubtractForDst(this DateTime dt, ResultModel result)
        {
            var tsSubtract = TimeSpan.Zero;
            // Shifts only inside the half-open range from DstStart to DstEnd. If
            // DaylightSavingsTimeShift is null, both lifted comparisons are false and no shift
            // applies.
            if (dt >= result.DaylightSavingsTimeShift?.DstStart && dt < result.DaylightSavingsTimeShift?.DstEnd)
                tsSubtract = result.DaylightSavingsTimeShift.DstShift;
            return dt.Subtract(tsSubtract);
        }

        public static DateTime AddForDst(this DateTime dt, ResultModel result)
        {
            var tsAdd = TimeSpan.Zero;
            if (dt >= result.DaylightSavingsTimeShift?.DstStart && dt < result.DaylightSavingsTimeShift?.DstEnd)
                tsAdd = result.DaylightSavingsTimeShift.DstShift;
            return dt.Add(tsAdd);
        }

        /// <summary>
        /// Plot window with step lines; a null column or event gives an empty list.
        /// </summary>
        public static List<TimeStepData> SelectForPlotFlat(this TimeSeriesColumn tsc, EventDefinition selectedEvent, ResultModel result)
        {
            if (tsc != null && selectedEvent != null)
                return SelectPointsRange(tsc.TimeSteps, selectedEvent.PlotStart, selectedEvent.PlotEnd, result).ConvertToFlatLines();
            return new List<TimeStepData>();
        }

        public static List<TimeStepData> SelectForPlot(this TimeSeriesColumn tsc, EventDefinition selectedEvent, ResultModel result)
        {
            if (tsc != null && selectedEvent != null)
                return SelectPointsRange(tsc.TimeSteps, selectedEvent.PlotStart, selectedEvent.PlotEnd, result);
            return new List<TimeStepData>();
        }

        /// <summary>
        /// Uses the unpadded event window, not the plot window.
        /// </summary>
        public static List<TimeStepData> SelectForEvent(this IList<float> tsd, EventDefinition selectedEvent, ResultModel result, TimeSeriesData timeSeries)
        {
            if (selectedEvent == null)
                return new List<TimeStepData>();
            return SelectPointsRange(tsd, selectedEvent.StartTime, selectedEvent.EndTime, result, timeSeries);
        }

        public static List<TimeStepData> SelectForPlotFlat(this IList<float> tsd, EventDefinition selectedEvent, ResultModel result, TimeSeriesData timeSeries)
        {
            if (selectedEvent != null && tsd != null)
                return SelectPointsRange(tsd, selectedEvent.PlotStart, selectedEvent.PlotEnd, result, timeSeries).ConvertToFlatLines();
            return new List<TimeStepData>();
        }

        public static List<TimeStepData> SelectForPlot(this IList<float> tsd, EventDefinition selectedEvent, ResultModel result, TimeSeriesData timeSeries)
        {
            if (selectedEvent != null && tsd != null)
                return SelectPointsRange(tsd, selectedEvent.PlotStart, selectedEvent.PlotEnd, result, timeSeries);
            return new List<TimeStepData>();
        }

        /// <summary>
        /// Builds a series whose values are the indexes of the first column's time steps, filters
        /// that by time, then looks up each index in tsd. Its times come from the first column, not
        /// from tsd.
        /// </summary>
        public static List<TimeStepData> SelectPointsRange(this IList<float> tsd, DateTime startTime, DateTime endTime, ResultModel result, TimeSeriesData timeSeries)
        {
            var pseudo = timeSeries.Columns.FirstOrDefault().Value;

            var indexedSteps = new List<TimeStepData>();
            for (var i = 0; i < pseudo.TimeSteps.Count; i++)
                indexedSteps.Add(new TimeStepData {Time = pseudo.TimeSteps[i].Time, Value = i});
            var range = indexedSteps.SelectPointsRange(startTime, endTime, result);

            // If the array length differs from the first column's Count, it is resampled to that
            // length first so the indexes line up.
            if (tsd.Count != pseudo.Count)
                tsd = tsd.ResampleTimeseries(pseudo.Count);
            var ret = new List<TimeStepData>();
            foreach (var timeStepData in range)
                ret.Add(new TimeStepData { Time = timeStepData.Time, Value = (decimal)tsd[(int)timeStepData.Value] });
            return ret;
        }

        public static List<TimeStepData> SelectForEvent(this List<TimeStepData> tsd, EventDefinition selectedEvent, ResultModel result) => tsd != null && selectedEvent != null ? tsd.SelectPointsRange(selectedEvent.StartTime, selectedEvent.EndTime, result) : new List<TimeStepData>();

        public static List<TimeStepData> SelectForEvent(this TimeSeriesColumn tsc, EventDefinition selectedEvent, ResultModel result) => tsc != null && selectedEvent != null ? tsc.TimeSteps.SelectForEvent(selectedEvent, result) : new List<TimeStepData>();

        /// <summary>
        /// Keeps points with times from start up to, but not including, end. With a one-hour shift
        /// and a 15:00–17:00 event inside daylight saving, stored times from 14:00 up to 16:00 are
        /// kept and then returned shifted one hour later.
        /// </summary>
        static List<TimeStepData> SelectPointsRange(this List<TimeStepData> tsd, DateTime startTime, DateTime endTime, ResultModel result)
        {
            var correctedStart = SubtractForDst(startTime, result);
            var correctedEnd = SubtractForDst(endTime, result);

            return CorrectForDst(tsd.Where(x => x.Time >= correctedStart && x.Time < correctedEnd), result);
        }

        /// <summary>
        /// Each point becomes two points with the same value, at t and at t plus the gap between
        /// the first two points. For example, 10:00=5 and 11:00=7 become 10:00=5, 11:00=5, 11:00=7,
        /// 12:00=7. An empty input gives an empty list, and a single point is returned unchanged.
        /// </summary>
        public static List<TimeStepData> ConvertToFlatLines(this IEnumerable<TimeStepData> tsd)
        {
            var gaps = tsd.ToList();
            if (gaps.IsEmpty())
                return new List<TimeStepData>();
            if (gaps.Count == 1)
                return new List<TimeStepData>() {gaps[0]};
            var span = gaps[1].Time - gaps[0].Time;
            var ret = gaps.SelectMany(x => new List<TimeStepData>() {new TimeStepData() {Time = x.Time, Value = x.Value}, new TimeStepData() {Time = x.Time.Add(span), Value = x.Value}}).ToList();
            return ret;
        }

        public static DateTime SetYear(this DateTime dt, int year)
        {
            // Keeps the month, day and time of day to the second in the given year; milliseconds
            // are dropped.
            return new DateTime(year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
    }
}
