/*
 * Holds data for report charts and works out y-axis bounds whenever values are assigned. Each
 * Values setter, and the bar chart's Grouping setter, computes raw extremes and passes them to
 * MathFunctions.DetermineCleverExtrema for rounded bounds. Bar and waterfall charts then move
 * Minimum so the axis splits into Count equal steps with zero on a step boundary. An empty value
 * list returns early and keeps earlier bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SolsaTia.Model.Utils;
using BelviNia.Utils.Ported;

namespace RalbeTro.Controls.Reporting.SectionDesign
{
    public class BarChartData
    {
        public enum SeriesGrouping
        {
            Clustered,
            Stacked,
            PercentStacked,
        }

        /// <summary>
        /// One entry per bar, as (series, category, value); Categories and Series are kept
        /// separately and are not checked against these entries.
        /// </summary>
        private List<(string series, string category, double value)> _values;

        private SeriesGrouping _grouping = SeriesGrouping.Stacked;

        public string YText { get; set; }

        public string XText { get; set; }

        public string Title { get; set; } = "";

        public string Id { get; set; }

        /// <summary>
        /// Excel-style number format code: thousands separators, no decimals, and a leading minus
        /// for negatives.
        /// </summary>
        public string Format { get; set; } = "#,##0;\\-#,##0";

        public List<string> Series { get; set; }

        public List<string> Categories { get; set; }

        public List<(string series, string category, double value)> Values
        {
            get => _values;
            set
            {
                _values = value;
                UpdateMinMax();
            }
        }

        /// <summary>
        /// Setting Grouping recomputes bounds from _values, so Values must be assigned first;
        /// otherwise _values is null and UpdateMinMax throws.
        /// </summary>
        public SeriesGrouping Grouping
        {
            get => _grouping;
            set
            {
                _grouping = value;
                UpdateMinMax();
            }
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public Dictionary<string, Color> Colors { get; set; }
        public int Height { get; set; } = 70;
        /// <summary>
        /// Number of axis steps that the divisibility adjustment in UpdateMinMax aims for.
        /// </summary>
        public int Count { get; private set; } = 6;

        private void UpdateMinMax()
        {
            if (_values.Count == 0)
            {
                return;
            }

            // Stacked sums the non-negative values of each category and takes the largest, with 0
            // as a floor. For example, A with 3 and 5 and B with 4 gives 8. Percent-stacked is
            // fixed at 100, and clustered uses the largest single value.
            var yMax = Grouping switch
            {
                SeriesGrouping.Stacked => _values.Where(x => x.value >= 0).GroupBy(x => x.category, (key, xs) => xs.Sum(x => x.value)).Concat(0.0.Yield()).Max(),
                SeriesGrouping.PercentStacked => 100,
                _ => _values.Max(x => x.value),
            };

            // Mirror of the maximum: stacked sums the non-positive values per category, with 0 as
            // a ceiling.
            var yMin = Grouping switch
            {
                SeriesGrouping.Stacked => _values.Where(x => x.value <= 0).GroupBy(x => x.category, (key, xs) => xs.Sum(x => x.value)).Concat(0.0.Yield()).Min(),
                SeriesGrouping.PercentStacked => 0,
                _ => _values.Min(v => v.value),
            };

            MathFunctions.DetermineCleverExtrema((decimal)yMin, (decimal)yMax, out var yAxisMin, out var yAxisMax);
            Minimum = (double)yAxisMin;
            Maximum = (double)yAxisMax;

            // adjust so that it's properly divisible
            var range = Maximum - Minimum;
            // Example: bounds -10 and 100 give range 110 and division 18.33. That makes chunks
            // floor(5.45)=5 and pos 20, so Minimum = (6-5)*-20 = -20, and the axis runs -20..100
            // in six steps of 20.
            var division = range / Count;
            var chunks = (int)Math.Floor(Maximum / division);
            // Chunks is 0 when 0 <= Maximum < division, for example Maximum 5 and Minimum -100;
            // the top then becomes 0 and Minimum stays as rounded.
            if (chunks == 0)
            {
                Maximum = 0;
                return;
            }

            var pos = Maximum / chunks;
            Minimum = (Count - chunks) * -pos;
        }
    }

    public class TimeSeriesChartData
    {
        private Dictionary<string, List<(DateTime, double)>> _values;

        public string Id { get; set; }

        public List<string> Series { get; set; }

        public string Units { get; set; } = "";

        public int Count { get; private set; } = 6;

        public Dictionary<string, List<(DateTime time, double value)>> Values
        {
            get => _values;
            // The inner MaxBy/MinBy gathers each series' extreme points and SelectMany flattens
            // them; the outer call then picks the overall extreme. It is read through First, with
            // 0 as the result if no point exists. Unlike the line chart, zero is not forced into
            // the range here.
            set
            {
                _values = value;
                if (_values.Count == 0)
                {
                    return;
                }

                var yMax0 = _values.Values.SelectMany(x => x.MaxBy(p => p.Item2)).MaxBy(x => x.Item2);
                var yMin0 = _values.Values.SelectMany(x => x.MinBy(p => p.Item2)).MinBy(x => x.Item2);
                var yMax0Res = yMax0.Count > 0 ? yMax0.First().Item2 : 0;
                var yMin0Res = yMin0.Count > 0 ? yMin0.First().Item2 : 0;

                MathFunctions.DetermineCleverExtrema((decimal)yMin0Res, (decimal)yMax0Res, out var yAxisMin0, out var yAxisMax0);
                Minimum = (double)yAxisMin0;
                Maximum = (double)yAxisMax0;
            }
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public Dictionary<string, Color> Colors { get; set; }
    }

    public class LineChartData
    {
        private List<(string series, string category, double value)> _values;

        public string Id { get; set; }

        public List<string> Series { get; set; }
        
        public List<string> Categories { get; set; }

        public List<(string series, string category, double value)> Values 
        {
            get => _values;
            set
            {
                _values = value;
                if (_values.Count == 0)
                {
                    return;
                }

                // Appending 0 keeps zero inside the axis; for values 5..40, yMin becomes 0, not 5.
                var yMax = _values.Select(x => x.value).Concat(0.0.Yield()).Max();
                var yMin = _values.Select(x => x.value).Concat(0.0.Yield()).Min();

                MathFunctions.DetermineCleverExtrema((decimal)yMin, (decimal)yMax, out var yAxisMin, out var yAxisMax, false, 3);
                Minimum = (double)yAxisMin;
                Maximum = (double)yAxisMax;
            }
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public string Title { get; set; }

        public string XUnits { get; set; }

        public string YUnits { get; set; }

        public int Count { get; private set; } = 6;

        public int Height { get; set; } = 50;

        public int Width { get; set; } = 185;

        public Dictionary<string, Color> Colors { get; set; }
    }

    public class WaterfallChartData
    {
        private List<(string category, double value)> _values;

        public string Id { get; set; }

        public List<string> Categories { get; set; }

        public List<(string category, double value)> Values
        {
            get => _values;
            set
            {
                _values = value;
                CalculateMinMax();
            }
        }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public string ChartTitle { get; set; }

        public string XAxisTitle { get; set; }

        public string YAxisTitle { get; set; }

        public int Count { get; private set; } = 6;

        public Color Color { get; set; }

        private void CalculateMinMax()
        {
            if (Values.Count == 0)
            {
                return;
            }

            // The running totals from CumulativeSum cover every value except the last, and 0 is
            // added. For values 10, -4, 3, 9 the totals are 10, 6, 9 and 0, so the bounds before
            // rounding are 0 and 10.
            var cumulativeSums = Values.SkipLast(1).Select(x => x.value).CumulativeSum().Concat(0.0.Yield()).ToList();
            var yMax = cumulativeSums.Max();
            MathFunctions.DetermineCleverExtrema((decimal)cumulativeSums.Min(), (decimal)yMax, out var yAxisMin, out var yAxisMax);
            Minimum = (double)yAxisMin;
            Maximum = (double)yAxisMax;

            // adjust so that it's properly divisible
            var range = Maximum - Minimum;
            // Same step adjustment as the bar chart: Minimum becomes a whole number of steps below
            // zero, or Maximum becomes 0 when chunks is 0.
            var division = range / Count;
            var chunks = (int)Math.Floor(Maximum / division);
            if (chunks == 0)
            {
                Maximum = 0;
                return;
            }
            
            var pos = Maximum / chunks;
            Minimum = (Count - chunks) * -pos;
        }
    }
}
