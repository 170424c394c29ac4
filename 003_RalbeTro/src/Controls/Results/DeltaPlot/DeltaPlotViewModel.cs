/*
 * Turns one column of time series data into a histogram of how far its value can rise or fall
 * within a chosen window of timesteps. The constructor selects the first column and the first
 * window length, derives the list of window lengths up to one day, and computes the first
 * histogram. Changing DataColumnKey or SelectedIntervalIndex raises the affected title
 * notifications and then reruns UpdatePoints. UpdatePoints fills Points from AnalyzeFluctuations
 * and sets TickInterval from the bin spacing.
 */
using RalbeTro.Properties;
using BelviNia.Model.Results;
using BelviNia.Utils.Ported;
using JalleTro;
using System;
using System.Collections.Generic;
using System.Linq;
using Res = RalbeTro.Properties.Resources;

namespace RalbeTro.Controls.Results.DeltaPlot
{
    public class DeltaPlotViewModel : ViewModelBase
    {
        /// <summary>
        /// Pairs a window length in timesteps with the same span in minutes, which is used only for
        /// display.
        /// </summary>
        public class Interval
        {
            public int TimeSteps { get; set; }
            public decimal Minutes { get; set; }

            /// <summary>
            /// Whole hours use the hour format, spans under two hours use minutes, and other spans
            /// use fractional hours. For example, 120 gives 2 hours, 90 gives 90 minutes and 150
            /// gives 2.5 hours.
            /// </summary>
            public override string ToString()
            {
                if(Minutes % 60 == 0)
                {
                    return string.Format(Res.DeltaPlotViewModel_HourFormat, Minutes / 60);
                }
                else if(Minutes < 120)
                {
                    return string.Format(Res.DeltaPlotViewModel_MinuteFormat, Minutes);
                }
                else
                {
                    return string.Format(Res.DeltaPlotViewModel_HourFormat, ((double)Minutes) / 60.0);
                }
            }
        }

        /// <summary>
        /// One histogram point: a change in the column's value and how often it occurs.
        /// </summary>
        public class Point : IComparable<Point>
        {
            public decimal Change { get; set; }
            public decimal Frequency { get; set; }

            /// <summary>
            /// Points are ordered by Change alone, so two points with equal Change compare equal
            /// whatever their Frequency.
            /// </summary>
            public int CompareTo(Point other)
            {
                return Change.CompareTo(other.Change);
            }
        }

        private readonly TimeSeriesData _data;
        private readonly List<string> _dataColumnsKeys;

        public IList<Interval> Intervals { get; private set; }


        private string _dataColumnKey;
        private IList<Point> _points;
        private int _tickInterval;
        private int _selectedIntervalIndex;

        public DeltaPlotViewModel(TimeSeriesData data)
        {
            _data = data;
            _dataColumnsKeys = _data.Columns.Keys.ToList();
            // The data needs at least one column, and the first key becomes the initial selection.
            _dataColumnKey = _dataColumnsKeys[0];

            // SecondsPerTimestep / 60 is integer division here. For example, 3600 seconds gives 60
            // minutes per step, and each Interval's Minutes is its step count times that value.
            var timeStepInMinutes = _data.SecondsPerTimestep / 60;
            Intervals = BuildIntervalLengths().Select(x => new Interval() { TimeSteps = x, Minutes = x * timeStepInMinutes}).ToList();

            _selectedIntervalIndex = 0;

            // UpdatePoints reads SelectedInterval, which indexes Intervals with
            // _selectedIntervalIndex, so both must be set before this call.
            UpdatePoints();
        }

        public IList<string> DataColumnsKeys => _dataColumnsKeys;

        public string DataColumnKey
        {
            get { return _dataColumnKey; }
            set
            {
                if(_dataColumnKey == value)
                {
                    return;
                }
                _dataColumnKey = value;
                RaisePropertyChanged(nameof(DataColumnKey));
                // PlotTitle and XAxisTitle both contain the column key, so they are refreshed
                // along with it, and the histogram is recomputed last.
                RaisePropertyChanged(nameof(PlotTitle));
                RaisePropertyChanged(nameof(XAxisTitle));

                UpdatePoints();
            }
        }

        public string PlotTitle => string.Format(Res.DeltaPlotViewModel_PlotTitle, DataColumnKey, SelectedInterval);
        public string XAxisTitle => string.Format(Res.DeltaPlotViewModel_XAxisTitle, DataColumnKey, _data.Columns[DataColumnKey].Units);
        public string YAxisTitle => Res.DeltaPlotViewModel_YAxisTitle;

        public IList<Point> Points
        {
            get { return _points; }
            private set
            {
                if( _points == value)
                {
                    return;
                }
                _points = value;
                RaisePropertyChanged("Points");
            }
        }

        public int TickInterval
        {
            get { return _tickInterval; }
            set
            {
                if(_tickInterval == value)
                {
                    return;
                }
                _tickInterval = value;
                RaisePropertyChanged("TickInterval");
            }
        }

