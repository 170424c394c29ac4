/*
 * Backs a gap-filling screen for a single series of nullable decimal values. Import reads the
 * values from a text file and places one step every N minutes from a start date. N comes from the
 * value count, and the series is padded to at least 525600/N steps, one 365-day year. The series
 * is shown as a month/time-of-day grid and as a chart of shaded gap intervals; steps can be marked
 * as gaps, filled, reset and exported as "date,value" lines. A handler on the model's own
 * PropertyChanged drives the rebuilds. Whenever TimeSeries or Mode is assigned, the grid months
 * and the cached gap list are rebuilt, so edits go through ChangeTimeSeriesFast, which ends by
 * assigning a new collection.
 */
using RalbeTro.Properties;
using RalbeTro.Utils;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using SolsaTia.Model.Utils;

namespace RalbeTro.Controls.Design.GapFiller
{
    public class GapFillerViewModel : ViewModelBase
    {
        public enum DisplayMode
        {
            Grid,
            Chart
        }

        /// <summary>
        /// One grid page: rows keyed by time of day, each holding that time's steps across the
        /// month. TimeStep changes do not reach HasGaps, so callers rerun UpdateHasGaps after
        /// editing values.
        /// </summary>
        public class GridMonth : ModelBase
        {
            private readonly string _name;

            public string Name => _name;

            private readonly IList<GridRow> _rows;

            public IList<GridRow> Rows => _rows;

            public GridMonth(string name, IList<GridRow> rows)
            {
                _name = name;
                _rows = rows;
                UpdateHasGaps();
            }

            private bool _hasGaps;

            public bool HasGaps
            {
                get => _hasGaps;
                private set => Set(ref _hasGaps, value, nameof(HasGaps));
            }

            public void UpdateHasGaps()
            {
                // True when any step in any row has a null CurrentValue; a month with no rows
                // reports false.
                HasGaps = Rows.Any(row => row.Days.Any(day => day.IsGap));
            }
        }

        /// <summary>
        /// With hourly data, a 31-day month yields 24 rows of 31 steps each, in input order.
        /// </summary>
        public class GridRow
        {
            private readonly TimeSpan _timeOfDay;

            public TimeSpan TimeOfDay => _timeOfDay;

            private readonly IList<TimeStep> _days;

            public IList<TimeStep> Days => _days;

            public GridRow(TimeSpan timeOfDay, IList<TimeStep> days)
            {
                _timeOfDay = timeOfDay;
                _days = days;
            }
        }

        /// <summary>
        /// Pairs a display name with a routine that edits the whole series in place.
        /// </summary>
        public class Filler
        {
            public string Name { get; set; }

            public Action<IList<TimeStep>> Method { get; set; }
        }

        /// <summary>
        /// Keeps the imported value fixed next to an editable current value; a null current value
        /// is what marks a gap. Example: imported 5 and then marked gives OriginalValue 5,
        /// CurrentValue null, IsGap true, WasGap false, IsModified true.
        /// </summary>
        public class TimeStep : ModelBase
        {
            private DateTime _date;

            public TimeStep(DateTime date, decimal? originalValue = null)
            {
                _date = date;
                _originalValue = originalValue;
                _currentValue = originalValue;
            }

            public DateTime Date 
            { 
                get => _date; 
                set => Set(ref _date, value, nameof(Date)); 
            }

            private readonly decimal? _originalValue;

            public decimal? OriginalValue => _originalValue;

            private decimal? _currentValue;

            public decimal? CurrentValue 
            { 
                get => _currentValue;
                set => Set(ref _currentValue, value, nameof(CurrentValue));
            }

            /// <summary>
            /// Nullable comparison: two nulls count as equal, so an unfilled padded step is not
            /// modified, while a filled one is.
            /// </summary>
            public bool IsModified => _originalValue != _currentValue;

            public bool IsGap => _currentValue == null;

