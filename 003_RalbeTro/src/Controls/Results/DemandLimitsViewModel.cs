/*
 * Builds the chart data for a results view that shows how costs change across the demand limits
 * tried by a peak-shaving search. The constructor loads one year's peak-shaving log on a
 * background task. It then derives everything else on demand from the log, the selected month and
 * the selected demand-response item. The getters rebuild their collections on every read and keep
 * no cache. The property-change handler re-raises the dependent properties whenever an input
 * changes, so bound charts and axes recompute.
 */
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using ObvoMex.Model;

namespace RalbeTro.Controls.Results
{
    public class DemandLimitsViewModel : ControlsViewModel
    {
        private OptimizationCase _optimizationCase;

        /// <summary>
        /// The year is a zero-based index into the list of per-year logs. If the list is too short,
        /// for example three logs and year 3, PeakshavingLog stays null and the view reports no
        /// demand limits.
        /// </summary>
        public DemandLimitsViewModel(OptimizationCase optimizationCase, bool useNoOutageResults, int year)
        {
            _optimizationCase = optimizationCase;

            // The log is computed off the calling thread. Loading is true only while the run is in
            // progress, so ShowGraphs and ShowNoLimits are both false during that time.
            var workerThread =
                new Task(
                    () =>
                    {
                        Trace.WriteLine("Kicking off PeakshavingLog engine run...");
                        Loading = true;
                        try
                        {
                            var peakshavingLogs = useNoOutageResults ? optimizationCase.GetNoOutagePeakshavingLog(Homer.CalculatedProblem, CancellationToken.None, LibraryServiceExtensions.ExtensionLibraryPathResolver) :
                                optimizationCase.GetPeakshavingLog(Homer.CalculatedProblem, LibraryServiceExtensions.ExtensionLibraryPathResolver);
                            PeakshavingLog = peakshavingLogs.Count > year ? peakshavingLogs[year] : null;
                        }
                        catch (Exception ex)
                        {
                            // A failed run is only traced. PeakshavingLog then stays null, so the
                            // check below sets NoDemandLimits instead of leaving the view blank.
                            Trace.WriteLine($"PeakshavingLog engine run failed: {ex}");
                        }
                        // Loading is cleared after the try/catch, so it is reset whether the run
                        // succeeded or threw.
                        Loading = false;

                        if (PeakshavingLog == null || PeakshavingLog.Count == 0)
                        {
                            Trace.WriteLine("No peakshaving logs were found.");
                            NoDemandLimits = true;
                        }

                        Trace.WriteLine($"Generated Peakshaving Log with {PeakshavingLog?.Count} entries");
                    });
            workerThread.Start();
            this.PropertyChanged += DemandLimitsViewModel_PropertyChanged;
        }