        /// <summary>
        /// Yields window lengths in timesteps from 1 up to one day's worth, stepping more coarsely
        /// as the span grows. It advances one step at a time below 10 minutes, by 5 minutes' worth
        /// below 30 minutes, and by an hour's worth after that, never by less than one step.
        /// </summary>
        private IEnumerable<int> BuildIntervalLengths()
        {
            var timeStepInMinutes = _data.SecondsPerTimestep / 60;
            var timeStepsPerDay = 86400 / _data.SecondsPerTimestep;
            var timeSteps = 1;
            // With 10-minute steps there are 144 steps per day. Lengths 1 and 2 advance by one,
            // because 10 and 20 minutes are under 30 and 5/10 is 0, which Math.Max raises to 1.
            // Length 3 reaches 30 minutes and advances by 6, giving 1, 2, 3, 9, 15, and so on up
            // to 141.
            while(timeSteps <= timeStepsPerDay)
            {
                yield return timeSteps;

                int increment;
                if (timeSteps * timeStepInMinutes < 10)
                    increment = 1;
                else if (timeSteps * timeStepInMinutes < 30)
                    increment = Math.Max(5 / timeStepInMinutes, 1);
                else if (timeSteps * timeStepInMinutes < 30)
                    increment = Math.Max(10 / timeStepInMinutes, 1);
                else if (timeSteps * timeStepInMinutes < 30)
                    increment = Math.Max(30 / timeStepInMinutes, 1);
                else
                    increment = Math.Max(60 / timeStepInMinutes, 1);

                timeSteps += increment;
            }
        }

        public int IntervalIndexMin => 0;
        /// <summary>
        /// The slider range covers every index of Intervals.
        /// </summary>
        public int IntervalIndexMax => Intervals.Count - 1;
        public int IntervalIndexStep => 1;

        public int SelectedIntervalIndex
        {
            get { return _selectedIntervalIndex; }
            set
            {
                if(_selectedIntervalIndex == value)
                {
                    return;
                }
                _selectedIntervalIndex = value;
                RaisePropertyChanged(nameof(SelectedIntervalIndex));
                RaisePropertyChanged(nameof(SelectedInterval));
                RaisePropertyChanged(nameof(PlotTitle));
                // XAxisTitle is not raised because it does not depend on the window length.
                UpdatePoints();
            }
        }

        public Interval SelectedInterval => Intervals[SelectedIntervalIndex];

        private void UpdatePoints()
        {
            var column = _data.Columns[DataColumnKey];

            var bins = new List<decimal>();
            var counts = new List<decimal>();
            // bins and counts are filled in place as output lists for the selected window length.
            AnalyzeFluctuations(column.Values, SelectedInterval.TimeSteps, bins, counts);
            // Zip stops at the shorter list, so this extra zero lets one more bin value become a
            // point with zero frequency.
            counts.Add(0.0m);

            var points = bins.Zip(counts, (value, frequency) => new Point { Change = value, Frequency = frequency }).ToList();
            Points = points;

            // At least two bin values are needed, and the gap between the first two is taken as
            // the bin width.
            var xMin = bins[0];
            var xMax = bins[bins.Count - 1];
            var xStep = bins[1] - bins[0];
            var majorDivisionInterval = 0.0m;
            var minorDivisionInterval = 0.0m;
            MathFunctions.DetermineDivisions(xMin, xMax, out majorDivisionInterval, out minorDivisionInterval, -1);
            // Converts the major axis division into a whole number of bins, truncating any
            // fraction. For example, a major division of 10 over bins 2.5 wide gives a tick every
            // 4 bins.
            TickInterval = (int)(majorDivisionInterval / xStep);
        }

        static void AnalyzeFluctuations(List<decimal> data, int intervalInTimeSteps, List<decimal> binEndpoints, List<decimal> binFrequency)
        {
            var fluctuation = new List<decimal>();
            var pdf = new List<decimal>();

            EnumerateFluctuations(data, intervalInTimeSteps, fluctuation);
            // Only the bin endpoints and frequencies reach the caller; the pdf list is filled here
            // and then dropped.
            TimeSeriesFunctions.AutoCalculatePDF(fluctuation, 40, 60, binEndpoints, pdf, binFrequency, -1.0m);
        }

        /// <summary>
        /// For each window of intervalInTimeSteps steps, collects the largest rise as a positive
        /// value and the largest fall as a negative value. Any negative result from the helpers is
        /// skipped.
        /// </summary>
        static void EnumerateFluctuations(List<decimal> data, int intervalInTimeSteps, List<decimal> fluctuation)
        {
            // The list is cleared first so it holds only this run's values.
            fluctuation.Clear();

            // Start indexes run up to Count - interval - 1. For example, 100 values with a 24-step
            // window give starts 0 to 75 and up to 152 entries. If Count is no larger than the
            // window, nothing is added.
            for (int i = 0; i < data.Count - intervalInTimeSteps; i++)
            {
                decimal increase = TimeSeriesFunctions.FindLargestIncreaseOverInterval(data, i, intervalInTimeSteps);
                if (increase >= 0.0m)
                {
                    fluctuation.Add(increase);
                }

                decimal decrease = TimeSeriesFunctions.FindLargestDecreaseOverInterval(data, i, intervalInTimeSteps);
                if (decrease >= 0.0m)
                {
                    fluctuation.Add(-decrease);
                }
            }
        }
    }
}
