/*
 * Turns a year of hourly energy-price and revenue series into one-day chart series. SetTimeSeries
 * wraps the inputs in SampledTimeSeries, sums the component series into a total, finds the highest
 * and lowest revenue days and the axis ranges, then calls Update. Update cuts out the day chosen
 * by SelectedDay or SelectedDate, or averages over the year, colours the results and publishes
 * them through AllSeries. Until SetTimeSeries runs, the stored lists are empty and Update yields
 * an empty AllSeries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils.Ported;
using JalleTro;
using HomerConstants;

namespace RalbeTro.Controls.Results.SummaryTab.Front
{
    public class RevenueChartViewModel : ViewModelBase
    {
        private List<ITimeSeries> AllEnergyPrices { get; set; } = new List<ITimeSeries>();
        private List<ITimeSeries> AllComponents { get; set; } = new List<ITimeSeries>();
        
        // Total revenue time series
        private ITimeSeries TotalRevenue { get; set; }
        /// <summary>
        /// Zero-based day index within the 365-day year, set by SetTimeSeries from TotalRevenue and
        /// read by Update and ComputedDate.
        /// </summary>
        private int HighestRevenueDayIndex { get; set; }
        private int LowestRevenueDayIndex { get; set; }

        private List<DayData> _allSeries = new List<DayData>();
        private List<DayData> DayEnergyPrices { get; set; }
        private List<DayData> DayComponents { get; set; }

        /// <summary>
        /// Holds components first, then energy prices, each with its colour already assigned;
        /// Update always assigns a newly built list, so each rebuild is published.
        /// </summary>
        public List<DayData> AllSeries
        {
            get => _allSeries;
            set => Set(ref _allSeries, value);
        }
        public DayOption SelectedDay
        {
            get => _selectedDay;
            set
            {
                // IsSpecificDay, ShowComputedDate and ComputedDate all derive from SelectedDay, so
                // they are raised here; Update then rebuilds the chart series for the new option.
                if (Set(ref _selectedDay, value))
                {
                    RaisePropertyChanged(nameof(IsSpecificDay));
                    RaisePropertyChanged(nameof(ShowComputedDate));
                    RaisePropertyChanged(nameof(ComputedDate));
                    Update();
                }
            }
        }

        public bool IsSpecificDay => SelectedDay == DayOption.SpecificDay;
        
        public DateTime? ComputedDate
        {
            get
            {
                switch (SelectedDay)
                {
                    // Indices count from 1 Jan 2007, a non-leap year that matches the 365 days
                    // searched, e.g. index 31 gives 1 Feb 2007.
                    case DayOption.HighestRevenueDay: return new DateTime(2007, 1, 1) + TimeSpan.FromDays(HighestRevenueDayIndex);
                    case DayOption.LowestRevenueDay: return new DateTime(2007, 1, 1) + TimeSpan.FromDays(LowestRevenueDayIndex);
                    default: return null;
                }
            }
        }

        public bool ShowComputedDate => SelectedDay == DayOption.HighestRevenueDay || SelectedDay == DayOption.LowestRevenueDay;
        
        public decimal EnergyPricesMin
        {
            get => _energyPricesMin;
            set => Set(ref _energyPricesMin, value);
        }
        public decimal EnergyPricesMax
        {
            get => _energyPricesMax;
            set => Set(ref _energyPricesMax, value);
        }

        public decimal ComponentsMin
        {
            get => _componentsMin;
            set => Set(ref _componentsMin, value);
        }
        public decimal ComponentsMax
        {
            get => _componentsMax;
            set => Set(ref _componentsMax, value);
        }

        private void Update()
        {
            if (SelectedDay == DayOption.AnnualAverage)
            {
                DayEnergyPrices = AllEnergyPrices.Select(ts => GetAverageDay(ts, DayDataKind.Energy)).ToList();
                DayComponents = AllComponents.Select(ts => GetAverageDay(ts, DayDataKind.Component)).ToList();
            }
            else
            {
                var day = 0;
                if (SelectedDay == DayOption.HighestRevenueDay)
                    day = HighestRevenueDayIndex;
                if (SelectedDay == DayOption.LowestRevenueDay)
                    day = LowestRevenueDayIndex;
                if (SelectedDay == DayOption.SpecificDay)
                    day = SelectedDate.DayOfYear - 1;
                DayEnergyPrices = AllEnergyPrices.Select(ts => GetDay(day, ts, DayDataKind.Energy)).ToList();
                DayComponents = AllComponents.Select(ts => GetDay(day, ts, DayDataKind.Component)).ToList();
            }

            // Components are placed before energy prices, so they take the first colours in the
            // AssignColors cycle.
            var allSeries = DayComponents.Concat(DayEnergyPrices).ToList();
            AssignColors(allSeries);
            AllSeries = allSeries;
        }

        public void SetTimeSeries(List<ITimeSeries> energyPrices, List<ITimeSeries> components)
        {
            // First, sample the timeseries (prevents creation of days with 60 * 24 = 1440 points)
            AllEnergyPrices = energyPrices.Select(x => new SampledTimeSeries(x, 60)).ToList<ITimeSeries>();
            AllComponents = components.Select(x => new SampledTimeSeries(x, 60)).ToList<ITimeSeries>();
            
            // Now calculate the optimal days
            TotalRevenue = SumAll(AllComponents);
            // Both searches scan TotalRevenue, the hourly sum of the component series only, so
            // energy prices never affect which day is chosen.
            HighestRevenueDayIndex = FindHighestRevenueDay(TotalRevenue);
            LowestRevenueDayIndex = FindLowestRevenueDay(TotalRevenue);
            // Raised here because the day indices can change without SelectedDay changing.
            RaisePropertyChanged(nameof(ComputedDate));
            
            (EnergyPricesMin, EnergyPricesMax) = PickMinMax(AllEnergyPrices);
            (ComponentsMin, ComponentsMax) = PickMinMax(AllComponents);
            Update();
        }

        /// <summary>
        /// Takes the block of HoursInDay values starting at day × HoursInDay and numbers its
        /// entries from hour 0; a day past the end of the data yields an empty list.
        /// </summary>
        private static DayData GetDay(int day, ITimeSeries ts, DayDataKind kind)
        {
            return new DayData
            {
                Kind = kind,
                Name = ts.Name,
                Data = ts.Values.Skip(day * Constant.HoursInDay).Take(Constant.HoursInDay)
                    .Select((v, hour) => new Entry { Hour = hour, Value = v })
                    .ToList()
            };
        }

        /// <summary>
        /// Splits the values into day-sized batches, adds them position by position through Add and
        /// divides each hourly total by 365, e.g. an hour summing 730 over the year averages 2.
        /// </summary>
        private static DayData GetAverageDay(ITimeSeries ts, DayDataKind kind)
        {
            // Aggregate has no seed, so an empty value list throws InvalidOperationException; the
            // Zip in Add also trims the result to the shortest batch.
            var resultSum = ts.Values.Batch(Constant.HoursInDay)
                .Aggregate(Add)
                .ToList();

            var result = resultSum.Select(v => v / 365.0m)
                .Select((v, hour) => new Entry { Hour = hour, Value = v });
            
            return new DayData
            {
                Kind = kind,
                Name = ts.Name,
                Data = result.ToList()
            };
        }

        /// <summary>
        /// Element-wise sum that stops at the shorter input; it is lazy, so the chained Zips are
        /// evaluated only by the ToList in GetAverageDay.
        /// </summary>
        private static IEnumerable<decimal> Add(IEnumerable<decimal> a, IEnumerable<decimal> b)
        {
            return a.Zip(b, (x, y) => x + y);
        }

        /// <summary>
        /// Finds the smallest and largest value across all series, passes them to
        /// DetermineCleverExtrema and returns its range for an axis; an empty list gives (0, 0).
        /// </summary>
        private static (decimal, decimal) PickMinMax(List<ITimeSeries> ts)
        {
            if (ts.Count == 0)
                return (0, 0);
            
            // MinBy and MaxBy yield a sequence here, so FirstOrDefault takes one extreme value, or
            // 0 if every series is empty.
            var min = ts.SelectMany(x => x.Values).MinBy(x => x).FirstOrDefault();
            var max = ts.SelectMany(x => x.Values).MaxBy(x => x).FirstOrDefault();

            MathFunctions.DetermineCleverExtrema(min, max, out decimal minClever, out decimal maxClever, false, -1);
            
            // The lower bound is capped at zero, e.g. a computed lower bound of 5 becomes 0, so
            // the axis always includes zero.
            if (minClever > 0) minClever = 0;
            return (minClever, maxClever);
        }

        /// <summary>
        /// Adds the series hour by hour over 8760 indices, so each series needs at least that many
        /// values; with no series every hour sums to 0.
        /// </summary>
        private static ITimeSeries SumAll(List<ITimeSeries> tss)
        {
            return new SimpleTimeSeries(
                Enumerable.Range(0, 8760)
                    .Select(index => tss.Select(ts => ts.Values[index]).Sum())
                    .ToList(),
                60, "", "", "", 2007);
        }

        /// <summary>
        /// Find day with highest total revenue over all components.
        /// </summary>
        private static int FindHighestRevenueDay(ITimeSeries ts)
        {
            // Pairs each of the 365 days with its summed revenue; on ties FirstOrDefault keeps the
            // first pair the MaxBy sequence returns.
            return Enumerable.Range(0, 365)
                .Select(day => (day, ts.Values.Skip(day * Constant.HoursInDay).Take(Constant.HoursInDay).Sum()))
                .MaxBy(kv => kv.Item2)
                .FirstOrDefault()
                .Item1;
        }

        /// <summary>
        /// Find day with lowest total revenue over all components.
        /// </summary>
        private static int FindLowestRevenueDay(ITimeSeries ts)
        {
            return Enumerable.Range(0, 365)
                .Select(day => (day, ts.Values.Skip(day * Constant.HoursInDay).Take(Constant.HoursInDay).Sum()))
                .MinBy(kv => kv.Item2)
                .FirstOrDefault()
                .Item1;
        }

        /// <summary>
        /// Cycles through the 8 DefaultColors by position, e.g. the ninth series (index 8) reuses
        /// the first colour, and copies the series colour onto every entry.
        /// </summary>
        private static void AssignColors(IEnumerable<DayData> xs)
        {
            xs.ForEach((x, index) =>
            {
                var c = DefaultColors[index % DefaultColors.Count];
                x.Color = c;
                x.Data.ForEach(v => v.Color = c);
            });
        }

        /// <summary>
        /// One chart line: a series name and its hourly entries, with Kind recording whether it
        /// came from the energy-price or the component list.
        /// </summary>
        public class DayData
        {
            public DayDataKind Kind { get; set; }
            public string Name { get; set; }
            public Color Color { get; set; }

            public List<Entry> Data { get; set; }
        }

        private static List<Color> DefaultColors { get; } = new List<Color>
        {
            Color.FromRgb(38, 139, 210),
            Color.FromRgb(203, 75, 22),
            Color.FromRgb(42, 161, 152),
            Color.FromRgb(211, 54, 130),
            Color.FromRgb(108, 113, 196),
            Color.FromRgb(181, 137, 0),
            Color.FromRgb(220, 50, 47),
            Color.FromRgb(133, 153, 0)
        };

        /// <summary>
        /// One hourly point whose Hour counts from 0 within the day and whose Color repeats the
        /// parent series colour.
        /// </summary>
        public class Entry
        {
            public int Hour { get; set; }
            public decimal Value { get; set; }
            public Color Color { get; set; }
        }

        public enum DayOption
        {
            HighestRevenueDay,
            LowestRevenueDay,
            SpecificDay,
            AnnualAverage
        }
        
        public List<DayOptionItem> Options { get; } = new List<DayOptionItem>
        {
            new DayOptionItem
            {
                Value = DayOption.HighestRevenueDay,
                Label = "Highest Revenue"
            },
            new DayOptionItem
            {
                Value = DayOption.LowestRevenueDay,
                Label = "Lowest Revenue"
            },
            new DayOptionItem
            {
                Value = DayOption.AnnualAverage,
                Label = "Annual Average"
            },
            new DayOptionItem
            {
                Value = DayOption.SpecificDay,
                Label = "Specific Day"
            }
        };
        
        public class DayOptionItem
        {
            public string Label { get; set; }
            public DayOption Value { get; set; }
        }
        
        private decimal _energyPricesMin;
        private decimal _energyPricesMax;
        private decimal _componentsMin;
        private decimal _componentsMax;
        private DayOption _selectedDay = DayOption.HighestRevenueDay;
        /// <summary>
        /// Until set, this holds the default DateTime, whose DayOfYear of 1 maps to day index 0.
        /// </summary>
        private DateTime _selectedDate;
        
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                // Update runs on any date change, even while another option is selected.
                if (Set(ref _selectedDate, value))
                {
                    RaisePropertyChanged(nameof(IsSpecificDay));
                    Update();
                }
            }
        }
        
        public enum DayDataKind
        {
            Energy,
            Component,
        }
    }
}