            public bool WasGap => _originalValue == null;

            public void Reset()
            {
                CurrentValue = OriginalValue;
            }
        }

        /// <summary>
        /// A date interval to shade on the chart; BuildGaps switches the brush to gray for the tail
        /// past the first 8760 hours.
        /// </summary>
        public class Gap : ModelBase
        {
            public Gap(DateTime begin, DateTime end)
            {
                Begin = begin;
                End = end;
            }
            public DateTime Begin { get; }
            public DateTime End { get; }

            public Brush GapBrush { get; set; } = new SolidColorBrush(System.Windows.Media.Colors.Red);
        }

        private DisplayMode _mode = DisplayMode.Chart;
        private ObservableCollection<TimeStep> _timeSeries;
        private List<Gap> _gaps;

        /// <summary>
        /// With both bounds at -9999, MarkGap matches only steps whose original value is exactly
        /// -9999.
        /// </summary>
        private decimal _minimumGapValue = -9999;
        private decimal _maximumGapValue = -9999;

        /// <summary>
        /// Minutes per step; the constructor sets 60, and Import overwrites the backing field
        /// through an out parameter.
        /// </summary>
        private int _timeStepSizeInMinutes;
        private DateTime _startDate;

        private IList<GridMonth> _gridMonths;
        private GridMonth _gridSelectedMonth;

        private double _rangeStart;
        private double _rangeEnd;

        private string _filename;

        /// <summary>
        /// Filter pairs in SaveFileDialog form, joined with "|" in Export.
        /// </summary>
        private static readonly string[] ExportFormats = new[]
        {
            "Data File|*.txt"
        };


        /// <summary>
        /// The constructor selects the first entry, so linear filling is the default.
        /// </summary>
        public List<Filler> Fillers { get; } = new List<Filler>(new[]
        {
            new Filler { Name = Resources.GapFillerViewModel__fillers_Linear, Method = FillLinear },
            new Filler { Name = Resources.GapFillerViewModel__fillers_Zeros, Method = FillZeros },
        });

