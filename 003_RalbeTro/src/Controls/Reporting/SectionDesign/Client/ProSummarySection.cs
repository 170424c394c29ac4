/*
 * Builds the "Project Summary" section of a client report from the base-case and proposed-system
 * results. The section opens with a title row of component icons and a sentence about the current
 * system. When the proposed optimization case compares equal to the base one, it adds a
 * recommendation to keep the current system; otherwise it adds a proposed-system title row, a text
 * and an economics table. It always ends with a cumulative discounted cash-flow chart. That chart
 * is either rendered to images or registered in the context's chart cache and stood in for by a
 * span holding its Id.
 */
using BelviNia.Model;
using static BelviNia.Model.Homer;
using BelviNia.Model.Incentives;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.CashFlow;
using BelviNia.Utils;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using SelnoVel.Reporting.Plots;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using Metrics = BelviNia.Model.Results.CashFlowSequence1.Metrics;
using Unit = Telerik.Windows.Documents.Model.Unit;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client {
  public class ProSummarySection : ReportSection {
    public ProSummarySection(ReportContext context) : base(context) { }

    /// <summary>
    /// Yields exactly one section, whose header data carries this section's Name.
    /// </summary>
    public override IEnumerable<Section> GetSection(ReportContext context) {
      yield return DocumentUtils.MakeSection(null, GetTitlePageProposal(context), context, true,
        new ClientHeaderData { SectionName = Name });
    }

    /// <summary>
    /// The section is reported for every result and problem; neither argument is examined.
    /// </summary>
    public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) { return true; }
    public override string Name => "Project Summary";

    /// <summary>
    /// An iterator, so blocks are built lazily as the section consumes them, in this order: current
    /// system title and text, then either the recommendation or the proposed title, text and
    /// economics table, then the chart.
    /// </summary>
    private IEnumerable<Block> GetTitlePageProposal(ReportContext context) {
      // Payback, IRR, ROI and present worth come from this view model, built over the proposed
      // sensitivity and optimization cases and the base optimization case; it is built even when
      // the equality branch below does not use it.
      var metrics = new CompareEconomicsCasesViewModel(context.ProposedSystemResults.SensitivityCase,
          context.ProposedSystemResults.OptimizationCase,
          Context.BaseCaseResults.OptimizationCase,
          context.Homer.CalculatedProblem)
        .MetricsData;


      yield return CreateSystemTitleTable(
        "CURRENT SYSTEM",
        context.BaseCaseResults.OptimizationCase.ResultSummary,
        context.Template.DocumentStyle);
      yield return CurrentSystemText();

      // Equality of the two optimization cases decides whether there is anything to propose; the
      // economics table is skipped in that case.
      if (context.ProposedSystemResults.OptimizationCase == context.BaseCaseResults.OptimizationCase) {
        var paragraph = new Paragraph() {
          LeftIndent = 87
        };
        paragraph.Inlines.Add(
          new Span(
            "We recommend not making alterations to the current system because it is the most economical choice.")
        );
        paragraph.Style = context.Template.DocumentStyle.PageDescriptionStyle;
        yield return paragraph;
      } else {
        yield return CreateSystemTitleTable(
          "PROPOSED SYSTEM",
          context.ProposedSystemResults.OptimizationCase.ResultSummary,
          context.Template.DocumentStyle);
        yield return ProposedSystemText(context, metrics, context.Template.DocumentStyle);
        yield return CreateEconomicsTable(metrics);
      }

      yield return GetCashflowGraph(context);
    }

    /// <summary>
    /// Reads only the first time series of the base detailed results, so at least one must exist,
    /// and yields labels in a fixed electric, thermal, hydrogen order.
    /// </summary>
    private IEnumerable<string> GetLoadsLabel() {
      var ts = Context.BaseCaseResults.DetailedResults.TimeSeries[0];
      if (ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad) != null) {
        yield return "electric";
      }

      if (ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ThermalLoad) != null) {
        yield return "thermal";
      }

      if (ts.GetTimeSeriesColumn(TimeSeriesData.ColumnName.HydrogenLoad) != null) {
        yield return "hydrogen";
      }
    }

    /// <summary>
    /// With electric and thermal loads present, the sentence reads "The electric and thermal needs
    /// of &lt;location&gt; are met with ...". Since no baseResults is passed,
    /// NewSystemComponentsText lists the full base system rather than a difference.
    /// </summary>
    private Block CurrentSystemText() {
      var loadsList = GrammaticalList(GetLoadsLabel().ToList());
      // Casts the template directly, so a template that is not a ClientReportTemplate throws here
      // instead of yielding null.
      var description =
        $"The {loadsList} needs of {((ClientReportTemplate) Context.Template).ProjectLocation} are met with {this.NewSystemComponentsText(Context.BaseCaseResults.OptimizationCase.ResultSummary)}. ";
      description +=
        "Your operating costs for energy are currently " +
        TableUtils.ToText(Context.BaseCaseResults.OptimizationCase.ResultSummary.OperatingCost, "", true);
      description += " per year.";
      var paragraph = new Paragraph() {
        LeftIndent = 87
      };
      paragraph.Inlines.Add(new Span(description));
      paragraph.Style = Context.Template.DocumentStyle.PageDescriptionStyle;
      paragraph.SpacingAfter = Unit.PointToDip(16);
      return paragraph;
    }

    /// <summary>
    /// Builds one paragraph: an optional "We propose adding ..." sentence, then operating cost,
    /// payback and IRR from the shared metrics.
    /// </summary>
    private Block ProposedSystemText(ReportContext context, Metrics metrics,
      DocumentStyleInfo documentStyle) {
      var sb = new StringBuilder();

      var newComponents =
        this.NewSystemComponentsText(context.ProposedSystemResults.OptimizationCase.ResultSummary,
          context.BaseCaseResults.OptimizationCase.ResultSummary);
      // The component text is empty when no component size grew over the base case, and then the
      // proposal sentence is left out.
      if (!string.IsNullOrEmpty(newComponents)) {
        sb.Append($"We propose adding {newComponents}. ");
      }

      var text =
        $"This would reduce your operating costs to {TableUtils.ToText(Context.ProposedSystemResults.OptimizationCase.ResultSummary.OperatingCost, "", true)}/yr. " +
        $"Your investment has a payback of {TableUtils.ToText(metrics.SimplePayback)} years " +
        $"and an IRR of {TableUtils.ToText(metrics.InternalRateOfReturn)}%.";
      sb.Append(text);
      var theText = sb.ToString();


      var paragraph = new Paragraph() {
        LeftIndent = 87,
        Style = documentStyle.PageDescriptionStyle,
        SpacingAfter = Unit.PointToDip(16)
      };
      if (!string.IsNullOrEmpty(theText)) {
        paragraph.Inlines.Add(new Span(theText));
      }

      return paragraph;
    }

    /// <summary>
    /// Lays out three rows of six cells: spacer, label, value, spacer, label, value. The grid
    /// widths are 15, 30, 10, 5, 30 and 10 percent, which total 100.
    /// </summary>
    private Table CreateEconomicsTable(Metrics metrics) {
      var backgroundColor = Color.FromRgb(219, 227, 227);
      var row1 = new TableRow();
      row1.Cells.Add(MakeEmptyCell(Colors.White)); //spacer
      row1.Cells.Add(MakeTextCell("Simple payback:", backgroundColor));
      row1.Cells.Add(MakeValueCell(metrics.SimplePayback, "yr", false, backgroundColor));
      row1.Cells.Add(MakeEmptyCell(Colors.White)); //spacer
      row1.Cells.Add(MakeTextCell("Net Present Value:", backgroundColor));
      row1.Cells.Add(MakeValueCell(metrics.PresentWorth, "", true, backgroundColor));
      AddBottomBorder(row1);

      var row2 = new TableRow();
      row2.Cells.Add(MakeEmptyCell(Colors.White)); //spacer
      row2.Cells.Add(MakeTextCell("Return on Investment:", backgroundColor));
      row2.Cells.Add(MakeValueCell(metrics.ReturnOnInvestment, "%", false, backgroundColor));
      row2.Cells.Add(MakeEmptyCell(Colors.White)); //spacer
      // A non-null entry in the incentives list is enough to extend the label and shrink its font
      // to 12 so the longer text fits.
      var hasAnyIncentives = Context.Homer.CalculatedProblem.SimulationParameters.Economics
        .Incentives
        .Any(x => x != null);
      row2.Cells.Add(MakeTextCell("Capital Investment" + (hasAnyIncentives ? " (including incentives)" : "") + ":",
        backgroundColor, hasAnyIncentives ? 12 : null));
      // Capital investment is the difference in nominal capital cost: proposed 50000 minus base
      // 10000 gives 40000.
      row2.Cells.Add(MakeValueCell((float) (GetCapitalCost(Context.ProposedSystemResults.DetailedResults) -
                                           GetCapitalCost(Context.BaseCaseResults.DetailedResults)), "", true,
        backgroundColor));
      AddBottomBorder(row2);

      var row3 = new TableRow();
      row3.Cells.Add(MakeEmptyCell(Colors.White)); //spacer
      row3.Cells.Add(MakeTextCell("Internal Rate of Return:", backgroundColor));
      row3.Cells.Add(MakeValueCell(metrics.InternalRateOfReturn, "%", false, backgroundColor));
      row3.Cells.Add(MakeEmptyCell(Colors.White)); //spacer
      row3.Cells.Add(MakeTextCell("Annualized Savings:", backgroundColor));
      // Savings are base minus proposed, so a positive value means the proposed system costs less
      // per year outside capital.
      var annualSavings = this.GetAnnualizedCostExcludingCapital(Context.BaseCaseResults.DetailedResults) -
                          this.GetAnnualizedCostExcludingCapital(
                            Context.ProposedSystemResults.DetailedResults);
      row3.Cells.Add(MakeValueCell(((float) annualSavings), "", true, backgroundColor));

      var table = new Table();
      table.Rows.Add(row1);
      table.Rows.Add(row2);
      table.Rows.Add(row3);

      table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 15));
      table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 30));
      table.SetGridColumnWidth(2, new TableWidthUnit(TableWidthUnitType.Percent, 10));
      table.SetGridColumnWidth(3, new TableWidthUnit(TableWidthUnitType.Percent, 5));
      table.SetGridColumnWidth(4, new TableWidthUnit(TableWidthUnitType.Percent, 30));
      table.SetGridColumnWidth(5, new TableWidthUnit(TableWidthUnitType.Percent, 10));
      return table;
    }

    /// <summary>
    /// Indices 0 and 3 are the white spacer columns, so only the label and value cells get the grey
    /// bottom rule; mark advances once per cell.
    /// </summary>
    private void AddBottomBorder(TableRow row) {
      var noBorderMarks = new List<int> {0, 3};
      var mark = 0;
      foreach (var cell in row.Cells) {
        if (!noBorderMarks.Contains(mark++)) {
          cell.Borders = cell.Borders.SetBottom(new Border(1, BorderStyle.Single, Color.FromRgb(176, 186, 197)));
        }
      }
    }


    /// <summary>
    /// The discounted total is negated and the capital cost is removed before the capital recovery
    /// factor annualizes the rest. For example, a discounted total of -100000 and capital of 40000
    /// give 60000, and a factor of 0.08 turns that into 4800 per year.
    /// </summary>
    private decimal GetAnnualizedCostExcludingCapital(DetailedResults result) {
      var costPerYear = CashFlowUtils.CalculateCapitalRecoveryFactor(Context.Homer.Problem);
      return (-result.CashFlow.DiscountedTotalValue - GetCapitalCost(result)) * costPerYear;
    }

    /// <summary>
    /// Capital flows are stored with a sign that this negates, so a nominal value of -40000 becomes
    /// 40000; no Capital entry yields 0.
    /// </summary>
    private decimal GetCapitalCost(DetailedResults result) {
      var value = result.CashFlow.NominalByCategory.FirstOrDefault(x => x.Category == Category.Capital)
        ?.Value ?? 0;
      return -value;
    }


    /// <summary>
    /// Serves as the spacer cell and as the base every text cell starts from, so all cells share
    /// the centre alignment and 1-unit side padding.
    /// </summary>
    private TableCell MakeEmptyCell(Color color) {
      return new TableCell {
        Background = color,
        VerticalAlignment = RadVerticalAlignment.Center,
        Padding = new Padding(1, 0, 1, 0)
      };
    }

    /// <summary>
    /// Without an explicit size the template's span font size is used; spacing after is zeroed so
    /// each cell stays one line tall.
    /// </summary>
    private TableCell MakeTextCell(string text, Color color, int? fontSize = null) {
      var contents = new Paragraph() {
        LineSpacing = 1
      };
      contents.Inlines.Add(DocumentUtils.MakeSpan(text, fontSize ?? Context.Template.DocumentStyle.SpanFontSize,
        Context.Template.DocumentStyle.ReportFontFamily));
      contents.SpacingAfter = 0;

      var results = MakeEmptyCell(color);
      results.Blocks.Add(contents);

      return results;
    }

    /// <summary>
    /// Null values print "N/A". Values otherwise use three decimals, currency or plain number,
    /// followed by a space and the units, so currency cells with empty units end in a trailing
    /// space.
    /// </summary>
    private TableCell MakeValueCell(float? value, string units, bool currency, Color color) {
      var text = value == null ? "N/A" : string.Format(new HomerNumberFormatter(),
        currency ? "{0:C3}" : "{0:N3}", value) + " " + units;
      return MakeTextCell(text, color);
    }


    /// <summary>
    /// One row: a fixed two-inch heading cell beside an icon cell that spans five columns.
    /// </summary>
    private Table CreateSystemTitleTable(string text, ResultSummary results, DocumentStyleInfo styleInfo) {
      var left = new TableCell {
        Blocks = {
          new Paragraph {
            Inlines = {new Span(text)},
            Style = styleInfo.PageHeadingStyle
          }
        },
        VerticalAlignment = RadVerticalAlignment.Center,
        PreferredWidth = new TableWidthUnit(TableWidthUnitType.Fixed, Unit.InchToDip(2))
      };


      return new Table {
        Rows = {
          new TableRow {
            Cells = {
              left,
              GetSystemArchitectureImage(results, styleInfo.PageHeadingStyle)
            }
          }
        }
      };
    }


    /// <summary>
    /// Resolves the name as a WPF pack URI into the application's Images/ProposalToolImages
    /// resources.
    /// </summary>
    private Stream GetSampleResourceStream(string resource) {
      var uri = new Uri("pack://application:,,,/Images/ProposalToolImages/" + resource, UriKind.RelativeOrAbsolute);
      return ImageUtils.GetImageStream(uri.AbsoluteUri);
    }

    /// <summary>
    /// Yields icon names in a fixed order. The array-valued flags count when any element is true,
    /// and a null array counts as absent.
    /// </summary>
    private static IEnumerable<string> GetIcons(ResultSummary results) {
      if (results.HasPV?.Any(x => x) == true) {
        yield return "pv";
      }

      if (results.HasWindTurbine?.Any(x => x) == true) {
        yield return "wind";
      }

      if (results.HasGenerator?.Any(x => x) == true) {
        yield return "generator";
      }

      if (results.HasStorage?.Any(x => x) == true) {
        yield return "storage";
      }

      if (results.HasHydro) {
        yield return "hydro";
      }

      if (results.HasHydrokinetic) {
        yield return "hydrokinetic";
      }

      if (results.HasCustom?.Any(x => x) == true) {
        yield return "custom";
      }

      if (results.HasGrid) {
        yield return "grid";
      }

      if (results.HasConverter) {
        yield return "converter";
      }

      if (results.HasElectrolyzer) {
        yield return "electrolyzer";
      }

      if (results.HasReformer) {
        yield return "reformer";
      }

      if (results.HasHydrogenTank) {
        yield return "hydrogentank";
      }

      if (results.HasBoiler) {
        yield return "boiler";
      }

      if (results.HasTlc) {
        yield return "heater";
      }
    }

    /// <summary>
    /// Intersperse puts "_plus" between icons, so pv and grid give pv, _plus, grid: three images.
    /// Each image is scaled to height 40 keeping its aspect, so 80 by 20 becomes 160 by 40. Streams
    /// are disposed once the ImageInline has been created from them.
    /// </summary>
    private TableCell GetSystemArchitectureImage(ResultSummary results, Telerik.Windows.Documents.Model.Styles.StyleDefinition style = null) {
      var streams = GetIcons(results)
        .Intersperse("_plus")
        .Select(x => "pro/icons/" + x + ".png")
        .Select(GetSampleResourceStream)
        .ToList();

      var paragraph = new Paragraph();
      if (style != null) {
        paragraph.Style = style;
      }

      foreach (var stream in streams) {
        using (stream) {
          var imageInline = new ImageInline(stream);
          var width = (40.0/imageInline.Height)*imageInline.Width;
          imageInline.Size = new Size(width, 40);
          paragraph.Inlines.Add(imageInline);
        }
      }

      return new TableCell {
        Blocks = {paragraph},
        VerticalAlignment = RadVerticalAlignment.Bottom,
        ColumnSpan = 5
      };
    }

    /// <summary>
    /// For each component type, subtracts the base total from the proposed total and lists only
    /// positive growth, e.g. PV of 30 against 10 gives "20.00 kW of PV". When baseResults is null
    /// the base term is 0, so the full system is listed.
    /// </summary>
    private string NewSystemComponentsText(ResultSummary results, ResultSummary baseResults = null) {
      var components = new List<string>();

      // Nullable arithmetic: a null PV array makes pv null, and the > 0 test is then false.
      var pv = (results.PVs?.Sum(pv => pv?.Size ?? 0.0)) - (baseResults?.PVs?.Sum(pv => pv?.Size ?? 0.0) ?? 0);
      if (pv > 0) {
        components.Add(string.Format(new HomerNumberFormatter(), "{0:N2} kW of PV", pv));
      }

      var gen = (results.Generators?.Sum(g => g?.Size ?? 0.0f)) -
                (baseResults?.Generators?.Sum(g => g?.Size ?? 0.0f) ?? 0);
      if (gen > 0) {
        components.Add(string.Format(new HomerNumberFormatter(), "{0:N2} kW of generator capacity", gen));
      }

      var storage = results.Storage?.Sum(s => s?.NominalCapacity ?? 0.0f) -
                    (baseResults?.Storage?.Sum(s => s?.NominalCapacity ?? 0.0f) ?? 0);
      if (storage > 0) {
        components.Add(string.Format(new HomerNumberFormatter(), "{0:N2} kWh of battery capacity", storage));
      }

      // Wind capacity is the turbine count times the rated capacity of the problem turbine at the
      // same index, so both lists must align by position.
      var wind =
        (results.WindTurbines?.Select((w, i) => (w?.Quantity ?? 0) * Context.Homer.Problem.WindTurbines[i].Capacity).Sum()) -
        (baseResults?.WindTurbines?.Select((w, i) => (w?.Quantity ?? 0) * Context.Homer.Problem.WindTurbines[i].Capacity).Sum() ?? 0);
      if (wind > 0)
        components.Add(string.Format(new HomerNumberFormatter(), "{0:N2} kW of wind generation capacity", wind));

      var hydro = (results.Hydro?.Size ?? 0.0f) - (baseResults?.Hydro?.Size ?? 0.0f);
      if (hydro > 0)
        components.Add(string.Format(new HomerNumberFormatter(), "{0:N2} kW of hydro generation capacity", hydro));

      // Only checked when the proposed system has hydrokinetic units; capacity uses the first
      // hydrokinetic's rated power for both cases.
      if (results.Hydrokinetic?.Quantity > 0) {
        var hydrokinetic =
          (((results.Hydrokinetic?.Quantity ?? 0) - (baseResults?.Hydrokinetic?.Quantity ?? 0)) * 
           Context.Homer.CalculatedProblem.Hydrokinetics[0].RatedPower);
        if (hydrokinetic > 0)
          components.Add(string.Format(new HomerNumberFormatter(), "{0:N2} kW of hydrokinetic generation capacity", hydrokinetic));
      }

      return GrammaticalList(components);
    }

    /// <summary>
    /// Joins with commas and a final "and" without a serial comma: a, b, c gives "a, b and c"; one
    /// item is returned as is and an empty list gives "".
    /// </summary>
    private static string GrammaticalList(List<string> items) {
      if (items.IsEmpty()) {
        return "";
      }

      if (items.Count == 1) {
        return items[0];
      }

      var state = new StringBuilder(items[0]);
      for (var i = 1; i < items.Count - 1; i++) {
        state.Append(", " + items[i]);
      }

      state.Append(" and " + items.Last());
      return state.ToString();
    }

    /// <summary>
    /// Rebuilds the same comparison view model as GetTitlePageProposal, this time taking its flow
    /// data.
    /// </summary>
    private Paragraph GetCashflowGraph(ReportContext context) {
      var vm = new CompareEconomicsCasesViewModel(
        context.ProposedSystemResults.SensitivityCase,
        context.ProposedSystemResults.OptimizationCase,
        Context.BaseCaseResults.OptimizationCase,
        context.Homer.CalculatedProblem).CompareEconomicsViewModel;

      // Rendering path: the chart is 90% of paper width minus the 150-wide legend and 250 high;
      // chart and legend become separate images at scale 4 in the temp directory.
      if (context.GenerateChartPlaceholders == false) {
        var graph = new CompareEconomicsView {DataContext = vm};
        var paper = context.Template.DocumentStyle.PaperSize;
        int legendwidth = 150;

        var width = paper.Width * 0.9 - legendwidth;
        var height = 250;
        var theGraph = graph.PrintBothCumulativeDiscountedChart(width, height);
        var image = ImageUtils.FrameworkElementToImageInline(theGraph,
          context.TempDirectory, 4);
        var legend = ImageUtils.FrameworkElementToImageInline(
          ChartUtils.MakeLegend(theGraph, legendwidth, context.Template), context.TempDirectory, 4);
        return Wrap(image, legend);
      }
      else {
        var baseCase = "Current System";
        var currentCase = "Proposed System";
        // Categories are plain indices 0..n-1, while each value is keyed by the flow's Year
        // string.
        var categories = Enumerable.Range(0, vm.Flows.Count).Select(x => x.ToString()).ToList();
        var series = new Dictionary<string, Color> {
          [baseCase] = ColorFunctions.FromHex("#808080"),
          [currentCase] = ColorFunctions.FromHex("#F39D63")
        };
        // Both series negate the cumulative discounted values. The current-system series reads
        // SelectedCumulativeDiscounted and the proposed series reads CurrentCumulativeDiscounted.
        var values = vm.Flows.Select(x => (baseCase, x.Year.ToString(), (double) -x.SelectedCumulativeDiscounted))
          .Concat(vm.Flows.Select(x => (currentCase, x.Year.ToString(), (double) -x.CurrentCumulativeDiscounted)))
          .ToList();
        var chart = new LineChartData {
          Id = Guid.NewGuid().ToString(),
          Series = new List<string>() {baseCase, currentCase},
          Categories = categories,
          Values = values,
          Colors = series,
          Title = $"Cumulative Cash Flow over Project Lifetime",
          XUnits = $"year",
          YUnits = $"Cash Flow ({context.ProposedSystemResults.CurrencySymbol})",
          Height = 100
        };
        // The cached entry and the returned span share the new Guid Id, which is the paragraph's
        // only text.
        context.ChartDataCache.LineCharts.Add(chart);

        return Wrap(new Span(chart.Id) {
          FontWeight = FontWeights.Normal,
        FontFamily = this.Template.ProposalFontFamily, FontSize = 16});
      }
    }

    /// <summary>
    /// Uses as, so a template of another type yields null, and reading ProposalFontFamily through
    /// it would then throw.
    /// </summary>
    private ClientReportTemplate Template => this.Context.Template as ClientReportTemplate;

    /// <summary>
    /// Automatic spacing is switched off and spacing after zeroed so the chart paragraph adds no
    /// extra vertical gap.
    /// </summary>
    private Paragraph Wrap(params Inline[] inlines) {
      var paragraph = new Paragraph();
      paragraph.Inlines.AddRange(inlines);
      paragraph.AutomaticSpacingAfter = false;
      paragraph.AutomaticSpacingBefore = false;
      paragraph.SpacingAfter = 0;
      return paragraph;
    }
  }
}
