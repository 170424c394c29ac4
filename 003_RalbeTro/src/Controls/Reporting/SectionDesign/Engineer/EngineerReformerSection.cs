/*
 * Builds the engineering report section for the reformer in the proposed system's first-year
 * results. GetSection returns at most one section, titled with the reformer's name.
 * GetReformerSummary fills it with a summary table, a statistics table and an hourly output chart,
 * and adds multiyear plots on multiyear runs. IncludedAndCheckedInReport ties the section's
 * default inclusion to the result's HasReformer flag.
 */
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Spreadsheet.Model.DataValidation;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model.Components;
using BelviNia.Model.Results;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using System.Windows;
using RalbeTro.Controls.Reporting;
using BelviNia.Model;
using RalbeTro.Controls.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerReformerSection : ReportSection
    {
        public EngineerReformerSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var list = new List<Section>();
            // Without a reformer the list stays empty, so the report gets no reformer section at
            // all rather than an empty one.
            if (context.ProposedSystemResults.FirstYearResults.HasReformer)
            {
                list.Add(DocumentUtils.MakeSection("Reformer: " +
context.ProposedSystemResults.FirstYearResults.Reformer.Name, GetReformerSummary(context,
context.ProposedSystemResults.FirstYearResults.Reformer), context, true));
            }
            return list;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return result.HasReformer;
        }

        public override string Name
        {
            get { return "Reformer Section"; }
        }

        private IEnumerable<Block> GetReformerSummary(ReportContext context, ResultReformer resultReformer)
        {
            // Only time series index 0 feeds the view model, which is why the headings below say
            // first year on multiyear runs.
            var printableResults = new ReformerResultsViewModel(resultReformer,
context.ProposedSystemResults.DetailedResults.TimeSeries[0]);

            var documentStyle = context.Template.DocumentStyle;
            var blocks = new List<Block>();

            // On a multiyear run the heading reads "Summary (First Year)", otherwise "Summary".
            // Each heading is passed to MakeNonBreakingBlocks together with its table.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading("Summary" + (context.Multiyear ?
" (First Year)" : ""), documentStyle.SubHeadingFontSize, false),
 TableUtils.SimpleTable(printableResults.ReformerElectrical, TableUtils.HeaderRow("Quantity",
"Value", "Units", documentStyle), documentStyle, null, false)));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading("Statistics" + (context.Multiyear ?
" (First Year)" : ""), documentStyle.SubHeadingFontSize, false),
 TableUtils.SimpleTable(printableResults.ReformerStatistics,
TableUtils.HeaderRow("Quantity", "Value", "Units", documentStyle), documentStyle, null, false)));

            // The chart is 90% of the paper width and 300 high, so a paper width of 800 gives 720
            // by 300. It plots years against hours, with values in kg/hr.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(DocumentUtils.MakeHeading(printableResults.Name
+ " Output (kg/hr" + (context.Multiyear ? ", first year" : "") + ")", documentStyle.SubHeadingFontSize, false), ChartUtils.MakeDmap(printableResults.ReformerOutput,
context.TempDirectory, new Size(documentStyle.PaperSize.Width * 0.9, 300), context, "Year", "Hours", "kg/hr")));

            // Multiyear plots are requested by the view model's name and come after all first-year
            // blocks.
            if (context.Multiyear)
            {
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, printableResults.Name));
            }

            return blocks;
        }
    }
}
