/*
 * Turns report data into chart content for a report document, in one of two ways. When
 * context.GenerateChartPlaceholders is false, the cost, heat-map, multiyear and hourly methods
 * build Telerik WPF chart controls and render each chart and its legend to image inlines through
 * ImageUtils. Otherwise, and always for the production, utility and waterfall charts, a method
 * stores a chart-data object under a fresh GUID in context.ChartDataCache and returns a paragraph
 * whose only text is that id. Series colours come from ChartColors, reused from the start once the
 * twelve entries run out. Multiyear plots are marked in context.MultiyearPlotted so the same
 * series is never charted twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using ObvoMex.Services;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model.Results;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils.Ported;
using Telerik.Charting;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Telerik.Windows.Controls.Legend;
using Telerik.Windows.Controls.Map;
using Telerik.Windows.Documents.Model;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Image = System.Windows.Controls.Image;
using CategorySeries = Telerik.Windows.Controls.ChartView.CategorySeries;
using Border = System.Windows.Controls.Border;

namespace RalbeTro.Controls.Reporting.Utils
{
    public static class ChartUtils
    {
        /// <summary>
        /// A new list is built on every access. Each read of Count or of an indexer allocates a
        /// fresh copy, and changing the returned list affects no other caller.
        /// </summary>
        public static List<Color> ChartColors => new List<Color>
        {//https://colorbrewer2.org/ qualitative category, 12 values
            Color.FromRgb(106, 61, 154),
            Color.FromRgb(166, 206, 227),
            Color.FromRgb(227, 26, 28),
            Color.FromRgb(255, 255, 153),
            Color.FromRgb(31, 120, 180),
            Color.FromRgb(178, 223, 138),
            Color.FromRgb(51, 160, 44),
            Color.FromRgb(251, 154, 153),
            Color.FromRgb(253, 191, 111),
            Color.FromRgb(255, 127, 0),
            Color.FromRgb(202, 178, 214),
            Colors.Black
        };

        /// <summary>
        /// Builds one Border style per distinct LegendCategory, assigning colours in
        /// first-appearance order. For example, a 13th category wraps back to index 0 and gets the
        /// same colour as the 1st. GroupBy yields each key once, so Add never meets a duplicate
        /// key.
        /// </summary>
        private static Dictionary<string, Style> GetStyleDictionary(List<CostData> data)
        {
            int colorIndex = 0;

            Dictionary<string, Style> styleDict = new Dictionary<string, Style>();

            var serTypeGroups = data.GroupBy(d => d.LegendCategory);
            foreach (var serTypeGroup in serTypeGroups)
            {
                //if all colors have been exhausted, loop through again
                if (colorIndex >= ChartColors.Count)
                {
                    colorIndex = 0;
                }

                Style serTypeColor = new Style(typeof(Border));
                serTypeColor.Setters.Add(new Setter(Border.BackgroundProperty, new SolidColorBrush(ChartColors[colorIndex++])));
                styleDict.Add(serTypeGroup.Key, serTypeColor);

            }
            return styleDict;
        }

        /// <summary>
        /// In rendered mode there is one BarSeries per data row, stacked by XCategory, and rows
        /// sharing a LegendCategory share one style and so one colour. In placeholder mode the
        /// series names are sorted alphabetically before colours are assigned. Colours can
        /// therefore differ between the two modes for the same data.
        /// </summary>
        public static Paragraph GetCostBarChart(List<CostData> data, string tempDirectory, Size size, ReportContext context)
        {
            if (!context.GenerateChartPlaceholders)
            {
                RadCartesianChart chart = new RadCartesianChart();
                // BeginInit and EndInit bracket all axis, series, annotation and legend setup, so
                // the chart is initialised in one batch before it is rendered.
                chart.BeginInit();
                chart.HorizontalAxis = new CategoricalAxis() { FontSize = context.Template.DocumentStyle.ChartFontSize };
                chart.VerticalAxis = new LinearAxis() { FontSize = context.Template.DocumentStyle.ChartFontSize };
                chart.Width = size.Width;
                chart.Height = size.Height;

                // The colour lookup is built before the loop, because every row's series indexes
                // into it by LegendCategory.
                Dictionary<string, Style> styleDict = GetStyleDictionary(data);

                List<BarSeries> seriesList = new List<BarSeries>();

                foreach (var d in data)
                {
                    BarSeries barSeries = new BarSeries
                    {
                        CombineMode = ChartSeriesCombineMode.Stack,
                        StackGroupKey = d.XCategory,
                        LegendSettings = new SeriesLegendSettings
                        {
                            Title = d.LegendCategory
                        },
                        DefaultVisualStyle = styleDict[d.LegendCategory],
                    };

                    // Each series holds exactly one point. Stacking comes from several
                    // single-point series sharing the same StackGroupKey.
                    barSeries.DataPoints.Add(new CategoricalDataPoint { Category = d.XCategory, Value = (double) d.Value });
                    seriesList.Add(barSeries);
                }

                // The series are added only after all of them are built, while the chart is still
                // inside BeginInit.
                seriesList.ForEach(s => chart.Series.Add(s));

                //add 0 gridline
                var yZeroGridLine = new CartesianGridLineAnnotation
                {
                    Axis = chart.VerticalAxis,
                    Value = 0
                };
                // LegendItems are filled by hand, one per distinct LegendCategory, rather than one
                // per series. This avoids repeating a legend entry for every row.
                chart.Annotations.Add(yZeroGridLine);

                //set the legend items
                data.GroupBy(d => d.LegendCategory).ForEach(g => chart.LegendItems.Add((new LegendItem {Title = g.Key})));

                //set the intervals
                chart.HorizontalAxis.LabelInterval = (int) Math.Floor(data.GroupBy(d => d.XCategory).Count() / 10.0) + 1;

                // Label interval is floor(distinct categories / 10) + 1. With 9 categories every
                // label shows (interval 1). With 25 categories every third label shows (floor 2.5
                // = 2, plus 1 = 3).
                chart.EndInit();

                Paragraph p = new Paragraph();
                // The chart and its 150-wide legend become two separate image inlines in the same
                // paragraph.
                p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(chart, tempDirectory, 4));
                p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(MakeLegend(chart, 150, context.Template), tempDirectory, 4));
                return p;
            }
            else
            {
                // The same GUID goes into the cached data and into the returned Span text, which
                // ties the paragraph to its cache entry.
                var id = Guid.NewGuid().ToString();
                var series = data.Select(x => x.LegendCategory).Distinct().OrderBy(x => x).ToList();
                // Categories keep their first-appearance order, not a sorted order. Only the
                // series list is sorted.
                var categories = data.Select(x => x.XCategory).Distinct().ToList();
                var values = data.Select(x => (x.LegendCategory, x.XCategory, (double) x.Value)).ToList();
                // Colours are assigned by position in the sorted series list, modulo the palette
                // size. The 13th series reuses the first colour.
                var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.Item1, p => ChartColors[p.Item2 % ChartColors.Count]);
                var cd = new BarChartData { Id = id, Series = series, Categories = categories, Values = values, Colors = colors };
                context.ChartDataCache.BarCharts.Add(cd);
                var p = new Paragraph();
                p.Inlines.Add(new Span(id));
                return p;
            }
        }

        /// <summary>
        /// Always takes the cached-data route, whatever GenerateChartPlaceholders says. Series are
        /// components and categories are months. The series are stacked, with axis texts and a
        /// format string passed through.
        /// </summary>
        public static Paragraph GetProductionBarChart(List<EnergyProductionItem> data, string tempDirectory, Size size, ReportContext context, string xtext, string ytext, string format)
        {
            var id = Guid.NewGuid().ToString();
            var series = data.Select(x => x.Component).Distinct().OrderBy(x => x).ToList();
            var categories = data.Select(x => x.Month).Distinct().ToList();
            var values = data.Select(x => (x.Component, x.Month, (double) x.Value)).ToList();
            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.Item1, p => ChartColors[p.Item2 % ChartColors.Count]);
            var cd = new BarChartData { Id = id, Series = series, Categories = categories, Values = values, Colors = colors, XText = xtext, YText = ytext, Format = format, Grouping = BarChartData.SeriesGrouping.Stacked };
            context.ChartDataCache.BarCharts.Add(cd);
            var p = new Paragraph();
            p.Inlines.Add(new Span(id));
            return p;
        }

        /// <summary>
        /// Always cached-data. Series names are the Category values' ToString text, sorted, and the
        /// categories are months in first-appearance order.
        /// </summary>
        public static Paragraph GetUtilityBarChart(List<UtilityCostSummaryItem> data, ReportContext context, string xtext, string ytext)
        {
            var id = Guid.NewGuid().ToString();
            var series = data.Select(x => x.Category.ToString()).Distinct().OrderBy(x => x).ToList();
            var categories = data.Select(x => x.Month).Distinct().ToList();
            var values = data.Select(x => (x.Category.ToString(), (x.Month), (double) x.Value)).ToList();
            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.Item1, p => ChartColors[p.Item2 % ChartColors.Count]);
            var cd = new BarChartData { Id = id, Series = series, Categories = categories, Values = values, Colors = colors, XText = xtext, YText = ytext, Height = 100};
            context.ChartDataCache.BarCharts.Add(cd);
            var p = new Paragraph();
            p.Inlines.Add(new Span(id));
            return p;
        }

        /// <summary>
        /// Savings are base minus proposed for each Category and Month pair found in both lists.
        /// For example, base 500 and proposed 420 give 80, so a positive value means the proposed
        /// case costs less.
        /// </summary>
        public static Paragraph GetUtilitySavingsBarChart(List<UtilityCostSummaryItem> proposedUtilityCostSummaryItems, List<UtilityCostSummaryItem> baseUtilityCostSummaryItems, ReportContext context, string xtext, string ytext)
        {
            var id = Guid.NewGuid().ToString();
            var saveList = new List<(UtilityCostSummaryItem Item, decimal Value)>();
            foreach (var proposedUtilityCost in proposedUtilityCostSummaryItems)
            {
                // Only the first base item matching both Category and Month is used. A proposed
                // item with no match adds nothing, and base items never matched by a proposed item
                // are left out.
                var baseUtilityCost = baseUtilityCostSummaryItems.FirstOrDefault(x => x.Category == proposedUtilityCost.Category && x.Month == proposedUtilityCost.Month);
                if (baseUtilityCost != null)
                {
                    // The savings value is kept beside the base item, so the caller's base items
                    // keep their values.
                    saveList.Add((baseUtilityCost, baseUtilityCost.Value - proposedUtilityCost.Value));
                }

            }
            // Series, categories and colours are derived exactly as in GetUtilityBarChart, but
            // from the paired savings rows.
            var series = saveList.Select(x => x.Item.Category.ToString()).Distinct().OrderBy(x => x).ToList();
            var categories = saveList.Select(x => x.Item.Month).Distinct().ToList();
            var values = saveList.Select(x => (x.Item.Category.ToString(), (x.Item.Month), (double) x.Value)).ToList();
            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.Item1, p => ChartColors[p.Item2 % ChartColors.Count]);
            var cd = new BarChartData { Id = id, Series = series, Categories = categories, Values = values, Colors = colors, XText = xtext, YText = ytext, Height = 100};
            context.ChartDataCache.BarCharts.Add(cd);
            var p = new Paragraph();
            p.Inlines.Add(new Span(id));
            return p;
        }

        /// <summary>
        /// One bar of the comparison chart: a case label, a month label and a summed value. The
        /// fields are readonly, so a value cannot change after construction.
        /// </summary>
        public struct UtilityCompare
        {
            public readonly string Case;
            public readonly string Month;
            public readonly decimal Value;

            public UtilityCompare(string caseName, string month, decimal value)
            {
                Case = caseName;
                Month = month;
                Value = value;
            }
        }

        /// <summary>
        /// Each input list is collapsed to one total per month, labelled "Current Case" for the
        /// base list and "Proposed Case" for the proposed list. The bars are clustered side by side
        /// per month.
        /// </summary>
        public static Paragraph GetUtilityComparisonBarChart(List<UtilityCostSummaryItem> proposedUtilityCostSummaryItems, List<UtilityCostSummaryItem> baseUtilityCostSummaryItems, ReportContext context, string xtext, string ytext, string title)
        {
            var id = Guid.NewGuid().ToString();
            var saveList = new List<UtilityCompare>();
            // Within a group every item has the group's Month, so First().Month equals the group
            // key. All categories of a month are summed into one value.
            var caseBase = baseUtilityCostSummaryItems.GroupBy(z => z.Month)
                .Select(cl => new UtilityCompare("Current Case", cl.First().Month.ToString(),
                    cl.Sum(c => c.Value))); ;
            var caseProposed = proposedUtilityCostSummaryItems.GroupBy(z => z.Month)
                .Select(cl => new UtilityCompare("Proposed Case", cl.First().Month.ToString(),
                    cl.Sum(c => c.Value))); ;
            saveList.AddRange(caseBase);
            saveList.AddRange(caseProposed);
            // Sorting puts "Current Case" before "Proposed Case", so the base case always gets
            // palette colour 0 and the proposed case colour 1.
            var series = saveList.Select(x => x.Case.ToString()).Distinct().OrderBy(x => x).ToList();
            // Categories list base months first, then any month that only the proposed list has.
            var categories = saveList.Select(x => x.Month).Distinct().ToList();
            var values = saveList.Select(x => (x.Case.ToString(), (x.Month), (double) x.Value)).ToList();
            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.Item1, p => ChartColors[p.Item2 % ChartColors.Count]);
            var cd = new BarChartData { Id = id, Series = series, Categories = categories, Values = values, Colors = colors, Title = title, XText = xtext, YText = ytext, Grouping = BarChartData.SeriesGrouping.Clustered, Height = 100};
            context.ChartDataCache.BarCharts.Add(cd);
            var p = new Paragraph();
            p.Inlines.Add(new Span(id));
            return p;
        }

        /// <summary>
        /// Unpacks the inputs object into the list-based overload.
        /// </summary>
        public static Paragraph GetWaterfallChart(ReportContext context, WaterfallChartInputs inputs)
        {
            return GetWaterfallChart(context, inputs.Categories, inputs.Values);
        }

        /// <summary>
        /// Always cached-data. The titles and the CadetBlue colour are fixed, and only the
        /// categories and values vary.
        /// </summary>
        public static Paragraph GetWaterfallChart(ReportContext context, List<string> categories, List<(string, double)> values)
        {
            var id = Guid.NewGuid().ToString();
            var cd = new WaterfallChartData
            {
                Id = id,
                Categories = categories,
                Values = values,
                ChartTitle = "Categorized Annual Savings",
                XAxisTitle = "Value Streams",
                YAxisTitle = "Annual Value",
                Color = Colors.CadetBlue
            };
            context.ChartDataCache.WaterfallCharts.Add(cd);
            var p = new Paragraph();
            p.Inlines.Add(new Span(id));
            return p;
        }

        /// <summary>
        /// A null series gives an empty paragraph. The optional units argument overrides the
        /// series' own units only in placeholder mode.
        /// </summary>
        public static Paragraph MakeDmap(ITimeSeries timeSeries, string tempDirectory, Size size, ReportContext context, string xtext = "Year", string ytext = "Hours", string units = null)
        {
            decimal max, min;

            if (timeSeries == null)
            {
                return new Paragraph();
            }

            if (!context.GenerateChartPlaceholders)
            {
                // keyWidth is taken off the chart width so the chart and the colour key together
                // fit the requested size.
                var keyWidth = 50.0;
                // The axes are fixed to 0–365 horizontally and 0–24 vertically, matching the
                // marked zone below, so the image spans the whole plot area.
                RadCartesianChart radCartesianChart = new RadCartesianChart
                {
                    HorizontalAxis = new LinearAxis
                    {
                        Minimum = 0,
                        Maximum = 365,
                        MajorStep = 30,
                        FontSize = context.Template.DocumentStyle.ChartFontSize
                    },
                    VerticalAxis = new LinearAxis
                    {
                        Minimum = 0,
                        Maximum = 24,
                        MajorStep = 6,
                        FontSize = context.Template.DocumentStyle.ChartFontSize
                    },
                    Width = size.Width - keyWidth,
                    Height = size.Height
                };

                var dmap = new DmapView
                {
                    TimeSeries = timeSeries,
                    Width = size.Width - keyWidth,
                    Height = size.Height
                };

                // Update must run before dmap.Dmap.Source is read for the ImageBrush fill below,
                // and before the key is taken.
                dmap.Update();

                radCartesianChart.Annotations.Add(new CartesianMarkedZoneAnnotation
                {
                    HorizontalAxis = radCartesianChart.HorizontalAxis,
                    VerticalAxis = radCartesianChart.VerticalAxis,
                    HorizontalFrom = 0.0,
                    HorizontalTo = 365.0,
                    VerticalFrom = 0.0,
                    VerticalTo = 24.0,
                    Fill = new ImageBrush(dmap.Dmap.Source)
                });

                //https://docs.telerik.com/devtools/silverlight/controls/chart/appearance/series-drawn-out-of-bounds
                ScatterPointSeries scatterSeriesToShowFullRange = new ScatterPointSeries();
                // Two points at opposite corners of the axis range force the chart to lay out the
                // full 0–365 by 0–24 area.
                scatterSeriesToShowFullRange.DataPoints.Add(new ScatterDataPoint { XValue = 0, YValue = 0 });
                scatterSeriesToShowFullRange.DataPoints.Add(new ScatterDataPoint { XValue = 365, YValue = 24 });
                // An empty point size keeps these range-forcing points from being drawn.
                scatterSeriesToShowFullRange.PointSize = Size.Empty;
                radCartesianChart.Series.Add(scatterSeriesToShowFullRange);

                var legend = dmap.Key;
                legend.BeginInit();
                legend.Width = keyWidth;
                // The key is set to 90% of the chart height.
                legend.Height = size.Height * 0.9;
                legend.FontSize = context.Template.DocumentStyle.ChartFontSize;

                Paragraph p = new Paragraph();
                p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(radCartesianChart, tempDirectory, 4));
                p.Inlines.Add(ImageUtils.ContinuousLegendToImageInline(legend, tempDirectory, 4));
                return p;
            }
            else
            {
                var id = Guid.NewGuid().ToString();
                // Minimum and maximum come from the series' own value range via
                // DetermineCleverExtrema. The same pair is used for the bitmap colours and stored
                // in the DmapData, so the saved picture and its recorded range agree.
                MathFunctions.DetermineCleverExtrema(timeSeries.Values.Min(), timeSeries.Values.Max(), out min, out max, false, -1);
                var chart = DmapChart.CreateBitmap(timeSeries, min, max, ColorScheme.Viridis);
                // The heat map and its key are written as PNGs named from the GUID
                // ("<id>-chart.png" and "<id>-legend.png") in tempDirectory, beside the cached
                // metadata.
                ImageUtils.WritePngImage(Path.Combine(tempDirectory, id + "-chart.png"), chart);
                var key = DmapChart.CreateKey(false, ColorScheme.Viridis);
                ImageUtils.WritePngImage(Path.Combine(tempDirectory, id + "-legend.png"), key);
                var dd = new DmapData
                {
                    Id = id, Units = units ?? timeSeries.Units, Minimum = (double) min, Maximum = (double) max, YText = ytext, XText = xtext
                };
                context.ChartDataCache.Dmaps.Add(dd);
                var p = new Paragraph();
                p.Inlines.Add(new Span(id));
                return p;
            }
        }

        /// <summary>
        /// Draws one line per dictionary entry. In rendered mode 300 units of width go to the
        /// legend and the chart gets the rest.
        /// </summary>
        private static Paragraph MakeMultiYearLineChart(Dictionary<string, ITimeSeries> timeSeries, string tempDirectory, Size size, ReportTemplate template, ReportContext context)
        {
            if (!context.GenerateChartPlaceholders)
            {
                var rightSide = 300.0; //for legend

                RadCartesianChart chart = new RadCartesianChart
                {
                    VerticalAxis = new LinearAxis {Title = "%", FontSize = template.DocumentStyle.ChartFontSize},
                    HorizontalAxis = new CategoricalAxis { Title = "years", FontSize = template.DocumentStyle.ChartFontSize, LabelInterval = 3}
                };

                var colorIndex = 0;
                foreach (var singleSeries in timeSeries)
                {
                    // Colours wrap back to the first palette entry after twelve series, as in
                    // GetStyleDictionary.
                    if (colorIndex >= ChartColors.Count)
                    {
                        colorIndex = 0;
                    }

                    // multiyearPlot is true, so points are placed by 1-based index rather than
                    // time. Different years then line up on the same x positions.
                    var lineSeries = MakeLineSeries(singleSeries, ChartColors[colorIndex++], true);
                    chart.Series.Add(lineSeries);
                    chart.LegendItems.Add(new LegendItem { Title = singleSeries.Key });
                }

                chart.Width = size.Width - rightSide;
                chart.Height = size.Height;

                Paragraph p = new Paragraph();
                p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(chart, tempDirectory, 4));
                p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(MakeLegend(chart, rightSide, template), tempDirectory, 4));
                return p;
            }
            else
            {
                var id = Guid.NewGuid().ToString();
                // The x range comes from the first series' value count. An empty dictionary yields
                // a default pair with a null Value, so the count falls back to 0 and there are no
                // categories.
                var xVals = timeSeries.FirstOrDefault().Value?.Values.Count ?? 0;
                var series = timeSeries.Keys.ToList();
                var categories = Enumerable.Range(1, xVals).Select(x => x.ToString()).ToList();
                // Each value becomes (series key, 1-based position as text, value), matching the
                // "1".."n" categories. For example, the third value of "Gas" becomes ("Gas", "3",
                // v).
                var values = timeSeries.SelectMany(kv => kv.Value.Values.Select((value, index) => (kv.Key, (index + 1).ToString(), (double) value))).ToList();
                var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.Item1, p => ChartColors[p.Item2 % ChartColors.Count]);
                var cd = new LineChartData { Id = id, Series = series, Categories = categories, Values = values, Colors = colors, XUnits = "years", YUnits = "%"};
                context.ChartDataCache.LineCharts.Add(cd);
                var p = new Paragraph();
                p.Inlines.Add(new Span(id));
                return p;
            }
        }

        /// <summary>
        /// Stroke and background share the given colour. A multiyear plot gets a 4.0 stroke and
        /// index-based categories starting at 1, while other plots get 1.0 and use each time step's
        /// Time.
        /// </summary>
        public static LineSeries MakeLineSeries(KeyValuePair<string, ITimeSeries> series, Color color, bool multiyearPlot = false)
        {
            LineSeries lineSeries = new LineSeries
            {
                LegendSettings = new SeriesLegendSettings { Title = series.Key },
                Style = new Style(typeof(LineSeries))
                {
                    Setters =
                    {
                        new Setter(CategoricalStrokedSeries.StrokeProperty, new SolidColorBrush(color)),
                        new Setter(CategoricalStrokedSeries.StrokeThicknessProperty, multiyearPlot ? 4.0 : 1.0),
                        new Setter(Control.BackgroundProperty, new SolidColorBrush(color))
                    }
                }
            };
            for (int index = 0; index < series.Value.TimeSteps.Count; index++)
            {
                TimeStepData timeStep = series.Value.TimeSteps[index];
                var category = multiyearPlot ? (object) (index + 1) : timeStep.Time;
                lineSeries.DataPoints.Add(new CategoricalDataPoint { Category = category, Value = (double) timeStep.Value });
            }
            return lineSeries;

        }

        /// <summary>
        /// Legend entries are deduplicated by Title, keeping the first. The legend takes the
        /// chart's height and the template's chart font size.
        /// </summary>
        public static RadLegend MakeLegend(this RadChartBase chart, double legendWidth, ReportTemplate template)
        {
            RadLegend legend = new RadLegend();
            legend.BeginInit();

            // Add the legend items to the legend
            legend.Items = new LegendItemCollection();
            chart.LegendItems.GroupBy(i => i.Title).ForEach(li => legend.Items.Add(li.First()));

            //use line breaks for the legend
            if (template.LegendLinebreaks)
            {
                // Wrapping aims for a break every 48 characters. At each target it searches up to
                // 10 positions backwards for a space to turn into a line break.
                var chunkSize = 10;
                var chunkLength = 48;
                foreach (var item in legend.Items)
                {
                    var i = chunkLength;
                    while (i < item.Title.Length)
                    {
                        bool moved = false;
                        // With a 60-character title and a space at 45, i starts at 48 and j tries
                        // 48, 47, 46, 45. The space at 45 becomes a newline, and i jumps to 45 +
                        // 48 = 93, past the end.
                        for (int j = i; j > i - chunkSize; j--)
                        {
                            if (item.Title[j] == ' ')
                            {
                                item.Title = item.Title.Remove(j, 1).Insert(j, Environment.NewLine);
                                moved = true;
                                i = j;
                                break;
                            }
                        }

                        // If the searched positions hold no space, a newline is inserted at the
                        // target position, splitting the word there.
                        if (!moved)
                        {
                            item.Title = item.Title.Insert(i, Environment.NewLine);
                        }

                        // The next target is measured from where this break was placed.
                        i += chunkLength;
                    }
                }
            }

            // Sets the dimensions of the legend control
            legend.Width = legendWidth;
            legend.Height = chart.Height;
            legend.FontSize = template.DocumentStyle.ChartFontSize;
            legend.EndInit(); ;
            return legend;
        }

        /// <summary>
        /// Rescales each series to percent of a reference value, and appends "(100%=reference
        /// units)" to its name, so the returned keys differ from the input keys.
        /// </summary>
        private static Dictionary<string, ITimeSeries> ConvertToPercents(this IEnumerable<KeyValuePair<string, ITimeSeries>> input)
        {
            var series = new Dictionary<string, ITimeSeries>();
            foreach (var kv in input)
            {
                // The reference is the first value if it is nonzero. Otherwise it is half the
                // maximum, or 1 when the maximum is also zero. For example, [0, 10, 40] gives
                // reference 20 and percents [0, 50, 200].
                var referenceValue = kv.Value.Values[0] == 0 ? kv.Value.Values.Max() == 0 ? (decimal) 1.0 : kv.Value.Values.Max() / (decimal) 2.0 : kv.Value.Values[0];
                var name = kv.Key + " (100%=" + DocumentUtils.FormatNumber(referenceValue, 3) + " " + kv.Value.Units + ")";
                var s = new SimpleTimeSeries(kv.Value.Values.Select(v => (v /referenceValue) * 100).ToList(), kv.Value.TimeStepSizeInMinutes, kv.Value.Name, kv.Value.Id, kv.Value.Units,
                    kv.Value.Year);
                series.Add(name, s);
            }
            return series;
        }

        /// <summary>
        /// Splits the series over ceil(count / maxSeriesPerChart) charts. With zero series
        /// numCharts is 0, but the range is empty, so the modulo never runs and no plots are
        /// returned.
        /// </summary>
        public static List<Paragraph> MakeLinePlots(Dictionary<string, ITimeSeries> timeSeries, string tempDirectory, Size size,
            ReportTemplate template, ReportContext context, int maxSeriesPerChart = 8)
        {
            List<Paragraph> plots = new List<Paragraph>();
            var seriesCount = timeSeries.Count;
            var numCharts = (int)Math.Ceiling((double)seriesCount / maxSeriesPerChart);
            var i = 0;
            // Group sizes come from dealing indices round-robin. With 10 series and a maximum of 8
            // there are 2 charts of 5 each.
            var chartIndices = Enumerable.Range(0, seriesCount).GroupBy(s => i++ % numCharts, s => s);
            var index = 0;
            foreach (var chart in chartIndices)
            {
                // The contents ignore the dealt index and take the next elements in dictionary
                // order from a running counter. So with 10 series the first chart holds elements
                // 0–4 and the second holds 5–9.
                var series = chart.Select(s => timeSeries.ElementAt(index++)).ToList();
                plots.Add(MakeMultiYearLineChart(series.ToDictionary(t => t.Key, t => t.Value), tempDirectory, size, template, context));
            }
            return plots;
        }

        /// <summary>
        /// Wraps a single name in a list for the list-based overload.
        /// </summary>
        public static List<Block> MakeMultiyearPlots(ReportContext context, string name, string title = null, int maxSeriesPerChart = 8)
        {
            return MakeMultiyearPlots(context, new List<string>{name}, title, maxSeriesPerChart);
        }

        /// <summary>
        /// When title is null, names must contain at least one entry to supply the default title.
        /// </summary>
        public static List<Block> MakeMultiyearPlots(ReportContext context, List<string> names, string title = null, int maxSeriesPerChart = 8)
        {
            List<Block> blocks = new List<Block>();
            if (title == null)
            {
                title = names[0];
            }
            // A series is selected when its key contains any given name as a substring and it is
            // not already in MultiyearPlotted. Overlapping names in later calls therefore skip
            // series that were already charted.
            var timeSeriesList = context.MultiyearTimeSeries.Where(i => names.Any(n => i.Key.Contains(n)) && context.MultiyearPlotted.All(p => p.Key != i.Key)).ToList();

            if (timeSeriesList.IsEmpty()) return blocks;

            // Series are recorded as plotted before any chart is built, so they stay marked even
            // if no plot comes back.
            timeSeriesList.ForEach(t => context.MultiyearPlotted.Add(t.Key, t.Value));

            var plots = GetMultipleLinePlots(context, timeSeriesList, maxSeriesPerChart);

            if (plots.IsEmpty()) return blocks;

            // The heading and the first plot are kept together as non-breaking blocks. The
            // remaining plots follow as plain blocks.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(title + " Multiyear Trends (Percent of First Year Value)", context.Template.DocumentStyle.SubHeadingFontSize, false),
                plots[0]));
            plots.RemoveAt(0);
            blocks.AddRange(plots);
            return blocks;
        }

        private static List<Paragraph> GetMultipleLinePlots(ReportContext context, List<KeyValuePair<string, ITimeSeries>> timeSeriesList,
            int maxSeriesPerChart)
        {
            // Series are converted to percents first. Each chart is 90% of the paper width and 250
            // high.
            return MakeLinePlots(ConvertToPercents(timeSeriesList), context.TempDirectory,
                new Size(context.Template.DocumentStyle.PaperSize.Width * 0.9, 250), context.Template, context, maxSeriesPerChart);
        }

        /// <summary>
        /// Returns one paragraph per chart that the hourly view provides. In rendered mode each
        /// paragraph also holds a 250-wide legend image.
        /// </summary>
        public static List<Paragraph> GetTimeSeriesPlots(HourlyView hourlyView, ReportContext context)
        {
            List<Paragraph> images = new List<Paragraph>();
            if (!context.GenerateChartPlaceholders)
            {
                // The view is measured, arranged and laid out at its desired size before its
                // charts are read, so they have a laid-out size to render from.
                hourlyView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                hourlyView.Arrange(new Rect(hourlyView.DesiredSize));
                hourlyView.UpdateLayout();

                foreach (RadCartesianChart chart in hourlyView.GetReportChart(context))
                {
                    Paragraph p = new Paragraph();
                    p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(chart, context.TempDirectory, 4));
                    p.Inlines.Add(ImageUtils.FrameworkElementToImageInline(ChartUtils.MakeLegend(chart, 250, context.Template), context.TempDirectory, 4));
                    images.Add(p);
                }
            }
            else
            {
                // In placeholder mode each plot's data gets its own GUID before it is cached,
                // matching the Span text.
                foreach (var chartData in ChartUtils.GetDataFromTimeSeriesView(hourlyView))
                {
                    var id = Guid.NewGuid().ToString();
                    chartData.Id = id;
                    context.ChartDataCache.TimeSeriesCharts.Add(chartData);
                    var p = new Paragraph();
                    p.Inlines.Add(new Span(id));
                    images.Add(p);
                }
            }
            return images;
        }

        /// <summary>
        /// Lazily yields data for the top plot, then the bottom plot, skipping any plot without
        /// data. The view's DataContext must be a TimeSeriesViewModel.
        /// </summary>
        private static IEnumerable<TimeSeriesChartData> GetDataFromTimeSeriesView(HourlyView tsv)
        {
            var vm = tsv.DataContext as TimeSeriesViewModel;
            if (vm.TopPlot.HasData)
            {
                yield return GetDataFromTimeSeriesViewPlot(vm, vm.TopPlot);
            }
            if (vm.BottomPlot.HasData)
            {
                yield return GetDataFromTimeSeriesViewPlot(vm, vm.BottomPlot);
            }
        }

        /// <summary>
        /// Values, and colours keyed by series name, require distinct names among the selected
        /// series. Units come from the first selected series, or an empty string if none is
        /// selected. The date range is the view model's visible range.
        /// </summary>
        private static TimeSeriesChartData GetDataFromTimeSeriesViewPlot(TimeSeriesViewModel vm, HourlyPlotViewModel plot)
        {
            var series = plot.SelectedSeries.Select(x => x.Name).ToList();
            var values = plot.SelectedSeries.ToDictionary(x => x.Name, x => x.SelectedData.TimeSteps.Select(ts => (ts.Time, (double) ts.Value)).ToList());
            var colors = plot.SelectedSeries.ToDictionary(x => x.Name, x => x.Color);
            var units = plot.SelectedSeries.Select(x => x.Units).FirstOrDefault() ?? "";
            return new TimeSeriesChartData
            {
                Series = series, Values = values, Units = units, Colors = colors, StartDate = vm.FirstVisibleDate, EndDate = vm.LastVisibleDate
            };
        }
    }
}
