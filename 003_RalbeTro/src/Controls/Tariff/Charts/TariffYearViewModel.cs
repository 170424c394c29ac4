/*
 * Turns tariff rate view models into per-day time periods for one year and renders them through
 * TariffYearChart. The constructor colours each rate, expands its season and time-of-use rules
 * into RatePeriod entries for days 0 to 364, groups them by day and draws the bitmap. A change to
 * any rate's IsSelected or Color redraws from the same grouped periods, which hold references to
 * the rate view models and so pick up the new state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JalleTro;
using BelviNia.Utils;
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Tariff.Charts
{
    public class TariffYearViewModel : ViewModelBase
    {
        private BitmapSource _chart;
        private readonly IList<List<RatePeriod>> _byDay;

        public TariffYearViewModel(IList<RateViewModel> rateVms, int year, Dictionary<int, Color> rateColors)
        {
            Year = year;
            AssignColors(rateVms, rateColors);
            // Within each day group the periods keep the order Periods added them in, which the
            // chart's last-wins painting depends on.
            _byDay = Periods(rateVms).GroupBy(x => x.Day).Select(x => x.ToList()).ToList();
            Chart = TariffYearChart.CreateBitmap(_byDay);
        }
        
        public int Year { get; }

        public BitmapSource Chart
        {
            get => _chart;
            set => Set(ref _chart, value);
        }

        private IList<RatePeriod> Periods(IEnumerable<RateViewModel> rateVms)
        {
            var periods = new List<RatePeriod>();

            var firstDayOfYear = new System.DateTime(Year, 1, 1);

            // Rates are processed in reverse, so the first rate in the list is painted last and
            // covers the others where their periods overlap.
            foreach (var rateVm in rateVms.Reverse())
            {
                // The handler reads _byDay, which is assigned once Periods returns, so later
                // changes redraw from the full set.
                rateVm.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "IsSelected" || args.PropertyName == "Color")
                        Chart = TariffYearChart.CreateBitmap(_byDay);
                };

                foreach (var dayOfYear in Enumerable.Range(0, 365))
                {
                    var date = firstDayOfYear.AddDays(dayOfYear);
                    // A day is skipped unless the rate's season, and the time-of-use season when
                    // present, both contain it.
                    if (!rateVm.Rate.Season.ContainsDay(date))
                        continue;

                    if (rateVm.Rate.TimeOfUse != null)
                    {
                        if (!rateVm.Rate.TimeOfUse.Season.ContainsDay(date))
                            continue;

                        // A time-of-use with null or empty periods falls through to the whole-day
                        // period below.
                        if (rateVm.Rate.TimeOfUse?.TouPeriods != null && rateVm.Rate.TimeOfUse?.TouPeriods.Count > 0)
                        {
                            foreach (var touPeriod in rateVm.Rate.TimeOfUse.TouPeriods)
                            {                               
                                var currentDay = date.CorrectDay();
                                
                                // The ToDayOfWeek or FromDayOfWeek
                                // can go around the previous day. 
                                // That means we have to correct them and check both cases
                                var toDayOfWeek = touPeriod.ToDayOfWeek;
                                var fromDayOfWeek = touPeriod.FromDayOfWeek;

                                // A week range that wraps past the week's end is unrolled: From 5
                                // and To 1 become 5 to 8, a current day of 0 becomes 7 and
                                // matches, while 3 becomes 10 and does not.
                                if (toDayOfWeek < touPeriod.FromDayOfWeek)
                                {
                                    toDayOfWeek += 7;
                                }

                                if (currentDay < touPeriod.FromDayOfWeek)
                                {
                                    currentDay += 7;
                                }

                                if ((currentDay >= fromDayOfWeek) && (currentDay <= toDayOfWeek))
                                {
                                    var startTime = touPeriod.FromHour * 60 + touPeriod.FromMinute;
                                    var toTime = touPeriod.ToHour * 60 + touPeriod.ToMinute;
                                    // A range ending at or before its start crosses midnight and
                                    // is split: 22:00 to 06:00 gives 0 to 360 and 1320 to 1439,
                                    // and equal times cover the whole day.
                                    if (startTime >= toTime)
                                    {
                                        periods.Add(new RatePeriod{ Day = dayOfYear, Date = date, StartMinute = 0, EndMinute = toTime, Vm = rateVm});
                                        periods.Add(new RatePeriod{ Day = dayOfYear, Date = date, StartMinute = startTime, EndMinute = 1439, Vm = rateVm});
                                    }
                                    else
                                    {
                                        periods.Add(new RatePeriod{ Day = dayOfYear, Date = date, StartMinute = startTime, EndMinute = toTime, Vm = rateVm});
                                    }
                                }
                            }
                            // Once time-of-use periods have been checked, the day gets no
                            // whole-day period, even if none matched.
                            continue;
                        }
                    }

                    // Rates without time-of-use periods cover the whole day, minutes 0 to 1439.
                    periods.Add(new RatePeriod{ Day = dayOfYear, Date = date, StartMinute = 0, EndMinute = 1439, Vm = rateVm});
                }
            }

            return periods;
        }

        /// <summary>
        /// A new list is built on each access; its eleven colours are used in turn for rates
        /// without an assigned colour.
        /// </summary>
        public static List<Color> RateColors => new List<Color>
            {
                Color.FromRgb(106,61,154),
                Color.FromRgb(166,206,227),
                Color.FromRgb(227,26,28),
                Color.FromRgb(255,255,153),
                Color.FromRgb(31,120,180),
                Color.FromRgb(178,223,138),
                Color.FromRgb(51,160,44),
                Color.FromRgb(251,154,153),
                Color.FromRgb(253,191,111),
                Color.FromRgb(255,127,0),
                Color.FromRgb(202,178,214)
            };

        private static void AssignColors(IEnumerable<RateViewModel> rates, Dictionary<int, Color> colors)
        {
            var i = 0;

            foreach (var rate in rates)
            {
                var rateId = rate.Rate.TariffRateId;
                // A dictionary colour for the rate id takes precedence; only fallback rates
                // advance the palette index, so the twelfth such rate wraps to the first colour.
                if (colors != null && colors.TryGetValue(rateId, out var color))
                    rate.Color = color;
                else
                    rate.Color = RateColors[i++ % RateColors.Count];
            }
        }
    }
}
