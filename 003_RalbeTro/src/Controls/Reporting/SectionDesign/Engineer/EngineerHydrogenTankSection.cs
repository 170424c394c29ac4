/*
 * Adds a hydrogen tank section to an engineering report when the proposed system's first-year
 * results include a tank. GetHydrogenTankSummary wraps the tank result and the first detailed time
 * series in a HydrogenTankResultsViewModel. It emits a properties table, a statistics table and a
 * tank level chart, then multiyear plots for multiyear reports. The list is built eagerly, so it
 * is empty rather than absent when there is no tank.
 */
using System.Collections.Generic;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerHydrogenTankSection : ReportSection
    {
        public EngineerHydrogenTankSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Telerik.Windows.Documents.Model.Section> GetSection(ReportContext context)
        {
            var sections = new List<Telerik.Windows.Documents.Model.Section>();

            // The tank's Name is read only inside this check, so a report without a tank never
            // touches HydrogenTank.
            if (context.ProposedSystemResults.FirstYearResults.HasHydrogenTank)
            {
                sections.Add(DocumentUtils.MakeSection(
                    $"Hydrogen Tank: {context.ProposedSystemResults.FirstYearResults.HydrogenTank.Name}",
                    GetHydrogenTankSummary(context, context.ProposedSystemResults.FirstYearResults.HydrogenTank),
                    context
                ));
            }

            return sections;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // Inclusion depends only on the checked result's HasHydrogenTank flag; the problem
            // argument is not read.
            return result.HasHydrogenTank;
        }

        public override string Name => "Hydrogen Tank Section";

        private IEnumerable<Telerik.Windows.Documents.Model.Block> GetHydrogenTankSummary(ReportContext context, ResultHydrogenTank resultHydrogenTank)
        {
            var viewModel = new HydrogenTankResultsViewModel(
                resultHydrogenTank,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0]
            );

            var ds = context.Template.DocumentStyle;

            var blocks = new List<Telerik.Windows.Documents.Model.Block>();

            // Unlike the other component sections, these table headings carry no component name;
            // the configuration table comes first, then the energy table headed "Statistics".
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"Properties{(context.Multiyear ? " (First Year)" : "")}",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.HyTankConfiguration,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"Statistics{ (context.Multiyear ? " (First Year)" : "") }",
                    ds.SubHeadingFontSize
                ),
                TableUtils.SimpleTable(
                    viewModel.HyTankEnergy,
                    TableUtils.HeaderRow("Quantity", "Value", "Units", ds),
                    ds
                )
            ));
            // The level is charted in kg. Unlike the output charts elsewhere, this chart passes
            // explicit labels "Year", "Hours" and "kg" to MakeDmap; it is 90% of the paper width
            // and 300 high.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"{viewModel.Name} Level (kg{ (context.Multiyear ? ", first year" : "") })",
                    ds.SubHeadingFontSize
                ),
                ChartUtils.MakeDmap(
                    viewModel.HyTankLevel,
                    context.TempDirectory,
                    new System.Windows.Size(ds.PaperSize.Width * 0.9, 300),
                    context,
                    "Year",
                    "Hours",
                    "kg"
                )
            ));

            if (context.Multiyear)
            {
                // Multiyear plots are requested under the view model's Name, the same name used in
                // the level chart heading.
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, viewModel.Name));
            }

            return blocks;
        }
    }
}
