/*
 * Adds a hydrokinetic section to an engineering report when the proposed system's first-year
 * results include a hydrokinetic component. GetHydrokineticSummary wraps that result and the first
 * detailed time series in a HydrokineticResultsViewModel. It reads that view model's HydroLeft,
 * HydroRight and HydroOutput members to build a summary table, a statistics table and an output
 * chart, then adds multiyear plots for multiyear reports. The section list is built eagerly and is
 * empty when there is no such component.
 */
using System.Collections.Generic;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerHydrokineticSection : ReportSection
    {
        public EngineerHydrokineticSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Telerik.Windows.Documents.Model.Section> GetSection(ReportContext context)
        {
            var sections = new List<Telerik.Windows.Documents.Model.Section>();

            // Reading Hydrokinetic.Name only after the HasHydrokinetic check keeps reports without
            // this component from touching it.
            if (context.ProposedSystemResults.FirstYearResults.HasHydrokinetic)
            {
                sections.Add(DocumentUtils.MakeSection(
                    $"Hydrokinetic: {context.ProposedSystemResults.FirstYearResults.Hydrokinetic.Name}",
                    GetHydrokineticSummary(context, context.ProposedSystemResults.FirstYearResults.Hydrokinetic),
                    context
                ));
            }

            return sections;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // Inclusion depends only on the checked result's HasHydrokinetic flag; the problem
            // argument is not read.
            return result.HasHydrokinetic;
        }

        public override string Name => "Hydrokinetic Section";

        private IEnumerable<Telerik.Windows.Documents.Model.Block> GetHydrokineticSummary(ReportContext context, ResultHydrokinetic resultHydrokinetic)
        {
            var viewModel = new HydrokineticResultsViewModel(
                resultHydrokinetic,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0]
            );

            var ds = context.Template.DocumentStyle;

            var blocks = new List<Telerik.Windows.Documents.Model.Block>();

            // The summary and statistics tables share the Quantity/Value/Units header. In a
            // multiyear report, a component named K1 gets the heading "K1 Summary (First Year)".
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultHydrokinetic.Name} Summary{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.HydroLeft,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultHydrokinetic.Name} Statistics{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.HydroRight,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            // The output chart is 90% of the paper width and 300 high, headed with the view
            // model's Name rather than the result's Name.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{viewModel.Name} Output (kW{(context.Multiyear ? ", first year" : "")})",
                    ds.SubHeadingFontSize
                ),
                ChartUtils.MakeDmap(
                    viewModel.HydroOutput,
                    context.TempDirectory,
                    new System.Windows.Size(ds.PaperSize.Width * 0.9, 300),
                    context
                )
            ));

            if (context.Multiyear)
            {
                // Multiyear plots are appended after the first-year chart only when the report is
                // multiyear.
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, viewModel.Name));
            }

            return blocks;
        }
    }
}