        /// <summary>
        /// Handles change notifications from this view model. Every derived property depends on the
        /// month, the log or the demand-response selection, so a change to any of them re-raises
        /// the whole chart set.
        /// </summary>
        private void DemandLimitsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedMonthIndex))
            {
                // A new month can have a different set of varying DR events, so the selection goes
                // back to item 0 ("Base") rather than keeping an index that may not exist in the
                // new month.
                SelectedDemandResponseItemIndex = 0;
            }
            if (e.PropertyName == nameof(SelectedMonthIndex) || e.PropertyName == nameof(PeakshavingLog) ||
                e.PropertyName == nameof(SelectedDemandResponseItemIndex))
            {
                RaisePropertyChanged(nameof(CurrentMonthPeakshavingLogEntries));
                RaisePropertyChanged(nameof(SelectedPeakShavingLogEntries));
                RaisePropertyChanged(nameof(ProcessedLogEntries));
                RaisePropertyChanged(nameof(Xmin));
                RaisePropertyChanged(nameof(Xmax));
                RaisePropertyChanged(nameof(Ymin));
                RaisePropertyChanged(nameof(Ymax));
                RaisePropertyChanged(nameof(Zmin));
                RaisePropertyChanged(nameof(Zmax));
                RaisePropertyChanged(nameof(Winner1Dx));
                RaisePropertyChanged(nameof(Label1Dx));
                RaisePropertyChanged(nameof(Label1Dy));
                RaisePropertyChanged(nameof(HasTwoDemandLimits));
                RaisePropertyChanged(nameof(Winner));
                RaisePropertyChanged(nameof(SelectedMonthHasDrEvents));
                RaisePropertyChanged(nameof(DemandResponseItems));
                RaisePropertyChanged(nameof(SelectedDemandResponseIndex));
                RaisePropertyChanged(nameof(OptimizedDrIndices));

            }
            // ShowGraphs and ShowNoLimits depend only on Loading and NoDemandLimits, so they are
            // raised separately.
            if (e.PropertyName == nameof(Loading) || e.PropertyName == nameof(NoDemandLimits))
            {
                RaisePropertyChanged(nameof(ShowGraphs));
                RaisePropertyChanged(nameof(ShowNoLimits));
            }
        }

        private PeakshavingLog _peakshavingLog;

        public PeakshavingLog PeakshavingLog
        {
            get { return _peakshavingLog; }
            set { Set(ref _peakshavingLog, value); }
        }

        private bool _loading;
        public bool Loading
        {
            get { return _loading; }
            set { Set(ref _loading, value); }
        }

        private bool _noDemandLimits;
        public bool NoDemandLimits
        {
            get { return _noDemandLimits; }
            set { Set(ref _noDemandLimits, value); }
        }

        public bool ShowGraphs
        {
            get { return !Loading && !NoDemandLimits; }
        }

        public bool ShowNoLimits
        {
            get
            {
                return NoDemandLimits && !Loading;
            }
        }
        private int _selectedMonthIndex;

        public int SelectedMonthIndex
        {
            get { return _selectedMonthIndex; }
            set { Set(ref _selectedMonthIndex, value); }
        }
        /// <summary>
        /// Builds twelve month names in the current culture. List index 0 is the first month, and
        /// this index is compared directly with each entry's Month in
        /// CurrentMonthPeakshavingLogEntries.
        /// </summary>
        public List<string> Months
        {
            get
            {
                var monthIndicies = Enumerable.Range(1, 12);
                return monthIndicies.Select(i => CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(i)).ToList();
            }
        }

        /// <summary>
        /// Only the month's first entry is checked. Null propagation makes a null log or an empty
        /// month compare as null &gt; 0, which is false.
        /// </summary>
        public bool SelectedMonthHasDrEvents
            => CurrentMonthPeakshavingLogEntries?.FirstOrDefault()?.DemandResponseLimits.Count > 0;

        /// <summary>
        /// Keeps only the DR event positions whose limit differs between at least two entries of
        /// the month, measured against the first entry. Example: entries with DR limits [5,7] and
        /// [5,8] give [1], because only position 1 varies.
        /// </summary>
        private List<int> OptimizedDrIndices=>
            Enumerable.Range(0, CurrentMonthPeakshavingLogEntries?.FirstOrDefault()?.DemandResponseLimits.Count ?? 0)
                .Where(i =>
                    CurrentMonthPeakshavingLogEntries.Select(x => x.DemandResponseLimits[i])
                        .Any(dl => dl != CurrentMonthPeakshavingLogEntries.First().DemandResponseLimits[i]))
                .ToList();
        private int _selectedDemandResponseIndex;

        public int SelectedDemandResponseItemIndex
        {
            get => _selectedDemandResponseIndex;
            set => Set(ref _selectedDemandResponseIndex, value);
        }

        /// <summary>
        /// Maps a dropdown item to a DR position. Item 0 ("Base") maps to -1. Item k maps to
        /// OptimizedDrIndices[k-1], so in the [1] example item 1 selects DR position 1.
        /// </summary>
        public int SelectedDemandResponseIndex => SelectedDemandResponseItemIndex <= 0 ? -1 : OptimizedDrIndices[SelectedDemandResponseItemIndex-1];

        /// <summary>
        /// The list is "Base" followed by one label per varying DR event, numbered from one. The
        /// [1] example gives "Base", "DR Event 2".
        /// </summary>
        public ObservableCollection<string> DemandResponseItems =>
            new ObservableCollection<string>(
            new []{"Base"}.Concat(
            OptimizedDrIndices.Select(x => $"DR Event {x + 1}")));

        public ObservableCollection<PeakshavingLogEntry> CurrentMonthPeakshavingLogEntries
        {
            get
            {
                if (PeakshavingLog == null) return null;
                // Returns null when no log is loaded, which the other getters treat as nothing to
                // plot.
                return new ObservableCollection<PeakshavingLogEntry>(PeakshavingLog.Where(psle => psle.Month == SelectedMonthIndex));
            }
        }


        /// <summary>
        /// The last entry of the month is treated as the winning combination of all demand limits.
        /// </summary>
        private List<decimal?> WinningDemandLimits => CurrentMonthPeakshavingLogEntries?.LastOrDefault()?.AllDemandLimits;

        /// <summary>
        /// With DR events, keeps only the entries that match the winner on every limit except the
        /// ones being varied for the current selection. Without DR events, the whole month is used.
        /// </summary>
        public ObservableCollection<PeakshavingLogEntry> SelectedPeakShavingLogEntries
        {
            get
            {
                if (SelectedMonthHasDrEvents)
                {
                    return new ObservableCollection<PeakshavingLogEntry>(CurrentMonthPeakshavingLogEntries
                        .Where(x =>
                            DemandResponseLimitsMatch(x, SelectedDemandResponseIndex)));
                }
                return CurrentMonthPeakshavingLogEntries;
            }
        }

        /// <summary>
        /// Positions 0 and 1 of AllDemandLimits hold the two ordinary demand limits, and DR
        /// position i sits at i+2. For "Base" (index -1), the first two positions are free and
        /// every DR limit must equal the winner's. For a DR event, only position index+2 is free
        /// and all other positions must match.
        /// </summary>
        private bool DemandResponseLimitsMatch(PeakshavingLogEntry ple, int index)
        {
            for (var demandLimitIndex = 0; demandLimitIndex < ple.AllDemandLimits.Count; demandLimitIndex++)
            {
                if (index < 0 && demandLimitIndex <= 1) continue;
                if (index >= 0 && demandLimitIndex == index+2) continue;
                if (ple.AllDemandLimits[demandLimitIndex] != WinningDemandLimits[demandLimitIndex]) return false;
            }

            return true;
        }

        public ObservableCollection<PeakshavingLogEntry> ProcessedLogEntries
        {
            get
            {
                // The minimum costs are computed from the same selected entries, so the
                // subtraction below leaves each component at zero or above.
                if (SelectedPeakShavingLogEntries == null || SelectedPeakShavingLogEntries.IsEmpty()) return null;

                //the model's minimum costs
                var minCosts = MinCosts();

                //normalize them and get rid of repeat demand limits
                var processedPeakShavingLogEntries = new ObservableCollection<PeakshavingLogEntry>(SelectedPeakShavingLogEntries
                    .Select(x => new PeakshavingLogEntry
                    {
                        BatteryCosts = x.BatteryCosts - minCosts.BatteryCosts,
                        BoilerCosts = x.BoilerCosts - minCosts.BoilerCosts,
                        CapacityShortagePenalty = x.CapacityShortagePenalty - minCosts.CapacityShortagePenalty,
                        ConsumptionCharge = x.ConsumptionCharge - minCosts.ConsumptionCharge,
                        DemandCharge = x.DemandCharge - minCosts.DemandCharge,
                        EmissionsPenalty = x.EmissionsPenalty - minCosts.EmissionsPenalty,
                        FixedCharge = x.FixedCharge - minCosts.FixedCharge,
                        Taxes = x.Taxes - minCosts.Taxes,
                        GeneratorCosts = x.GeneratorCosts - minCosts.GeneratorCosts,
                        MinimumRate = x.MinimumRate - minCosts.MinimumRate,
                        DemandLimit1 = GetPlottedDemandLimit1(x),
                        DemandLimit2 = SelectedMonthHasDrEvents && SelectedDemandResponseIndex >= 0 ? null : x.DemandLimit2,
                        Month = x.Month
                    })
                    .Distinct(x => x.DemandLimit1)
                    .Select(StackCosts));

                //sort for the line graph
                processedPeakShavingLogEntries.Sort(x => x.DemandLimit1);

                return processedPeakShavingLogEntries;
            }
        }

        /// <summary>
        /// When a DR event is selected, the x-axis shows that event's limit instead of
        /// DemandLimit1. ProcessedLogEntries also drops DemandLimit2 in that case, so the chart
        /// becomes one-dimensional.
        /// </summary>
        private decimal GetPlottedDemandLimit1(PeakshavingLogEntry x)
        {
            if (SelectedMonthHasDrEvents && SelectedDemandResponseIndex >= 0)
                return x.DemandResponseLimits[SelectedDemandResponseIndex];
            return x.DemandLimit1;
        }

        public decimal Xmax
        {
            get { return CalculateRange(ProcessedLogEntries?.Select(x => x.DemandLimit1), true); }
        }

        public decimal Xmin
        {
            get { return CalculateRange(ProcessedLogEntries?.Select(x => x.DemandLimit1), false); }
        }

        public decimal Ymax
        {
            // A missing DemandLimit2 counts as 0, so a single-limit case gives a flat y range.
            get { return CalculateRange(ProcessedLogEntries?.Select(x => x.DemandLimit2 ?? 0), true); }
        }

        public decimal Ymin
        {
            get { return CalculateRange(ProcessedLogEntries?.Select(x => x.DemandLimit2 ?? 0), false); }
        }

        public decimal Zmax
        {
            // The z range uses the raw Sum of the selected entries, not the normalized and stacked
            // values.
            get { return CalculateRange(SelectedPeakShavingLogEntries?.Select(x => x.Sum), true); }
        }

        public decimal Zmin
        {
            get { return CalculateRange(SelectedPeakShavingLogEntries?.Select(x => x.Sum), false); }
        }

        public decimal? Winner1Dx
        {
            get
            {
                // Returns null only when the result summary has no demand limits and nothing is
                // selected. Otherwise the month's entries decide, through the check below.
                if (_optimizationCase.ResultSummary.DemandLimits == null
                    && (SelectedPeakShavingLogEntries == null || SelectedPeakShavingLogEntries.IsEmpty()))
                {
                    return null;
                }

                if (CurrentMonthPeakshavingLogEntries == null || CurrentMonthPeakshavingLogEntries.IsEmpty()) return null;

                // The winner marker is placed at the plotted x of the month's last entry, matching
                // WinningDemandLimits.
                return GetPlottedDemandLimit1(CurrentMonthPeakshavingLogEntries.Last());
            }
        }


        public decimal? Label1Dx
        {
            get
            {
                var label1X = Winner1Dx;
                // Shifts the label 1% of the x-axis span to the right of the winner. For example,
                // Xmin 0 and Xmax 200 give an offset of 2.
                var offset = (Xmax - Xmin) / 100;
                if(label1X == null) return null;
                return label1X + offset; 
            }
        }

        public decimal? Label1Dy
        {
            get
            {
                if (ProcessedLogEntries == null || ProcessedLogEntries.IsEmpty()) return null;
                // After StackCosts, BatteryCosts holds the full stacked total, so the label sits
                // at 90% of the tallest stack. For example, 200 gives 180.
                return ProcessedLogEntries.Max(x => x.BatteryCosts) * 9 / 10;
            }
        }

        /// <summary>
        /// Pads the data range by 4% of its span on each side, then rounds outward to a step with
        /// two significant figures of the span. For values 0 to 1000: the span is 1000, the padding
        /// is 40, and the step is 100, so max 1040 becomes 1100 and min -40 becomes -100. Empty
        /// input gives the default axis 0 to 1.
        /// </summary>
        private decimal CalculateRange(IEnumerable<decimal> items, bool isMax)
        {
            var x = items?.ToList();

            if (x == null || x.IsEmpty())
            {
                return isMax ? 1 : 0;
            }

            var rng = Math.Abs((x.Max() - x.Min()) * Convert.ToDecimal(0.04));

            var max = x.Max() + rng;
            var min = x.Min() - rng;

            return (isMax) ? RoundUpRelative(max, RoundDecadeScale(x.Max() - x.Min(), 2))
                 : RoundDownRelative(min, RoundDecadeScale(x.Max() - x.Min(), 2));
        }

        /// <summary>
        /// Steps of zero or below come from very small spans, where RoundDecadeScale rounds a
        /// fractional power of ten down to 0. Those fall back to whole numbers.
        /// </summary>
        private decimal RoundDownRelative(decimal m, int decade)
        {
            if (decade <= 0) return Math.Floor(m);
            return Math.Floor(m / decade) * decade;
        }

        private decimal RoundUpRelative(decimal m, int decade)
        {
            if (decade <= 0) return Math.Ceiling(m);
            return Math.Ceiling(m / decade) * decade;
        }

        // round to place that is least significant in two sig figs
        private int RoundDecadeScale(decimal m, int digits)
        {
            if (m == 0) return 1;
            // Because of the factor 2, the step grows at half-decades. A span of 400 gives
            // log10(800)≈2.9 and a step of 10, while 600 gives log10(1200)≈3.08 and a step of 100.
            // A span of 3 gives 10^-1, which rounds to 0.
            return (int)Math.Round(Math.Pow(10, Math.Floor(Math.Log10((double)m * 2)) - (digits - 1)));
        }

        /// <summary>
        /// Turns the components into running totals in a fixed order, from capacity shortage
        /// penalty up to battery costs, so each field is the top edge of its band in a stacked
        /// chart. Example: a penalty of 1 and emissions of 2 give EmissionsPenalty = 3.
        /// </summary>
        private PeakshavingLogEntry StackCosts(PeakshavingLogEntry p)
        {
            var capacityShortagePenalty = p.CapacityShortagePenalty;
            var emissionsPenalty = capacityShortagePenalty + p.EmissionsPenalty;
            var taxes = emissionsPenalty + p.Taxes;
            var minimumRate = taxes + p.MinimumRate;
            var fixedCharge = minimumRate + p.FixedCharge;
            var consumptionCharge = fixedCharge + p.ConsumptionCharge;
            var demandCharge = consumptionCharge + p.DemandCharge;
            var generatorCosts = demandCharge + p.GeneratorCosts;
            var boilerCosts = generatorCosts + p.BoilerCosts;
            var batteryCosts = boilerCosts + p.BatteryCosts;

            return new PeakshavingLogEntry() { BatteryCosts = batteryCosts, BoilerCosts = boilerCosts, GeneratorCosts = generatorCosts, DemandCharge = demandCharge, ConsumptionCharge = consumptionCharge, FixedCharge = fixedCharge, MinimumRate = minimumRate, Taxes = taxes, EmissionsPenalty = emissionsPenalty, CapacityShortagePenalty = capacityShortagePenalty, DemandLimit1 = p.DemandLimit1, DemandLimit2 = p.DemandLimit2, Month = p.Month};
        }

        private PeakshavingLogEntry MinCosts()
        {
            // With no log, an empty entry is returned, so nothing is subtracted.
            // ProcessedLogEntries already returns null before this when there are no selected
            // entries.
            if (PeakshavingLog == null || PeakshavingLog.Count == 0) return new PeakshavingLogEntry();

            // Each component's minimum is taken on its own, so the values can come from different
            // entries. For example, battery costs 120, 100 and 150 give a minimum of 100 and
            // normalized values 20, 0 and 50.
            return new PeakshavingLogEntry()
            {
                BatteryCosts = SelectedPeakShavingLogEntries.Min(x => x.BatteryCosts),
                BoilerCosts = SelectedPeakShavingLogEntries.Min(x => x.BoilerCosts),
                CapacityShortagePenalty = SelectedPeakShavingLogEntries.Min(x => x.CapacityShortagePenalty),
                ConsumptionCharge = SelectedPeakShavingLogEntries.Min(x => x.ConsumptionCharge),
                DemandCharge = SelectedPeakShavingLogEntries.Min(x => x.DemandCharge),
                EmissionsPenalty = SelectedPeakShavingLogEntries.Min(x => x.EmissionsPenalty),
                FixedCharge = SelectedPeakShavingLogEntries.Min(x => x.FixedCharge),
                Taxes = SelectedPeakShavingLogEntries.Min(x => x.Taxes),
                GeneratorCosts = SelectedPeakShavingLogEntries.Min(x => x.GeneratorCosts),
                MinimumRate = SelectedPeakShavingLogEntries.Min(x => x.MinimumRate)
            };
        }

        public ObservableCollection<PeakshavingLogEntry> Winner
        {
            get
            {
                if (SelectedPeakShavingLogEntries == null || SelectedPeakShavingLogEntries.IsEmpty()) return null;
                // Wraps what MinBy returns for the lowest Sum among the selected entries, giving
                // the chart a collection to bind to.
                return new ObservableCollection<PeakshavingLogEntry>(SelectedPeakShavingLogEntries.MinBy(x => x.Sum));
            }
        }

        public bool HasTwoDemandLimits
        {
            get
            {
                // Shows the second axis only when at least one selected entry has a DemandLimit2.
                // No selection gives false.
                return SelectedPeakShavingLogEntries?.Any(x => x.DemandLimit2.HasValue) ?? false;
            }
        }
    }
}
