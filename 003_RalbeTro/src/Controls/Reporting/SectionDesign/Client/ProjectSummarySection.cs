/*
 * Builds the "Project Summary" page of a client report as one section of Telerik flow-document
 * blocks. The page shows a current-system heading row with component icons and a description, then
 * either a no-change recommendation or a proposed-system heading, a description and an economics
 * table, and finally a cumulative cash flow chart. The economic figures come from
 * CashFlowSequence1 metrics, computed once per page, and from the capital and discounted totals in
 * each case's cash flow. The chart is either rendered from a WPF view into images or, when
 * placeholders are requested, stored as line chart data in the context's cache, with its id
 * written into the document.
 */
using RalbeTro.Controls.Reporting.Utils;
using System.Collections.Generic;
using System.Windows;
using RalbeTro.Controls.Reporting.SectionDesign;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Export;
using ObvoMex.Model;
using System.IO;
using SelnoVel.Reporting.Plots;
using System.Text;
using BelviNia.Utils;
using BelviNia.Model.Results;
using static BelviNia.Model.Homer;
using BelviNia.Model;
using static BelviNia.Model.Results.CashFlow;
using BelviNia.Model.Incentives;
using System;
using static BelviNia.Model.Results.ResultUtility;
using RalbeTro.Controls.Results;
using System.Windows.Media;
using Telerik.Windows.Documents.Model.Styles;
using Unit = Telerik.Windows.Documents.Model.Unit;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    /// <summary>
    /// Report section whose blocks are produced lazily by iterators, so all work happens when the
    /// caller enumerates GetSection.
    /// </summary>
    public class ProjectSummarySection : ReportSection
    {
        public ProjectSummarySection(ReportContext context) : base(context) {}

        /// <summary>
        /// Yields exactly one section, built from the title page blocks, with header data carrying
        /// this section's Name.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection(null, GetTitlePageProposal(context), context, true, new ClientHeaderData() {SectionName = Name});
        }

        /// <summary>
        /// The section is reported as included for every result and problem.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) { return true; }

        public override string Name => "Project Summary";

        /// <summary>
        /// Block order is fixed: current heading, current text, then the optional proposed part,
        /// then the chart. The metrics are calculated once on first enumeration and shared by
        /// ProposedSystemText and CreateEconomicsTable.
        /// </summary>
        private IEnumerable<Block> GetTitlePageProposal(ReportContext context)
        {
            var metrics = CashFlowSequence1.CalculateMetrics(context.Homer.CalculatedProblem, ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver, context.ProposedSystemResults.SensitivityCase, context.BaseCaseResults.OptimizationCase, context.ProposedSystemResults.OptimizationCase);

            yield return this.CreateSystemTitleTable("CURRENT SYSTEM", context.BaseCaseResults.OptimizationCase.ResultSummary, context.Template.DocumentStyle);
            yield return CurrentSystemText();
            // If the proposed optimization case compares equal to the base case, the proposed
            // heading, text and economics table are replaced by one recommendation paragraph, and
            // the chart still follows.
            if (context.ProposedSystemResults.OptimizationCase == context.BaseCaseResults.OptimizationCase)
            {
                yield return new Paragraph
                {
                    LeftIndent = 87,
                    Inlines = { new Span(String.Format("We recommend not making alterations to the current system because it is the most economical choice."))},
                    Style = context.Template.DocumentStyle.ProjectSummaryPageDescriptionStyle
                };
            }
            else
            {
                yield return this.CreateSystemTitleTable("PROPOSED SYSTEM", context.ProposedSystemResults.OptimizationCase.ResultSummary, context.Template.DocumentStyle);
                yield return ProposedSystemText(context, metrics, context.Template.DocumentStyle);
                yield return CreateEconomicsTable(metrics);
            }

            yield return GetCashflowGraph(context);
        }

        private Block CurrentSystemText()
        {
            // With no baseline passed, the component list starts with "a grid connection" and adds
            // every PV, generator, storage and wind total above zero.
            var startText = String.Format("The electric needs of {0} are met with {1}. ", Template.ProjectLocation, this.NewSystemComponentsText(this.Context.BaseCaseResults.OptimizationCase.ResultSummary));
            // The bill sentences appear only when the base case has a utility, and they read only
            // its first utility result.
            if (Context.BaseCaseResults.OptimizationCase.Result.Utility != null)
            {
                var summary = Context.BaseCaseResults.OptimizationCase.Result.Utility.Results[0].Summary;
                // Guards the percentage against division by zero; for example, a TotalDemandCharge
                // of 2,500 and a TotalCost of 10,000 give 25, printed with N2 as the demand charge
                // share.
                if (summary.TotalCost != 0)
                {
                    var demandChargePercent = summary.TotalDemandCharge * 100 / summary.TotalCost;
                    startText += $"You currently spend {String.Format(new HomerNumberFormatter(), "{0:C3}", Context.BaseCaseResults.OptimizationCase.Result.Utility.Results[0].Summary.TotalCost)} on your utility bill per year. {String.Format(new HomerNumberFormatter(), "{0:N2}", demandChargePercent)}% of your utility bill is demand charges. ";
                }
                else
                {
                    // A zero total cost still prints a formatted zero bill but leaves out the
                    // demand charge sentence.
                    startText += $"You currently spend {String.Format(new HomerNumberFormatter(), "{0:C3}", 0)} on your utility bill per year. ";
                }
            }
            return new Paragraph
            {
                LeftIndent = 87,
                Inlines ={ new Span(startText)},
                Style=Context.Template.DocumentStyle.ProjectSummaryPageDescriptionStyle,
                SpacingAfter=Unit.PointToDip(16),
            };
        }

        /// <summary>
        /// Builds the proposal paragraph from up to three sentences: added components, a rate
        /// change and the bill with payback and IRR.
        /// </summary>
        private Block ProposedSystemText(ReportContext context, CashFlowSequence1.Metrics metrics, DocumentStyleInfo documentStyle)
        {
            var text = new StringBuilder();
            // With the base summary passed, only capacities that grew over the current system are
            // listed; when nothing grew the result is empty and the "We propose adding" sentence
            // is skipped.
            var baseCaseText = NewSystemComponentsText(context.ProposedSystemResults.OptimizationCase.ResultSummary, context.BaseCaseResults.OptimizationCase.ResultSummary);
            if (!String.IsNullOrEmpty(baseCaseText))
            {
                text.Append($"We propose adding { baseCaseText}. ");
            }

            // Rate and bill sentences need a utility on the first result model of both cases.
            if (context.ProposedSystemResults.DetailedResults.ResultModels[0].Utility != null && context.BaseCaseResults.DetailedResults.ResultModels[0].Utility != null)
            {
                string currentName = context.ProposedSystemResults.DetailedResults.ResultModels[0].Utility.Name;
                string baseName = context.BaseCaseResults.DetailedResults.ResultModels[0].Utility.Name;
                if (baseName != currentName)
                {
                    text.Append($"We also recommend switching your utility billing rate from '{baseName}' to '{currentName}'. ");
                }
                // The bill and payback sentence appears only when both SimplePayback and
                // InternalRateOfReturn are non-null; the bill is read from the proposed
                // optimization case's first utility result.
                if (metrics.SimplePayback != null && metrics.InternalRateOfReturn != null)
                {
                    text.Append($"This would reduce your annual utility bill to { String.Format(new HomerNumberFormatter(), "{0:C3}. ", context.ProposedSystemResults.OptimizationCase.Result.Utility.Results[0].Summary.TotalCost)}" + $"Your investment has a payback of {metrics.SimplePayback:N2} years and an IRR of {metrics.InternalRateOfReturn:N2}%.");
                }
            }

            var finalText = text.ToString();

            var block = new Paragraph
            {
                LeftIndent = 87,
                Style = documentStyle.ProjectSummaryPageDescriptionStyle,
                SpacingAfter = Unit.PointToDip(16),
            };
            // An empty text still yields the paragraph, so its spacing stays on the page.
            if (!String.IsNullOrEmpty(finalText))
            {
                block.Inlines.Add(new Span(finalText));
            }

            return block;
        }

        /// <summary>
        /// Three rows of six cells; columns 0 and 3 are white spacer cells, and the others
        /// alternate label and value on the shaded colour.
        /// </summary>
        private Table CreateEconomicsTable(CashFlowSequence1.Metrics metrics)
        {
            var col = Color.FromRgb(219, 227, 227);
            var paybackRow = new TableRow
            {
                Cells =
                {
                    this.MakeEmptyCell(Colors.White),
                    this.MakeTextCell("Simple payback:", col),
                    this.MakeValueCell(metrics.SimplePayback, "yr", false, col),
                    this.MakeEmptyCell(Colors.White),
                    this.MakeTextCell("Net Present Value:", col),
                    this.MakeValueCell(metrics.PresentWorth, "", true, col)
                }
            };
            // Applied after all six cells exist, because AddBottomBorder only touches the cells
            // present at call time.
            AddBottomBorder(paybackRow);

            var rateOfReturnRow = new TableRow
            {
                Cells =
                {
                    this.MakeEmptyCell(Colors.White),
                    this.MakeTextCell("Return on Investment:", col),
                    this.MakeValueCell(metrics.ReturnOnInvestment, "%", false, col),
                    this.MakeEmptyCell(Colors.White)
                }
            };

            // If there are incentives, the capital investment label notes that they are included.
            var hasIncentive = Context.Homer.CalculatedProblem.SimulationParameters.Economics.Incentives.Any(x => x != null);
            // The capital investment shown is proposed capital minus base capital; for example,
            // 120,000 against 20,000 shows 100,000.
            var optimizedTotalEconomicCapitalCost = GetCapitalCost(Context.ProposedSystemResults.DetailedResults);

            // With any non-null incentive, the label notes that incentives are included and uses
            // font size 12 instead of the template's span size.
            rateOfReturnRow.Cells.Add(this.MakeTextCell($"Capital Investment{(hasIncentive ? " (including incentives)" : "")}:", col, hasIncentive ? 12 : null));
            rateOfReturnRow.Cells.Add(this.MakeValueCell((float)(optimizedTotalEconomicCapitalCost - GetCapitalCost(Context.BaseCaseResults.DetailedResults)), "", true, col));
            // This row only gets its border after the two capital cells are added, for the same
            // reason as the payback row.
            AddBottomBorder(rateOfReturnRow);

            var investmentRow = new TableRow
            {
                Cells =
                {
                    this.MakeEmptyCell(Colors.White),
                    this.MakeTextCell("Internal Rate of Return:", col),
                    this.MakeValueCell(metrics.InternalRateOfReturn, "%", false, col),
                    this.MakeEmptyCell(Colors.White),
                    this.MakeTextCell("Annualized Savings:", col)
                }
            };
            // Savings are the base annualized non-capital cost minus the proposed one, so the
            // value is positive when the proposed system costs less per year.
            var savings = GetAnnualizedCostExcludingCapital(Context.BaseCaseResults.DetailedResults)
                          - GetAnnualizedCostExcludingCapital(Context.ProposedSystemResults.DetailedResults);
            investmentRow.Cells.Add(this.MakeValueCell((float)savings, "", true, col));

            var table = new Table();
            table.Rows.Add(paybackRow);
            table.Rows.Add(rateOfReturnRow);
            table.Rows.Add(investmentRow);

            // The six percentages add up to 100, matching the six cells per row.
            table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 15));
            table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 30));
            table.SetGridColumnWidth(2, new TableWidthUnit(TableWidthUnitType.Percent, 10));
            table.SetGridColumnWidth(3, new TableWidthUnit(TableWidthUnitType.Percent, 5));
            table.SetGridColumnWidth(4, new TableWidthUnit(TableWidthUnitType.Percent, 30));
            table.SetGridColumnWidth(5, new TableWidthUnit(TableWidthUnitType.Percent, 10));

            return table;
        }

        /// <summary>
        /// Adds a single bottom border to every cell except the spacer columns at indices 0 and 3.
        /// </summary>
        private void AddBottomBorder(TableRow row)
        {
            var colIndicesWithoutBorders = new List<int> {0, 3};
            var index = 0;
            foreach(var cell in row.Cells)
            {
                if (colIndicesWithoutBorders.Contains(index++))
                {
                    continue;
                }
                cell.Borders = cell.Borders.SetBottom(new Border(1, BorderStyle.Single, Color.FromRgb(176, 186,197)));
            }
        }

        /// <summary>
        /// The discounted total is negated, capital is taken out and the rest is spread per year
        /// with the capital recovery factor. For example, -500,000, capital 100,000 and a factor of
        /// 0.08 give (500,000 - 100,000) * 0.08 = 32,000.
        /// </summary>
        private decimal GetAnnualizedCostExcludingCapital(DetailedResults result)
        {
            var capitalRecoveryFactor = CashFlowUtils.CalculateCapitalRecoveryFactor(Context.Homer.Problem);
            return (-result.CashFlow.DiscountedTotalValue - GetCapitalCost(result)) * capitalRecoveryFactor;
        }

        /// <summary>
        /// Uses the first nominal entry in the Capital category and negates it, so a stored
        /// -100,000 returns 100,000; with no such entry it returns 0.
        /// </summary>
        private decimal GetCapitalCost(DetailedResults result)
        {
            var currency = result.CashFlow.NominalByCategory.FirstOrDefault(x => x.Category == Category.Capital);
            if (currency == null)
            {
                return 0;
            }

            return -currency.Value;
        }

        /// <summary>
        /// Every table cell on this page starts from this cell, which has centred vertical
        /// alignment and 1-unit left and right padding.
        /// </summary>
        private TableCell MakeEmptyCell(Color color)
        {
            return new TableCell {Background = color, VerticalAlignment = RadVerticalAlignment.Center, Padding = new Padding(1, 0, 1, 0)};
        }

        /// <summary>
        /// The template span size is used unless fontSize is given; spacing after is set to zero so
        /// rows stay compact.
        /// </summary>
        private TableCell MakeTextCell(string text, Color color, int? fontSize = null)
        {
            var para = new Paragraph {LineSpacing = 1};
            para.Inlines.Add(DocumentUtils.MakeSpan(text, fontSize ?? Context.Template.DocumentStyle.SpanFontSize, Context.Template.DocumentStyle.ReportFontFamily));
            para.SpacingAfter = 0;
            var cell = this.MakeEmptyCell(color);
            cell.Blocks.Add(para);
            return cell;
        }

        /// <summary>
        /// A null value shows "N/A" with no units. Otherwise currency values use the C3 format and
        /// others N3, followed by a space and the units, so an empty units string leaves a trailing
        /// space.
        /// </summary>
        private TableCell MakeValueCell(float? value, string units, bool currency, Color color)
        {
            var txt = value == null ? "N/A" : String.Format(new HomerNumberFormatter(), currency ? "{0:C3}" : "{0:N3}", value) + " " + units;
            return this.MakeTextCell(txt, color);
        }

        /// <summary>
        /// One-row table: the heading cell has a fixed width of 2 inches, and the icon cell next to
        /// it spans five columns.
        /// </summary>
        private Table CreateSystemTitleTable(string text, ResultSummary results, DocumentStyleInfo styleInfo)
        {
            var cell = new TableCell
            {
                Blocks =
                {
                    new Paragraph {Inlines = {new Span(text)}, Style = styleInfo.PageHeadingStyle},
                },
                VerticalAlignment = RadVerticalAlignment.Center,
                PreferredWidth = new TableWidthUnit(TableWidthUnitType.Fixed, Unit.InchToDip(2))
            };

            var sysArchImage = GetSystemArchitectureImage(results, styleInfo.PageHeadingStyle);

            var table = new Table
            {
                Rows =
                {
                    new TableRow
                    {
                        Cells =
                        {
                            cell,
                            sysArchImage
                        }
                    }
                }
            };
            return table;
        }

        /// <summary>
        /// Resolves an image by file name from the application's ProposalToolImages resource folder
        /// through a pack URI.
        /// </summary>
        private Stream GetSampleResourceStream(string resource)
        {
             var uri = new Uri($"pack://application:,,,/Images/ProposalToolImages/{resource}", UriKind.RelativeOrAbsolute);
            return ImageUtils.GetImageStream(uri.AbsoluteUri);
        }

        /// <summary>
        /// The utility icon always comes first. A plus sign and an icon are then added for each
        /// component type with a positive size, in this order: PV, generator, battery, wind,
        /// heater.
        /// </summary>
        private TableCell GetSystemArchitectureImage(ResultSummary results, StyleDefinition style = null)
        {
            IList<Stream> images = new List<Stream>();
            images.Add(GetSampleResourceStream("utility.png"));
            if (results.PVs != null && results.PVs.Any(pv => pv.Size > 0))
            {
                images.Add(GetSampleResourceStream("plus.png"));
                images.Add(GetSampleResourceStream("solar.png"));
            }

            if (results.Generators != null && results.Generators.Any(g => g.Size > 0))
            {
                images.Add(GetSampleResourceStream("plus.png"));
                images.Add(GetSampleResourceStream("generator.png"));
            }

            if (results.Storage != null && results.Storage.Any(s => s.NominalCapacity > 0))
            {
                images.Add(GetSampleResourceStream("plus.png"));
                images.Add(GetSampleResourceStream("battery.png"));
            }

            // Wind is judged by turbine quantity rather than size, and null entries are skipped
            // through the null-conditional.
            if (results.WindTurbines != null && results.WindTurbines.Any(w => w?.Quantity > 0))
            {
                images.Add(GetSampleResourceStream("plus.png"));
                images.Add(GetSampleResourceStream("wind.png"));
            }

            if (results.Tlc?.Size > 0)
            {
                images.Add(GetSampleResourceStream("plus.png"));
                images.Add(GetSampleResourceStream("heater.png"));
            }

            Paragraph paragraph = new Paragraph();
            if (style != null)
            {
                paragraph.Style = style;
            }

            // Each stream is disposed right after its ImageInline is built, so the streams are
            // used only once and the list must not be enumerated again.
            foreach (var stream in images)
            {
                using (stream)
                {
                    var image = new ImageInline(stream);
                    // Scales each icon to a height of 40 and keeps its aspect ratio; for example,
                    // an image 100 high and 200 wide becomes 80 wide.
                    var newWidth = 40/image.Height*image.Width;
                    image.Size = new Size(newWidth, 40);
                    paragraph.Inlines.Add(image);
                }
            }

            var tableCell = new TableCell();
            tableCell.Blocks.Add(paragraph);
            tableCell.VerticalAlignment = RadVerticalAlignment.Bottom;
            tableCell.ColumnSpan = 5;
            return tableCell;
        }

        /// <summary>
        /// Without a baseline, this returns "a grid connection" plus total capacities. With a
        /// baseline, it returns only the positive differences; for example, 150 kW of proposed PV
        /// against 100 kW of base PV lists 50 kW of PV.
        /// </summary>
        private string NewSystemComponentsText(ResultSummary results, ResultSummary baseResults = null)
        {
            var elements = new List<String>();
            if (baseResults == null)
            {
                elements.Add("a grid connection");
            }

            var pvSize = results.PVs?.Sum(pv=> pv?.Size ?? 0);
            var basePvSize = baseResults?.PVs?.Sum(pv=> pv?.Size ?? 0);
            // When results has no PV list, pvSize is null, so pvSub is null, the comparison is
            // false and PV is omitted.
            var pvSub = pvSize - (basePvSize ?? 0);
            if (pvSub > 0)
            {
                elements.Add(String.Format(new HomerNumberFormatter(), "{0:N2} kW of PV", pvSub));
            }

            var genSize = results.Generators?.Sum(g=> g?.Size ?? 0);
            var baseGenSize = baseResults?.Generators?.Sum(g=> g?.Size ?? 0);
            var genSub = genSize - (baseGenSize ?? 0);
            if (genSub > 0)
            {
                elements.Add(String.Format(new HomerNumberFormatter(), "{0:N2} kW of generator capacity", genSub));
            }

            var storSize = results.Storage?.Sum(s=> s?.NominalCapacity ?? 0);
            var baseStorSize = baseResults?.Storage?.Sum(s=> s?.NominalCapacity ?? 0);
            var storSub = storSize - (baseStorSize ?? 0);
            if (storSub > 0)
            {
                elements.Add(String.Format(new HomerNumberFormatter(), "{0:N2} kWh of battery capacity", storSub));
            }

            // Wind capacity is turbine quantity times the capacity of the problem turbine at the
            // same index, so the summary's turbine list must line up with
            // Context.Homer.Problem.WindTurbines.
            decimal? windSize = results.WindTurbines?.Select((w, i)=> (w?.Quantity ?? 0) * Context.Homer.Problem.WindTurbines[i].Capacity).Sum();
            decimal? baseWindSize = baseResults?.WindTurbines?.Select((w, i)=> (w?.Quantity ?? 0) * Context.Homer.Problem.WindTurbines[i].Capacity).Sum();
            var windSub = windSize - (baseWindSize ?? 0);
            if (windSub > 0)
            {
                elements.Add(String.Format(new HomerNumberFormatter(), "{0:N2} kW of wind generation capacity", windSub));
            }
            return GrammaticalList(elements);
        }

        /// <summary>
        /// Joins items in English form: none gives "", one gives the item itself, two give "a and
        /// b", and three give "a, b and c".
        /// </summary>
        private static string GrammaticalList(List<string> items)
        {
            if (items.IsEmpty())
            {
                return "";
            }

            if (items.Count == 1)
            {
                return items[0];
            }

            var sb = new StringBuilder(items[0]);
            for (int i = 1; i < items.Count-1; i++)
            {
                sb.Append($", {items[i]}");
            }

            sb.Append($" and {items.Last()}");

            return sb.ToString();
        }

        /// <summary>
        /// The economics view model compares the proposed sensitivity and optimization cases with
        /// the base optimization case and supplies the yearly flows used by both paths.
        /// </summary>
        private Paragraph GetCashflowGraph(ReportContext context)
        {
            var data = new CompareEconomicsCasesViewModel(context.ProposedSystemResults.SensitivityCase,
                context.ProposedSystemResults.OptimizationCase,
                Context.BaseCaseResults.OptimizationCase,
                context.Homer.CalculatedProblem).CompareEconomicsViewModel;

            // In the rendering path, the chart is 90% of the paper width minus a 150-wide legend,
            // 250 high. The chart and legend are each turned into images in the temp directory and
            // placed side by side.
            if (!context.GenerateChartPlaceholders)
            {
                var view = new CompareEconomicsView();
                view.DataContext = data;

                var legementWidth = 150;
                var chart = view.PrintBothCumulativeDiscountedChart(context.Template.DocumentStyle.PaperSize.Width * 0.9 - legementWidth,
                    height: 250);

                var image = ImageUtils.FrameworkElementToImageInline(chart, context.TempDirectory, 4);
                var legend = ImageUtils.FrameworkElementToImageInline(chart.MakeLegend(legementWidth, context.Template), context.TempDirectory, 4);
                return Wrap(image, legend);
            }

            var baseCase = "Current System";
            var currentCase = "Proposed System";

            // Categories are the flow indices as strings, while each value is keyed by its flow's
            // Year string. Both series negate the cumulative discounted amounts before plotting.
            var xAxis = Enumerable.Range(0, data.Flows.Count).Select(x => x.ToString()).ToList();
            var colors = new Dictionary<string, System.Windows.Media.Color>
                {[baseCase] = ColorFunctions.FromHex("#808080"), [currentCase] = ColorFunctions.FromHex("#F39D63")};
            var values = data.Flows.Select(x => (baseCase, x.Year.ToString(), (double)-x.SelectedCumulativeDiscounted))
                .Concat(data.Flows.Select(x => (currentCase, x.Year.ToString(), (double)-x.CurrentCumulativeDiscounted)))
                .ToList();
            var lineChart = new LineChartData
            {
                Id = Guid.NewGuid().ToString(),
                Series = new List<string> {baseCase, currentCase},
                Categories = xAxis,
                Values = values,
                Colors = colors,
                Title = "Cumulative Cash Flow over Project Lifetime",
                XUnits = "year",
                YUnits = $"Cash Flow ({context.ProposedSystemResults.CurrencySymbol})",
                Height = 100
            };
            // A new Guid id links the cached chart data to the paragraph, which carries only that
            // id as text.
            context.ChartDataCache.LineCharts.Add(lineChart);

            return Wrap(new Span(lineChart.Id)
            {
                FontWeight = FontWeights.Normal,
                FontFamily = Template.ProposalFontFamily,
                FontSize = 16
            });
        }

        /// <summary>
        /// Null when the context's template is not a ClientReportTemplate; CurrentSystemText and
        /// the placeholder span dereference it.
        /// </summary>
        private ClientReportTemplate Template => Context.Template as ClientReportTemplate;

        /// <summary>
        /// Wraps inlines in a paragraph with automatic spacing before and after turned off and zero
        /// spacing after, so charts sit directly below the preceding block.
        /// </summary>
        private Paragraph Wrap(params Inline[] inlines)
        {
            var paragraph = new Paragraph();
            paragraph.Inlines.AddRange(inlines);
            paragraph.AutomaticSpacingAfter = false;
            paragraph.AutomaticSpacingBefore = false;
            paragraph.SpacingAfter = 0;
            return paragraph;
        }
    }
}
