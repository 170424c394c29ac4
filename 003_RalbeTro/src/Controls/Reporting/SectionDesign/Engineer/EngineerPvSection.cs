/*
 * Builds the PV part of an engineering report: one document section for each non-null PV in the
 * proposed system's first-year results. When the time-series plot designer is set to be included,
 * one more section of time-series charts follows. GetPvSummary combines the PV result, the first
 * detailed time series, the case's PV summary and the calculated problem's PV entry at the same
 * array index. From these it emits electrical and statistics tables, an output chart and, for
 * multiyear reports, multiyear plots. TimeSeriesColumnNames feeds the inherited chart code with PV
 * names plus a solar column.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerPvSection : TimeSeriesReportSection
    {
        public EngineerPvSection(ReportContext context) : base(context, false)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // An index loop is used instead of a filter so that i stays equal to the array slot.
            // GetPvSummary uses the same i to index two other PV arrays; with Pvs = [null, P2], P2
            // is paired with PVs[1] and Pvs[1].
            for (int i = 0; i < context.ProposedSystemResults.FirstYearResults.Pvs.Length; i++)
            {
                var resultPv = context.ProposedSystemResults.FirstYearResults.Pvs[i];

                if (resultPv != null)
                {
                    yield return DocumentUtils.MakeSection(
                        $"PV: {resultPv.Name}",
                        GetPvSummary(context, resultPv, i),
                        context
                    );
                }
            }
            // The chart section depends only on the designer's IncludeInReport flag. Because of
            // yield return, nothing here runs until the caller enumerates.
            if (TimeSeriesPlotDesignerViewModel.IncludeInReport)
            {
                yield return DocumentUtils.MakeSection("PV time series charts:", GetTimeSeriesPlots(context), context);
            }
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // True when any HasPv flag is true; an empty array gives false.
            return result.HasPv.Any(x => x);
        }

        public override string Name => "PV Section";

        private IEnumerable<Block> GetPvSummary(ReportContext context, ResultPv resultPv, int i)
        {
            // ResultSummary.PVs and CalculatedProblem.Pvs must each hold an entry at slot i for
            // this PV.
            var viewModel = new PvResultsViewModel(
                resultPv,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0],
                context.ProposedSystemResults.OptimizationCase.ResultSummary.PVs[i],
                context.Homer.CalculatedProblem.Pvs[i]);

            var ds = context.Template.DocumentStyle;

            var blocks = new List<Block>();

            // In a multiyear report, a PV named A gets the heading "A Electrical Summary (First
            // Year)".
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultPv.Name} Electrical Summary{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.PVElectrical,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultPv.Name} Statistics{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.PVStatistics,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            // The output chart is 90% of the paper width and 300 high; its heading uses the view
            // model's Name.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{viewModel.Name} Output (kW{(context.Multiyear ? ", first year" : "")})",
                    ds.SubHeadingFontSize
                ),
                ChartUtils.MakeDmap(
                    viewModel.PVOutput,
                    context.TempDirectory,
                    new System.Windows.Size(ds.PaperSize.Width * 0.9, 300),
                    context
                )
            ));

            if (context.Multiyear)
            {
                // Multiyear plots are requested under that same view model name, only for
                // multiyear reports.
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, viewModel.Name));
            }

            return blocks;
        }

        protected override List<string> TimeSeriesColumnNames(OptimizationCase optimizationCase)
        {
            // Gives PV names in array order followed by "Global Solar", so the list is never
            // empty. With no non-null PVs it is ["Global Solar"]; with [A, null, B] it is ["A",
            // "B", "Global Solar"].
            return optimizationCase.Result.Pvs
                .Where(g => g != null)
                .Select(g => g.Name)
                .Concat(new List<string>
                {
                    "Global Solar"
                }).ToList();
        }
    }
}
