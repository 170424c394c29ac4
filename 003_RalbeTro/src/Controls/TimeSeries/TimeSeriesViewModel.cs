using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.TimeSeries.LogPopup;
using RalbeTro.Controls.ViewStates;
using RalbeTro.Properties;
using RalbeTro.Utils;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using JalleTro;
using Newtonsoft.Json;
using SolsaTia.Model.Utils;

namespace RalbeTro.Controls.TimeSeries
{
    /// <summary>
    /// The time-series window: two stacked hourly plots fed from a set of named series (one per
    /// year, and in resilience mode a second, compared run), the legend groups that put series on
    /// the plots, saved chart profiles, the dispatch-log popup, and the statistics of one series
    /// (histogram, cumulative frequency, duration curve, monthly averages and daily profiles).
    /// </summary>
    public class TimeSeriesViewModel : ViewModelBase, ISaveViewState
    {
        private const int HistogramBuckets = 20;

        private readonly Func<bool, List<DispatchLog>> _dispatchLogFunction;
        private readonly List<HourlyPlotSeriesLegendViewModel> _legendSeries;
        private int _selectedYearIndex;
        private int _outagesComboBoxIndex;
        private DateTime _contextMenuDateTime;
        private double _rangeStart;
        private double _rangeEnd = 1;
        private TimeSeriesProfile _selectedProfile;
        private TimeSeriesProfile _profileToDelete;
        private HourlyPlotSeriesViewModel _selectedStatisticsSeries;

        /// <summary>One series per name; a second dictionary is the compared run.</summary>
        public TimeSeriesViewModel(Dictionary<string, ITimeSeries> series, Dictionary<string, ITimeSeries> compareSeries = null,
            int outagesComboBoxIndex = 0, int selectedYearIndex = 0, bool multiYear = false, Func<bool, List<DispatchLog>> dispatchLogFunction = null)
            : this(Wrap(series), Wrap(compareSeries), outagesComboBoxIndex, selectedYearIndex, multiYear, dispatchLogFunction)
        {
        }

