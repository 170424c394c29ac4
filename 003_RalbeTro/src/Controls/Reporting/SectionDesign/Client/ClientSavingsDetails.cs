/*
 * Builds the client report's "Savings Details" section from the proposed and base-case simulation
 * results. The section holds up to four numbered subsections: utility bill savings, demand
 * response programs, resilience and reliability. Each subsection is a stream of Telerik document
 * blocks produced lazily by an iterator. Charts are not drawn here: each chart method adds a
 * LineChartData entry to the context's chart cache and returns a paragraph whose only text is that
 * entry's GUID, so the placeholder and the cache entry must keep the same id. Grey explanatory
 * boxes are all built by MakeGreyTextBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using RalbeTro.Utils;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Results;
using SelnoVel;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    /// <summary>
    /// Report section whose content depends on which outage, demand-response and utility settings
    /// are present in the proposed system's first result problem.
    /// </summary>
    public class ClientSavingsDetails : ReportSection
    {
        public override string Name => "Savings Details";

        public ClientSavingsDetails(ReportContext context) : base(context)
        {
        }

        /// <summary>
        /// Each subsection is yielded only if its data exists, and index is incremented only when
        /// one is yielded, so numbering stays contiguous: with no utility but both outage types,
        /// the headings read "1. Resilience" and "2. Reliability". Only the first subsection passes
        /// true as the fourth MakeSection argument.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // First() throws if ResultProblems is empty, so this section needs at least one result
            // problem.
            var resultProblem = context.ProposedSystemResults.DetailedResults.ResultProblems.First();
            int index = 1;
            if (context.ProposedSystemResults.OptimizationCase.Result.HasUtility)
            {
                yield return DocumentUtils.MakeSection($"{index++}. Utility Bill Savings", GetUtilityProposalSummary(),
                    context, true, new ClientHeaderData { SectionName = "Savings Details" });
            }

            if (resultProblem.SimulationParameters.DemandResponseEvents.Any())
            {
                yield return DocumentUtils.MakeSection($"{index++}. Demand Response Programs", GetDemandResponseSummaryTables(),
                    context, false, new ClientHeaderData { SectionName = "Savings Details" });
            }

            if (resultProblem.SimulationParameters.OutageSettings.MultidayOutages.HasOutages)
            {
                yield return DocumentUtils.MakeSection($"{index++}. Resilience", GetResilienceProposalSummary(), context,
                    false,
                    new ClientHeaderData { SectionName = "Savings Details" });
            }

            if (resultProblem.SimulationParameters.OutageSettings.ReliabilityOutages.HasOutages)
            {
                yield return DocumentUtils.MakeSection($"{index++}. Reliability", GetReliabilityProposalSummary(), context,
                    false,
                    new ClientHeaderData { SectionName = "Savings Details" });
            }
        }

        /// <summary>
        /// The comparison is by reference, not by value: the section is included whenever the
        /// proposed and base cases are distinct objects, even if their contents match. Neither
        /// parameter is read.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, BelviNia.Model.SolviVelblem problem)
        {
            return !ReferenceEquals(Context.ProposedSystemResults.OptimizationCase, Context.BaseCaseResults.OptimizationCase);
        }

        /// <summary>
        /// The explicit casts throw InvalidCastException if the first utility's model is not a
        /// GenabilityUtilityModel or the template is not a ClientReportTemplate. The blocks are
        /// yielded in reading order: intro sentence, grey explainer, savings table, then base and
        /// proposed architecture lines.
        /// </summary>
        public IEnumerable<Block> GetUtilityProposalSummary()
        {
            var utility = (GenabilityUtilityModel)Context.ProposedSystemResults.DetailedResults.ResultProblems[0]
                .Utilities[0].Model;
            yield return new Paragraph(new Span($"The facility at {((ClientReportTemplate)Context.Template).ProjectLocation} is served by {utility.Tariff.LseName}. The electricity tariff plan you are currently on is the {utility.Tariff.TariffName}."));
            yield return GetElectricBillGreyBox();
            yield return new Paragraph();
            yield return new Paragraph(new Span("Your annual utility bills and savings by category:"));
            yield return GetSavingsBreakdownTable();
            yield return new Paragraph();
            yield return new Paragraph(new Span("Current System: ") { FontWeight = FontWeights.Bold },
                new Span(GetArchitectureString(Context.BaseCaseResults.OptimizationCase.ResultSummary)));
            yield return new Paragraph(new Span("Proposed System: ") { FontWeight = FontWeights.Bold },
                new Span(GetArchitectureString(Context.ProposedSystemResults.OptimizationCase.ResultSummary)));
        }


        /// <summary>
        /// Wraps three fixed paragraphs in the shared grey box; the two numbered items are indented
        /// half an inch past the bold heading.
        /// </summary>
        private Block GetElectricBillGreyBox()
        {
            return MakeGreyTextBlock(
                new Paragraph(new Span("Your monthly electricity bill has two main parts:")
                {
                    FontWeight = FontWeights.Bold
                })
                {
                    SpacingAfter = Unit.PointToDip(12),
                    SpacingBefore = Unit.PointToDip(6),
                    LeftIndent = Unit.PointToDip(6)
                },
                new Paragraph(new Span("1) Energy charges for the total amount of electricity you consume."))
                {
                    LeftIndent = Unit.InchToDip(0.5),
                    SpacingAfter = Unit.PointToDip(12)
                },
                new Paragraph(
                        new Span(
                            "2) Demand charges—for “peak usage.” If your facility tends to use a lot of power over short periods, your demand charges will comprise a larger part of your bill. If you use power at a more consistent rate throughout the month, your demand charges will generally comprise a smaller part of your bill. Demand charges make up a significant portion of commercial and industrial customers’ total electricity costs: typically, between 30 and 70 %."))
                    { LeftIndent = Unit.InchToDip(0.5), SpacingAfter = Unit.PointToDip(6) }
            );
        }


        /// <summary>
        /// Turns the result's component lists into an English phrase that always starts with
        /// "Grid-Connection". A component type counts only when at least one non-null entry has a
        /// positive size, capacity or quantity. Null entries make the lifted comparison false, so
        /// they are ignored.
        /// </summary>
        private string GetArchitectureString(BelviNia.Model.Results.ResultSummary result)
        {
            List<string> architecture = new List<string> { "Grid-Connection" };
            if (result.PVs.Any(pv => pv?.Size > 0d))
            {
                architecture.Add("Solar");
            }

            if (result.Generators.Any(g => g?.Size > 0f))
            {
                architecture.Add("Generator");
            }

            if (result.Storage.Any(s => s?.NominalCapacity > 0f))
            {
                architecture.Add("Storage");
            }

            if (result.WindTurbines.Any(w => w?.Quantity > 0))
            {
                architecture.Add("Wind Turbine");
            }

            // With no components beyond the grid, the plain word is returned and no joining is
            // needed.
            if (architecture.Count == 1)
                return architecture[0];

            StringBuilder sb = new StringBuilder();
            // Two items are joined with " and ", as in "Grid-Connection and Solar". Three or more
            // get commas including one before "and". For example, Grid, Solar and Storage: i=0
            // gives "Grid-Connection, ", i=1 gives "Solar, ", i=2 gives "and Storage".
            for (int i = 0; i < architecture.Count; i++)
            {
                if (i == architecture.Count - 1)
                    sb.Append("and ");

                sb.Append(architecture[i]);

                if (i < architecture.Count - 1)
                    sb.Append(architecture.Count > 2 ? ", " : " ");
            }



            return sb.ToString();
        }

        /// <summary>
        /// Lays the comparison out sideways: each utility category becomes a column, and the four
        /// rows are category titles, base case, proposed case and annual savings. Each row starts
        /// with its own label cell, so the title row's first cell is left blank.
        /// </summary>
        private Table GetSavingsBreakdownTable()
        {
            // The view model pairs the proposed case's first result model and time series with the
            // base case's first result model. From it, only CompareViewModels is used here.
            UtilityResultsViewModel utilityResultsViewModel =
                new UtilityResultsViewModel(
                    Context.ProposedSystemResults.DetailedResults.ResultModels[0],
                    Context.ProposedSystemResults.DetailedResults.TimeSeries[0], Context.ProposedSystemResults.OptimizationCase,false,
                    Context.BaseCaseResults.DetailedResults.ResultModels[0],
                    null, Context.Homer.CalculatedProblem.SimulationParameters.SystemControl.Year);

            TableRow titleRow = new TableRow { Cells = { TableUtils.PlainTextCell(string.Empty) } };
            TableRow baseRow = new TableRow { Cells = { TableUtils.PlainTextCell("Base Case") } };
            TableRow proposedRow = new TableRow { Cells = { TableUtils.PlainTextCell("Proposed Case") } };
            TableRow savingsRow = new TableRow { Cells = { new TableCell { Blocks = { new Paragraph(new Span("Annual Savings") { FontWeight = FontWeights.Bold}) } } } };

            // Show rows with nonzero values first
            if (PopulateSavingsRows(titleRow, baseRow, proposedRow, savingsRow,
                utilityResultsViewModel.CompareViewModels))
            {
                // The first call returns true only when it added no column, meaning every category
                // is zero in both cases. This second call then adds all categories, so the table
                // is never left with only label cells.
                PopulateSavingsRows(titleRow, baseRow, proposedRow, savingsRow,
                    utilityResultsViewModel.CompareViewModels, false);
            }

            // Color all the cells
            SetRowColor(titleRow, Color.FromRgb(165, 165, 165)); //A5A5A5
            // Base and savings rows share the same shade, and the proposed row sits between them
            // in a lighter one.
            SetRowColor(baseRow, Color.FromRgb(225, 225, 225));
            SetRowColor(proposedRow, Color.FromRgb(250, 250, 250));
            SetRowColor(savingsRow, Color.FromRgb(225, 225, 225));
            var table = new Table
            {
                Rows =
                {
                    titleRow, baseRow, proposedRow, savingsRow
                }
            };
            return table;
        }

        /// <summary>
        /// Appends one column per category to all four rows at once, so the rows always keep the
        /// same cell count. With hideZeros true, a category is skipped only when both Base and
        /// Current are zero. The savings cell shows Difference as computed by the view model, in
        /// bold.
        /// </summary>
        private static bool PopulateSavingsRows(TableRow titleRow, TableRow baseRow, TableRow proposedRow,
            TableRow savingsRow, List<UtilityCompareViewModel> urvmCompareViewModels, bool hideZeros = true)
        {
            bool allZeroRow = true;
            foreach (var row in urvmCompareViewModels.Where(x => (x.Base != 0 || x.Current != 0) || !hideZeros))
            {
                titleRow.Cells.Add(TableUtils.PlainTextCell(row.Name));
                baseRow.Cells.Add(TableUtils.PlainCostCell(row.Base));
                proposedRow.Cells.Add(TableUtils.PlainCostCell(row.Current));

                string difference = TableUtils.PlainCost(row.Difference);
                savingsRow.Cells.Add(new TableCell
                {
                    Blocks =
                    {
                        new Paragraph(new Span(difference) { FontWeight = FontWeights.Bold })
                    }
                });
                allZeroRow = false;
            }
            
            // True means nothing was appended. For example, three categories that are all zero
            // return true on the hideZeros pass, and the caller then repeats with hideZeros false.
            return allZeroRow;
        }

        /// <summary>
        /// Sets both fill and a 3-wide white single border on every cell, replacing any borders
        /// already there.
        /// </summary>
        private static void SetRowColor(TableRow row, Color color)
        {
            foreach (var cell in row.Cells)
            {
                cell.Background = color;
                cell.Borders = new TableCellBorders(new Border(3, BorderStyle.Single, Colors.White));
            }
        }



        /// <summary>
        /// For each demand response program, yields a heading, a summary sentence with the
        /// program's total revenue, and a table with one row per event. The grey explainer is
        /// yielded once before all programs.
        /// </summary>
        public IEnumerable<Block> GetDemandResponseSummaryTables()
        {
                
            // The EV charging view model is built only when the calculated problem has EV
            // chargers; otherwise null is passed as evvmIn.
            EvChargingResultsViewModel evvm = null;

            if (Context.Homer.CalculatedProblem.EvChargers.Any())
            {
                evvm = new EvChargingResultsViewModel(Context.ProposedSystemResults.OptimizationCase);
            }

            var vm = new DemandResponseResultsViewModel(Context.ProposedSystemResults.FirstYearResults,
                Context.ProposedSystemResults.DetailedResults.TimeSeries[0],
                Context.ProposedSystemResults.DetailedResults.ResultProblems[0], evvmIn: evvm);

            yield return GetDemandResponseGreyBlock();
            // Events are grouped by ProgramName, so each group is non-empty and programEvents[0]
            // below always exists.
            var events = vm.Events.GroupBy(e => e.ProgramName);
            var s = Context.Template.DocumentStyle.TableTextStyle;

            // Two alternating row fills used for the event tables; the header colour below
            // overrides the first row afterwards.
            List<Color> rowColors = new List<Color>
            {
                Color.FromRgb(Convert.ToByte("db",16), Convert.ToByte("e3",16), Convert.ToByte("e3",16)),
                Color.FromRgb(Convert.ToByte("f9",16), Convert.ToByte("fa",16), Convert.ToByte("fb",16)),
            };

            Color headerRowColor = Color.FromRgb(Convert.ToByte("c8",16), Convert.ToByte("cf",16), Convert.ToByte("d6",16));
            foreach (IGrouping<string, EventDefinition> group in events)
            {
                List<EventDefinition> programEvents = group.ToList();

                yield return new Paragraph(new Span($"\n Demand Response Program: {group.Key}"))
                {
                    Style = Context.Template.DocumentStyle.PageTitleStyle,
                    SpacingAfter = Unit.PointToDip(6),
                };

                // Same cast as in the utility summary; it throws if the first utility model has
                // another type.
                var utility = (GenabilityUtilityModel)Context.ProposedSystemResults.DetailedResults.ResultProblems[0]
                    .Utilities[0].Model;
                decimal totalDrRevenue = 0;


                // Revenue for the program is found by pointing the view model at each event in
                // turn: SelectedIndex is set to the event name's position in DisplayEvents, then
                // EstimatedDemandReductionRevenue is read and added. The property is read after
                // each assignment, so this order has to be kept.
                foreach (var e in programEvents)
                {
                    vm.SelectedIndex = vm.DisplayEvents.ToList().FindIndex(x => x == e.Name);
                    totalDrRevenue += vm.EstimatedDemandReductionRevenue;
                }


                // Incentive rate and required duration are taken from the program's first event
                // only, while the revenue figure is the sum over all its events.
                yield return new Paragraph(
                    new Span($"{utility.Tariff.LseName} offers an incentive of "),
                    new Span($"{programEvents[0].DemandIncentive.FormatCost()} for every kW" ) { FontWeight = FontWeights.Bold },
                    new Span($" reduced. You are required to reduce your consumption for a period of {programEvents[0].Duration.TotalHours.FormatNumber(2)} hours when notified by the utility. Signing up for this program leads to a total revenue of "),
                    new Span($"{totalDrRevenue.FormatCost()}"){ FontWeight = FontWeights.Bold },
                    new Span($". Below are the demand response events that occur in a year, and the revenue incurred by reducing your facility’s peak during each one of them.")
                ) { SpacingAfter = Unit.PointToDip(6) };

                Table tableLayout = new Table
                {
                    StyleName = Context.Template.DocumentStyle.TableStyleName,
                    Rows =
                    {
                        new TableRow
                        {
                            Cells = {
                                TableUtils.PlainTextCell("Event Date", s),
                                TableUtils.PlainTextCell("Reduction (kW)", s),
                                TableUtils.PlainTextCell($"Revenue ({Context.ProposedSystemResults.CurrencySymbol})", s)
                            }
                        }
                    }
                };
                // Uses the same select-then-read pattern as the revenue loop. The reduction column
                // is the peak of the selected event's baseline load minus its bid limit, and the
                // revenue column is that event's estimated revenue.
                foreach (var e in programEvents)
                {
                    vm.SelectedIndex = vm.DisplayEvents.ToList().FindIndex(x => x == e.Name);
                    tableLayout.AddRow(new TableRow()
                    {
                        Cells =
                        {
                            TableUtils.PlainTextCell(vm.SelectedEvent.StartTime.ToString("ddd dd MMM hh:mm tt"),s),
                            TableUtils.PlainNumberCell(vm.BaselineLoad.Max(x => x.Value) - vm.BidLimit, s),
                            TableUtils.PlainCostCell(vm.EstimatedDemandReductionRevenue, s)
                        }
                    });
                }

                // The three column widths add up to 100 percent of the table.
                tableLayout.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 40));
                tableLayout.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 25));
                tableLayout.SetGridColumnWidth(2, new TableWidthUnit(TableWidthUnitType.Percent, 35));

                // Rows alternate between the two fills by position, counting the header as row 0.
                // Data rows therefore start on the second colour, and the header is recoloured
                // next.
                int iRow = 0;
                foreach (var rowColor in tableLayout.Rows)
                {
                    SetTableRowColor(rowColor, rowColors[iRow++ % rowColors.Count]);
                }

                SetTableRowColor(tableLayout.Rows.First, headerRowColor);

                yield return tableLayout;
            }
        }

        /// <summary>
        /// Sets only the fill, unlike SetRowColor, which also replaces borders.
        /// </summary>
        void SetTableRowColor(TableRow tr, Color color)
        {
            foreach (var cell in tr.Cells)
            {
                cell.Background = color;
            }
        }

        private Block GetDemandResponseGreyBlock()
        {
            return MakeGreyTextBlock(
                new Paragraph(new Span("Demand Response Programs are incentives offered by utilities in exchange for lowering your consumption at certain times during the year. If your facility has managed to successfully reduce its demand during the event, then the utility would pay you a pre-approved amount for every kW reduced. This is known as the demand reduction incentive."))
                {
                    SpacingAfter = Unit.PointToDip(6),
                    SpacingBefore = Unit.PointToDip(6),
                    LeftIndent = Unit.PointToDip(6)
                });
        }


        /// <summary>
        /// The view model is given the no-outage and outage detailed results plus 0. Its outage
        /// dates, power series and battery flag drive the text and charts. The outage interval in
        /// the text comes from the first YearsPerOutage entry.
        /// </summary>
        private IEnumerable<Block> GetResilienceProposalSummary()
        {
            ResiliencyResultsViewModel vm = new ResiliencyResultsViewModel(Context.ProposedSystemResults.NoOutageDetailedResults, Context.ProposedSystemResults.DetailedResults, 0);

            yield return GetResilienceGreyBlock();
            yield return
                new Paragraph(new Span(
                    $"\nWe simulated an outage that occurs once every {Context.Homer.CalculatedProblem.SimulationParameters.OutageSettings.MultidayOutages.YearsPerOutage[0].FormatNumber(2)} years. The simulated grid shutdown starts on {vm.OutageStartDate.ToString("dd MMMM hh:mm")} and ends on {vm.OutageEndDate:dd MMMM hh:mm}. Below is a snapshot of how your distributed generation system will perform during this outage.\n"));

            yield return GetResilienceGraph(Context, vm);
            // The state-of-charge chart is added only when the view model reports a battery, so a
            // system without storage gets only the power chart.
            if (vm.HasBattery)
            {
                yield return GetResilienceGraphSoc(Context, vm.BatterySocOutage);
            }
        }


        private Block GetResilienceGreyBlock()
        {
            return MakeGreyTextBlock(
                new Paragraph(new Span("Resilience is defined as the ability for a facility to respond to an extended, multi-day utility outage like a natural disaster such as hurricanes or wildfires. It provides an additional value stream by proving the value of a hybrid/generator project in extended outages. Shorter, more frequent outages are modeled as 'Reliability' in HOMER."))
                {
                    SpacingAfter = Unit.PointToDip(6),
                    SpacingBefore = Unit.PointToDip(6),
                    LeftIndent = Unit.PointToDip(6)
                });
        }

        /// <summary>
        /// The x-axis categories come only from the load series. The renewable and generator points
        /// name their category by the same "dd-MM HH:mm" string, so the series line up only where
        /// their timestamps match load timestamps.
        /// </summary>
        public static Paragraph GetResilienceGraph(ReportContext context, ResiliencyResultsViewModel vm)
        {
            var id = Guid.NewGuid().ToString();
            List<string> series = new List<string>();
            List<string> categories = new List<string>();
            List<(string series, string category, double value)> values =
                new List<(string series, string category, double value)>();

            series.Add("Consumption");
            foreach (var timestep in vm.LoadPower)
            {
                var category = timestep.Time.ToString("dd-MM HH:mm");
                categories.Add(category);
                values.Add(("Consumption", category, Convert.ToDouble(timestep.Value)));
            }

            // A series name is registered only when its data is non-empty; the loop that follows
            // adds nothing for an empty list anyway.
            if (!vm.RenewablePower.IsEmpty())
            {
                series.Add("Renewable Power");
            }
            foreach (var timestep in vm.RenewablePower)
            {
                values.Add(("Renewable Power", timestep.Time.ToString("dd-MM HH:mm"), Convert.ToDouble(timestep.Value)));
            }
            if (!vm.GeneratorPowerOutage.IsEmpty())
            {
                series.Add("Generator Power");
            }
            foreach (var timestep in vm.GeneratorPowerOutage)
            {
                values.Add(("Generator Power", timestep.Time.ToString("dd-MM HH:mm"), Convert.ToDouble(timestep.Value)));
            }

            // Colours are assigned by series position, wrapping around the shared palette with
            // modulo. Consumption always takes the first palette colour.
            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.s, p => ChartUtils.ChartColors[p.i % ChartUtils.ChartColors.Count]);

            var data = new LineChartData()
            {
                Id = id,
                Series = series,
                Categories = categories,
                Values = values,
                Colors = colors,
                XUnits = "",
                YUnits = "kW",
            };
            // The chart is stored in the shared cache under the new GUID, and the returned
            // paragraph carries that same GUID as its text so the two can be matched.
            context.ChartDataCache.LineCharts.Add(data);

            return new Paragraph(new Span(id));
        }

        /// <summary>
        /// Single-series version of the resilience chart that plots battery state of charge.
        /// Categories are built from the battery's own timestamps.
        /// </summary>
        public static Paragraph GetResilienceGraphSoc(ReportContext context, List<TimeStepData> battery)
        {
            var id = Guid.NewGuid().ToString();
            List<string> series = new List<string> { "Battery" };
            List<string> categories = new List<string>();
            List<(string series, string category, double value)> values =
                new List<(string series, string category, double value)>();


            for (int i = 0; i < battery.Count; i++)
            {
                var category = battery[i].Time.ToString("dd-MM HH:mm");
                categories.Add(category);
                values.Add(("Battery", category, Convert.ToDouble(battery[i].Value)));
            }

            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.s, p => ChartUtils.ChartColors[p.i % ChartUtils.ChartColors.Count]);

            var data = new LineChartData()
            {
                Id = id,
                Series = series,
                Categories = categories,
                Values = values,
                Colors = colors,
                XUnits = "",
                YUnits = "State of Charge (%)",
            };
            context.ChartDataCache.LineCharts.Add(data);

            return new Paragraph(new Span(id));
        }

        /// <summary>
        /// Yields the grey explainer, a sentence describing how outages were simulated, and a table
        /// of up to two example outage charts taken from the first simulated year's outage series.
        /// </summary>
        private IEnumerable<Block> GetReliabilityProposalSummary()
        {
            yield return GetReliabilityGreyBlock();
            var resultProblem = Context.ProposedSystemResults.DetailedResults.ResultProblems.First();
            var outages = resultProblem.SimulationParameters.OutageSettings.ReliabilityOutages;
            string text = "";
            int numSteps;
            int firstYearSeed;
            int year;
            List<bool> outageEvent;
            int count;
            Table scenarioExamples;
            {
                decimal frequency;
                // For imported outages, the zero entries are counted and scaled to one year of
                // 8760 steps. For example, 17520 entries with 20 zeros give 20 / (17520 / 8760) =
                // 10.
                if (outages.UseImportedOutages)
                {
                    frequency = outages.ImportedOutages.Count(x => x == 0) /
                                (outages.ImportedOutages.Count() / (decimal)8760);
                    text += $"\nWe simulated imported outages that occur {frequency.FormatNumber(2)} hours per year.";
                }
                else
                {
                    // For generated outages, frequency adds the first random frequency to the
                    // total scheduled hours summed over every schedule. Both terms feed the
                    // example count below even when only one kind is enabled.
                    var randomOutageFrequency = outages.Frequency.First();
                    var scheduledOutagesPeriodShutodwns = outages.ScheduledOutages.Sum(x => x.Sum());
                    frequency = randomOutageFrequency + scheduledOutagesPeriodShutodwns;
                    if (outages.HasRandomOutages)
                    {

                        text += $"\nWe simulated random outages that occur {randomOutageFrequency.FormatNumber(2)} times per year on average with a {outages.MeanRepairHours.First().FormatNumber(2)} hour average repair time.";
                    }

                    if (outages.HasScheduledOutages)
                    {
                        text += $"\nWe simulated scheduled outages that occur during {scheduledOutagesPeriodShutodwns.FormatNumber(2)} schedule hours per year.";
                    }
                }

                text += " The plots below show how your distributed generation system performed during the first outages of the simulation.\n";
                yield return new Paragraph(new Span(text));

                numSteps = resultProblem.SimulationParameters.SystemControl.NumTimesteps;
                firstYearSeed = (int)resultProblem.SimulationParameters.SystemControl.RandomSeed[0];
                year = resultProblem.SimulationParameters.SystemControl.Year;
                // The outage series for year index 0 is built from the first random seed and
                // reduced to flags, with any non-zero value marking an outage step.
                outageEvent = outages.OutageTimeseries(numSteps, firstYearSeed, year, 0).Select(x => x != 0).ToList();

                // The cast truncates, so a frequency below 1, such as 0.5, gives 0 examples and an
                // empty table is yielded.
                count = Math.Min((int)frequency, 2);// Show a maximum of 2 examples
            }

            scenarioExamples = new Table();
            int searchStart = 0;
            // Each pass finds the next run of outage steps, starting from where the previous run
            // ended. For example, with flags F F T T T F F the run starts at 2, searchStart
            // becomes 5, and len is min(6, 7) - 2 = 4, covering steps 2 to 5.
            for (int i = 0; i < count; i++)
            {
                var index1 = outageEvent.FindIndex(searchStart, x => x);
                if (index1 == -1) // not found
                {
                    break;
                }
                searchStart = outageEvent.FindIndex(index1, x => !x);
                if (searchStart == -1)
                {
                    // When the outage runs to the end of the series, searchStart is set to the
                    // count, so len reaches the last step. The loop then stops at the
                    // check below.
                    searchStart = outageEvent.Count();
                }

                // The +1 adds one step after the outage ends. When the outage runs to the last
                // step, the range stops at the end of the list.
                var len = Math.Min(searchStart + 1, outageEvent.Count) - index1;

                // A new row starts on every even example, so the two examples share one row side
                // by side.
                if (i % 2 == 0)
                {
                    scenarioExamples.AddRow(new TableRow());
                }
                scenarioExamples.Rows.Last.Cells.Add(new TableCell()
                {
                    Blocks = { GetReliabilityGraph(Context, index1, len) },
                });

                // The state-of-charge chart is stacked under the power chart in the same cell only
                // when the first storage entry exists and is not null.
                if (Context.ProposedSystemResults.FirstYearResults.Storage.Length != 0 && Context.ProposedSystemResults.FirstYearResults.Storage[0] != null)
                {
                    scenarioExamples.Rows.Last.Cells.Last.Blocks.Add(GetReliabilityGraphSoc(Context, index1, len));
                }

                if (searchStart >= outageEvent.Count)
                    break;
            }

            yield return scenarioExamples;
        }


        private Block GetReliabilityGreyBlock()
        {
            return MakeGreyTextBlock(
                new Paragraph(new Span("Reliability is the ability to maintain operations through relatively short utility outages, generally lasting a few hours or less. These outages may occur multiple times per year. Maintaining operations through longer outages are modeled in HOMER as 'Resilience'. Systems that include storage or a backup generator may be able to continue operations through grid outages."))
                {
                    SpacingAfter = Unit.PointToDip(6),
                    SpacingBefore = Unit.PointToDip(6),
                    LeftIndent = Unit.PointToDip(6)
                });
        }

        /// <summary>
        /// Builds the power chart for a window of eventDurationStep steps starting at
        /// firstOutageStartStep. GetRange throws if the window runs past the series, which the
        /// caller's len computation keeps from happening.
        /// </summary>
        public static Paragraph GetReliabilityGraph(ReportContext context, int firstOutageStartStep, int eventDurationStep)
        {
            var id = Guid.NewGuid().ToString();
            List<string> series = new List<string>();
            List<string> categories = new List<string>();
            List<(string series, string category, double value)> values =
                new List<(string series, string category, double value)>();

            series.Add("Consumption");
            TimeSeriesData ts = context.ProposedSystemResults.DetailedResults.TimeSeries[0];
            foreach (var timestep in ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad).TimeSteps.GetRange(firstOutageStartStep, eventDurationStep))
            {
                var category = timestep.Time.ToString("dd-MM HH:mm");
                categories.Add(category);
                values.Add(("Consumption", category, Convert.ToDouble(timestep.Value)));
            }

            List<TimeStepData> renewablePower = ResultViewModelUtils.GetRenewablePower(new ResultEventContext()
            {
                EventStartStep = firstOutageStartStep,
                EventDurationSteps = eventDurationStep,
                TimeSeries1 = ts,
                Result1 = context.ProposedSystemResults.FirstYearResults
            });
            // Renewable power is charted only if some value in the window is positive, so an
            // all-zero renewable series is left out.
            if (renewablePower.Any(x => x.Value > 0))
            {
                series.Add("Renewable Power");
                foreach (var timestep in renewablePower)
                {
                    values.Add(("Renewable Power", timestep.Time.ToString("dd-MM HH:mm"), Convert.ToDouble(timestep.Value)));
                }
            }

            // Each generator's output column is cut to the same window. Generators with no such
            // column give null and are dropped before the columns are summed into one series.
            var generatorPower = context.Homer.CalculatedProblem.Generators
                .Select(g => ts.GetTimeSeriesColumn(g.Name, TimeSeriesData.ColumnName.GeneratorPowerOutput)?.TimeSteps
                    .GetRange(firstOutageStartStep, eventDurationStep)).Where(tc => tc != null);
            var generatorPowerSum = ResultViewModelUtils.SumTimeStepData(generatorPower);
            if (!generatorPowerSum.IsEmpty())
            {
                series.Add("Generator Power");
            }

            foreach (var timestep in generatorPowerSum)
            {
                values.Add(("Generator Power", timestep.Time.ToString("dd-MM HH:mm"), Convert.ToDouble(timestep.Value)));
            }

            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.s, p => ChartUtils.ChartColors[p.i % ChartUtils.ChartColors.Count]);

            // Unlike the resilience charts, these set Width, so the two examples fit in one table
            // row.
            var data = new LineChartData()
            {
                Id = id,
                Series = series,
                Categories = categories,
                Values = values,
                Colors = colors,
                XUnits = "",
                YUnits = "kW",
                Width = 90
            };
            context.ChartDataCache.LineCharts.Add(data);

            return new Paragraph(new Span(id));
        }


        /// <summary>
        /// The storage charted is the one at the calculated problem's StorageIndex, and its
        /// state-of-charge column is cut to the same window as the power chart.
        /// </summary>
        public static Paragraph GetReliabilityGraphSoc(ReportContext context, int firstOutageStartStep, int eventDurationStep)
        {
            var storageIndex = context.Homer.CalculatedProblem.StorageIndex;
            var storageName = context.Homer.CalculatedProblem.Storage[storageIndex].Name;
            List<TimeStepData> batteryPower = context.ProposedSystemResults.DetailedResults.TimeSeries[0].GetTimeSeriesColumn(storageName, TimeSeriesData.ColumnName.StorageStateOfCharge).TimeSteps.GetRange(firstOutageStartStep, eventDurationStep);
            var id = Guid.NewGuid().ToString();
            List<string> series = new List<string> { "Battery" };
            List<string> categories = new List<string>();
            List<(string series, string category, double value)> values =
                new List<(string series, string category, double value)>();

            foreach (var timestep in batteryPower)
            {
                var category = timestep.Time.ToString("dd-MM HH:mm");
                categories.Add(category);
                values.Add(("Battery", category, Convert.ToDouble(timestep.Value)));
            }

            var colors = series.Select((s, i) => (s, i)).ToDictionary(p => p.s, p => ChartUtils.ChartColors[p.i % ChartUtils.ChartColors.Count]);

            var data = new LineChartData()
            {
                Id = id,
                Series = series,
                Categories = categories,
                Values = values,
                Colors = colors,
                XUnits = "",
                YUnits = "State of Charge (%)",
                Width = 90
            };
            context.ChartDataCache.LineCharts.Add(data);

            return new Paragraph(new Span(id));
        }

        /// <summary>
        /// Makes a one-row, two-cell table. The first cell is an empty fixed 0.7-inch spacer that
        /// indents the box, and the second is the shaded cell holding every given block in order.
        /// </summary>
        static Block MakeGreyTextBlock(params Block[] textBlocks)
        {
            var cell = new TableCell { Background = Color.FromRgb(Convert.ToByte("db", 16), Convert.ToByte("e3", 16), Convert.ToByte("e3", 16)) };
            cell.Blocks.AddRange(textBlocks);
            return new Table
            {
                Rows =
                {
                    new TableRow
                    {
                        Cells =
                        {
                            new TableCell { PreferredWidth = new TableWidthUnit(TableWidthUnitType.Fixed, Unit.InchToDip(0.7)) },
                            cell
                        }
                    }
                }
            };
        }
    }
}
