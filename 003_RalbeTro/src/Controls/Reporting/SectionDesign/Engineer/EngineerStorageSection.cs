/*
 * Builds one engineering report section for each storage unit in the proposed system's first-year
 * results. GetSection walks the storage list lazily and skips empty slots. GetStorageSummary finds
 * each unit's slot so it can pair the result with the calculated problem and result summary
 * entries at the same index. Each section holds property, result-data and statistics tables, a
 * state-of-charge chart, and multiyear plots on multiyear runs.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class EngineerStorageSection : ReportSection
    {
        public EngineerStorageSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // Null slots are skipped. Because this is an iterator, no section is built until the
            // caller enumerates the result.
            foreach (var storage in
context.ProposedSystemResults.FirstYearResults.Storage.Where(g => g != null))
            {
                yield return DocumentUtils.MakeSection("Storage: " + storage.Name,
GetStorageSummary(context, storage), context, true);
            }
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // The section counts as included and checked when at least one HasStorage flag is
            // true; an empty flag list gives false.
            return result.HasStorage.Any(x => x);
        }

        public override string Name
        {
            get { return "Storage Section"; }
        }

        private IEnumerable<Block> GetStorageSummary(ReportContext context, ResultStorage resultStorage)
        {
            // i is the slot of resultStorage in the first-year storage list, so each section
            // uses its own slot's problem and summary.
            var i = context.ProposedSystemResults.FirstYearResults.Storage.ToList().IndexOf(resultStorage);
            // The Multiyear flag is handed in along with time series 0, the first year's data.
            var printableResults = new
StorageResultsViewModel(resultStorage, context.Homer.CalculatedProblem.Storage[i],
                context.ProposedSystemResults.OptimizationCase.ResultSummary.Storage[i],
context.ProposedSystemResults.DetailedResults.TimeSeries[0], context.Multiyear);

            var documentStyle = context.Template.DocumentStyle;
            var blocks = new List<Block>();

            // All three tables share the Quantity, Value, Units header. Their headings gain "
            // (First Year)" on multiyear runs, so a unit named Battery gives "Battery Properties
            // (First Year)".
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading(resultStorage.Name + " Properties" + (context.Multiyear ? " (First Year)" : ""),
documentStyle.SubHeadingFontSize, false),
                TableUtils.SimpleTable(printableResults.StorageConfiguration,
TableUtils.HeaderRow("Quantity", "Value", "Units", documentStyle), documentStyle, null, false)));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading(resultStorage.Name + " Result Data" + (context.Multiyear ? " (First Year)" : ""),
documentStyle.SubHeadingFontSize, false),
                TableUtils.SimpleTable(printableResults.StorageEnergy, TableUtils.HeaderRow("Quantity", "Value",
"Units", documentStyle), documentStyle, null, false)));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading(resultStorage.Name + " Statistics" + (context.Multiyear ? " (First Year)" :
""), documentStyle.SubHeadingFontSize, false), TableUtils.SimpleTable(printableResults.StorageStatistics,
TableUtils.HeaderRow("Quantity", "Value", "Units", documentStyle), documentStyle, null, false)));

            // State of charge is drawn in percent, on a chart 90% of the paper width and 300 high.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading(printableResults.Name + " State of Charge (%" + (context.Multiyear ? ", first year" : "") +
")", documentStyle.SubHeadingFontSize, false),
                ChartUtils.MakeDmap(printableResults.StorageStateOfCharge, context.TempDirectory, new
Size(documentStyle.PaperSize.Width * 0.9, 300), context, "Year", "Hours", "%")));

            if (context.Multiyear)
            {
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, printableResults.Name));
            }

            return blocks;
        }
    }
}