        /// <summary>Per name, the series of every year; a second dictionary is the compared run.</summary>
        public TimeSeriesViewModel(IDictionary<string, IReadOnlyList<ITimeSeries>> series, IDictionary<string, IReadOnlyList<ITimeSeries>> compareSeries,
            int outagesComboBoxIndex = 0, int selectedYearIndex = 0, bool multiYear = false, Func<bool, List<DispatchLog>> dispatchLogFunction = null)
        {
            series = series ?? new Dictionary<string, IReadOnlyList<ITimeSeries>>();
            MultiYear = multiYear;
            HasCompare = compareSeries != null;
            _dispatchLogFunction = dispatchLogFunction;

            var colors = ColorScheme.Lines.Colors;
            var topSeries = new List<HourlyPlotSeriesViewModel>();
            var bottomSeries = new List<HourlyPlotSeriesViewModel>();
            var i = 0;
            foreach (var kv in series.Where(kv => kv.Value != null && kv.Value.Any(x => x != null)))
            {
                IReadOnlyList<ITimeSeries> compare = null;
                compareSeries?.TryGetValue(kv.Key, out compare);
                var color = colors[i++ % colors.Count];
                topSeries.Add(new HourlyPlotSeriesViewModel(kv.Key, kv.Value, compare, color));
                bottomSeries.Add(new HourlyPlotSeriesViewModel(kv.Key, kv.Value, compare, color));
            }

            TopPlot = new HourlyPlotViewModel(TimeSeriesPlot.Top, topSeries) { Parent = this };
            BottomPlot = new HourlyPlotViewModel(TimeSeriesPlot.Bottom, bottomSeries) { Parent = this };
            _legendSeries = topSeries.Select((s, k) => new HourlyPlotSeriesLegendViewModel(s, bottomSeries[k], TopPlot, BottomPlot)).ToList();
            Groups = BuildGroups(MultiYear ? TimeSeriesGroupInfo.MultiyearGroups : TimeSeriesGroupInfo.DefaultGroups, _legendSeries);
            TopPlot.SelectedSeries.CollectionChanged += (s, e) => OnSelectionChanged();
            BottomPlot.SelectedSeries.CollectionChanged += (s, e) => OnSelectionChanged();

            YearCount = series.Values.Select(v => v?.Count ?? 0).DefaultIfEmpty(0).Max();
            YearLabels = Enumerable.Range(1, Math.Max(YearCount, 1)).Select(y => $"Year {y}").ToList();
            _outagesComboBoxIndex = outagesComboBoxIndex;
            _selectedYearIndex = Math.Max(0, Math.Min(selectedYearIndex, YearLabels.Count - 1));
            ApplyYearAndRun();

            Profiles = new ObservableCollection<TimeSeriesProfile>(TimeSeriesProfile.DefaultProfiles.Concat(LoadSettings().Profiles));
            SaveProfileCommand = new RelayCommand(SaveProfile, "TimeSeriesSaveProfile");
            DeleteProfileCommand = new RelayCommand(DeleteProfile, "TimeSeriesDeleteProfile");
            ConfirmDeleteProfileCommand = new RelayCommand(ConfirmDeleteProfile, "TimeSeriesConfirmDeleteProfile");
            ShowDispatchLogCommand = new RelayCommand(o => ShowDispatchLog(), o => SupportsDispatchLog, "TimeSeriesDispatchLog");
            ZoomToContextDayCommand = new RelayCommand(() => ZoomTo(ContextMenuDateTime.Date, ContextMenuDateTime.Date.AddDays(1)), "TimeSeriesZoomDay");
            ZoomToContextWeekCommand = new RelayCommand(() => ZoomTo(ContextMenuDateTime.Date, ContextMenuDateTime.Date.AddDays(7)), "TimeSeriesZoomWeek");
            ShowAllCommand = new RelayCommand(() => { RangeStart = 0; RangeEnd = 1; }, "TimeSeriesShowAll");

            StatisticsSeries = topSeries;
            SelectedStatisticsSeries = topSeries.FirstOrDefault();

            // A single series (the design screens plot one or two) is drawn straight away; a
            // result set starts from the default profile.
            var defaultProfile = Profiles.FirstOrDefault(p => p.Name == LoadSettings().DefaultProfile) ?? Profiles.First();
            if (topSeries.Count <= 2)
                topSeries.ForEach(s => TopPlot.Select(s, true));
            else
                SelectedProfile = defaultProfile;
        }

        public HourlyPlotViewModel TopPlot { get; }

        public HourlyPlotViewModel BottomPlot { get; }

        /// <summary>The legend groups that have series, then "Other" for series no group names.</summary>
        public List<TimeSeriesGroupViewModel> Groups { get; }

        /// <summary>True for the multi-year plot, whose points are years.</summary>
        public bool MultiYear { get; }

        public string HourlyTabLabel => MultiYear ? Resources.TimeSeriesViewModel_HourlyTabLabel_Yearly : "Time Series";

        #region years and runs

        public int YearCount { get; }

        public List<string> YearLabels { get; }

        public bool HasMultipleYears => !MultiYear && YearCount > 1;

        public int SelectedYearIndex
        {
            get => _selectedYearIndex;
            set
            {
                if (Set(ref _selectedYearIndex, value))
                    ApplyYearAndRun();
            }
        }

        /// <summary>True when a compared run (the outage run of a resilience study) is present.</summary>
        public bool HasCompare { get; }

        /// <summary>The labels of the run choice, as in the result detail window.</summary>
        public List<string> OutagesComboBoxStrings => new List<string> { "Outage", "No outage" };

        /// <summary>0 shows the outage run (the compared series), 1 the run without outages (the main series).</summary>
        public int OutagesComboBoxIndex
        {
            get => _outagesComboBoxIndex;
            set
            {
                if (Set(ref _outagesComboBoxIndex, value))
                    ApplyYearAndRun();
            }
        }

        private bool ShowCompare => HasCompare && OutagesComboBoxIndex == 0;

        private void ApplyYearAndRun()
        {
            TopPlot.SetYear(SelectedYearIndex);
            BottomPlot.SetYear(SelectedYearIndex);
            TopPlot.SetShowCompare(ShowCompare);
            BottomPlot.SetShowCompare(ShowCompare);
            RaiseRangeChanged();
            UpdateStatistics();
        }

        #endregion

        #region visible range

