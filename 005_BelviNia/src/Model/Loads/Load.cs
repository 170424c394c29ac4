/*
 * Models one electrical, thermal, hydrogen or deferrable load whose data comes either from a
 * generated synthetic profile or from an imported time series, with Source choosing which of the
 * two backing objects every statistic reads from. Kind chooses the default name and the target
 * type in Convert, and Deferrable makes the series members report zero or null so that monthly
 * loads are used instead. The scaled annual average is kept in element 0 of a sensitivity variable
 * and copied into the synthetic data, and change handlers relay events from that data and from
 * each sensitivity collection. Each data constructor and OnDeserialized must set the fields first
 * and only then call SetupPropertyChangedEvents, because the handlers attach to the instances held
 * at that moment. Convert copies the settings onto the newer load types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Resources;
using System.Runtime.Serialization;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using MathNet.Numerics.Statistics;
using BelviNia.Properties;
using BelviNia.Model.Optimization;
using BelviNia.Model.LoadFancy;

namespace BelviNia.Model.Loads
{
    /// <summary>
    /// Electricity load on the system that BRINOTIA will attempt to optimize against.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Load")]
    [Obsolete("Use LoadFancy")]
    public class Load : ModelBase, IObjectName, ITimeSeriesData
    {
        /// <summary>
        /// Kind sets the default name, makes Deferrable skip all series statistics, and picks the
        /// type that Convert builds; Electric2 and Thermal2 differ from their first variants only
        /// in the flags Convert sets.
        /// </summary>
        public enum LoadKind
        {
            Electric1,
            Electric2,
            Deferrable,
            Thermal1,
            Thermal2,
            Hydrogen
        }

        /// <summary>
        /// Each data constructor fills only one of _synthetic and _imported, so members switch on
        /// this value before touching either field.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum LoadSource
        {
            [EnumMember]
            Synthetic,
            [EnumMember]
            Imported
        }

        /// <summary>
        /// Filled by the synthetic constructors and left null for imported loads.
        /// </summary>
        [DataMember(Name = "Synthetic")]
        private readonly SyntheticData _synthetic;
        /// <summary>
        /// Filled only by the imported constructors; it stays null when Source is Synthetic.
        /// </summary>
        [DataMember(Name = "Imported")]
        private readonly ImportedData _imported;
        /// <summary>
        /// Holds the month the synthetic profile was scaled toward; the daily-profile constructor
        /// sets PeakMonth.None.
        /// </summary>
        [DataMember(Name = "SyntheticPeakMonth")]
        private readonly PeakMonth _syntheticPeakMonth;

        /// <summary>
        /// Sets no data object and registers no change handlers; only the field initializers run,
        /// so the sensitivity variables each start with a single 0.
        /// </summary>
        public Load() { }

        public Load(String filename, int dataYear, int modelYear)
            : this(new ImportedData(filename, dataYear, modelYear))
        {
            // nop
        }

        /// <summary>
        /// The order matters here: Source must be Imported before DailyAverage is read, because
        /// HourlyAverage switches on it to average the imported series.
        /// </summary>
        public Load(ImportedData data)
        {
            _imported = data;
            Source = LoadSource.Imported;
            MinutesPerTimestep = _imported.MinutesPerTimestep;
            ScaledAnnualAverage = DailyAverage;

            // With _synthetic null, this only subscribes the sensitivity collections;
            // InitializeDefaults then sets ScaledAnnualAverage from DailyAverage once more, since
            // Recalculate does nothing for imported data.
            SetupPropertyChangedEvents();
            InitializeDefaults();
        }

        public Load(string name, PeakMonth peak, int minutesPerTimestep, int year, bool useInvariantName = false)
            : this(new SyntheticData(name, minutesPerTimestep, year, useInvariantName), peak, minutesPerTimestep)
        {
            //nop, see constructor with SyntheticData argument below
        }

        public Load(SyntheticData data, PeakMonth peak, int minutesPerTimestep)
        {
            _synthetic = data;
            _syntheticPeakMonth = peak;
            // The profile is scaled for the peak month before anything else reads it, so
            // DailyAverage in InitializeDefaults already reflects that peak.
            _synthetic.ScaleForPeak(peak);
            MinutesPerTimestep = minutesPerTimestep;
            Source = LoadSource.Synthetic;

            SetupPropertyChangedEvents();
            InitializeDefaults();

            // Adds one zero entry for each of the twelve months, so DeferrableScaledMonthlyLoads
            // has a full year even before any values are entered.
            var monthly = new ObservableCollection<decimal>();
            foreach (var _ in Enumerable.Range(0, 12))
            {
                monthly.Add(0m);
            }

            DeferrableMonthlyLoads = monthly;
        }

        public Load(IList<decimal> dailyProfile, decimal totalConnected, int minutesPerTimestep, int year)
        {
            // TotalConnectedLoad is set only by this constructor; every other path leaves it null.
            TotalConnectedLoad = totalConnected;

            _synthetic = new SyntheticData(dailyProfile, minutesPerTimestep, year);
            _syntheticPeakMonth = PeakMonth.None;
            MinutesPerTimestep = minutesPerTimestep;
            ScaledAnnualAverage = _synthetic.ScaledAnnualAverage;
            Source = LoadSource.Synthetic;

            SetupPropertyChangedEvents();
            InitializeDefaults();
        }

        /// <summary>
        /// Runs after the serializer has filled the data members, and before the object can raise
        /// any change events.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_synthetic != null)
            {
                // Recalculate may reset the scaled average to DailyAverage, so the saved value is
                // captured first and then restored; a saved value of 150 stays 150 even if the
                // regenerated DailyAverage is 120.
                if (_scaledAnnualAverage.Count > 0)
                {
                    var scaledAnnualAverage = ScaledAnnualAverage;
                    Recalculate();
                    ScaledAnnualAverage = scaledAnnualAverage;
                }
            }


            // Post deserialization for additions after initial release

            if (_unmetHydrogenLoadPenalty == null)
            {
                // Stored data that lacks these members leaves the fields null, and
                // SetupPropertyChangedEvents would fail when subscribing to a null collection.
                _unmetHydrogenLoadPenalty = new Variable<decimal>();
            }

            if (_valueOfElectricity == null)
            {
                _valueOfElectricity = new Variable<decimal>();
            }

            if (_maximumUnmetHydrogenLoad == null)
            {
                _maximumUnmetHydrogenLoad = new Variable<decimal>();
            }

            // Must come after the null checks above, because it subscribes to each sensitivity
            // collection.
            SetupPropertyChangedEvents();

            if (ScaledAnnualAverageMultiYear == null)
            {
                ScaledAnnualAverageMultiYear = new MultiYearVariable();
            }
        }

        /// <summary>
        /// Relays change notifications to this object's listeners, including nested ones from the
        /// synthetic data.
        /// </summary>
        private void SetupPropertyChangedEvents()
        {
            if (_synthetic != null)
            {
                _synthetic.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "ScaledAnnualAverage")
                    {
                        // Writes the field directly rather than through the ScaledAnnualAverage
                        // setter, so the value is not pushed back into _synthetic and the change
                        // does not loop.
                        _scaledAnnualAverage[0] = _synthetic.ScaledAnnualAverage;
                    }

                    RaisePropertyChanged(args.PropertyName);

                    // A regenerated series changes every derived statistic, so each dependent
                    // property is raised for bound views to read again.
                    if (args.PropertyName == "TimeSeries")
                    {
                        RaisePropertyChanged("Peak");
                        RaisePropertyChanged("HourlyAverage");
                        RaisePropertyChanged("DailyAverage");
                        RaisePropertyChanged("LoadFactor");
                        RaisePropertyChanged("MonthlyAverage");
                        RaisePropertyChanged("ScaledAnnualAverage");
                    }
                };
            }

            // Each collection raises its own property name, so editing a sensitivity value in
            // place notifies under that name.
            _scaledAnnualAverage.CollectionChanged += (sender, args) => RaisePropertyChanged("ScaledAnnualAverage");
            _maximumUnmetHydrogenLoad.CollectionChanged += (sender, args) => RaisePropertyChanged("MaximumUnmetHydrogenLoad");
            _valueOfElectricity.CollectionChanged += (sender, args) => RaisePropertyChanged("ValueOfElectricity");
            _unmetHydrogenLoadPenalty.CollectionChanged += (sender, args) => RaisePropertyChanged("UnmetHydrogenLoadPenalty");
            _minimumLoadRatio.CollectionChanged += (sender, args) => RaisePropertyChanged("MinimumLoadRatio");
            _storageCapacity.CollectionChanged += (sender, args) => RaisePropertyChanged("StorageCapacity");
            _deferrableMonthlyLoads.CollectionChanged += (sender, args) => RaisePropertyChanged("DeferrableMonthlyLoads");
            _deferrablePeak.CollectionChanged += (sender, args) => RaisePropertyChanged("DeferrablePeak");
        }

        /// <summary>
        /// Efficiency defaults start as a multiplier of 1, a capital cost of 0 and a lifetime of
        /// 10; the final line makes a fresh load's scaled average equal its own DailyAverage.
        /// </summary>
        private void InitializeDefaults()
        {
            _isAc = true;
            _efficiencyMultiplier = 1;
            _efficiencyCapitalCost = 0;
            _efficiencyLifetime = 10;
            DefaultName();
            Recalculate();
            ScaledAnnualAverage = DailyAverage;
        }

        /// <summary>
        /// All six kinds set a localized resource name; only a value outside the enum leaves Name
        /// unchanged.
        /// </summary>
        private void DefaultName()
        {
            switch (Kind)
            {
                case LoadKind.Electric1:
                    Name = Properties.Resources.Load_DefaultName_Electric_Load__1;
                    break;
                case LoadKind.Electric2:
                    Name = Properties.Resources.Load_DefaultName_Electric_Load__2;
                    break;
                case LoadKind.Deferrable:
                    Name = Properties.Resources.Load_DefaultName_Deferrable_Load;
                    break;
                case LoadKind.Thermal1:
                    Name = Properties.Resources.Load_DefaultName_Thermal_Load__1;
                    break;
                case LoadKind.Thermal2:
                    Name = Properties.Resources.Load_DefaultName_Thermal_Load__2;
                    break;
                case LoadKind.Hydrogen:
                    Name = Properties.Resources.Load_DefaultName_Hydrogen_Load;
                    break;
                default:
                    break;
            }
        }

        private LoadKind _kind;
        [DataMember]
        public LoadKind Kind
        {
            get { return _kind; }
            set
            {
                // Setting the same kind again keeps a custom Name, while a real change overwrites
                // it with that kind's default name before Kind is raised.
                if (_kind == value)
                    return;

                _kind = value;
                DefaultName();
                RaisePropertyChanged("Kind");
            }
        }

        [DataMember(Name = "Name")]
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        [DataMember]
        public LoadSource Source { get; set; }

        /// <summary>
        /// Regenerates the synthetic series; deferrable loads have no series, and imported series
        /// cannot be regenerated.
        /// </summary>
        public void Recalculate()
        {
            if (Kind == LoadKind.Deferrable)
            {
                return;
            }

            switch (Source)
            {
                case LoadSource.Synthetic:
                    // This is checked before regenerating, so that a scaled average still equal to
                    // DailyAverage follows the new value (100 becomes 105 if DailyAverage moves to
                    // 105), while an overridden value such as 150 is kept.
                    bool resetScaledAnnualAverage = TimeSeries == null || ScaledAnnualAverage == DailyAverage;
                    _synthetic.Recalculate();

                    if (resetScaledAnnualAverage)
                    {
                        ScaledAnnualAverage = DailyAverage;
                    }

                    break;
                case LoadSource.Imported:
                    // Noise isn't modifiable, so we can't adjust it here.
                    break;
                default:
                    // Reached only for a Source value outside the two declared ones.
                    throw new ArgumentException("Unknown load type: " + Source);
            }
        }

        /// <summary>
        /// Writes one series value per line, rescaled so the written series' average matches
        /// ScaledAnnualAverage instead of DailyAverage.
        /// </summary>
        public void SaveAsDmd(string filename)
        {
            using (new InvariantCulture())
            using (TextWriter writer = new StreamWriter(filename))
            {
                // For example, a DailyAverage of 50 and a ScaledAnnualAverage of 75 give a scale
                // of 1.5, so 2.0 is written as 3; a zero DailyAverage writes all zeros instead of
                // dividing by zero.
                var scale = DailyAverage == 0 ? 0f : (float)(ScaledAnnualAverage / DailyAverage);
                foreach (var v in TimeSeries)
                    writer.WriteLine(Math.Round(v * scale, 4));
            }
        }

        [DataMember]
        public int MinutesPerTimestep { get; private set; }

        /// <summary>
        /// Treats HourlyAverage as a rate, so 2.5 gives 60 per day.
        /// </summary>
        public decimal DailyAverage => HourlyAverage * 24;
        /// <summary>
        /// Spreads 8760 hours over 12 months, so an HourlyAverage of 2.5 gives 1825 per month.
        /// </summary>
        public decimal AverageMonthly => HourlyAverage * 8760m / 12m;

        /// <summary>
        /// Synthetic data reports its own average; imported data takes the mean of every stored
        /// timestep value, converted from float to decimal.
        /// </summary>
        public decimal HourlyAverage
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return 0;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.HourlyAverage;
                    default:
                        return (decimal)TimeSeries.Average();
                }
            }
        }

        public decimal Peak
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return 0;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.Peak;
                    default:
                        return (decimal)TimeSeries.Max();
                }
            }
        }

        /// <summary>
        /// Scales Peak by the largest sensitivity value over DailyAverage: a Peak of 10, a
        /// DailyAverage of 100 and a largest sensitivity of 150 give 15; a zero DailyAverage gives
        /// 0.
        /// </summary>
        public decimal ScaledPeak => DailyAverage == 0 ? 0 : Peak * ScaledAnnualAverageSensitivity.Max() / DailyAverage;

        public string CrestFactor
        {
            get
            {
                // A null series (deferrable kind) and an empty series both give an empty string;
                // otherwise the value is formatted to two decimals.
                if (TimeSeries?.Count > 0)
                {
                    return MathUtils.CrestFactor(TimeSeries).ToString("N2");
                }

                return string.Empty;
            }
        }

        public decimal? TotalConnectedLoad { get; private set; }

        /// <summary>
        /// Shares the same collection that ScaledAnnualAverage reads element 0 from; replacing it
        /// here raises no event and leaves the handlers on the old instance.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", "", "", Unit = "kWh_d")]
        public Variable<decimal> ScaledAnnualAverageSensitivity
        {
            get
            {
                return _scaledAnnualAverage;
            }
            set
            {
                _scaledAnnualAverage = value;
            }
        }

        /// <summary>
        /// Starts with one element because the ScaledAnnualAverage setter indexes element 0 without
        /// checking the count.
        /// </summary>
        [DataMember(Name = "ScaledAnnualAverage")]
        private Variable<decimal> _scaledAnnualAverage = new Variable<decimal> { 0 };

        [MultiYearVariable("ScaledAverage", "")]
        [DataMember]
        public MultiYearVariable ScaledAnnualAverageMultiYear
        {
            get
            {
                return _scaledAnnualAverageMultiYear;
            }

            set
            {
                Set(ref _scaledAnnualAverageMultiYear, value, nameof(ScaledAnnualAverageMultiYear));
            }
        }

        public decimal ScaledAnnualAverage
        {
            get
            {
                // An emptied variable reads as 0, but the setter below still needs element 0 to
                // exist.
                if (_scaledAnnualAverage.Count > 0)
                {
                    return _scaledAnnualAverage[0];
                }

                return 0;
            }
            set
            {
                if (_scaledAnnualAverage[0] == value)
                {
                    return;
                }

                _scaledAnnualAverage[0] = value;
                RaisePropertyChanged("ScaledAnnualAverage");

                // The synthetic data keeps its own copy of the value, which it raises back and
                // which the handler writes to element 0 without re-entering this setter.
                if (Source == LoadSource.Synthetic && _synthetic != null)
                {
                    _synthetic.ScaledAnnualAverage = value;
                }
            }
        }

        private MultiYearVariable _scaledAnnualAverageMultiYear = new MultiYearVariable();

        [DataMember(Name = "MinimumLoadRatio")]
        private Variable<decimal> _minimumLoadRatio = new Variable<decimal> { 0 };

        [DataMember]
        public bool IsAc
        {
            get
            {
                return _isAc;
            }
            set
            {
                if (_isAc != value)
                {
                    _isAc = value;
                    RaisePropertyChanged("IsAc");
                }
            }
        }

        /// <summary>
        /// Only an imported load has a source file; synthetic and deferrable loads return null.
        /// </summary>
        public string Filename
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return null;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return null;
                    case LoadSource.Imported:
                        return _imported.Filename;
                    default:
                        throw new ArgumentException("Unknown load type: " + Source);
                }
            }
        }

        /// <summary>
        /// Deferrable loads report no noise; otherwise the value comes from whichever data object
        /// Source selects.
        /// </summary>
        public decimal DailyNoise
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return 0;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.DailyNoise;
                    case LoadSource.Imported:
                        return _imported.DailyNoise;
                    default:
                        throw new ArgumentException("Unknown load type: " + Source);
                }
            }
            // Only synthetic noise can be changed; an imported load throws, and the Kind is not
            // checked here.
            set
            {
                switch (Source)
                {
                    case LoadSource.Synthetic:
                        _synthetic.DailyNoise = value;
                        break;
                    case LoadSource.Imported:
                        throw new ArgumentException("Can't change noise on imported load.");
                    default:
                        throw new ArgumentException("Unknown load type: " + Source);
                }

                RaisePropertyChanged("DailyNoise");
            }
        }

        /// <summary>
        /// Uses the same pattern as DailyNoise, but for the noise applied at each timestep instead
        /// of each day.
        /// </summary>
        public decimal TimestepNoise
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return 0;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.TimestepNoise;
                    case LoadSource.Imported:
                        return _imported.TimestepNoise;
                    default:
                        throw new ArgumentException("Unknown load type: " + Source);
                }
            }
            set
            {
                switch (Source)
                {
                    case LoadSource.Synthetic:
                        _synthetic.TimestepNoise = value;
                        break;
                    case LoadSource.Imported:
                        throw new ArgumentException("Can't change noise on imported load.");
                    default:
                        throw new ArgumentException("Unknown load type: " + Source);
                }

                RaisePropertyChanged("TimestepNoise");
            }
        }

        /// <summary>
        /// Synthetic loads report the stored enum name; other loads name the month with the highest
        /// MonthlyAverage in the current culture, so index 6 gives GetMonthName(7), for example
        /// "July".
        /// </summary>
        public string CurrentPeakMonth
        {
            get
            {
                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _syntheticPeakMonth.ToString();
                    default:
                        // MonthlyAverage is null for a deferrable kind, which gives -1 and the
                        // text "None".
                        int maxIndex = MonthlyAverage == null ? -1 : MonthlyAverage.IndexOf(MonthlyAverage.Max());
                        return maxIndex < 0 ? "None" : CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(maxIndex + 1);
                }
            }
        }

        /// <summary>
        /// Only synthetic loads carry a chosen peak month; every other source reports None.
        /// </summary>
        public PeakMonth SyntheticPeakMonth
        {
            get
            {
                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _syntheticPeakMonth;
                    default:
                        return PeakMonth.None;
                }
            }
        }

        [DataContract(Namespace = "")]
        public enum PeakMonth
        {
            [EnumMember]
            None,
            [EnumMember]
            January,
            [EnumMember]
            July
        }

        /// <summary>
        /// A HourlyAverage of 4 and a Peak of 10 give 0.4; a zero Peak gives 0, which avoids
        /// division by zero.
        /// </summary>
        public decimal LoadFactor
        {
            get
            {
                if (Peak == 0)
                {
                    return 0;
                }

                return HourlyAverage / Peak;
            }
        }

        /// <summary>
        /// Returns the backing object's own collection rather than a copy, so edits made through it
        /// change the load's data.
        /// </summary>
        public ObservableCollection<float> TimeSeries
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return null;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.TimeSeries;
                    case LoadSource.Imported:
                        return _imported.TimeSeries;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Holds the typical weekday profile; MonthlyAverage reads it as 24 hourly values for each
        /// month.
        /// </summary>
        public IList<float> TypicalLoadForWeekdays
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return null;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.TypicalLoadForWeekdays;
                    case LoadSource.Imported:
                        return _imported.AverageWeekdays;
                }
                return null;
            }
        }

        /// <summary>
        /// Holds the weekend counterpart of TypicalLoadForWeekdays, indexed the same way.
        /// </summary>
        public IList<float> TypicalLoadForWeekends
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return null;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.TypicalLoadForWeekends;
                    case LoadSource.Imported:
                        return _imported.AverageWeekends;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Synthetic data computes its own monthly values; imported data derives them from the
        /// typical weekday and weekend profiles.
        /// </summary>
        public List<float> MonthlyAverage
        {
            get
            {
                if (Kind == LoadKind.Deferrable)
                {
                    return null;
                }

                switch (Source)
                {
                    case LoadSource.Synthetic:
                        return _synthetic.MonthlyAverage;
                    default:
                        var r = new List<float>();
                        // Both profiles must hold at least 288 values, 24 hours for each of 12
                        // months, read at m * 24 + h.
                        for (var m = 0; m < 12; m++)
                        {
                            var sWD = 0.0f;
                            var sWE = 0.0f;

                            for (var h = 0; h < 24; h++)
                            {
                                sWD += TypicalLoadForWeekdays[m * 24 + h];
                                sWE += TypicalLoadForWeekends[m * 24 + h];
                            }

                            sWD /= 24.0f;
                            sWE /= 24.0f;

                            // Weights five weekdays against two weekend days: with weekday hours
                            // all 2 and weekend hours all 1, the result is 24 × (2·5/7 + 1·2/7) ≈
                            // 41.14.
                            r.Add(24.0f * (sWD * (5.0f / 7.0f) + sWE * (2.0f / 7.0f)));
                        }
                        return r;
                }
            }
        }

        /// <summary>
        /// The three hydrogen variables and the electricity value each start with one zero; their
        /// setters raise no event, and Convert copies them only onto a Hydrogen load.
        /// </summary>
        private Variable<decimal> _maximumUnmetHydrogenLoad = new Variable<decimal> { 0 };
        [DesignVariable(DecisionKind.Sensitivity, "MaximumUnmetH2", "", "", Unit = "%")]
        [Browsable(false)]
        [DataMember]
        public Variable<decimal> MaximumUnmetHydrogenLoadSensitivity
        {
            get
            {
                return _maximumUnmetHydrogenLoad;
            }
            set
            {
                _maximumUnmetHydrogenLoad = value;
            }
        }

        private Variable<decimal> _unmetHydrogenLoadPenalty = new Variable<decimal> { 0 };
        [DesignVariable(DecisionKind.Sensitivity, "UnmetH2LoadPenalty", "", "", Unit = "dollars_kg")]
        [Browsable(false)]
        [DataMember]
        public Variable<decimal> UnmetHydrogenLoadPenaltySensitivity
        {
            get
            {
                return _unmetHydrogenLoadPenalty;
            }
            set
            {
                _unmetHydrogenLoadPenalty = value;
            }
        }

        private Variable<decimal> _valueOfElectricity = new Variable<decimal> { 0 };
        [DesignVariable(DecisionKind.Sensitivity, "ValueOfElectricity", "", "", Unit = "dollars_kWh")]
        [Browsable(false)]
        [DataMember]
        public Variable<decimal> ValueOfElectricitySensitivity
        {
            get
            {
                return _valueOfElectricity;
            }
            set
            {
                _valueOfElectricity = value;
            }
        }

        /// <summary>
        /// The setter raises "MinimumLoadRatioSensitivity", while in-place edits to the collection
        /// raise "MinimumLoadRatio".
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "MinimumLoadRatio", "", "", Unit = "%")]
        [Browsable(false)]
        [DataMember]
        public Variable<decimal> MinimumLoadRatioSensitivity
        {
            get
            {
                return _minimumLoadRatio;
            }
            set
            {
                _minimumLoadRatio = value;
                RaisePropertyChanged("MinimumLoadRatioSensitivity");
            }
        }

        /// <summary>
        /// Holds the deferrable peak, which Convert passes on as the peak-load sensitivity of the
        /// deferrable type.
        /// </summary>
        [DataMember(Name = "DeferrablePeak")]
        private Variable<decimal> _deferrablePeak = new Variable<decimal> { 0 };
        [DesignVariable(DecisionKind.Sensitivity, "PeakLoad", "", "", Unit = "kW")]
        [Browsable(false)]
        [DataMember]
        public Variable<decimal> DeferrablePeakSensitivity
        {
            get
            {
                return _deferrablePeak;
            }
            set
            {
                _deferrablePeak = value;
                RaisePropertyChanged("DeferrablePeakSensitivity");
            }
        }

        [DataMember(Name = "DeferrableMonthlyLoads")]
        private ObservableCollection<decimal> _deferrableMonthlyLoads = new ObservableCollection<decimal>();
        public ObservableCollection<decimal> DeferrableMonthlyLoads
        {
            get
            {
                return _deferrableMonthlyLoads;
            }
            set
            {
                _deferrableMonthlyLoads = value;
                RaisePropertyChanged("DeferrableMonthlyLoads");
            }
        }

        /// <summary>
        /// Builds a new collection on every read, rescaled so that its mean equals
        /// ScaledAnnualAverage: loads of 10, 20 and 30 (mean 20) with a scaled value of 40 become
        /// 20, 40 and 60.
        /// </summary>
        public ObservableCollection<decimal> DeferrableScaledMonthlyLoads
        {
            get
            {
                var r = new ObservableCollection<decimal>();
                if (DeferrableMonthlyLoads == null)
                {
                    return r;
                }

                // An empty list or a zero mean gives a scale of 0, which avoids dividing by zero.
                var scale = DeferrableMonthlyLoads.Count == 0 || DeferrableMonthlyLoads.Average() == 0 ? 0 : ScaledAnnualAverage / DeferrableMonthlyLoads.Average();

                foreach (var v in DeferrableMonthlyLoads)
                {
                    r.Add(scale * v);
                }

                return r;
            }
        }

        /// <summary>
        /// Holds the storage capacity, copied only onto the deferrable type by Convert.
        /// </summary>
        [DataMember(Name = "StorageCapacity")]
        private Variable<decimal> _storageCapacity = new Variable<decimal> { 0 };
        [DesignVariable(DecisionKind.Sensitivity, "StorageCapacity", "", "", Unit = "kWh")]
        [Browsable(false)]
        [DataMember]
        public Variable<decimal> StorageCapacitySensitivity
        {
            get
            {
                return _storageCapacity;
            }
            set
            {
                _storageCapacity = value;
                RaisePropertyChanged("StorageCapacitySensitivity");
            }
        }

        /// <summary>
        /// The starting values for these fields come from InitializeDefaults, not from field
        /// initializers.
        /// </summary>
        private bool _isAc;
        private bool _considerEfficiency;
        private decimal _efficiencyMultiplier;
        private decimal _efficiencyCapitalCost;
        private int _efficiencyLifetime;

        [DataMember]
        [Display(Name = "Consider Efficiency", GroupName = "Efficiency Measures", Order = 1)]
        public bool ConsiderEfficiency
        {
            get { return _considerEfficiency; }
            set
            {
                if (_considerEfficiency != value)
                {
                    _considerEfficiency = value;
                    RaisePropertyChanged(nameof(ConsiderEfficiency));
                }
            }
        }

        [DataMember]
        [Display(Name = "Multiplier", GroupName = "Efficiency Measures", Order = 2)]
        public decimal EfficiencyMultiplier
        {
            get { return _efficiencyMultiplier; }
            set
            {
                if (_efficiencyMultiplier != value)
                {
                    _efficiencyMultiplier = value;
                    RaisePropertyChanged(nameof(EfficiencyMultiplier));
                }
            }
        }

        [DataMember]
        [Display(Name = "Capital Cost", GroupName = "Efficiency Measures", Order = 3)]
        public decimal EfficiencyCapitalCost
        {
            get { return _efficiencyCapitalCost; }
            set
            {
                if (_efficiencyCapitalCost != value)
                {
                    _efficiencyCapitalCost = value;
                    RaisePropertyChanged(nameof(EfficiencyCapitalCost));
                }
            }
        }

        [DataMember]
        [Display(Name = "Lifetime", GroupName = "Efficiency Measures", Order = 4)]
        public int EfficiencyLifetime
        {
            get { return _efficiencyLifetime; }
            set
            {
                if (_efficiencyLifetime != value)
                {
                    _efficiencyLifetime = value;
                    RaisePropertyChanged(nameof(EfficiencyLifetime));
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read, with one name for each default synthetic load, in the
        /// order that collection yields them.
        /// </summary>
        public static IList<string> SyntheticLoadChoices
        {
            get
            {
                var choices = new List<string>();

                foreach (DefaultSyntheticLoad load in DefaultSyntheticLoad.SyntheticLoads)
                {
                    choices.Add(load.Name);
                }

                return choices;
            }
        }

        /// <summary>
        /// Converts this legacy load into the current load model: the deferrable kind becomes a
        /// DeferrableClassic, the others a load of their kind over the same synthetic profile or
        /// imported series, keeping the name, the scaled-average sensitivity and multi-year value
        /// and the kind's own settings.
        /// </summary>
        public LoadBase Convert()
        {
            if (Kind == LoadKind.Deferrable)
            {
                // A null monthly list becomes empty, and each decimal value is converted to float
                // for the new type.
                return new DeferrableClassic
                {
                    Name = Name,
                    IsAc = IsAc,
                    MonthlyLoads = new ObservableCollection<float>((DeferrableMonthlyLoads ?? new ObservableCollection<decimal>()).Select(x => (float)x)),
                    PeakLoadSensitivity = DeferrablePeakSensitivity,
                    MinimumLoadRatioSensitivity = MinimumLoadRatioSensitivity,
                    StorageCapacitySensitivity = StorageCapacitySensitivity,
                    ScaledAnnualAverageSensitivity = ScaledAnnualAverageSensitivity,
                    ScaledAnnualAverageMultiYear = ScaledAnnualAverageMultiYear,
                };
            }

            // The imported series is already aligned to the model year.
            ITimeSeriesLoadData data = Source == LoadSource.Imported
                ? new Imported(_imported.TimeSeries, _imported.Year, _imported.Year)
                : new Synthetic(_synthetic.TypicalLoadForWeekdays, _synthetic.TypicalLoadForWeekends,
                    _synthetic.DailyNoise, _synthetic.TimestepNoise, MinutesPerTimestep, _synthetic.Year);

            // Thermal1 and Thermal2 both become Thermal, with the compatibility flag set only for
            // Thermal2; Electric1, Electric2 and any other value become Electric, and NonCritical
            // is set only for Electric2.
            TimeSeriesLoad load;
            switch (Kind)
            {
                case LoadKind.Thermal1:
                case LoadKind.Thermal2:
                    load = new Thermal(data) { Thermal2Compat = Kind == LoadKind.Thermal2 };
                    break;
                case LoadKind.Hydrogen:
                    load = new Hydrogen(data)
                    {
                        MaximumUnmetLoadSensitivity = MaximumUnmetHydrogenLoadSensitivity,
                        UnmetLoadPenaltySensitivity = UnmetHydrogenLoadPenaltySensitivity,
                        ValueOfElectricitySensitivity = ValueOfElectricitySensitivity,
                    };
                    break;
                default:
                    load = new Electric(data)
                    {
                        NonCritical = Kind == LoadKind.Electric2,
                        IsAc = IsAc,
                        ConsiderEfficiency = ConsiderEfficiency,
                        EfficiencyMultiplier = EfficiencyMultiplier,
                        EfficiencyCapitalCost = EfficiencyCapitalCost,
                        EfficiencyLifetime = EfficiencyLifetime,
                    };
                    break;
            }

            // These settings apply to every non-deferrable target after the switch, whatever type
            // it built.
            load.Name = Name;
            load.ScaledAnnualAverageSensitivity = ScaledAnnualAverageSensitivity;
            load.ScaledAnnualAverageMultiYear = ScaledAnnualAverageMultiYear;
            return load;
        }

        /// <summary>
        /// Only imported loads that have a series count as time-series data; synthetic series are
        /// generated and not read from a file.
        /// </summary>
        bool ITimeSeriesData.IsTimeSeriesData => Source == LoadSource.Imported && TimeSeries != null;
        IList<float> ITimeSeriesData.TimeSeriesData => TimeSeries;
        int ITimeSeriesData.TimeStepSizeInMinutes => MinutesPerTimestep;
        /// <summary>
        /// Reports a fixed name instead of the imported file's path.
        /// </summary>
        string ITimeSeriesData.TimeSeriesFileName => "Load";
    }
}
