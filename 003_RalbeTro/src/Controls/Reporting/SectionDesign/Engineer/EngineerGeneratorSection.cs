/*
 * Builds the generator part of an engineering report: one document section for each non-null
 * generator in the proposed system's first-year results. When the time-series plot designer is set
 * to be included, one more section of time-series charts follows. Each generator section comes
 * from GetGeneratorSummary, which wraps the generator in a GeneratorResultsViewModel. It emits
 * heading-plus-table groups for electrical, fuel and statistics data, an output chart, and
 * multiyear plots when the report is multiyear. TimeSeriesColumnNames supplies the generator names
 * to the inherited time-series chart code.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerGeneratorSection : TimeSeriesReportSection
    {
        public EngineerGeneratorSection(ReportContext context) : base(context, false)
        {
        }

        /// <summary>
        /// Runs lazily through yield return, so no section or view model is built until the caller
        /// enumerates the result. Null entries in the generator array are skipped, so an array
        /// holding only nulls yields at most the chart section.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var generatorResults = context.ProposedSystemResults.FirstYearResults.Generators;

            foreach (var resultGenerator in generatorResults.Where(g => g != null))
            {
                yield return DocumentUtils.MakeSection(
                    $"Generator: {resultGenerator.Name} ({resultGenerator.FuelName})",
                    GetGeneratorSummary(context, resultGenerator),
                    context
                );
            }

            // The chart section depends only on the plot designer's IncludeInReport flag, not on
            // how many generators were emitted above.
            if (TimeSeriesPlotDesignerViewModel.IncludeInReport)
            {
                yield return DocumentUtils.MakeSection($"Generator time series charts:", GetTimeSeriesPlots(context), context);
            }
        }

        /// <summary>
        /// True when any flag in HasGenerator is true; an empty array gives false, which leaves the
        /// section out.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return result.HasGenerator.Any(x => x);
        }

        public override string Name => "Generator Section";

        private IEnumerable<Block> GetGeneratorSummary(ReportContext context, ResultGenerator resultGenerator)
        {
            // Uses the first entry of the detailed time series, which the headings below label as
            // the first year when the report is multiyear.
            var viewModel = new GeneratorResultsViewModel(
                resultGenerator,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0],
                context.Homer.CalculatedProblem);

            var ds = context.Template.DocumentStyle;

            var blocks = new List<Block>();

            // Each heading is grouped with its table through MakeNonBreakingBlocks, and all three
            // tables share one Quantity/Value/Units header. With Multiyear set, a generator named
            // G1 gets the heading "G1 Electrical Summary (First Year)".
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultGenerator.Name} Electrical Summary{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.GeneratorElectrical,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultGenerator.Name} Fuel Summary{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.GeneratorFuel,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultGenerator.Name} Statistics{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.GeneratorStatistics,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            // The output chart is 90% of the paper width and 300 high. Its heading uses the view
            // model's Name rather than the result's Name.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{viewModel.Name} Output (kW{(context.Multiyear ? ", first year" : "")})",
                    ds.SubHeadingFontSize
                ),
                ChartUtils.MakeDmap(
                    viewModel.GeneratorOutput,
                    context.TempDirectory,
                    new System.Windows.Size(ds.PaperSize.Width * 0.9, 300),
                    context
                )
            ));

            if (context.Multiyear)
            {
                // Multiyear plots are requested by the view model's name and are placed after the
                // first-year chart.
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, viewModel.Name));
            }

            return blocks;
        }

        /// <summary>
        /// Lists the names of non-null generators in array order, read from the given case's result
        /// rather than from the report context; for example, [G1, null, G2] gives ["G1", "G2"].
        /// </summary>
        protected override List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase)
        {
            return optimizationCase.Result.Generators
                .Where(g => g != null)
                .Select(g => g.Name)
                .ToList();
        }
    }
}
