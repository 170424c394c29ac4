/*
 * Adds a hydroelectric section to an engineering report when the proposed system's first-year
 * results include a hydro component. GetHydroSummary wraps that result and the first detailed time
 * series in a HydroResultsViewModel. It then emits a summary table, a statistics table and an
 * output chart, each under its own heading, plus multiyear plots when the report is multiyear. The
 * section list is built eagerly and is empty when there is no hydro component.
 */
using System.Collections.Generic;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerHydroSection : ReportSection
    {
        public EngineerHydroSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Telerik.Windows.Documents.Model.Section> GetSection(ReportContext context)
        {
            var sections = new List<Telerik.Windows.Documents.Model.Section>();

            // The same first-year hydro result supplies both the section title and the summary
            // contents.
            if (context.ProposedSystemResults.FirstYearResults.HasHydro)
            {
                sections.Add(DocumentUtils.MakeSection(
                    $"Hydroelectric: {context.ProposedSystemResults.FirstYearResults.Hydro.Name}",
                    GetHydroSummary(context, context.ProposedSystemResults.FirstYearResults.Hydro),
                    context
                ));
            }

            return sections;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // Inclusion depends only on the checked result's HasHydro flag; the problem argument
            // is not read.
            return result.HasHydro;
        }

        public override string Name => "Hydro Section";

        private IEnumerable<Telerik.Windows.Documents.Model.Block> GetHydroSummary(ReportContext context, ResultHydro resultHydro)
        {
            var viewModel = new HydroResultsViewModel(
                resultHydro,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0]
            );

            var ds = context.Template.DocumentStyle;

            var blocks = new List<Telerik.Windows.Documents.Model.Block>();

            // HydroLeft feeds the summary table and HydroRight the statistics table. In a
            // multiyear report, a component named H1 gets the heading "H1 Summary (First Year)".
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{resultHydro.Name} Summary{(context.Multiyear ? " (First Year)" : "")}",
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
                    $"{resultHydro.Name} Statistics{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.HydroRight,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            // The chart is 90% of the paper width and 300 high. Its heading uses the view model's
            // Name, which is also the name passed to MakeMultiyearPlots below.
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
                // Multiyear plots are appended only for multiyear reports, after the first-year
                // chart.
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, viewModel.Name));
            }

            return blocks;
        }
    }
}
