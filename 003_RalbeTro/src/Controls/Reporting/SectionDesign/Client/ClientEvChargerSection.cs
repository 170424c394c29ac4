/*
 * Builds the client-report chapter on EV charging. It yields one document section per charger in
 * the calculated problem, and each section holds summary sentences, a metrics table, a
 * vehicle-population table, an average weekday/weekend daily chart and a monthly energy chart. A
 * time-series plot section can follow these. All per-charger figures come from one results view
 * model that the constructor builds from the proposed system's optimization case. The lists of
 * that view model are indexed by the same position as the problem's EvChargers list. The chart
 * helpers do not draw anything: they add a BarChartData entry to the context's chart cache and
 * return a paragraph holding only that entry's generated id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using Paragraph = Telerik.Windows.Documents.Model.Paragraph;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientEvChargerSection : TimeSeriesReportSection
    {
        /// <summary>
        /// Shared by the summary, daily-chart and monthly-chart code; its annual, weekday, weekend
        /// and monthly lists are all read by charger position.
        /// </summary>
        private EvChargingResultsViewModel _resultsViewModel;

        public ClientEvChargerSection(ReportContext context) : base(context, false)
        {
            _resultsViewModel = new EvChargingResultsViewModel(context.ProposedSystemResults.OptimizationCase, true, 0);
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // Loops by index rather than foreach because the same index selects the matching entry
            // in the view model's lists. As this is an iterator, each section is built only when
            // the caller enumerates it.
            for (int i = 0; i < context.Homer.CalculatedProblem.EvChargers.Count; i++)
            {
                var charger = context.Homer.CalculatedProblem.EvChargers[i];
                yield return DocumentUtils.MakeSection("EV Charging Load: " + charger.Name, GetEvSummary(i, context), context, true,
                    new ClientHeaderData() { SectionName = this.Name });
            }

            // Comes after all charger sections and only when the plot designer's IncludeInReport
            // flag is set; it reads the Context property, not the parameter.
            if (TimeSeriesPlotDesignerViewModel.IncludeInReport)
            {
                yield return DocumentUtils.MakeSection("EV Charging Time Series", GetTimeSeriesPlots(Context), Context, false,
                    new ClientHeaderData() { SectionName = this.Name });
            }
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // The section is included only when served EV energy is strictly positive; the problem
            // argument is not consulted.
            return result.AnnualElectricConsumption.EvChargerServed.Value > 0;
        }

        public override string Name => "EV Charging";

        private IEnumerable<Block> GetEvSummary(int chargerIndex, ReportContext context)
        {
            // Blocks until the view model's data-ready task completes, so the lists below are read
            // only after it. Because the method is an iterator, this wait happens on first
            // enumeration, not when GetSection is called.
            _resultsViewModel.WhenDataReady().Wait();
            var style = context.Template.DocumentStyle;
            var metrics = _resultsViewModel.AnnualResultsList[chargerIndex];
            var evCharger = context.Homer.CalculatedProblem.EvChargers[chargerIndex];
            // N0 rounds to whole numbers with culture-dependent group separators, so 12345.6 shows
            // as 12,346 in an English culture.
            yield return MakePlainParagraph(
                $"The annual energy consumption of this EV depot is {metrics.EnergyServed:N0} kWh and the peak load is {metrics.PeakPower:N0} kW.");
            yield return GetEvChargingTable(metrics, style);

            var sessionsText = $"The {metrics.AverageSessionsPerDay:N1} charging sessions per day are supplied through {evCharger.PlugQuantity} chargers, each capable of providing {evCharger.MaxPowerPerPlug:N1} kW maximum power output.";
            // The missed-session sentence is appended only when the daily average is above zero.
            if (metrics.MissedSessionsPerDay > 0)
            {
                sessionsText += $" An average of {metrics.MissedSessionsPerDay:N1} potential users per day left without charging because all chargers were occupied when they arrived.";
            }
            yield return MakePlainParagraph(sessionsText);
            var evTableText = "";
            // Only deferrable chargers get the session-duration sentence ahead of the lead-in text
            // for the population table.
            if (evCharger is DeferrableCharger depot)
            {
                evTableText += $"The average session duration is {depot.DurationMeanHours} hours. ";
            }
            evTableText += "The electric vehicles served by this depot have the following charging characteristics:";
            // Empty text becomes a single-space paragraph in MakePlainParagraph, which gives a
            // blank spacer line here.
            yield return MakePlainParagraph("");
            yield return MakePlainParagraph(evTableText);
            yield return GetEvPopulationTable(evCharger, style);
            yield return MakePlainParagraph("");

            // Centred caption with the charger's abbreviation, placed above the daily and monthly
            // charts.
            yield return new Paragraph()
            {
                Inlines = {new Span($"EV Load served: {evCharger.Abbreviation}")},
                TextAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center
            };
            yield return MakePlainParagraph("");
            yield return GetDayGraph(chargerIndex);
            yield return MakePlainParagraph("");
            yield return GetMonthlyGraph(chargerIndex);

        }

        private Paragraph MakePlainParagraph(string text)
        {
            // Null or empty text is replaced by one space, so every spacer paragraph still holds a
            // non-empty span.
            if (string.IsNullOrEmpty(text))
            {
                text = " ";
            }
            return new Paragraph()
                {
                    Inlines = { new Span(text) }
                };
        }

        private Table GetEvChargingTable(EvChargerAnnualResultsMetrics metrics, DocumentStyleInfo style)
        {
            // Each tuple becomes one label/value row. Energy is divided by 1000 to go from kWh to
            // MWh, so 250000 kWh shows as 250 MWh. Unitless rows pass a single space as unit.
            List<(string name, decimal value, string unit)> items
                = new List<(string name, decimal value, string unit)>
                {
                    ("Annual Energy Served", metrics.EnergyServed / 1000, "MWh"),
                    ("Peak Load", metrics.PeakPower, "kW"),
                    ("Energy per Session", metrics.AverageEnergyPerSession, "kWh"),
                    ("Charging Sessions per Day", metrics.AverageSessionsPerDay, " "),
                    ("Charging Sessions per Year", metrics.NumberOfSessions, " "),
                    ("Average Missed Sessions per Day", metrics.MissedSessionsPerDay, " "),
                    ("Utilization Factor", metrics.UtilizationFactorPercent, "%")
                };
            // The duration row is appended last and only for deferrable chargers, so these tables
            // have one more row than others.
            if (metrics.EvCharger is DeferrableCharger depot)
            {
                items.Add(("Average Session Duration", depot.DurationMeanHours, "hr"));
            }
            // This table has no header row, so the colouring call below uses the default headerRow
            // = false.
            var t = new Table();
            foreach (var item in items)
            {
                t.AddRow(
                    new TableRow()
                    {
                        Cells =
                        {
                            TableUtils.PlainTextCell(item.name, style.TableTextStyle),
                            TableUtils.MakeCell(item.value, item.unit, false, Colors.White, style.TableTextStyle)
                        }
                    });
            }

            t.StyleName = style.TableStyleName;
            // Runs after the style name is set and overwrites every cell background with the
            // alternating row colours.
            SetTableRowColors(t);
            return t;
        }

        /// <summary>
        /// Alternates two backgrounds row by row, starting with the first colour on row 0, so rows
        /// 0, 2, 4 match and rows 1, 3 match. With headerRow set, row 0 is then recoloured with the
        /// header colour. Data rows keep the alternation counted from the header, so the first data
        /// row gets the second colour.
        /// </summary>
        private void SetTableRowColors(Table table, bool headerRow = false)
        {
            Color headerRowColor = Color.FromRgb(200, 207, 214);
            var colors = new List<Color>() { Color.FromRgb(219, 227, 227), Color.FromRgb(249, 250, 251) };
            var i = 0;
            foreach (TableRow row in table.Rows)
            {
                // The modulo cycles the counter over the two colours: 0→first, 1→second, 2→first.
                var rowColor = colors[i++ % colors.Count];
                foreach (TableCell cell in row.Cells)
                {
                    cell.Background = rowColor;
                }
            }

            if (headerRow)
            {
                table.Rows.First.Cells.ForEach(c => { c.Background = headerRowColor; });
            }
        }

        private Table GetEvPopulationTable(EvCharger evCharger, DocumentStyleInfo style)
        {
            var table = new Table
            {
                Rows =
                {
                    new TableRow
                    {
                        // The last header depends on charger type: deferrable chargers list
                        // required energy, all others list charging duration.
                        Cells =
                        {
                            TableUtils.TableHeaderTextCell("Name"),
                            TableUtils.TableHeaderTextCell("Percentage of EV Population"),
                            TableUtils.TableHeaderTextCell("Maximum Charging Power per EV"),
                            TableUtils.TableHeaderTextCell(evCharger is DeferrableCharger ? "Average Required Energy" : "Average Charging Duration")
                        }
                    }
                }
            };
            // Frequencies need not add up to 1 or 100. Each row shows its share of this sum, so
            // frequencies 3 and 1 give 75% and 25%.
            var sumFreq = evCharger.ElectricVehiclePopulation.Sum(ev => ev.Frequency);
            foreach (var ev in evCharger.ElectricVehiclePopulation)
            {
                // Any population entry that is not EvDeferrableProperties is treated as
                // EvFastChargeProperties. The unit on the next line follows the same test: kWh for
                // energy, min for duration.
                var value = ev is EvDeferrableProperties sched ? sched.AverageEnergyRequired : ((EvFastChargeProperties)ev).AverageChargingDuration;
                var unit = ev is EvDeferrableProperties ? "kWh" : "min";
                table.Rows.Add(new TableRow
                {
                    Cells =
                    {
                        TableUtils.PlainTextCell(ev.Name),
                        TableUtils.MakeCell(ev.Frequency / sumFreq * 100, "%", false, Colors.White, style.TableTextStyle),
                        TableUtils.MakeCell(ev.MaxPower, "kW", false, Colors.White, style.TableTextStyle),
                        TableUtils.MakeCell(value, unit, false, Colors.White, style.TableTextStyle)
                    }
                });
            }
            table.StyleName = style.TableStyleName;
            SetTableRowColors(table, true);
            return table;
        }

        /// <summary>
        /// Heat map 90% of the paper width and 400 units high, with day of year on one axis and
        /// hour of day on the other.
        /// </summary>
        private Paragraph GetAnnualPlot(TimeSeriesColumn totalServed, DocumentStyleInfo style)
        {
            return ChartUtils.MakeDmap(totalServed, Context.TempDirectory,
                new System.Windows.Size(style.PaperSize.Width * 0.9, 400), Context, "Day of Year", "Hour of Day");
        }

        private Paragraph GetDayGraph(int i)
        {
            // The timestep length turns a profile step index into an hour of day: step × minutes /
            // 60. Step 5 with 15-minute steps gives 1.25 h.
            int tsMinutes = Context.Homer.CalculatedProblem.SimulationParameters.SystemControl.TimestepInMinutes;
            var data = new List<DayItem>();
            // All weekday points are added before weekend points, one point per profile step.
            data.AddRange(_resultsViewModel.WeekdayProfile[i].Select((x, step) => new DayItem()
            { Weekday = true, Hour = (decimal)(step * tsMinutes) / 60, Value = x }));
            data.AddRange(_resultsViewModel.WeekendProfile[i].Select((x, step) => new DayItem()
            { Weekday = false, Hour = (decimal)(step * tsMinutes) / 60, Value = x }));
            return GetDayBarChart(data, Context, "Hour", "Average Charging Power (kW)", "Average Daily Profile: " + Context.Homer.CalculatedProblem.EvChargers[i].Name);
        }

        private static Paragraph GetDayBarChart(List<DayItem> data, ReportContext context,
            string xtext, string ytext, string title)
        {
            // The generated id ties the cached chart data to the placeholder paragraph returned at
            // the end.
            var id = Guid.NewGuid().ToString();

            var series = new List<string> { "Weekday", "Weekend" };
            // Adds the fractional hour to a fixed midnight and formats it as HH:mm, so 1.25
            // becomes "01:15". The date only carries the time, and an hour of 24 or more would
            // wrap to an earlier label.
            Func<DayItem, string> categorySelector = x =>
            {
                DateTime time = new DateTime(2020, 1, 1);
                time = time.AddHours((double)x.Hour);
                return time.ToString("HH:mm");
            };
            // Distinct keeps first-seen order, so the categories follow the weekday steps. Weekend
            // points reuse those labels when both profiles have the same step length.
            var categories = data.Select(categorySelector).Distinct().ToList();

            var values = data.Select(x => (
                series: x.Weekday ? "Weekday" : "Weekend",
                category: categorySelector(x),
                value: (double)x.Value)).ToList();


            Dictionary<string, Color> colors = new Dictionary<string, Color>()
            {
                {"Weekday", Colors.IndianRed},
                {"Weekend", Colors.CornflowerBlue},
            };

            var barChartData = new BarChartData
            {
                Id = id,
                Title = title,
                Series = series,
                Categories = categories,
                Values = values,
                Colors = colors,
                XText = xtext,
                YText = ytext,
                Height = 100,
                Grouping = BarChartData.SeriesGrouping.Clustered
            };

            // The chart is only registered in the shared cache; the paragraph below carries just
            // its id as text.
            context.ChartDataCache.BarCharts.Add(barChartData);

            var paragraph = new Paragraph() { Inlines = { new Span(id) } };
            return paragraph;
        }

        /// <summary>
        /// One bar of the daily chart: whether it belongs to the weekday or weekend series, the
        /// hour of day, and the average power.
        /// </summary>
        struct DayItem
        {
            public bool Weekday;
            public decimal Hour;
            public decimal Value;
        }

        private Paragraph GetMonthlyGraph(int i)
        {
            // Profile position j picks the month name from the current culture, so entry 0 is
            // January. Values are divided by 1000, turning kWh into MWh.
            var data = _resultsViewModel.MonthlyProfile[i].Select((x, j) => new BarItem()
            {
                Month = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames[j],
                Series = "Total",
                Value = x / 1000
            }).ToList();
            return GetMonthlyBarChart(data, Context, " ", "Energy Served (MWh)", "Monthly Total: " + Context.Homer.CalculatedProblem.EvChargers[i].Name);
        }

        private static Paragraph GetMonthlyBarChart(List<BarItem> data, ReportContext context,
            string xtext, string ytext, string title)
        {
            var id = Guid.NewGuid().ToString();

            // Series and categories come from the data in first-seen order. GetMonthlyGraph always
            // passes the single series "Total".
            var series = data.Select(x => x.Series).Distinct().ToList();
            var categories = data.Select(x => x.Month).Distinct().ToList();

            var values = data.Select(x => (
                series: x.Series,
                category: x.Month,
                value: (double)x.Value)).ToList();

            // Each series gets a colour by its position, wrapping round ChartUtils.ChartColors
            // when there are more series than colours.
            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.s, p => ChartUtils.ChartColors[p.i % ChartUtils.ChartColors.Count]);

            var barChartData = new BarChartData
            {
                Id = id,
                Title = title,
                Series = series,
                Categories = categories,
                Values = values,
                Colors = colors,
                XText = xtext,
                YText = ytext,
                Height = 100,
                Grouping = BarChartData.SeriesGrouping.Clustered
            };

            context.ChartDataCache.BarCharts.Add(barChartData);

            var paragraph = new Paragraph() { Inlines = { new Span(id) } };
            return paragraph;
        }

        struct BarItem
        {
            public string Month;
            public string Series;
            public decimal Value;
        }

        protected override List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase)
        {
            return null;
        }
    }
}
