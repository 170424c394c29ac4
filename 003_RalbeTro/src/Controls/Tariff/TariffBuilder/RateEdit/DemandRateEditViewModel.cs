/*
 * Edits a demand-based tariff rate and turns the edited state back into a RateEditResult. The
 * constructor either builds a fresh monthly demand rate with a random unused quantity key or loads
 * an existing one. It then reads the quantity property's max formula to pick a ratchet mode (none,
 * simple or complex) and rebuild the ratchet child view models. GetRate builds the billing-demand
 * quantity property and then runs SyncRate, SyncRatchets and SaveTimesOfUse in that order, filling
 * bands, ratchet seasons, lookback TOUs, ratchet properties and a "#fnMaxUpperLimit" formula.
 * Adding or removing a ratchet, or toggling a ratchet's Show flag, rebuilds the
 * TariffYearViewModel that draws ratchets on a year chart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Media;
using RalbeTro.Controls.Tariff.Charts;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;
using JalleTro;

namespace RalbeTro.Controls.Tariff.TariffBuilder.RateEdit
{
    /// <summary>
    /// Rate edit view model for demand charges
    /// </summary>
    internal class DemandRateEditViewModel : RateEditViewModel
    {
        /// <summary>
        /// None means the quantity property has no formula. Simple means a single ratchet term,
        /// edited through SimpleRatchet. Complex means any number of ratchet terms, held in
        /// RatchetViewModels.
        /// </summary>
        public enum RatchetMode { None, Simple, Complex }

        /// <summary>
        /// Kept so AddNewRatchet can create the next blank ratchet after construction has finished.
        /// </summary>
        private RateEditContext _context;

        /// <summary>
        /// A new list is built on each read. Its first entry, "kW", is the unit used when the
        /// loaded property has none or the rate is new.
        /// </summary>
        public List<string> BaseCostUnits =>
            new List<string>
                {
                    "kW",
                    "kVA",
                    "kVAR"
                };

        private string _baseCostUnit;
        /// <summary>
        /// Order matters because index 0 (60) is the fallback interval when the loaded property has
        /// no LookbackIntervalQuantity.
        /// </summary>
        public IList<int> LookBackIntervalQuantityList { get; } =
            new List<int>
                {
                    60,
                    15,
                    30
                };
        private int? _lookbackIntervalQuantity;

        public ObservableCollection<DemandRateRatchetViewModel> RatchetViewModels { get; } =
            new ObservableCollection<DemandRateRatchetViewModel>();
        /// <summary>
        /// A blank ratchet bound to the add form. AddNewRatchet moves it into RatchetViewModels and
        /// puts a fresh one in its place.
        /// </summary>
        private DemandRateRatchetViewModel _newRatchetViewModel;

        private RatchetMode _selectedRatchetMode;

        private bool _includeMonthlyDemand;

        public DemandRateEditViewModel(RateEditContext context) : base(context)
        {
            _context = context;

            // CreateNew replaces Rate before the load steps run, so a new rate goes through the
            // same loading path as an existing one.
            if (context.CreateNew) CreateNew(context);
            LoadRate(context);
            LoadDemandRate(context);
            SetEventWatchers();

            // Both handlers are attached after loading. Setting SelectedRatchetMode or filling
            // RatchetViewModels inside LoadDemandRate therefore triggers neither handler here.
            PropertyChanged += DemandRateEditViewModel_PropertyChanged;
            RatchetViewModels.CollectionChanged += RatchetViewModels_CollectionChanged;

            AddNewRatchetCommand = new RelayCommand(AddNewRatchet, "DR edit: Add new ratchet");
            RemoveRatchetCommand = new RelayCommand(o => RemoveRatchet(o as DemandRateRatchetViewModel), "DR remove ratchet");

            // Draws the year chart once for any ratchets loaded above, because the collection
            // handler was not yet attached when they were added.
            UpdateRatchetYearView();
        }

        private void DemandRateEditViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ShowSimpleRatchet is derived from SelectedRatchetMode and has no setter, so its
            // change notice is raised here.
            if (e.PropertyName == nameof(SelectedRatchetMode)) RaisePropertyChanged(nameof(ShowSimpleRatchet));
        }

        private void RatchetViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateRatchetYearView();
        }

        private void LoadDemandRate(RateEditContext context)
        {
            // These defaults stay in place when there is no formula. A complex rate replaces both
            // of them below.
            SimpleRatchet = new DemandRateRatchetViewModel(context, null);
            NewRatchetViewModel = new DemandRateRatchetViewModel(context, RatchetViewModels);

            // No formula on the quantity property, or no quantity property at all, means no
            // ratchet and no monthly demand term.
            if (string.IsNullOrWhiteSpace(context.QuantityKeyProperty?.FormulaDetail))
            {
                SelectedRatchetMode = RatchetMode.None;
                IncludeMonthlyDemand = false;
            }
            else
            {
                // For example, "#fnMaxUpperLimit ( { X * #ratchetDemand3, #monthlyBillingDemand417
                // } )" yields the refs "X*#ratchetDemand3" and "#monthlyBillingDemand417". The
                // monthly ref sets IncludeMonthlyDemand, which leaves one ratchet ref.
                var refs = ParseRatchetFormulaRefs(context.QuantityKeyProperty.FormulaDetail);

                IncludeMonthlyDemand = refs.Any(IsMonthlyBillingDemand);
                var ratchetRefs = refs.Where(f => !IsMonthlyBillingDemand(f)).ToList();
                
                // Complex is the default mode. It becomes Simple only when there is exactly one
                // ratchet ref whose property, matched by quantity key in PropertiesList, has no
                // LookbackTimeOfUseId. A property that cannot be found also counts as Simple.
                SelectedRatchetMode = RatchetMode.Complex;
                if (ratchetRefs.Count == 1)
                {
                    var (qk, _) = DemandRateRatchetViewModel.SplitRatchetFormulaRef(ratchetRefs[0]);
                    var prop = context.PropertiesList.FirstOrDefault(p => p.QuantityKey == qk);
                    if (prop?.LookbackTimeOfUseId == null)
                    {
                        SelectedRatchetMode = RatchetMode.Simple;
                    }
                }

                switch (SelectedRatchetMode)
                {
                    case RatchetMode.Simple:
                        // This is the same ref as ratchetRefs[0].
                        var simpleRef = refs.First(f => !IsMonthlyBillingDemand(f));

                        SimpleRatchet = new DemandRateRatchetViewModel(simpleRef, context);
                        break;
                    case RatchetMode.Complex:
                        refs.Where(f => !IsMonthlyBillingDemand(f)).ForEach((s, i) =>
                        {
                            RatchetViewModels.Add(new DemandRateRatchetViewModel(s, context));
                        });

                        // Loaded ratchets are subscribed the same way AddNewRatchet subscribes
                        // added ones, so toggling Show on any of them redraws the year chart.
                        RatchetViewModels.ForEach(rvm => { rvm.PropertyChanged += NewRatchetViewModel_PropertyChanged; });

                        // SimpleRatchet is rebuilt with the ratchet collection instead of null.
                        // NewRatchetViewModel is replaced now that the collection is filled.
                        SimpleRatchet = new DemandRateRatchetViewModel(context, RatchetViewModels);
                        NewRatchetViewModel = new DemandRateRatchetViewModel(context, RatchetViewModels);
                        break;
                }
            }

            // When the property or its values are missing, these fall back to "kW" and 60.
            BaseCostUnit = context.QuantityKeyProperty?.QuantityUnit ?? BaseCostUnits[0];
            LookbackIntervalQuantity = context.QuantityKeyProperty?.LookbackIntervalQuantity ?? LookBackIntervalQuantityList[0];
        }

        private static bool IsMonthlyBillingDemand(string s)
        {
            // The prefix match ignores case. Any ref not starting with this text is treated as a
            // ratchet term.
            return s.ToLower().StartsWith("#monthlybillingdemand");
        }

        /// <summary>
        /// Builds a default rate: one empty band, monthly demand charge, and an on-peak TOU with no
        /// periods over a season from January 1 to December 31.
        /// </summary>
        private void CreateNew(RateEditContext context)
        {
            // Returns a key such as "billingDemand417" and sets numbers to 417. That number later
            // feeds the monthly demand key, the quantity TOU id and the lookback TOU id.
            var unique = GetUniqueQuantityKey("billingDemand", context.PropertiesList, out var numbers);

            Rate = new TariffRate
            {
                MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId,
                RateBands = new ObservableCollection<TariffRateBand> { new TariffRateBand() },
                ChargePeriod = "MONTHLY",
                TransactionType = "BUY",
                BrinotiaTransactionType = "NetPurchase",
                RateGroupName = "New group",
                TimeOfUse =
                    new TariffTimeOfUse
                    {
                        TouType = "ON_PEAK",
                        TouName = "On peak",
                        TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>(),
                        Season =
                            new TariffSeason
                            {
                                SeasonFromDay = 1,
                                SeasonFromMonth = 1,
                                SeasonToDay = 31,
                                SeasonToMonth = 12
                            }
                    },
                ChargeType = "DEMAND_BASED"
            };

            BaseCostUnit = BaseCostUnits[0];

            Rate.QuantityKey = unique;
            Rate.BrinotiaQuantityNumbers = numbers;

            SetEventWatchers();
        }

        /// <summary>
        /// Draws random suffixes from 0 to 999 until root plus suffix matches no QuantityKey in
        /// propertiesList. The chosen suffix is also returned through numbers.
        /// </summary>
        private static string GetUniqueQuantityKey(string root, IList<TariffProperty> propertiesList,
            out int numbers)
        {
            string rv;
            var r = new Random();

            do
            {
                numbers = r.Next(1000);
                rv = $"{root}{numbers}";
            } while (propertiesList.FirstOrDefault(x => x.QuantityKey == rv) != null);

            return rv;
        }

        public string BaseCostUnit
        {
            get => _baseCostUnit;
            set => Set(ref _baseCostUnit, value);
        }

        public int? LookbackIntervalQuantity
        {
            get => _lookbackIntervalQuantity;
            set => Set(ref _lookbackIntervalQuantity, value);
        }

        /// <summary>
        /// Builds a user-facing message for each unmet requirement. An empty list means no problems
        /// were found.
        /// </summary>
        public override List<string> RequiredChanges
        {
            get
            {
                List<string> rv = new List<string>();

                if (string.IsNullOrWhiteSpace(Rate.RateName)) rv.Add("Please enter a rate name");

                // When HasVariableRate is set, the fixed-amount and tier checks are skipped.
                if (!HasVariableRate && Rate.RateBands.Count > 0)
                {
                    if (Rate.RateBands.Any(t => t.RateAmount == null))
                        rv.Add(
                            MultipleTiers
                                ? "Please make sure that all rows in the Tiered Rate table have a rate amount in the Cost tab."
                                : "Please enter a rate amount in the Cost tab.");
                }

                if (!HasVariableRate)
                {
                    // Only one band may have no upper limit. Limits of 100, null and null produce
                    // this message. SyncRate later forces the highest band's limit to null anyway.
                    if (Rate.RateBands.Count(t => t.DemandUpperLimit == null) > 1)
                        rv.Add("In the Cost tab, all rows in the Tiered Rate table must have an upper limit except one, which is the top tier.");
                }

                if (SelectedRatchetMode == RatchetMode.Complex && RatchetViewModels.IsEmpty())
                    rv.Add("In the Ratchet tab, advanced ratchets are selected, but no ratchets were added. Please select " +
                           "a different ratchet mode, or add a ratchet.");

                return rv;
            }
        }

        public override RateEditResult GetRate()
        {
            // rv.Rate is the same object as Rate, so the later sync steps change the edited rate
            // itself.
            var rv = new RateEditResult
            {
                Rate = Rate,
                QuantityProperty = new TariffProperty
                {
                    KeyName = "demand",
                    QuantityKey = Rate.QuantityKey,
                    Period = "ON_PEAK",
                    DisplayName = "Billing Demand",
                    Family = "peakDemand",
                    Keyspace = "electricity",
                    DataType = "DEMAND",
                    PropertyTypes = "RATE_CRITERIA",
                    QuantityUnit = BaseCostUnit,
                    LookbackQuantity = 1, // Hack for lookback
                    LookbackPeriod = "BILLING_PERIOD", // Hack for lookback
                    LookbackIntervalQuantity = LookbackIntervalQuantity
                }
            };

            // A rate loaded without BrinotiaQuantityNumbers gets it back from the first run of
            // digits in the key, so "billingDemand417" gives 417. A key with no digits gives an
            // empty match, and int.Parse then throws.
            if (!rv.Rate.BrinotiaQuantityNumbers.HasValue)
                rv.Rate.BrinotiaQuantityNumbers = int.Parse(Regex.Match(rv.Rate.QuantityKey, @"\d+").Value);

            SyncOutputs(rv);

            return rv;
        }

        private void SyncOutputs(RateEditResult rv)
        {
            // Order matters here: SaveTimesOfUse reads rv.RatchetProperties, which SyncRatchets
            // has only just filled.
            SyncRate(rv);
            SyncRatchets(rv);
            SaveTimesOfUse(rv);
        }

        private void SyncRatchets(RateEditResult rv)
        {
            switch (SelectedRatchetMode)
            {
                case RatchetMode.Simple:
                    // Simple mode produces one season and one property from SimpleRatchet. Its
                    // lookback TOU list is empty rather than null.
                    rv.RatchetSeasons = new List<TariffSeason>
                        {
                            SimpleRatchet.MakeTariffSeason()
                        };

                    rv.RatchetProperties = new List<TariffProperty>
                        {
                            SimpleRatchet.MakeProperty(BaseCostUnit, LookbackIntervalQuantity)
                        };

                    rv.RatchetLookbackTous = new List<TariffTimeOfUse>();

                    if (IncludeMonthlyDemand)
                    {
                        // The monthly demand property is added alongside the ratchet property so
                        // the "#monthlyBillingDemand" term in the formula points at a property
                        // that exists.
                        rv.RatchetProperties.Add(GetMonthlyDemandProperty());
                    }

                    rv.QuantityProperty.FormulaDetail =
                        GetRatchetFormula(new DemandRateRatchetViewModel[]
                        {
                            SimpleRatchet
                        });

                    break;

                case RatchetMode.None:
                    // With no ratchet, the seasons, formula, ratchet properties and quantity
                    // lookback season are cleared, leaving a plain billing-demand quantity.
                    rv.RatchetSeasons = null;
                    rv.QuantityProperty.LookbackSeasonId = null;

                    rv.QuantityProperty.FormulaDetail = null;
                    rv.RatchetProperties = null;
                    rv.QuantityProperty.LookbackQuantity = 1; // Hack for lookback

                    break;

                case RatchetMode.Complex:
                    rv.RatchetProperties = new List<TariffProperty>();
                    rv.RatchetLookbackTous = new List<TariffTimeOfUse>();
                    rv.RatchetSeasons = new List<TariffSeason>();

                    // Each ratchet adds one season, one lookback TOU and one property, in the same
                    // order as its term in the formula.
                    foreach (var rvm in RatchetViewModels)
                    {
                        rv.RatchetSeasons.Add(rvm.MakeTariffSeason());
                        rv.RatchetLookbackTous.Add(rvm.MakeTimeOfUse());
                        rv.RatchetProperties.Add(rvm.MakeProperty(BaseCostUnit, LookbackIntervalQuantity));
                    }

                    if (IncludeMonthlyDemand)
                    {
                        rv.RatchetProperties.Add(GetMonthlyDemandProperty());
                    }
                    
                    rv.QuantityProperty.FormulaDetail =
                        GetRatchetFormula(RatchetViewModels.ToArray());
                    
                    break;
            }
        }

        /// <summary>
        /// Copies each TouViewModels row into a period numbered by its position. The TOU id comes
        /// from BrinotiaQuantityNumbers, or 0 when that is unset.
        /// </summary>
        private TariffTimeOfUse GetMonthlyDemandTou()
        {
            return new TariffTimeOfUse
            {
                // Must be unique among TOUs
                TouId = Rate.BrinotiaQuantityNumbers.GetValueOrDefault(),
                TouName = "On peak",
                TouType = "ON_PEAK",
                TouPeriods =
                    new ObservableCollection<TariffTimeOfUsePeriod>(TouViewModels.Select(
                        (vm, i) => new TariffTimeOfUsePeriod
                        {
                            TouPeriodId = i,
                            FromDayOfWeek = vm.StartDay,
                            FromHour = vm.StartTime.Hour,
                            FromMinute = vm.StartTime.Minute,
                            ToDayOfWeek = vm.EndDay,
                            ToHour = vm.EndTime.Hour,
                            ToMinute = vm.EndTime.Minute,
                            CalendarId = 900
                        }))
            };
        }

        private TariffProperty GetMonthlyDemandProperty()
        {
            // The QuantityKey uses the same number as the "#monthlyBillingDemand" term written by
            // GetRatchetFormula, so the formula and the property match.
            var monthlyDemandProp = new TariffProperty
            {
                KeyName = "demand",
                QuantityKey = $"monthlyBillingDemand{Rate.BrinotiaQuantityNumbers}",
                DisplayName = "Billing Demand",
                Family = "peakDemand",
                Keyspace = "electricity",
                Description = null,
                DataType = "DEMAND",
                PropertyTypes = "RATE_CRITERIA",
                FormulaDetail = null,
                Operator = null,
                MultipleChoice = false,
                NotUsed = true,
                PropertyValue = null,
                Choices = null,
                QuantityUnit = "kW",
                IsDefault = false,
                Period = "ON_PEAK",
                LookbackQuantity = 1, // Hack for lookback
                LookbackPeriod = "BILLING_PERIOD", // Hack for lookback
                LookbackSeasonId = null
            };

            // With TOUs, the lookback id equals BrinotiaQuantityNumbers. That is the TouId
            // SaveTimesOfUse gives QunatityTimeOfUse.
            monthlyDemandProp.LookbackTimeOfUseId = HasTimesOfUse ? Rate.BrinotiaQuantityNumbers : null;

            monthlyDemandProp.LookbackIntervalQuantity = LookbackIntervalQuantity;
            return monthlyDemandProp;
        }

        private string GetRatchetFormula(IEnumerable<DemandRateRatchetViewModel> vms)
        {
            var qks = new List<string>();

            foreach (var ratchetViewModel in vms)
            {
                // Each ratchet adds the term "RatchetPercent/100 * #ratchetDemand{Id}", formatted
                // with invariant culture so the decimal separator is always a period.
                qks.Add(FormattableString.Invariant($"{ratchetViewModel.RatchetPercent/100} * #ratchetDemand{ratchetViewModel.Id}"));
            }

            if (IncludeMonthlyDemand)
            {
                qks.Add($"#monthlyBillingDemand{Rate.BrinotiaQuantityNumbers}");
            }

            // The max function always gets at least two arguments. For example, one ratchet with
            // monthly demand off becomes "{ ... * #ratchetDemand3, 0 }". ParseRatchetFormulaRefs
            // drops the "0" when reading it back.
            if (qks.Count < 2)
            {
                qks.Add("0");
            }

            return "#fnMaxUpperLimit ( { " + CommaSeparatedList(qks) + " } )";
        }

        /// <summary>
        /// Strips all whitespace, cuts off as many characters as the 18-character prefix and the
        /// trailing "})", then splits on commas and drops "0" entries. Only the prefix length is
        /// used; the text itself is never compared. A formula shorter than 20 characters makes
        /// Substring throw.
        /// </summary>
        public static List<string> ParseRatchetFormulaRefs(string formulaSpaces)
        {
            var formula = new string(formulaSpaces.Where(c => !char.IsWhiteSpace(c)).ToArray());
            var prefix = "#fnMaxUpperLimit({";
            var middle = formula.Substring(prefix.Length, formula.Length - prefix.Length - 2);
            
            var rv = middle.Split(',').Where(s => s != "0").ToList();

            return rv;
        }

        /// <summary>
        /// Joins the items with ", ". An empty list gives "" and a single item is returned
        /// unchanged.
        /// </summary>
        private static string CommaSeparatedList(List<string> items)
        {
            if (items.IsEmpty())
            {
                return "";
            }

            if (items.Count == 1)
            {
                return items[0];
            }

            var rv = new StringBuilder(items[0]);

            for (var i = 1; i < items.Count; i++)
            {
                rv.Append(", " + items[i]);
            }

            return rv.ToString();
        }

        private void SyncRate(RateEditResult rv)
        {
            var sortedBands = Rate.RateBands.ToList();
            // Bands are sorted by DemandUpperLimit so that the last band becomes the top tier.
            // Setting its limit to null leaves that tier open-ended.
            sortedBands.Sort(new RateBandComparer(rb => rb.DemandUpperLimit));

            rv.Rate.RateBands = new ObservableCollection<TariffRateBand>(sortedBands);
            // Last() requires at least one band. CreateNew always provides one.
            rv.Rate.RateBands.Last().DemandUpperLimit = null;

            foreach (var rb in rv.Rate.RateBands)
            {
                // Every band is priced per unit of demand, whatever unit it had before.
                rb.RateUnit = "COST_PER_UNIT";
            }

            InitializeRateTou(rv);

            // Calendar 900 is attached only when holidays are on. The TOU periods in
            // SaveTimesOfUse get the same value.
            rv.Rate.TimeOfUse.CalendarId = HasHoliday ? 900 : null;
        }

        /// <summary>
        /// With no TOU rows, the quantity TOU and lookback TOU ids are cleared and the rate's
        /// periods are emptied. Otherwise a quantity TOU with id BrinotiaQuantityNumbers is built,
        /// and both it and the rate TOU get one period per row.
        /// </summary>
        private void SaveTimesOfUse(RateEditResult rv)
        {
            InitializeRateTou(rv);
            SyncRateSeason(rv);

            if (TouViewModels.Count == 0)
            {
                rv.QunatityTimeOfUse = null;
                if (rv.RatchetProperties != null && rv.RatchetProperties.Any(x => x.QuantityKey == "monthlyBillingDemand"))
                {
                    rv.RatchetProperties.First(x => x.QuantityKey == "monthlyBillingDemand").LookbackTimeOfUseId = null;
                }
                else
                {
                    rv.QuantityProperty.LookbackTimeOfUseId = null;
                }

                if (rv.Rate.TimeOfUse?.TouPeriods != null)
                {
                    // Rate and rv.Rate are the same object, so clearing here empties the periods
                    // in the result as well.
                    Rate.TimeOfUse.TouPeriods.Clear();
                }

                return;
            }

            rv.QunatityTimeOfUse = new TariffTimeOfUse();
            rv.QunatityTimeOfUse.TouId = rv.Rate.BrinotiaQuantityNumbers.GetValueOrDefault();
            rv.QunatityTimeOfUse.TouName = "On peak";
            rv.QunatityTimeOfUse.TouType = "ON_PEAK";
            rv.QunatityTimeOfUse.TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>();

            // Old periods are cleared first so that repeated GetRate calls do not pile up
            // duplicates.
            Rate.TimeOfUse.TouPeriods.Clear();

            foreach (var vm in TouViewModels)
            {
                // Each row is added to both the rate TOU and the quantity TOU. Calendar 900 is
                // attached only when HasHoliday is true, matching SyncRate.
                Rate.TimeOfUse.TouPeriods.Add(
                    vm.ToTimeOfUse(HasHoliday ? 900 : null));

                rv.QunatityTimeOfUse.TouPeriods.Add(
                    vm.ToTimeOfUse(HasHoliday ? 900 : null));
            }
        }

        public bool ShowSimpleRatchet => SelectedRatchetMode == RatchetMode.Simple;

        public RatchetMode SelectedRatchetMode
        {
            get => _selectedRatchetMode;
            set => Set(ref _selectedRatchetMode, value);
        }

        public bool IncludeMonthlyDemand
        {
            get => _includeMonthlyDemand;
            set => Set(ref _includeMonthlyDemand, value);
        }

        /// <summary>
        /// This is a plain property with no change notice. It is only assigned inside
        /// LoadDemandRate.
        /// </summary>
        public DemandRateRatchetViewModel SimpleRatchet { get; set; }

        public DemandRateRatchetViewModel NewRatchetViewModel
        {
            get => _newRatchetViewModel;
            set => Set(ref _newRatchetViewModel, value);
        }

        public ICommand AddNewRatchetCommand { get; }

        public void AddNewRatchet()
        {
            // The order of steps matters. A default TOU row is added first, then the handler is
            // attached. Adding to the collection fires CollectionChanged, which redraws the chart.
            // Finally a fresh blank replaces the one just added.
            NewRatchetViewModel.AddTimeOfUseCommand.Execute(null);
            NewRatchetViewModel.PropertyChanged += NewRatchetViewModel_PropertyChanged;
            RatchetViewModels.Add(NewRatchetViewModel);
            NewRatchetViewModel = new DemandRateRatchetViewModel(_context, RatchetViewModels);
        }

        private void NewRatchetViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Show changes matter, because hidden ratchets are left off the year chart.
            if (e.PropertyName == nameof(DemandRateRatchetViewModel.Show))
            {
                UpdateRatchetYearView();
            }
        }

        private void RemoveRatchet(DemandRateRatchetViewModel vm)
        {
            // The command passes its parameter through an "as" cast, so anything that is not a
            // ratchet view model arrives as null and is ignored.
            if (vm == null)
            {
                return;
            }

            // Removal fires CollectionChanged, which redraws the year chart without this ratchet.
            RatchetViewModels.Remove(vm);
        }

        public ICommand RemoveRatchetCommand { get; set; }

        private TariffYearViewModel _tariffYearViewModel;
        public TariffYearViewModel TariffYearViewModel { get => _tariffYearViewModel; set => Set(ref _tariffYearViewModel, value); }

        /// <summary>
        /// Builds a throwaway rate for each shown ratchet, using ColorId as its TariffRateId and
        /// the ratchet's dates as its season. Colors are chosen by ColorId modulo RateColors.Count:
        /// with five colors, ColorId 7 picks entry 2. ToDictionary needs the shown ratchets to have
        /// distinct ColorId values, or it throws.
        /// </summary>
        private void UpdateRatchetYearView()
        {
            // Load any saved instance of the Ratchet Builder into a collection of RateViewModels
            var rateViewModels = RatchetViewModels
                .Where(rvm => rvm.Show)
                .Select((ratchetVm, i) => new RateViewModel(new TariffRate()
                {
                    // Set a color
                    TariffRateId = ratchetVm.ColorId,

                    // Season dates
                    Season = new TariffSeason()
                    {
                        SeasonFromDay = ratchetVm.StartDate.Day,
                        SeasonFromMonth = ratchetVm.StartDate.Month,
                        SeasonToDay = ratchetVm.EndDate.Day,
                        SeasonToMonth = ratchetVm.EndDate.Month
                    },

                    // Set time of use periods
                    TimeOfUse = new TariffTimeOfUse()
                    {
                        TouPeriods = new ObservableCollection<TariffTimeOfUsePeriod>(
                            ratchetVm.TimeOfUses.Select(
                                tou => tou.ToTimeOfUse(900)))
                    },

                    // Add a placeholder for the base RateBand
                    RateBands = new ObservableCollection<TariffRateBand>()
                    {
                        new TariffRateBand()
                    }
                }, BaseCostUnit, new Dictionary<int, Color>(), null, null))
                .ToList();

            // Create a new TariffYearViewModel from the newly created RateViewModels
            TariffYearViewModel = new TariffYearViewModel(
                rateViewModels,
                2018,
                rateViewModels.ToDictionary(
                    r => r.Rate.TariffRateId,
                    r => TariffYearViewModel.RateColors[r.Rate.TariffRateId %
                                                        TariffYearViewModel.RateColors.Count]));
        }
    }
}