        /// <summary>The time of the first point of the data shown.</summary>
        public DateTime DataStart => AllShownSteps().Select(t => t.Time).DefaultIfEmpty(new DateTime(2007, 1, 1)).Min();

        /// <summary>The time of the last point of the data shown.</summary>
        public DateTime DataEnd => AllShownSteps().Select(t => t.Time).DefaultIfEmpty(new DateTime(2008, 1, 1)).Max();

        /// <summary>Start of the visible range as a fraction of the data's span, 0 to 1.</summary>
        public double RangeStart
        {
            get => _rangeStart;
            set
            {
                if (Set(ref _rangeStart, Math.Max(0, Math.Min(value, 1))))
                    RaiseRangeChanged();
            }
        }

        /// <summary>End of the visible range as a fraction of the data's span, 0 to 1.</summary>
        public double RangeEnd
        {
            get => _rangeEnd;
            set
            {
                if (Set(ref _rangeEnd, Math.Max(0, Math.Min(value, 1))))
                    RaiseRangeChanged();
            }
        }

        public DateTime FirstVisibleDate => DataStart.AddTicks((long)((DataEnd - DataStart).Ticks * Math.Min(RangeStart, RangeEnd)));

        public DateTime LastVisibleDate => DataStart.AddTicks((long)((DataEnd - DataStart).Ticks * Math.Max(RangeStart, RangeEnd)));

        public double VisibleHours => (LastVisibleDate - FirstVisibleDate).TotalHours;

        /// <summary>Hours between the ticks of the time axis.</summary>
        public double AxisStepInHours => TimeSeriesPlotUtils.GetAxisStepInHours(VisibleHours);

        public string AxisLabelFormat => MultiYear ? "yyyy" : TimeSeriesPlotUtils.GetAxisFormat(VisibleHours);

        private void ZoomTo(DateTime start, DateTime end)
        {
            var span = (DataEnd - DataStart).Ticks;
            if (span <= 0) return;
            _rangeStart = Math.Max(0, Math.Min(1, (double)(start - DataStart).Ticks / span));
            _rangeEnd = Math.Max(0, Math.Min(1, (double)(end - DataStart).Ticks / span));
            RaisePropertyChanged(nameof(RangeStart));
            RaisePropertyChanged(nameof(RangeEnd));
            RaiseRangeChanged();
        }

        private IEnumerable<TimeStepData> AllShownSteps()
        {
            var s = TopPlot.SelectedSeries.Concat(BottomPlot.SelectedSeries).FirstOrDefault() ?? TopPlot.Series.FirstOrDefault();
            var steps = s?.TimeSteps;
            if (steps == null || steps.Count == 0) return Enumerable.Empty<TimeStepData>();
            return new[] { steps[0], steps[steps.Count - 1] };
        }

        private void RaiseRangeChanged()
        {
            RaisePropertyChanged(nameof(DataStart));
            RaisePropertyChanged(nameof(DataEnd));
            RaisePropertyChanged(nameof(FirstVisibleDate));
            RaisePropertyChanged(nameof(LastVisibleDate));
            RaisePropertyChanged(nameof(VisibleHours));
            RaisePropertyChanged(nameof(AxisStepInHours));
            RaisePropertyChanged(nameof(AxisLabelFormat));
        }

        private void OnSelectionChanged()
        {
            RaiseRangeChanged();
        }

        #endregion

        #region dispatch log

        /// <summary>The time the plots' context menu was opened at (the last time the track ball showed).</summary>
        public DateTime ContextMenuDateTime
        {
            get => _contextMenuDateTime;
            set => Set(ref _contextMenuDateTime, value);
        }

        public bool SupportsDispatchLog => _dispatchLogFunction != null && !MultiYear;

        public ICommand ShowDispatchLogCommand { get; }

        public ICommand ZoomToContextDayCommand { get; }

        public ICommand ZoomToContextWeekCommand { get; }

        public ICommand ShowAllCommand { get; }

