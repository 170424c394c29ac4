/*
 * Builds the renewable summary section of the engineering report from the proposed system's first
 * detailed result. GetRenewableSummary combines that result, its first time series, the
 * sensitivity case's design cases and the first result problem. From these it produces three
 * metric tables and then three headed hourly charts of instantaneous renewable share. The section
 * is reported as included but unchecked for any sensitivity case, and never as included and
 * checked.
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
    public class RenewableSection : ReportSection
    {
        public RenewableSection(ReportContext context) : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // Nothing here depends on which components exist, so the list always holds exactly one
            // section.
            return new List<Section>()
            {
                DocumentUtils.MakeSection("Renewable Summary",
GetRenewableSummary(context), context, true)
            };
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // This returns false for every result, so the checked default never applies. The
            // override below supplies the unchecked flag instead.
            return false;
        }

        public override bool IncludedButUncheckedInReport(SensitivityCase sensitivityCase)
        {
            return true;
        }

        public override string Name
        {
            get { return "Renewable Summary Section"; }
        }

        private IEnumerable<Block> GetRenewableSummary(ReportContext context)
        {
            // Index 0 is taken from ResultModels, TimeSeries and ResultProblems alike, so the
            // inputs describe the same first case. Each list needs at least one entry.
            var printableResults = new
RenewablePenetrationResultsViewModel(context.ProposedSystemResults.DetailedResults.ResultModels[0],
context.ProposedSystemResults.DetailedResults.TimeSeries[0],
context.ProposedSystemResults.SensitivityCase.DesignCases, context.ProposedSystemResults.DetailedResults.ResultProblems[0]);

            var documentStyle = context.Template.DocumentStyle;
            // The tables hold capacity-based, energy-based and peak metrics. Each uses the column
            // list {60,20,20} for its label, value and unit columns, and none has a separate
            // heading.
            var blocks = new List<Block>
            {
                TableUtils.SimpleTable(printableResults.CapacityBasedRenewablePenetrationMetrics,
TableUtils.HeaderRow("Capacity-based metrics", "Value", "Unit", documentStyle), documentStyle, new List<double>(){60,20,20}, false),
                TableUtils.SimpleTable(printableResults.TotalRenewablePenetrationMetrics,
TableUtils.HeaderRow("Energy-based metrics", "Value", "Unit", documentStyle), documentStyle, new List<double>(){60,20,20}, false),
                TableUtils.SimpleTable(printableResults.InstantaneousRenewablePenetrationMetrics,
TableUtils.HeaderRow("Peak values", "Value", "Unit", documentStyle), documentStyle, new List<double>(){60,20,20}, false)
            };

            // Each chart is 90% of the paper width but only 180 high, lower than the 300 used for
            // the reformer and storage charts.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading("Instantaneous Renewable Output Percentage of Total Generation",
documentStyle.SubHeadingFontSize, false),
                ChartUtils.MakeDmap(printableResults.InstantaneousRenewableDividedByGeneration,
context.TempDirectory, new Size(documentStyle.PaperSize.Width * 0.9, 180), context, "Year", "Hours", "%")));
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading("Instantaneous Renewable Output Percentage of Total Load", documentStyle.SubHeadingFontSize,
false), ChartUtils.MakeDmap(printableResults.InstantaneousRenewableOutputDividedByLoad,
context.TempDirectory,
 new Size(documentStyle.PaperSize.Width * 0.9, 180), context, "Year", "Hours", "%")));
            // The third chart plots 100% minus nonrenewable output as a share of load, so 30%
            // nonrenewable output shows as 70%.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
DocumentUtils.MakeHeading("100% Minus Instantaneous Nonrenewable Output as Percentage of Total Load",
documentStyle.SubHeadingFontSize, false),
                ChartUtils.MakeDmap(printableResults.OneMinusInstantaneousNonrenewableDividedByLoad, context.TempDirectory,
 new Size(documentStyle.PaperSize.Width * 0.9, 180), context, "Year", "Hours", "%")));

            return blocks;
        }
    }
}
