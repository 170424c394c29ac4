/*
 * Builds the "Compare Economics" report section, which sets the proposed system against a base
 * case. GetCompareEconomics computes IRR and payback metrics with
 * CashFlowSequence1.CalculateMetrics and adds a savings line and monthly bill tables when the base
 * case has a utility. It then appends the blocks from GetCompareEconomicsCharts. Each chart there
 * is either rendered to an image from a CompareEconomicsView or, when placeholders are requested,
 * stored in context.ChartDataCache and stood in by a paragraph holding its id. ShowExtraOptions
 * lets the user pick another base optimization case and replaces Context.BaseCaseResults with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.Results.Graphics;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Results;
using SelnoVel.Reporting.Plots;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerCompareEconomicsSection: ReportSection
    {
        public EngineerCompareEconomicsSection(ReportContext context)
            : base(context)
        { }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection("Compare Economics", GetCompareEconomics(context), context, true);
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, BelviNia.Model.SolviVelblem problem)
        {
            return true;
        }

        public override string Name => "Compare Economics";

        
        private IEnumerable<Block> GetCompareEconomics(ReportContext context)
        {
            var blocks = new List<Block>();

            // The view model gets the proposed sensitivity case, proposed optimization case, base
            // optimization case and problem. It feeds only the charts.
            var vm = new CompareEconomicsCasesViewModel(context.ProposedSystemResults.SensitivityCase, context.ProposedSystemResults.OptimizationCase, context.BaseCaseResults.OptimizationCase, context.Homer.CalculatedProblem);

            // The argument order differs from the view model: sensitivity case, then base
            // optimization case, then proposed optimization case.
            var calc = CashFlowSequence1.CalculateMetrics(BelviNia.Utils.ObjectExtensions.Clone(context.Homer.CalculatedProblem), LibraryServiceExtensions.ExtensionLibraryPathResolver, context.ProposedSystemResults.SensitivityCase, context.BaseCaseResults.OptimizationCase, context.ProposedSystemResults.OptimizationCase);

            // A null metric is printed as a bold "N/A" by MakeResultPair.
            blocks.Add(MakeResultPair("IRR (%):", calc.InternalRateOfReturn));
            blocks.Add(MakeResultPair("Discounted payback (yr):", calc.DiscountedPayback));
            blocks.Add(MakeResultPair("Simple payback (yr):", calc.SimplePayback));

            // The savings line appears only when the base case has a utility; a proposed case
            // without one counts as paying nothing. It is the base total cost minus the proposed one, so a
            // positive number means the proposed system pays less.
            if(context.BaseCaseResults.OptimizationCase.Result.HasUtility)
                blocks.Add(MakeResultPair("Annual utility bill savings: ",
                    (float)(context.BaseCaseResults.OptimizationCase.Result.Utility.Results[0].Summary.TotalCost - (context.ProposedSystemResults.OptimizationCase.Result.HasUtility ? context.ProposedSystemResults.OptimizationCase.Result.Utility.Results[0].Summary.TotalCost : 0)),
                    true));

            // The comparison table is added whether or not either case has a utility.
            blocks.Add(TableUtils.CompareEconomicsTable(context.BaseCaseResults.OptimizationCase, context.ProposedSystemResults.OptimizationCase, context.Template.DocumentStyle));

            // Both bill tables, base and predicted, hang on the base case's utility only.
            if(context.BaseCaseResults.OptimizationCase.Result.HasUtility)
            {
                blocks.Add(DocumentUtils.MakeHeading("Base Case Electric Bill", context.Template.DocumentStyle.SubHeadingFontSize));
                blocks.Add(TableUtils.MonthlyUtilityBillTable(context.BaseCaseResults.OptimizationCase, context,context.Template.DocumentStyle));

                blocks.Add(DocumentUtils.MakeHeading("Predicted Electric Bill", context.Template.DocumentStyle.SubHeadingFontSize));
                blocks.Add(TableUtils.MonthlyUtilityBillTable( context.ProposedSystemResults.OptimizationCase,  context, context.Template.DocumentStyle));
            }

            // GetCompareEconomicsCharts is lazy, so its cache entries are only added when AddRange
            // enumerates it here.
            var chartBlocks = GetCompareEconomicsCharts(context, vm);
            blocks.AddRange(chartBlocks);

            return blocks;
        }

        /// <summary>
        /// Puts the given inlines into one new paragraph, in the order passed.
        /// </summary>
        private Paragraph Wrap(params Inline[] inlines)
        {
            var para = new Paragraph();
            para.Inlines.AddRange(inlines);
            return para;
        }
        private Paragraph MakeChartTitle(ReportContext context, string text)
        {
            return Wrap(new Span(text)
            {
                FontSize = context.Template.DocumentStyle.SubHeadingFontSize,
                FontWeight = FontWeights.Bold
            });
        }
        private IEnumerable<Paragraph> GetCompareEconomicsCharts(ReportContext context, CompareEconomicsCasesViewModel compareEconomicsCasesViewModel)
        {
            // The charts always begin after a page break.
            yield return Wrap(new Break(BreakType.PageBreak));

            var vm = compareEconomicsCasesViewModel.CompareEconomicsViewModel;
            var compareEconomicsView = new CompareEconomicsView { DataContext = vm };

            // Categories are the strings "0" to count-1, so three flows give "0", "1", "2", while
            // each value is labelled by its flow's Year.
            var timeSteps = vm.Flows.Count;
            const string baseCase = "Base System";
            const string currentCase = "Proposed System";
            var categories = Enumerable.Range(0, timeSteps).Select(x => x.ToString()).ToList();

            // The colors are keyed by the series names, and all three charts share this map.
            var colors = new Dictionary<string, Color>
            {
                [baseCase] = ColorFunctions.FromHex("#808080"), // Gray
                [currentCase] = ColorFunctions.FromHex("#6F9BC5") // Blue
            };

            yield return MakeChartTitle(context, "Proposed Annual Nominal Cash Flows");
            if(!context.GenerateChartPlaceholders)
            {
                // The image is rendered at 90% of the paper width and 250 high.
                var img = ImageUtils.FrameworkElementToImageInline(compareEconomicsView.PrintCurrentAnnualNominalChart(context.Template.DocumentStyle.PaperSize.Width * .9, 250), context.TempDirectory);
                yield return Wrap(img);
            }
            else
            {
                var values = vm.Flows.Select(x => (currentCase, x.Year.ToString(), (double)x.CurrentAnnualNominal)).ToList();
                var info = new BarChartData
                {
                    Id = Guid.NewGuid().ToString(),
                    Series = new List<string> { currentCase },
                    Categories = categories,
                    Values = values,
                    Colors = colors
                };
                context.ChartDataCache.BarCharts.Add(info);
                yield return Wrap(new Span(info.Id));
            }

            yield return MakeChartTitle(context, "Base System Annual Nominal Cash Flows");
            if (!context.GenerateChartPlaceholders)
            {
                var img = ImageUtils.FrameworkElementToImageInline(compareEconomicsView.PrintSelectedAnnualNominalChart(context.Template.DocumentStyle.PaperSize.Width * .9, 250), context.TempDirectory);
                yield return Wrap(img);
            }
            else
            {
                var values = vm.Flows.Select(x => (baseCase, x.Year.ToString(), (double)x.SelectedAnnualNominal)).ToList();
                var info = new BarChartData
                {
                    Id = Guid.NewGuid().ToString(),
                    Series = new List<string> { baseCase },
                    Categories = categories,
                    Values = values,
                    Colors = colors
                };
                context.ChartDataCache.BarCharts.Add(info);
                yield return Wrap(new Span(info.Id));
            }

            yield return MakeChartTitle(context, "Cumulative Discounted Cash Flows");
            if (!context.GenerateChartPlaceholders)
            {
                // The chart is made narrower by the legend width, so chart plus legend together
                // take 90% of the paper width.
                const int legendWidth = 150;
                var chart = compareEconomicsView.PrintBothCumulativeDiscountedChart(context.Template.DocumentStyle.PaperSize.Width * .9 - legendWidth, 250);
                var img = ImageUtils.FrameworkElementToImageInline(chart, context.TempDirectory);
                var legend = ImageUtils.FrameworkElementToImageInline(ChartUtils.MakeLegend(chart, legendWidth, context.Template), context.TempDirectory);
                yield return Wrap(img, legend);
            }
            else
            {
                // All base-system points come first, then all proposed-system points, each as a
                // (series, year, value) tuple.
                var values = vm.Flows.Select(x => (baseCase, x.Year.ToString(), (double)x.SelectedCumulativeDiscounted)).Concat(vm.Flows.Select(x => (currentCase, x.Year.ToString(), (double)x.CurrentCumulativeDiscounted))).ToList();
                var info = new LineChartData
                {
                    Id = Guid.NewGuid().ToString(),
                    Series = new List<string> { baseCase, currentCase },
                    Categories = categories,
                    Values = values,
                    Colors = colors,
                    XUnits = "year",
                    YUnits = "Cash Flow ($)"
                };
                context.ChartDataCache.LineCharts.Add(info);
                yield return Wrap(new Span(info.Id));
            }
        }

        /// <summary>
        /// Adds the name span only when the name is non-empty. The value is bold, formatted through
        /// HomerNumberFormatter with "{0:C3}" for currency or "{0:N3}" otherwise.
        /// </summary>
        private Paragraph MakeResultPair(string name, float? value, bool currency = false)
        {
            var para = new Paragraph();

            if(!string.IsNullOrEmpty(name))
                para.Inlines.Add(new Span(name));

            para.Inlines.Add(value == null ? new Span("N/A") {FontWeight = FontWeights.Bold} : new Span(string.Format(new BelviNia.Utils.HomerNumberFormatter(), currency ? "{0:C3}" : "{0:N3}", value)) { FontWeight = FontWeights.Bold} );
            return para;
        }

        /// <summary>
        /// Opens a modal base-case picker owned by the application's main window.
        /// </summary>
        public override void ShowExtraOptions()
        {
            var baseCaseSelectorViewModel = new BaseCaseSelectorViewModel(Context.ProposedSystemResults.SensitivityCase, Context.BaseCaseResults.OptimizationCase, false);
            var window = new BaseCaseSelectorWindow { DataContext = baseCaseSelectorViewModel, Owner = System.Windows.Application.Current.MainWindow };
            var result = window.ShowDialog();
            // A cancelled or closed dialog (result false or null) leaves the base case as it is.
            if(result != true) 
                return;

            // No selection, or the very same optimization case object, also changes nothing.
            if(baseCaseSelectorViewModel.SelectedOptimizationCase == null || ReferenceEquals(baseCaseSelectorViewModel.SelectedOptimizationCase, Context.BaseCaseResults.OptimizationCase))
                return;

            // Keeps the base sensitivity case and problem and swaps in only the chosen
            // optimization case.
            Context.BaseCaseResults = new ReportResults(Context.Homer.CalculatedProblem, Context.BaseCaseResults.SensitivityCase, baseCaseSelectorViewModel.SelectedOptimizationCase);
        }

        /// <summary>
        /// True only when the sensitivity case has more than one case. With exactly one, the
        /// section is not offered in this way.
        /// </summary>
        public override bool IncludedButUncheckedInReport(SensitivityCase sensitivityCase)
        {
            return sensitivityCase.AllCases.Count() > 1;
        }
    }
}
