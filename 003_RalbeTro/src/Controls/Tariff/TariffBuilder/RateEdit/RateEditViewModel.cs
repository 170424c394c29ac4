/*
 * Base for the rate editors. Create picks a subclass from the charge type or the requested kind.
 * The subclass constructor loads the rate, a clone for existing rates, and wires change events.
 * Commands then edit its tiers, time-of-use periods and imported price series, and notifications
 * fan out so nearly any change re-evaluates Ready. Periods live as TimeOfUseViewModel items until
 * GetRate writes them back into the rate, together with season dates, the holiday calendar and
 * sorted bands. An imported CSV price series becomes a VariableRate with one lookup per line,
 * spread evenly over a chosen year.
 */
using RalbeTro.Controls.Design;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Collections.Specialized;
using System.Windows;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    public abstract class RateEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Calendar id written to the time of use and to each period when HasHoliday is set;
        /// otherwise the calendar id is cleared.
        /// </summary>
        private const int HolidayCalendarId = 900;

        /// <summary>
        /// Names of the variable rates known when the editor opened; ImportRate checks new keys
        /// against them so the key it picks is unique.
        /// </summary>
        private readonly ReadOnlyCollection<string> _variableRatesList;
        /// <summary>
        /// Price series attached to the rate: found in the context on load or built by an import,
        /// cleared by DeleteTimeseries, and copied into the result on export.
        /// </summary>
        protected VariableRate? ImportedRate;

        /// <summary>
        /// Set by LoadRate or by a subclass before any command or watcher touches it.
        /// </summary>
        public TariffRate? Rate { get; set; }

        public ObservableCollection<TimeOfUseViewModel> TouViewModels { get; } =
            new ObservableCollection<TimeOfUseViewModel>();

        public virtual List<string> RequiredChanges { get; } = new List<string>();

        /// <summary>
        /// Commands are built here, before the subclass has loaded Rate, so they only reach Rate
        /// when executed. The TouViewModels handler is attached before LoadRate fills the
        /// collection, so the initial load also resets the cached TouMap.
        /// </summary>
        protected RateEditViewModel(RateEditContext context)
        {
            _variableRatesList = new ReadOnlyCollection<string>(
                context.VariableRatesList.Select(v => v.Name).ToList());

            AddTiersCommand = new RelayCommand(() => AddTiers(), "");
            SwitchTiersCommand = new RelayCommand(b => SwitchTiers(b as bool?), "");
            AddTouCommand = new RelayCommand(() => AddTou(), "");
            SwitchTouCommand = new RelayCommand(() => SwitchTou(), "");
            RemoveTouCommand = new RelayCommand(x => RemoveTou(x as TimeOfUseViewModel), "");
            ImportTimeseriesCommand = new RelayCommand(() => ImportTimeseries(), "");
            DeleteTimeseriesCommand = new RelayCommand(() => DeleteTimeseries(), "");

            TouViewModels.CollectionChanged += TouViewModels_CollectionChanged;
        }

        /// <summary>
        /// Expects Rate to be set already when context.CreateNew is true; otherwise it edits
        /// context.Rate.Clone() rather than the instance passed in. It must run before
        /// SetEventWatchers, which subscribes to Rate and its bands.
        /// </summary>
        protected void LoadRate(RateEditContext context)
        {
            if (!context.CreateNew)
            {
                Rate = context.Rate.Clone();
            }
            if (Rate.TimeOfUse?.TouPeriods != null)
            {
                foreach (var tou in Rate.TimeOfUse.TouPeriods)
                {
                    TouViewModels.Add(new TimeOfUseViewModel(tou));
                }
            }
            // At least one band is kept because Ready, RemoveTiers and ImportRate all index
            // RateBands[0].
            if (Rate.RateBands.Count == 0)
            {
                Rate.RateBands.Add(new TariffRateBand());
            }
            HasHoliday = Rate.TimeOfUse?.CalendarId != null;
            // A key naming a series absent from the context is dropped, and the user is asked to
            // re-import it.
            if (Rate.VariableRateKey != null)
            {
                ImportedRate = context.VariableRatesList.FirstOrDefault(
                    v => v.Name == Rate.VariableRateKey);
                if (ImportedRate == null)
                {
                    // Reset the key if the rates don't exist
                    Rate.VariableRateKey = null;
                    MessageBox.Show("There was a problem loading your rate with " +
                        "the imported prices. Please re-upload the timeseries of prices " +
                        "to fix this rate.", "Rate Load Error", MessageBoxButton.OK);
                }
            }

            // HasTimesOfUse tests for a non-null entry form, so loading periods switches the
            // time-of-use section on with a blank form.
            if (TouViewModels.Count > 0)
            {
                CurrentTimeOfUseViewModel = new TimeOfUseViewModel();
                RaisePropertyChanged("CurrentTimeOfUseViewModel");
            }

            LoadRateSeason();
        }

        /// <summary>
        /// Wires notifications so derived properties refresh: collection changes raise
        /// HasTimesOfUse and MultipleTiers, every own property change raises Ready, and band
        /// changes resync the tier limit flags.
        /// </summary>
        protected void SetEventWatchers()
        {
            // Re-evaluate properties that depend on watched properties
            TouViewModels.CollectionChanged +=
                (sender, args) => RaisePropertyChanged("HasTimesOfUse");
            Rate.RateBands.CollectionChanged +=
                (sender, args) => RaisePropertyChanged("MultipleTiers");

            // Evaluate ready changed if we have changed
            PropertyChanged += RateEditViewModel_PropertyChanged;

            // Version changes, re-evaluate if rate has variable rate
            Rate.PropertyChanged += Rate_PropertyChanged;

            // Fix tier limit flags when they change
            Rate.RateBands.CollectionChanged += TiersChanged;
            Rate.RateBands.ChildrenPropertyChanged(TiersChanged);
        }

        /// <summary>
        /// Sets each band's limit flags from whether its upper limits are set, for example
        /// ConsumptionUpperLimit 500 gives HasConsumptionLimit true. It then raises Ready and
        /// registers itself on the bands again.
        /// </summary>
        private void TiersChanged(object? sender, System.EventArgs e)
        {
            foreach (var tier in Rate.RateBands)
            {
                tier.HasConsumptionLimit = tier.ConsumptionUpperLimit != null;
                tier.HasDemandLimit = tier.DemandUpperLimit != null;
            }
            RaisePropertyChanged("Ready");
            Rate.RateBands.ChildrenPropertyChanged(TiersChanged);
        }

        private void RateEditViewModel_PropertyChanged(
            object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The guard is needed because raising Ready re-enters this handler; without it the
            // notification would recurse without end.
            if (e.PropertyName != "Ready")
            {
                RaisePropertyChanged("Ready");
            }
        }

        private void Rate_PropertyChanged(
            object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Maps changes on the rate's own fields to the view model properties derived from
            // them.
            if (e.PropertyName == "VariableRateKey")
            {
                RaisePropertyChanged("HasVariableRate");
            }
            if (e.PropertyName == "RateName")
            {
                RaisePropertyChanged("Ready");
            }
        }

        public System.Windows.Input.ICommand AddTiersCommand { get; }
        public System.Windows.Input.ICommand SwitchTiersCommand { get; }
        public System.Windows.Input.ICommand AddTouCommand { get; }
        public System.Windows.Input.ICommand SwitchTouCommand { get; }
        public System.Windows.Input.ICommand RemoveTouCommand { get; }
        public System.Windows.Input.ICommand ImportTimeseriesCommand { get; }
        public System.Windows.Input.ICommand DeleteTimeseriesCommand { get; }

        /// <summary>
        /// Passes straight through to Rate.RateGroupName; the equality check skips the notification
        /// when nothing changed.
        /// </summary>
        public string GroupName
        {
            get
            {
                return Rate.RateGroupName;
            }
            set
            {
                if (Rate.RateGroupName == value)
                {
                    return;
                }
                Rate.RateGroupName = value;
                RaisePropertyChanged("GroupName");
            }
        }

        DateTime _startDate;
        public DateTime StartDate
        {
            get { return _startDate; }
            set { Set(ref _startDate, value); }
        }
        DateTime _endDate;
        public DateTime EndDate
        {
            get { return _endDate; }
            set { Set(ref _endDate, value); }
        }

        /// <summary>
        /// With no season, or a SeasonFromDay of 0, the pickers span a full fixed year. Otherwise
        /// the stored months and days are placed in that same year, and the DateTime constructor
        /// throws for a pair not valid there.
        /// </summary>
        private void LoadRateSeason()
        {
            if (Rate?.TimeOfUse?.Season == null ||
                Rate.TimeOfUse.Season.SeasonFromDay == 0)
            {
                StartDate = new DateTime(2018, 1, 1);
                EndDate = new DateTime(2018, 12, 31);
            }
            else
            {
                StartDate = new DateTime(2018,
                    Rate.TimeOfUse.Season.SeasonFromMonth,
                    Rate.TimeOfUse.Season.SeasonFromDay);
                EndDate = new DateTime(2018,
                    Rate.TimeOfUse.Season.SeasonToMonth,
                    Rate.TimeOfUse.Season.SeasonToDay);
            }
        }

        bool _hasHoliday;
        public bool HasHoliday
        {
            get { return _hasHoliday; }
            set { Set(ref _hasHoliday, value); }
        }

        public bool MultipleTiers
        {
            // Null propagation makes the comparison false when Rate or its bands are missing.
            get { return Rate?.RateBands?.Count > 1; }
        }

        /// <summary>
        /// A bool argument forces the state: true adds a band and false collapses to one. A null or
        /// non-bool argument toggles based on MultipleTiers.
        /// </summary>
        private void SwitchTiers(bool? multipleTiers)
        {
            if (multipleTiers != null)
            {
                if (multipleTiers == true)
                {
                    AddTiers();
                }
                else
                {
                    RemoveTiers();
                }
            }
            else
            {
                if (MultipleTiers)
                {
                    RemoveTiers();
                }
                else
                {
                    AddTiers();
                }
            }
        }

        /// <summary>
        /// Adds one empty band, so each call adds one more tier.
        /// </summary>
        private void AddTiers()
        {
            Rate.RateBands.Add(new TariffRateBand());
            RaisePropertyChanged("MultipleTiers");
        }

        /// <summary>
        /// Keeps only the first band and clears its limits, so a single tier has no upper bound.
        /// </summary>
        private void RemoveTiers()
        {
            while (Rate.RateBands.Count > 1)
            {
                Rate.RateBands.RemoveAt(1);
            }
            Rate.RateBands[0].HasConsumptionLimit = false;
            Rate.RateBands[0].HasDemandLimit = false;
            Rate.RateBands[0].ConsumptionUpperLimit = null;
            Rate.RateBands[0].DemandUpperLimit = null;
            RaisePropertyChanged("MultipleTiers");
        }

        public bool HasTimesOfUse
        {
            get { return CurrentTimeOfUseViewModel != null; }
        }

        /// <summary>
        /// Turning time of use off removes every period and nulls the entry form. Turning it on
        /// only creates a blank form, and no period exists until AddTou.
        /// </summary>
        private void SwitchTou()
        {
            if (HasTimesOfUse)
            {
                RemoveTous();
                CurrentTimeOfUseViewModel = null;
                RaisePropertyChanged("HasTimesOfUse");
            }
            else
            {
                CurrentTimeOfUseViewModel = new TimeOfUseViewModel();
                RaisePropertyChanged("HasTimesOfUse");
            }
        }

        TimeOfUseViewModel _currentTimeOfUseViewModel;
        public TimeOfUseViewModel CurrentTimeOfUseViewModel
        {
            get { return _currentTimeOfUseViewModel; }
            set { Set(ref _currentTimeOfUseViewModel, value); }
        }

        /// <summary>
        /// Requires CurrentTimeOfUseViewModel to be non-null. Copies the form's days and times into
        /// a new period, then resets the form for the next entry.
        /// </summary>
        private void AddTou()
        {
            TimeOfUseViewModel vm = new TimeOfUseViewModel()
            {
                EndDay = CurrentTimeOfUseViewModel.EndDay,
                EndTime = CurrentTimeOfUseViewModel.EndTime,
                StartDay = CurrentTimeOfUseViewModel.StartDay,
                StartTime = CurrentTimeOfUseViewModel.StartTime,
            };

            TouViewModels.Add(vm);
            CurrentTimeOfUseViewModel = new TimeOfUseViewModel();
        }

        /// <summary>
        /// Ignores null, which is also what any command parameter that is not a TimeOfUseViewModel
        /// becomes.
        /// </summary>
        private void RemoveTou(TimeOfUseViewModel? vm)
        {
            if (vm == null)
            {
                return;
            }
            TouViewModels.Remove(vm);
        }

        private void RemoveTous()
        {
            while (TouViewModels.Count > 0)
            {
                TouViewModels.RemoveAt(0);
            }
        }

        /// <summary>
        /// Any add, remove or reset of periods drops the cached TouMap so the next read rebuilds
        /// it; edits inside an existing period view model do not reach this handler.
        /// </summary>
        private void TouViewModels_CollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            _touMap = null;
            RaisePropertyChanged("TouMap");
            RaisePropertyChanged("TouViewModelsIsEmpty");
        }

        public bool TouViewModelsIsEmpty
        {
            get { return TouViewModels.IsEmpty(); }
        }

        private bool[][]? _touMap;

        /// <summary>
        /// Built lazily from TouViewModels and cached until the collection changes.
        /// </summary>
        public bool[][] TouMap
        {
            get
            {
                if (_touMap == null)
                {
                    _touMap = CreateTouMap(this.TouViewModels);
                }
                return _touMap;
            }
        }

        /// <summary>
        /// Builds a 7 by 48 grid, one row per day index and one cell per half hour, and marks the
        /// cells any period covers. StartDay and EndDay serve directly as row indexes, so they must
        /// lie in 0..6; a StartDay after EndDay marks nothing.
        /// </summary>
        protected static bool[][] CreateTouMap(IEnumerable<TimeOfUseViewModel> tous)
        {
            int DayToIndex(int day)
            {
                return day;
            }

            // Maps a time to its half-hour slot, for example 13:45 gives 27. Midnight on a date
            // whose Day is above 1 stands for the end of the day and gives 48.
            int TimeToIndex(DateTime dt)
            {
                if (dt.Day > 1 && dt.Hour == 0 && dt.Minute == 0)
                {
                    return 48;
                }
                return (dt.Hour * 2) + (dt.Minute < 30 ? 0 : 1);
            }

            var touMap = new bool[7][];
            for (int d = 0; d < 7; d++)
            {
                touMap[d] = new bool[48];
            }
            foreach (var tou in tous)
            {
                for (int day = DayToIndex(tou.StartDay); day <= DayToIndex(tou.EndDay); day++)
                {
                    // An end at or before the start wraps past midnight: start 22:00 and end 06:00
                    // mark slots 0..11 and 44..47. Equal times mark the whole day.
                    if (tou.EndTime.CompareTo(tou.StartTime) <= 0)
                    {
                        for (int half = 0; half < TimeToIndex(tou.EndTime); half++)
                        {
                            touMap[day][half] = true;
                        }
                        for (int half = TimeToIndex(tou.StartTime); half < 48; half++)
                        {
                            touMap[day][half] = true;
                        }
                    }
                    else
                    {
                        // Marks slots from the start up to, but not including, the end slot, for
                        // example 09:00 to 17:00 marks 18..33.
                        for (int half = TimeToIndex(tou.StartTime); half < TimeToIndex(tou.EndTime); half++)
                        {
                            touMap[day][half] = true;
                        }
                    }
                }
            }

            return touMap;
        }

        public bool HasVariableRate
        {
            get { return !String.IsNullOrEmpty(Rate.VariableRateKey); }
        }

        /// <summary>
        /// Warns first when tiers or times of use exist, because ImportRate removes them; Cancel
        /// stops before any file is chosen, and dismissing the file dialog does nothing.
        /// </summary>
        private void ImportTimeseries()
        {
            if (HasTimesOfUse || MultipleTiers)
            {
                var result =
                    MessageBox.Show(
                        "Times of use and/or tiers will be removed",
                        "Warning",
                        MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                Title = "Import Timeseries",
            };
            int dataYear;
            if (openFileDialog.ShowDialog() == true)
            {
                // The year the prices are laid over comes from ImportQuestionsViewModel.Show,
                // given the same fixed year the seasons use.
                dataYear = ImportQuestionsViewModel.Show(2018);
                ImportRate(openFileDialog.FileName, dataYear);
            }
        }

        /// <summary>
        /// Reads one price per line. A line may surround its value with tabs, spaces or commas but
        /// must hold exactly one non-blank field, so blank and multi-column lines throw. Values
        /// parse with the invariant culture, so 12.5 needs a dot separator, and errors report the
        /// 1-based line.
        /// </summary>
        private double[] ReadTimeSeriesFile(string filename)
        {
            var lines = File.ReadAllLines(filename);
            var n = lines.Length;
            if (n == 0)
            {
                throw new FormatException("File must not be empty");
            }
            var values = new double[n];
            int i = 0;
            foreach (string line in lines)
            {
                var parts = line.Split('\t', ' ', ',').ToList();
                parts.RemoveAll(string.IsNullOrWhiteSpace);
                if (parts.Count != 1)
                {
                    throw new FormatException("File must have one column with the " +
                        "power price at each time step");
                }
                if (!Double.TryParse(
                    parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out values[i]))
                {
                    throw new FormatException($"Invalid format on line {i + 1}");
                }
                i += 1;
            }
            return values;
        }

        /// <summary>
        /// Shows the message and returns null when the file cannot be read or parsed; other
        /// exceptions propagate.
        /// </summary>
        private List<PropertyLookup>? ReadTimeSeriesFileAsLookups(string filename, int dataYear)
        {
            double[] prices;
            try
            {
                prices = ReadTimeSeriesFile(filename);
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException)
            {
                MessageBox.Show(ex.Message);
                System.Diagnostics.Trace.WriteLine(ex);
                return null;
            }
            int n = prices.Length;
            // Spreads the prices evenly over the year in whole-minute steps: a 365-day year has
            // 525600 minutes, so 8760 lines give 60-minute steps and 35040 lines give 15.
            int timeStepMinutes = (int)(new DateTime(dataYear + 1, 1, 1) -
                new DateTime(dataYear, 1, 1)).TotalDays * 24 * 60 / n;
            // More lines than minutes in the year would give 0; the step is raised to one minute
            // so consecutive lookups never share a start time.
            if (timeStepMinutes == 0)
            {
                timeStepMinutes = 1;
            }
            var lookups = new List<PropertyLookup>();
            // Each lookup runs from its start up to the next one's start, so the lookups touch
            // with no gaps.
            var date = new DateTime(dataYear, 1, 1);
            for (int i = 0; i < n; i++)
            {
                lookups.Add(new PropertyLookup()
                {
                    BestValue = prices[i],
                    FromDateTime = date.AddMinutes(i * timeStepMinutes),
                    ToDateTime = date.AddMinutes((i + 1) * timeStepMinutes),
                });
            }
            return lookups;
        }

        /// <summary>
        /// Attaches the file as the rate's price series: it gives the series a unique key, stores
        /// the lookups as ImportedRate, and collapses the rate to one tier with no periods. It then
        /// raises Ready and Rate so dependent bindings refresh.
        /// </summary>
        private void ImportRate(string filename, int dataYear)
        {
            var lookups = ReadTimeSeriesFileAsLookups(filename, dataYear);
            if (lookups == null)
            {
                return;
            }
            // Adds a suffix 2, 3 and so on until the key is unique among existing series, for
            // example BrinotiaImportedRate_prices2.
            string key = "BrinotiaImportedRate_" + Path.GetFileNameWithoutExtension(filename);
            string app = "";
            int i = 2;
            while (_variableRatesList.Any(r => r == key + app))
            {
                app = $"{i++:##}";
            }
            key += app;
            Rate.VariableRateKey = key;
            ImportedRate = new VariableRate() { Name = key, Lookups = lookups };
            if (MultipleTiers)
            {
                RemoveTiers();
            }
            if (HasTimesOfUse)
            {
                RemoveTous();
            }
            // Any non-null amount, such as this 0, passes a subclass Ready check on
            // RateBands[0].RateAmount like the fixed-rate one.
            Rate.RateBands[0].RateAmount = 0;
            SwitchTiersCommand.CanExecute(false);
            SwitchTouCommand.CanExecute(false);
            RaisePropertyChanged("Ready");
            RaisePropertyChanged("Rate");
        }

        /// <summary>
        /// Does nothing without a key; otherwise detaches the series from both the rate and
        /// ImportedRate, and leaves tiers and times of use as they are.
        /// </summary>
        private void DeleteTimeseries()
        {
            if (String.IsNullOrEmpty(Rate.VariableRateKey))
            {
                return;
            }
            Rate.VariableRateKey = null;
            ImportedRate = null;
            RaisePropertyChanged("Ready");
            RaisePropertyChanged("Rate");
        }

        /// <summary>
        /// The base editor is always ready; subclasses override this with their own checks.
        /// </summary>
        public virtual bool Ready
        {
            get { return true; }
        }

        /// <summary>
        /// The result holds the same Rate instance being edited, so the changes Export makes also
        /// apply to the editor's rate.
        /// </summary>
        public virtual RateEditResult GetRate()
        {
            var rv = new RateEditResult()
            {
                Rate = Rate,
            };
            Export(rv);
            return rv;
        }

        /// <summary>
        /// SaveTimesOfUse must run first, because it creates TimeOfUse when missing, and the
        /// CalendarId line dereferences it.
        /// </summary>
        private void Export(RateEditResult rv)
        {
            SaveTimesOfUse(rv);
            CleanupRateBands(rv);
            rv.Rate.TimeOfUse.CalendarId = HasHoliday ? HolidayCalendarId : null;
            rv.ImportedRate = ImportedRate;
        }

        /// <summary>
        /// Only day and month are stored, so the picker year is dropped; the previous Season object
        /// is replaced rather than edited.
        /// </summary>
        protected void SyncRateSeason(RateEditResult rv)
        {
            rv.Rate.TimeOfUse.Season = new TariffSeason()
            {
                SeasonFromDay = StartDate.Day,
                SeasonFromMonth = StartDate.Month,
                SeasonToDay = EndDate.Day,
                SeasonToMonth = EndDate.Month,
            };
        }

        /// <summary>
        /// Sorts by ConsumptionUpperLimit ascending with unset limits last, for example limits
        /// null, 500, 100 become 100, 500, null.
        /// </summary>
        private void CleanupRateBands(RateEditResult rv)
        {
            // Genability fails to import ratebands that are not in ascending consumption order
            List<TariffRateBand> rateBands = Rate.RateBands.ToList();
            rateBands.Sort(new RateBandComparer(rb => rb.ConsumptionUpperLimit));

            rv.Rate.RateBands = new ObservableCollection<TariffRateBand>(rateBands);
            // Explicitly clear the consumption limit on the last band
            rv.Rate.RateBands.Last().ConsumptionUpperLimit = null;
        }

        /// <summary>
        /// Rewrites the rate's periods from TouViewModels after the season is synced, passing the
        /// holiday calendar id to each. Existing periods are cleared first, so removed ones do not
        /// remain.
        /// </summary>
        private void SaveTimesOfUse(RateEditResult rv)
        {
            InitializeRateTou(rv);
            SyncRateSeason(rv);
            rv.Rate.TimeOfUse.TouPeriods.Clear();

            foreach (TimeOfUseViewModel tou in TouViewModels)
            {
                rv.Rate.TimeOfUse.TouPeriods.Add(
                    tou.ToTimeOfUse(HasHoliday ? HolidayCalendarId : null));
            }
        }

        /// <summary>
        /// Creates an on-peak time of use and an empty period list only where they are absent, and
        /// leaves existing values untouched.
        /// </summary>
        public void InitializeRateTou(RateEditResult rv)
        {
            // Normally the house load doesn't have times-of-use, nor the DG rates.
            // So create the Tou controls only as necessary
            if (rv.Rate.TimeOfUse == null)
            {
                rv.Rate.TimeOfUse = new TariffTimeOfUse();
                rv.Rate.TimeOfUse.TouType = "ON_PEAK";
                rv.Rate.TimeOfUse.TouName = "On peak";
            }

            if (rv.Rate.TimeOfUse?.TouPeriods == null)
            {
                rv.Rate.TimeOfUse.TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>();
            }
        }

        /// <summary>
        /// For an existing rate, Kind is overwritten from ChargeType; for a new rate, the caller's
        /// Kind chooses the editor. An unknown charge type or kind throws ArgumentException.
        /// </summary>
        public static RateEditViewModel Create(RateEditContext context)
        {
            if (!context.CreateNew)
            {
                switch (context.Rate.ChargeType)
                {
                    case "CONSUMPTION_BASED":
                        context.Kind = "Consumption";
                        break;
                    case "DEMAND_BASED":
                        context.Kind = "Demand";
                        break;
                    case "FIXED_PRICE":
                        context.Kind = "Fixed";
                        break;
                    case "TAX":
                        context.Kind = "Tax";
                        break;
                    default:
                        throw new ArgumentException(
                            $"ChargeType not recognized: {context.Rate.ChargeType}");
                }
            }
            switch (context.Kind)
            {
                case "Consumption":
                    return new ConsumptionRateEditViewModel(context);
                case "Demand":
                    return new DemandRateEditViewModel(context);
                case "Fixed":
                    return new FixedRateEditViewModel(context);
                case "Tax":
                    return new TaxRateEditViewModel(context);
                default:
                    throw new ArgumentException($"Rate Kind not recognized: {context.Kind}");
            }
        }
    }

    /// <summary>
    /// Orders bands by a nullable value with nulls last; two nulls, or two equal values, compare
    /// equal.
    /// </summary>
    public class RateBandComparer : IComparer<TariffRateBand>
    {
        private readonly Func<TariffRateBand, double?> _selector;

        public RateBandComparer(Func<TariffRateBand, double?> selector)
        {
            _selector = selector;
        }

        /// <summary>
        /// 100 against null gives -1, so the band with a limit comes first; 500 against 100 gives
        /// 1.
        /// </summary>
        public int Compare(TariffRateBand x, TariffRateBand y)
        {
            if (_selector(x) == _selector(y))
            {
                return 0;
            }
            if (_selector(x) != null && _selector(y) != null)
            {
                return _selector(x) < _selector(y) ? -1 : 1;
            }
            return (_selector(x) != null) ? -1 : 1;
        }
    }
}