        /// <summary>
        /// Runs the simulation again with the dispatch log on (the function asked for shows its
        /// own progress) and shows the log of the selected year at the context menu's time.
        /// </summary>
        private void ShowDispatchLog()
        {
            if (_dispatchLogFunction == null) return;
            List<DispatchLog> logs;
            try
            {
                // The function's argument asks for the run without outages.
                logs = _dispatchLogFunction(HasCompare && !ShowCompare);
            }
            catch (Exception e)
            {
                Trace.TraceError("Dispatch log: " + e);
                MessageBox.Show(e.Message, "Dispatch log", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (logs == null || logs.Count == 0) return;
            var log = logs[Math.Min(SelectedYearIndex, logs.Count - 1)];
            var step = TopPlot.Series.Select(s => s.SelectedData?.TimeStepSizeInMinutes ?? 0).FirstOrDefault(m => m > 0);
            var viewModel = new LogViewModel(log, ContextMenuDateTime, step > 0 ? step : 60);
            new Window
            {
                Title = "Dispatch log",
                Width = 600,
                Height = 500,
                Content = new LogView { DataContext = viewModel },
                Owner = OwnerWindow()
            }.Show();
        }

        #endregion

        #region profiles

        /// <summary>The built-in profiles, then those the user saved.</summary>
        public ObservableCollection<TimeSeriesProfile> Profiles { get; }

        /// <summary>The profiles the user saved, the ones that can be deleted.</summary>
        public List<TimeSeriesProfile> UserProfiles => Profiles.Except(TimeSeriesProfile.DefaultProfiles).ToList();

        /// <summary>Choosing a profile replaces what both plots show with the profile's series and colours.</summary>
        public TimeSeriesProfile SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                if (Set(ref _selectedProfile, value) && value != null)
                    ApplyProfile(value);
            }
        }

        public TimeSeriesProfile ProfileToDelete
        {
            get => _profileToDelete;
            set => Set(ref _profileToDelete, value);
        }

        public ICommand SaveProfileCommand { get; }

        public ICommand DeleteProfileCommand { get; }

        /// <summary>Deletes ProfileToDelete; the parameter is the dialog to close.</summary>
        public ICommand ConfirmDeleteProfileCommand { get; }

        /// <summary>
        /// Series ids of the profile that this data does not have are skipped; a profile entry
        /// may name a series by its key or its display name.
        /// </summary>
        public void ApplyProfile(TimeSeriesProfile profile)
        {
            TopPlot.Clear();
            BottomPlot.Clear();
            foreach (var item in profile.Items)
            {
                var entry = _legendSeries.FirstOrDefault(l => l.Id == item.Id) ?? _legendSeries.FirstOrDefault(l => l.Name == item.Id);
                if (entry == null) continue;
                var plot = item.Plot == TimeSeriesPlot.Top ? TopPlot : BottomPlot;
                var series = item.Plot == TimeSeriesPlot.Top ? entry.TopSeries : entry.BottomSeries;
                series.Color = item.Color;
                plot.Select(series, true);
            }
        }

        /// <summary>The series both plots show now, as a profile.</summary>
        public TimeSeriesProfile CurrentProfile(string name)
        {
            var profile = new TimeSeriesProfile { Name = name };
            profile.Items.AddRange(TopPlot.SelectedSeries.Select(s => new TimeSeriesProfileItem { Id = s.Id, Plot = TimeSeriesPlot.Top, Color = s.Color }));
            profile.Items.AddRange(BottomPlot.SelectedSeries.Select(s => new TimeSeriesProfileItem { Id = s.Id, Plot = TimeSeriesPlot.Bottom, Color = s.Color }));
            return profile;
        }