        #region Constructor
        /// <summary>
        /// The year only sets the start date; the series starts empty with 60-minute steps.
        /// </summary>
        public GapFillerViewModel(int year = 2007)
        {
            _timeSeries = new ObservableCollection<TimeStep>();
            _timeStepSizeInMinutes = 60;
            _startDate = new DateTime(year, 1, 1);

            SelectedFiller = Fillers[0];

            ImportCommand = new RelayCommand(o => Import(true), "GF Import");
            ExportCommand = new RelayCommand(o => Export(), "GF Export");
            FillCommand = new RelayCommand(o => Fill(), "GF Fill");
            ResetCommand = new RelayCommand(o => Reset(), "GF Reset");
            MarkGapCommand = new RelayCommand(o => MarkGap(), "GF MarkGap");

            // All rebuilds hang off this handler, so any code that assigns TimeSeries or Mode
            // through Set also gets a fresh grid and gap list.
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(RangeStart) || args.PropertyName == nameof(RangeEnd))
                {
                    UpdateAxis();
                }
                if (args.PropertyName == nameof(Mode) || args.PropertyName == nameof(TimeSeries))
                {
                    UpdateGrid();
                    UpdateChart();
                }
                if (args.PropertyName == nameof(TimeStepSizeInMinutes))
                {
                    // Deferred through CallLater. Import raises this name after reading a file, so
                    // a rescale follows every import as well as manual changes.
                    CallLater(UpdateTimeStamps);
                }
                if (args.PropertyName == nameof(TimeSeries))
                {
                    RaisePropertyChanged(nameof(HasData));
                    RaisePropertyChanged(nameof(IsComplete));
                }
            };
        }
        #endregion

        #region Commands

        public ICommand ImportCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        
        public ICommand FillCommand { get; private set; }
        
        public ICommand ResetCommand { get; private set; }
        
        public ICommand MarkGapCommand { get; private set; }

        #endregion

        #region Properties
        public DateTime StartDate => _startDate;

        public bool HasData => (_timeSeries != null) && (_timeSeries.Count > 0);

        /// <summary>
        /// False while GridMonths is null, which holds until UpdateGrid sees a non-empty series.
        /// </summary>
        public bool IsComplete => GridMonths != null && !GridMonths.Any(month => month.HasGaps);
        
        public ObservableCollection<TimeStep> TimeSeries 
        { 
            get => _timeSeries;
            set => Set(ref _timeSeries, value, nameof(TimeSeries));
        }
        
        /// <summary>
        /// Built lazily and cached; UpdateChart clears the cache so the next read rescans the
        /// series.
        /// </summary>
        public List<Gap> Gaps => _gaps ?? (_gaps = BuildGaps());

        public int TimeStepSizeInMinutes 
        { 
            get => _timeStepSizeInMinutes;
            set => Set(ref _timeStepSizeInMinutes, value, nameof(TimeStepSizeInMinutes));
        }

        public string Filename
        {
            get => _filename;
            private set => Set(ref _filename, value, nameof(Filename));
        }

        /// <summary>
        /// Re-times the steps without resampling values. Example: going from 60 to 30 minutes on
        /// 8760 steps, the trim removes nothing, the pad adds 8760 empty steps to reach 17520, and
        /// index 1 moves to 00:30 after the start.
        /// </summary>
        private void UpdateTimeStamps()
        {
            ChangeTimeSeriesFast(ts =>
            {
                TrimEmptyEntries(ts, _timeStepSizeInMinutes);
                PadTimeSteps(ts, _timeStepSizeInMinutes);
                ts.ForEach((i, v) => v.Date = _startDate.AddMinutes(_timeStepSizeInMinutes * i));
            }, "Rescaling...");
        }

        /// <summary>
        /// Works on a copy holding the same TimeStep objects, so value edits apply to shared steps.
        /// The bound collection is then swapped for the copy in one assignment, which triggers the
        /// handler's grid and chart rebuild.
        /// </summary>
        private void ChangeTimeSeriesFast(Action<ObservableCollection<TimeStep>> action, string label)
        {
            new ProgressDialog
            {
                Owner = Application.Current.MainWindow,
                Label = label,
                IsCancellable = true,
                IsIndeterminate = true,
            }.Execute((c, p) =>
            {
                // The copy is taken before the clear below, so it still holds every step when the
                // action runs.
                var newTimeSeries = new ObservableCollection<TimeStep>(TimeSeries);
                
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TimeSeries.Clear();
                    action(newTimeSeries);
                    TimeSeries = newTimeSeries;
                });
            });
        }

        private static void TrimEmptyEntries(ObservableCollection<TimeStep> timeSeries, int timeStepSizeInMinutes)
        {
            // Removes trailing steps whose original value was null, but never drops below one
            // year's worth. Example at 60 minutes: 8784 steps with the last real value at index
            // 8770 are cut to 8771. With no real values at all, lastNonGap is -1 and the series is
            // cut to 8760.
            int lastNonGap = timeSeries.ToList().FindLastIndex(ts => !ts.WasGap);
            int timeStepsInNonLeapYear = 525600 / timeStepSizeInMinutes;

            while (timeSeries.Count > lastNonGap + 1 && timeSeries.Count > timeStepsInNonLeapYear)
            {
                timeSeries.RemoveAt(timeSeries.Count - 1);
            }
        }
        #endregion

        public static int[] ValidTimeStepSizes => TimeSeriesFunctions.ValidTimeStepSizes;

        #region Methods
        /// <summary>
        /// Gaps become 0, and the result is cut to one 365-day year of steps. Import and
        /// UpdateTimeStamps pad to at least that length; a shorter series makes GetRange throw.
        /// </summary>
        public IEnumerable<decimal> GetFilledTimeSeries()
        {
            // Wrap to approximated 365 day year.
            return this.TimeSeries.Select(x => x.CurrentValue ?? 0.0m).ToList().GetRange(0, 525600 / _timeStepSizeInMinutes);
        }

        /// <summary>
        /// Each line is the date in invariant "g" form (month/day/year, hours:minutes), a comma,
        /// then the value, with gaps written as 0, limited to one year of steps.
        /// </summary>
        private IEnumerable<string> GetFilledTimeSeriesExportStrings()
        {
            // Wrap to approximated 365 day year.
            return this.TimeSeries.Select(x => x.Date.ToString("g", DateTimeFormatInfo.InvariantInfo) + "," + (x.CurrentValue ?? 0.0m).ToString("G", CultureInfo.InvariantCulture))
                .ToList().GetRange(0, 525600 / _timeStepSizeInMinutes);
        }
        #endregion

        #region Gap brushes
        /// <summary>
        /// Example: steps 3 and 4 are gaps and step 5 has a value. Begin is 2 and end starts at 4,
        /// then advances to 5, giving a red gap from the date of step 2 to the date of step 5. The
        /// scan resumes at 6. Gaps are checked before the year boundary, so a run crossing it stays
        /// red.
        /// </summary>
        public List<Gap> BuildGaps()
        {
            var gaps = new List<Gap>();
            int i = 0;

            int count = TimeSeries.Count;
            while (i < count)
            {
                if (TimeSeries[i].IsGap)
                {
                    // The interval starts at the last step before the gap, so the shading joins
                    // the neighbouring known values.
                    var begin = i == 0 ? 0 : i - 1;
                    // The end is capped at the last index, so a gap at the end of the series stops
                    // there.
                    var end = i == count - 1 ? count - 1 : i + 1;

                    for (; end < count - 1 && TimeSeries[end].IsGap; ++end)
                    {
                        // get to the end of the gap
                    }

                    var gap = new Gap(TimeSeries[begin].Date, TimeSeries[end].Date);
                    gaps.Add(gap);

                    i = end + 1;
                }
                else if (TimeSeries[i].Date.Subtract(_startDate).TotalHours >= 8760)
                {
                    // The first non-gap step 8760 hours or more after the start opens a gray band
                    // to the last step. The scan ends here, so gaps beyond it are not listed
                    // separately.
                    gaps.Add(new Gap(TimeSeries[i].Date, TimeSeries.Last().Date) { GapBrush = new SolidColorBrush(System.Windows.Media.Colors.Gray) });

                    i = count;
                }
                else
                {
                    ++i;
                }
            }

            return gaps;
        }
        #endregion

        #region Chart
        private void UpdateChart()
        {
            _gaps = null;

            RaisePropertyChanged(nameof(Gaps));

            UpdateAxis();
        }
        #endregion

        #region Grid
        /// <summary>
        /// Steps do not notify their months, so each month's HasGaps is recomputed here before
        /// IsComplete is raised.
        /// </summary>
        private void UpdateMonths()
        {
            var months = GridMonths;

            if (months != null)
            {
                months.ForEach(gm => gm.UpdateHasGaps());
            }

            RaisePropertyChanged(nameof(IsComplete));
        }

        public IList<GridMonth> GridMonths
        {
            get => _gridMonths;
            private set => Set(ref _gridMonths, value, nameof(GridMonths));
        }

        public GridMonth GridSelectedMonth
        {
            get => _gridSelectedMonth;
            set => Set(ref _gridSelectedMonth, value, nameof(GridSelectedMonth));
        }

        private void UpdateGrid()
        {
            // An empty series leaves any earlier GridMonths in place.
            if (TimeSeries.Count == 0)
            {
                return;
            }

            GridMonths = BuildGridMonths(TimeSeries);
            GridSelectedMonth = GridMonths.First();
            UpdateMonths();
        }

        /// <summary>
        /// Groups by month number only, in order of first appearance, with names taken from the
        /// current culture. Steps that run past the year end join the earlier month with the same
        /// number. For example, 8784 hourly steps from January 1 of a 365-day year put the last 24
        /// into January, so its rows hold 32 steps.
        /// </summary>
        private static IList<GridMonth> BuildGridMonths(IEnumerable<TimeStep> timeSteps)
        {
            return timeSteps
                .GroupBy(
                    timeStep => timeStep.Date.Month,
                    (month, monthTimeSteps) =>
                    {
                        string name = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month);

                        var rows = monthTimeSteps
                            .GroupBy(timeStep => timeStep.Date.TimeOfDay,
                                (timeOfDay, timeOfDayTimeSteps) => new GridRow(timeOfDay, timeOfDayTimeSteps.ToList()))
                            .ToList();

                        return new GridMonth(name, rows);
                    }).ToList();
        }
        #endregion
        #region Mode
        /// <summary>
        /// Besides Set, which lets the handler rebuild the grid and chart, Gaps is raised so the
        /// chart rebinds.
        /// </summary>
        public DisplayMode Mode
        {
            get => _mode;
            set
            {
                Set(ref _mode, value, nameof(Mode));
                RaisePropertyChanged(nameof(Gaps));
            }
        }
        #endregion

        public decimal MinimumGapValue
        {
            get => _minimumGapValue;
            set
            {
                if (_minimumGapValue == value)
                {
                    return;
                }

                _minimumGapValue = value;
                RaisePropertyChanged(nameof(MinimumGapValue));
            }
        }

        public decimal MaximumGapValue
        {
            get => _maximumGapValue;
            set
            {
                if (_maximumGapValue == value)
                {
                    return;
                }

                _maximumGapValue = value;
                RaisePropertyChanged(nameof(MaximumGapValue));
            }
        }

        private void MarkGap()
        {
            // Compares OriginalValue, not CurrentValue, with inclusive bounds, so a step that was
            // already filled can be marked again. Lifted comparisons with null are false, so steps
            // that were imported as gaps are skipped.
            foreach (var timeStep in TimeSeries.Where(timeStep => MinimumGapValue <= timeStep.OriginalValue && timeStep.OriginalValue <= MaximumGapValue))
            {
                timeStep.CurrentValue = null;
            }

            UpdateMonths();
            UpdateChart();

            RaisePropertyChanged(nameof(Gaps));
        }

        #region Methods
        /// <summary>
        /// ImportCommand passes true. A year of 0 from the file leads to a prompt that defaults to
        /// the current start year. Any exception while finding the year is swallowed, and the
        /// import continues with the previous start date.
        /// </summary>
        public void Import(bool selectYear = false)
        {
            var dialog = new OpenFileDialog
            {
                Title = Resources.GapFillerViewModel_Import_Import_Time_Series_Data,
                DefaultExt = ".txt"
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            if (selectYear)
            {
                try
                {
                    var year = TimeSeriesReader.GetYear(dialog.FileName);

                    if (year == 0)
                    {
                        year = ImportQuestionsViewModel.Show(_startDate.Year);
                    }

                    _startDate = new DateTime(year, 1, 1);
                }
                catch (Exception)
                {
                }
            }

            Import(dialog.FileName);
        }

        /// <summary>
        /// Filename is set before reading, so it changes even when the import fails. Because
        /// ImportDataFile writes the step size before TimeSeries is assigned, the rebuild uses the
        /// new step size. The step-size change is then raised by hand, because the out parameter
        /// bypasses the property setter.
        /// </summary>
        public void Import(string filename)
        {
            Filename = filename;

            try
            {
                using (new InvariantCulture())
                {
                    this.TimeSeries = new ObservableCollection<TimeStep>(ImportDataFile(Filename, out _timeStepSizeInMinutes));
                }

                RaisePropertyChanged(nameof(TimeStepSizeInMinutes));

                UpdateChart();
            }
            catch (Exception e)
            {
                MessageBox.Show(Resources.GapFillerViewModel_Import_Error_importing_time_series_ + "\n" + e.Message, Resources.GapFillerViewModel_Import_Error, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// An empty or unparseable line becomes null, which the series treats as a gap.
        /// </summary>
        private static decimal? ParseValue(string s) 
        {
            decimal value;
            return decimal.TryParse(s, out value) ? value : null;
        }

        /// <summary>
        /// Tries TimeSeriesReader twice, then reads the file as one value per line. The step size
        /// is chosen from the value count, and step i is dated start plus i steps.
        /// </summary>
        private List<TimeStep> ImportDataFile(string path, out int timeStepSizeInMinutesOut)
        {
            List<decimal?> pullIn;

            try
            {
                pullIn = TimeSeriesReader.ReadFileWithNull(path);
            }
            catch (Exception)
            {
                try
                {
                    pullIn = TimeSeriesReader.ReadFileWithNull(path);
                }
                catch (Exception)
                {
                    // The double Reverse with SkipWhile drops only trailing empty lines, so a
                    // blank line inside the data still becomes a gap.
                    pullIn = File.ReadAllLines(path).AsEnumerable()
                        .Reverse()
                        .SkipWhile(string.IsNullOrEmpty)
                        .Reverse()
                        .Select(ParseValue)
                        .ToList();
                }
            }

            var timeStepSizeInMinutes = TimeSeriesFunctions.GetNearestTimeStepSize(pullIn.Count);
            timeStepSizeInMinutesOut = timeStepSizeInMinutes;

            List<TimeStep> timeSeries = pullIn.Zip(Enumerable.Range(0, pullIn.Count), (value, index) => new TimeStep(_startDate + TimeSpan.FromMinutes(timeStepSizeInMinutes * index), value)).ToList();

            PadTimeSteps(timeSeries, timeStepSizeInMinutes);

            return timeSeries;
        }

        /// <summary>
        /// Only adds steps, never removes them. Padded steps carry no value, so they are gaps until
        /// filled. Example at 60 minutes: 8000 values get 760 new steps, at 8000 to 8759 hours
        /// after the start.
        /// </summary>
        private void PadTimeSteps(IList<TimeStep> timeSeries, int timeStepSizeInMinutes)
        {
            // Wrap to approximated 365 day year.
            var zerosToPadBy = 525600 / timeStepSizeInMinutes - timeSeries.Count;
            if (zerosToPadBy > 0)
            {
                Enumerable.Range(timeSeries.Count, zerosToPadBy).Select(index => new TimeStep(_startDate + TimeSpan.FromMinutes(timeStepSizeInMinutes * index))).ForEach(timeSeries.Add);
            }
        }

        private void Export()
        {
            var dialog = new SaveFileDialog
            {
                Title = Resources.GapFillerViewModel_Export_Export_Time_Series_Data,
                Filter = string.Join("|", ExportFormats),
                DefaultExt = ".txt"
            };

            if (dialog.ShowDialog() != true)
            {
                return;
            }

            ExportDataFile(dialog.FileName, GetFilledTimeSeriesExportStrings());
        }

        /// <summary>
        /// The lines are already formatted with the invariant culture; File.WriteAllLines writes
        /// one per line.
        /// </summary>
        private static void ExportDataFile(string path, IEnumerable<string> exportStrings)
        {
            using (new InvariantCulture())
            {
                File.WriteAllLines(path, exportStrings);
            }
        }
        #endregion

        #region Filler
        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public Filler SelectedFiller { get; set; }

        private void Fill()
        {
            if (SelectedFiller == null)
            {
                return;
            }

            ChangeTimeSeriesFast(ts => SelectedFiller.Method(ts), "Filling...");

            UpdateChart();
        }

        /// <summary>
        /// Sets CurrentValue back to OriginalValue on modified steps, so padded and marked steps
        /// become gaps again.
        /// </summary>
        private void Reset()
        {
            ChangeTimeSeriesFast(ts => ts.Where(x => x.IsModified).ForEach(x => x.Reset()), "Resetting...");

            RaisePropertyChanged(nameof(TimeSeries));
        }

        /// <summary>
        /// Every gap is set to 0.
        /// </summary>
        private static void FillZeros(IList<TimeStep> timeSeries)
        {
            foreach (var timeStep in timeSeries.Where(x => x.IsGap).ToList())
            {
                timeStep.CurrentValue = default(decimal);
            }
        }

        /// <summary>
        /// A leading run copies the first known value after it, and a trailing run copies the last
        /// known value before it. Interior runs are interpolated: with 10 at index 2, gaps at 3 to
        /// 5, and 18 at 6, start is 3, end is 6, the step size is 8/4 = 2, giving 12, 14 and 16.
        /// </summary>
        private static void FillLinear(IList<TimeStep> timeSeries)
        {
            int i = 0;

            while (i < timeSeries.Count)
            {
                if (!timeSeries[i].IsGap)
                {
                    ++i;
                    continue;
                }

                int start = i;
                int end = i + 1;

                for (; end < timeSeries.Count && timeSeries[end].IsGap; ++end)
                {
                    // Move to end of section
                }

                decimal? difference;

                if (start == 0)
                {
                    // End reaching Count means the whole series is gaps, so it is filled with 0.
                    difference = end >= timeSeries.Count ? default(decimal) : timeSeries[end].CurrentValue;
                    for (int j = start; j < end; ++j)
                    {
                        timeSeries[j].CurrentValue = difference;
                    }
                }
                else if (end == timeSeries.Count)
                {
                    difference = start > 0 ? timeSeries[start - 1].CurrentValue : default(decimal);
                    for (int j = start; j < end; ++j)
                    {
                        timeSeries[j].CurrentValue = difference;
                    }
                }
                else
                {
                    decimal? lastValue = timeSeries[start - 1].CurrentValue;
                    // End minus start plus one is the number of intervals between the two known
                    // neighbours, which keeps the last filled value one step short of the next
                    // known value.
                    decimal? stepSize = (timeSeries[end].CurrentValue - lastValue)/(end - start + 1);
                    
                    for (int j = start; j < end; ++j)
                    {
                        var timeStep = timeSeries[j];

                        timeStep.CurrentValue = lastValue + (stepSize*(j - start + 1));
                    }
                }

                i = end;
            }
        }
        #endregion
        #region Zoom
        /// <summary>
        /// RangeStart and RangeEnd are read as fractions of an 8760-hour year: a span of 0.25 gives
        /// 2190 visible hours. The handler refreshes the axis when either changes.
        /// </summary>
        public double RangeStart
        {
            get => _rangeStart;
            set => Set(ref _rangeStart, value, nameof(RangeStart));
        }

        public double RangeEnd
        {
            get => _rangeEnd;
            set => Set(ref _rangeEnd, value, nameof(RangeEnd));
        }

        private void UpdateAxis()
        {
            RaisePropertyChanged(nameof(AxisLabelFormat));
            RaisePropertyChanged(nameof(AxisMajorStep));
        }

        private double VisibleHours => 8760 * (RangeEnd - RangeStart);

        public string AxisLabelFormat => TimeSeriesPlotUtils.GetAxisFormat(VisibleHours);

        /// <summary>
        /// Depends only on the series length and step size, not on the zoom range. Example: 8760
        /// steps at 60 minutes give 1000 × 8760 × 60 / 520200, about 1010.4.
        /// </summary>
        public double AxisMajorStep => 1000.0*this._timeSeries.Count * _timeStepSizeInMinutes / 520200.0;
        #endregion
    }
}
