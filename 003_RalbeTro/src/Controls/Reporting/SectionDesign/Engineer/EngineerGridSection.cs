/*
 * Adds a grid section to an engineering report when the proposed system's first-year results
 * include a grid. GetGridSummary wraps the grid result and the first detailed time series in a
 * GridResultsViewModel, then walks every rate in its rate list. For each rate it switches the view
 * model's selected rate, builds that rate's usage table and, in multiyear reports, adds per-rate
 * plots. Purchase and sellback charts follow the rates, then, for multiyear reports, whole-grid
 * plots for each category. Unlike the generator and PV sections, the section list is built
 * eagerly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerGridSection : ReportSection
    {
        public EngineerGridSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var sections = new List<Section>();

            // Without a grid the list stays empty, so the caller receives no section at all rather
            // than an empty one.
            if (context.ProposedSystemResults.FirstYearResults.HasGrid)
            {
                sections.Add(DocumentUtils.MakeSection(
                    $"Grid: {context.ProposedSystemResults.FirstYearResults.Grid.Name}",
                    GetGridSummary(context),
                    context
                ));
            }

            return sections;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // Inclusion follows only the HasGrid flag of the result being checked; the problem
            // argument is not read.
            return result.HasGrid;
        }

        public override string Name => "Grid Section";

        private IEnumerable<Block> GetGridSummary(ReportContext context)
        {
            var viewModel = new GridResultsViewModel(
                context.ProposedSystemResults.FirstYearResults.Grid,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0]
            );

            // The same six names feed both the per-rate and the whole-grid multiyear plot names
            // below, so editing one changes both sets of names.
            var chartCategories = new List<string>
            {
                "energy purchased",
                "energy sold",
                "net energy purchased",
                "peak demand",
                "energy charge",
                "demand charge"
            };

            // Month names come from the current culture, so the generated plot names vary with the
            // user's locale; "Annual" is appended as the last entry.
            var monthNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.ToList();
            monthNames.Add("Annual");

            var blocks = new List<Block>();
            var ds = context.Template.DocumentStyle;

            foreach (var rate in viewModel.GridRateList)
            {
                // The view model is shared across loop passes, so its selected rate is set before
                // GridInformation is read for this rate's table.
                viewModel.GridSelectedRate = rate;

                blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                    DocumentUtils.MakeHeading($"Grid rate: {rate}", ds.SubHeadingFontSize),
                    TableUtils.GridUseTable(viewModel.GridInformation, ds)
                ));

                if (context.Multiyear)
                {
                    // Each category makes one MakeMultiyearPlots call, so six calls per rate. For
                    // rate R, month January and category "peak demand", the series name is "R
                    // January peak demand" and the title is "Grid Rate: R peak demand".
                    blocks.AddRange(chartCategories.SelectMany(gc =>
                        ChartUtils.MakeMultiyearPlots(
                            context,
                            monthNames.Select(mn => $"{rate} {mn} {gc}").ToList(),
                            $"Grid Rate: {rate} {gc}",
                            30
                        )
                    ));
                }
            }

            // The purchase and sellback charts are 150 high, half the height of the output charts
            // in other sections. They are built once, after all rates.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"Energy Purchased From Grid (kW{(context.Multiyear ? ", first year" : "")})",
                    ds.SubHeadingFontSize
                ),
                ChartUtils.MakeDmap(
                    viewModel.GridPurchase,
                    context.TempDirectory,
                    new System.Windows.Size(ds.PaperSize.Width * 0.9, 150),
                    context
                )
            ));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(
                    $"Energy Sold To Grid (kW{(context.Multiyear ? ", first year" : "")})",
                    ds.SubHeadingFontSize
                ),
                ChartUtils.MakeDmap(
                    viewModel.GridSellback,
                    context.TempDirectory,
                    new System.Windows.Size(ds.PaperSize.Width* 0.9, 150),
                    context
                )
            ));

            if (context.Multiyear)
            {
                // Whole-grid plots drop the rate prefix; for example, "January energy sold" is
                // plotted under the title "Grid energy sold".
                foreach (var category in chartCategories)
                {
                    blocks.AddRange(
                        ChartUtils.MakeMultiyearPlots(
                            context,
                            monthNames.Select(mn => $"{mn} {category}").ToList(),
                            $"Grid {category}",
                            30
                        )
                    );
                }
            }

            return blocks;
        }
    }
}