        private void SaveProfile()
        {
            var model = new SaveProfileViewModel { Name = SelectedProfile != null && UserProfiles.Contains(SelectedProfile) ? SelectedProfile.Name : "" };
            var window = new SaveProfileWindow { DataContext = model, Owner = OwnerWindow() };
            if (window.ShowDialog() != true || string.IsNullOrWhiteSpace(model.Name)) return;

            var profile = CurrentProfile(model.Name.Trim());
            // A built-in profile's name cannot be taken; a user profile of the same name is replaced.
            if (TimeSeriesProfile.DefaultProfiles.Any(p => p.Name == profile.Name))
            {
                MessageBox.Show($"\"{profile.Name}\" is a built-in profile; choose another name.", "Save profile", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var existing = UserProfiles.FirstOrDefault(p => p.Name == profile.Name);
            if (existing != null) Profiles.Remove(existing);
            Profiles.Add(profile);

            var settings = LoadSettings();
            settings.Profiles = UserProfiles;
            if (model.IsDefault) settings.DefaultProfile = profile.Name;
            SaveSettings(settings);
            _selectedProfile = profile;
            RaisePropertyChanged(nameof(SelectedProfile));
            RaisePropertyChanged(nameof(UserProfiles));
        }

        private void DeleteProfile()
        {
            ProfileToDelete = UserProfiles.FirstOrDefault();
            new DeleteProfileWindow { DataContext = this, Owner = OwnerWindow() }.ShowDialog();
        }

        private void ConfirmDeleteProfile(object window)
        {
            if (ProfileToDelete != null && UserProfiles.Contains(ProfileToDelete))
            {
                Profiles.Remove(ProfileToDelete);
                var settings = LoadSettings();
                settings.Profiles = UserProfiles;
                if (settings.DefaultProfile == ProfileToDelete.Name) settings.DefaultProfile = null;
                SaveSettings(settings);
                ProfileToDelete = null;
                RaisePropertyChanged(nameof(UserProfiles));
            }
            if (window is Window w) w.DialogResult = true;
        }

        /// <summary>The saved profiles and the name of the one a result set opens with, kept as JSON in the settings.</summary>
        public class ProfileSettings
        {
            public List<TimeSeriesProfile> Profiles { get; set; } = new List<TimeSeriesProfile>();
            public string DefaultProfile { get; set; }
        }

        /// <summary>Settings that are empty or unreadable give no saved profiles.</summary>
        public static ProfileSettings ReadProfileSettings(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new ProfileSettings();
            try
            {
                var settings = JsonConvert.DeserializeObject<ProfileSettings>(text) ?? new ProfileSettings();
                settings.Profiles = settings.Profiles ?? new List<TimeSeriesProfile>();
                return settings;
            }
            catch (JsonException e)
            {
                Trace.TraceWarning("Time series profiles unreadable: " + e.Message);
                return new ProfileSettings();
            }
        }

        public static string WriteProfileSettings(ProfileSettings settings) => JsonConvert.SerializeObject(settings);

        private static ProfileSettings LoadSettings()
        {
            try
            {
                return ReadProfileSettings(Settings.Default.TimeSeriesProfiles);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Trace.TraceWarning("Time series profiles: " + e.Message);
                return new ProfileSettings();
            }
        }

        private static void SaveSettings(ProfileSettings settings)
        {
            Settings.Default.TimeSeriesProfiles = WriteProfileSettings(settings);
            Settings.Default.Save();
        }

        #endregion

        #region statistics

        /// <summary>The series whose statistics can be shown.</summary>
        public List<HourlyPlotSeriesViewModel> StatisticsSeries { get; }

        public HourlyPlotSeriesViewModel SelectedStatisticsSeries
        {
            get => _selectedStatisticsSeries;
            set
            {
                if (Set(ref _selectedStatisticsSeries, value))
                    UpdateStatistics();
            }
        }

        public List<HistogramPoint> Histogram { get; private set; } = new List<HistogramPoint>();

        /// <summary>Value against the percentage of steps at or below it.</summary>
        public List<HistogramPoint> CumulativeFrequency { get; private set; } = new List<HistogramPoint>();

        /// <summary>Value against the number of steps at which it is equaled or exceeded.</summary>
        public List<HistogramPoint> DurationCurve { get; private set; } = new List<HistogramPoint>();

        public List<MonthlyStatistics> MonthlyStatistics { get; private set; } = new List<MonthlyStatistics>();

        public decimal StatisticsMinimum { get; private set; }

        public decimal StatisticsMaximum { get; private set; }

        public string StatisticsUnits => SelectedStatisticsSeries?.Units ?? "";

        private string StatisticsName => SelectedStatisticsSeries?.Name ?? "";

        public string HistogramTitle => string.Format(Resources.TimeSeriesViewModel_HistogramTitle__0__Histogram, StatisticsName);
        public string HistogramYAxisTitle => Resources.TimeSeriesViewModel_HistogramYAxisTitle_Frequency____;
        public string CdfTitle => string.Format(Resources.TimeSeriesViewModel_CdfTitle__0__CDF, StatisticsName);
        public string CdfYAxisTitle => Resources.TimeSeriesViewModel_CdfYAxisTitle_Cumulative_Frequency____;
        public string DcTitle => string.Format(Resources.TimeSeriesViewModel_DcTitle__0__Duration_Curve, StatisticsName);
        public string DcXAxisTitle => Resources.TimeSeriesViewModel_DcXAxisTitle_Time_Steps_Equaled_or_Exceeded;
        public string MonthlyTitle => string.Format(Resources.TimeSeriesViewModel_MonthlyTitle__0__Monthly_Averages, StatisticsName);
        public string MonthlyXAxisTitle => Resources.TimeSeriesViewModel_MonthlyXAxisTitle_Month;
        public string MonthlyYAxisTitle => string.Format(Resources.TimeSeriesViewModel_MonthlyYAxisTitle_Average__0____1__, StatisticsName, StatisticsUnits);
        public string ProfileTitle => string.Format(Resources.TimeSeriesViewModel_ProfileTitle__0__Daily_Profile, StatisticsName);
        public string ProfileXAxisTitle => Resources.TimeSeriesViewModel_ProfileXAxisTitle_Hour;
        public string ProfileYAxisTitle => string.Format(Resources.TimeSeriesViewModel_ProfileYAxisTitle__0____1__, StatisticsName, StatisticsUnits);

        private void UpdateStatistics()
        {
            var values = SelectedStatisticsSeries?.SelectedData?.Values ?? new List<decimal>();
            Histogram = ComputeHistogram(values, HistogramBuckets);
            CumulativeFrequency = ComputeCumulativeFrequency(values, HistogramBuckets);
            DurationCurve = ComputeDurationCurve(values);
            StatisticsMinimum = values.Count == 0 ? 0 : values.Min();
            StatisticsMaximum = values.Count == 0 ? 0 : values.Max();
            // The monthly statistics need a year of equal steps; the multi-year plot has none.
            MonthlyStatistics = MultiYear || values.Count < 12 || SelectedStatisticsSeries?.SelectedData == null
                ? new List<MonthlyStatistics>()
                : SolsaTia.Model.Utils.MonthlyStatistics.ComputeMonthlyStatistics(SelectedStatisticsSeries.SelectedData);
            // An empty property name tells bindings that every property has changed.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Splits [min, max] into equal buckets; each point is a bucket's middle and the
        /// percentage of values in it (the last bucket includes the maximum). Equal values give
        /// one bucket holding 100 %.
        /// </summary>
        public static List<HistogramPoint> ComputeHistogram(IList<decimal> values, int buckets)
        {
            if (values == null || values.Count == 0 || buckets < 1) return new List<HistogramPoint>();
            var min = values.Min();
            var max = values.Max();
            if (min == max) return new List<HistogramPoint> { new HistogramPoint { Value = min, Frequency = 100 } };
            var width = (max - min) / buckets;
            var counts = new int[buckets];
            foreach (var v in values)
                counts[Math.Min((int)((v - min) / width), buckets - 1)]++;
            return counts.Select((c, i) => new HistogramPoint
            {
                Value = min + width * i + width / 2,
                Frequency = 100m * c / values.Count
            }).ToList();
        }

        /// <summary>For each bucket's upper edge, the percentage of values at or below it.</summary>
        public static List<HistogramPoint> ComputeCumulativeFrequency(IList<decimal> values, int buckets)
        {
            var histogram = ComputeHistogram(values, buckets);
            if (histogram.Count < 2) return histogram;
            var width = histogram[1].Value - histogram[0].Value;
            decimal sum = 0;
            return histogram.Select(h => new HistogramPoint { Value = h.Value + width / 2, Frequency = sum += h.Frequency }).ToList();
        }

        /// <summary>Values from highest to lowest; Frequency is the number of steps with a value at least as high.</summary>
        public static List<HistogramPoint> ComputeDurationCurve(IList<decimal> values)
        {
            if (values == null) return new List<HistogramPoint>();
            return values.OrderByDescending(v => v).Select((v, i) => new HistogramPoint { Value = v, Frequency = i + 1 }).ToList();
        }

        #endregion

        #region view state

        public IViewStateItem GetViewState()
        {
            return new TimeSeriesViewState
            {
                TopPlotViewState = TopPlot.GetViewState(),
                BottomPlotViewState = BottomPlot.GetViewState(),
                RangeStart = RangeStart,
                RangeEnd = RangeEnd,
                SelectedYearIndex = SelectedYearIndex,
                OutagesComboBoxIndex = OutagesComboBoxIndex
            };
        }

        public void SetViewState(IViewStateItem state)
        {
            if (!(state is TimeSeriesViewState s)) return;
            TopPlot.SetViewState(s.TopPlotViewState);
            BottomPlot.SetViewState(s.BottomPlotViewState);
            if (s.SelectedYearIndex >= 0 && s.SelectedYearIndex < YearLabels.Count) SelectedYearIndex = s.SelectedYearIndex;
            if (HasCompare) OutagesComboBoxIndex = s.OutagesComboBoxIndex;
            RangeStart = s.RangeStart;
            RangeEnd = s.RangeEnd;
        }

        #endregion

        /// <summary>The window showing this view model, else the main window; dialogs are owned by it.</summary>
        internal Window OwnerWindow()
        {
            var app = Application.Current;
            if (app == null) return null;
            return app.Windows.OfType<Window>().FirstOrDefault(w => ReferenceEquals(w.DataContext, this)) ?? app.MainWindow;
        }

        private static IDictionary<string, IReadOnlyList<ITimeSeries>> Wrap(Dictionary<string, ITimeSeries> series)
        {
            return series?.ToDictionary(kv => kv.Key, kv => (IReadOnlyList<ITimeSeries>)new List<ITimeSeries> { kv.Value });
        }

        /// <summary>
        /// Puts each legend entry in the groups whose ids name it, main ids first. An id may hold
        /// {0}, {1} for component names, and a "/Type" tail that the series' id carries as well;
        /// a group with a suffix also matches ids ending in "/suffix". Entries no group takes go
        /// to a last group, "Other".
        /// </summary>
        public static List<TimeSeriesGroupViewModel> BuildGroups(IEnumerable<TimeSeriesGroupInfo> infos, IList<HourlyPlotSeriesLegendViewModel> entries)
        {
            var groups = new List<TimeSeriesGroupViewModel>();
            var placed = new HashSet<HourlyPlotSeriesLegendViewModel>();
            foreach (var info in infos)
            {
                var group = new TimeSeriesGroupViewModel(info);
                foreach (var entry in entries)
                {
                    if (info.MainIds.Any(id => Matches(id, info.Suffix, entry)))
                        group.MainSeries.Add(entry);
                    else if (info.ExtraIds.Any(id => Matches(id, info.Suffix, entry)))
                        group.ExtraSeries.Add(entry);
                    else
                        continue;
                    placed.Add(entry);
                }
                if (!group.IsEmpty)
                    groups.Add(group);
            }
            var other = new TimeSeriesGroupViewModel(new TimeSeriesGroupInfo("Other"));
            other.MainSeries.AddRange(entries.Where(e => !placed.Contains(e)));
            if (!other.IsEmpty)
                groups.Add(other);
            return groups;
        }

        public static bool Matches(string pattern, string suffix, HourlyPlotSeriesLegendViewModel entry)
        {
            var candidates = new[] { entry.Id, entry.Name, entry.TopSeries.Data?.Id }.Where(c => !string.IsNullOrEmpty(c)).ToList();
            var regex = PatternRegex(pattern);
            var withSuffix = string.IsNullOrEmpty(suffix) ? null : PatternRegex(pattern + "/" + suffix);
            var bare = pattern.Contains("/") ? PatternRegex(pattern.Substring(0, pattern.IndexOf('/'))) : null;
            return candidates.Any(c => regex.IsMatch(c) || (withSuffix?.IsMatch(c) ?? false))
                   || (bare != null && entry.TopSeries.Data?.Id == null && bare.IsMatch(entry.Name));
        }

        private static Regex PatternRegex(string pattern)
        {
            var escaped = Regex.Escape(pattern);
            escaped = Regex.Replace(escaped, @"\\\{\d+}", ".+");
            return new Regex("^" + escaped + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
