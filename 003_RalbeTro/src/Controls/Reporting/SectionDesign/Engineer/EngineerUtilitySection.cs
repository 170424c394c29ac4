/*
 * Builds the utility section for the proposed system's first-year utility. Its content is a bill
 * summary table and a monthly table, MakeDmap charts of grid purchases and grid sales, and a bill
 * detail table. For multiyear runs it adds a bar chart of yearly consumption, fixed and demand
 * charges. GetSection returns an empty list when the first-year results have no utility; otherwise
 * it returns one section titled with the utility's abbreviation and name. Each heading is paired
 * with its content through DocumentUtils.MakeNonBreakingBlocks.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using WSize = System.Windows.Size;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerUtilitySection : ReportSection
    {
        public EngineerUtilitySection(ReportContext context)
            :base(context)
        { }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var ret = new List<Section>();

            if(context.ProposedSystemResults.FirstYearResults.HasUtility)
                ret.Add(DocumentUtils.MakeSection($"Utility: {context.ProposedSystemResults.FirstYearResults.Utility.Abbreviation}: {context.ProposedSystemResults.FirstYearResults.Utility.Name}", GetUtilitySummary(context), context, true));

            return ret;
        }

        /// <summary>
        /// Decides inclusion from the passed result's utility, while GetSection checks the proposed
        /// first-year results separately.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, BelviNia.Model.SolviVelblem problem)
        {
            return result.HasUtility;

        }
        public override string Name => "Utility Section";

        /// <summary>
        /// Reads Utility.Results[0] and TimeSeries[0] without checks. It is reached only through
        /// GetSection's HasUtility test.
        /// </summary>
        private IEnumerable<Block> GetUtilitySummary(ReportContext context)
        {
            var blocks = new List<Block>();
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading("Utility Bill Summary", context.Template.DocumentStyle.SubHeadingFontSize),
                TableUtils.UtilitySummaryTable(context.ProposedSystemResults.FirstYearResults.Utility.Results[0].Summary, context.Template.DocumentStyle)));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading("Utility Monthly Summary", context.Template.DocumentStyle.SubHeadingFontSize),
                TableUtils.MonthlyUtilityBillTable2(context, context.ProposedSystemResults.OptimizationCase, context.Template.DocumentStyle)));

            // In multiyear runs the heading reads "Energy Purchased From Grid (kW, first year)".
            // The column is looked up by its exact name in the first time series.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(DocumentUtils.MakeHeading($"Energy Purchased From Grid (kW{(context.Multiyear ? ", first year" : "")})", context.Template.DocumentStyle.SubHeadingFontSize),
                ChartUtils.MakeDmap(context.ProposedSystemResults.DetailedResults.TimeSeries[0].Columns["Grid Purchases"], context.TempDirectory, new WSize(context.Template.DocumentStyle.PaperSize.Width * .9, 200), context, "Year", "Hours")));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(DocumentUtils.MakeHeading($"Energy Sold To Grid (kW{(context.Multiyear ? ", first year" : "")})", context.Template.DocumentStyle.SubHeadingFontSize),
                ChartUtils.MakeDmap(context.ProposedSystemResults.DetailedResults.TimeSeries[0].Columns["Grid Sales"], context.TempDirectory, new WSize(context.Template.DocumentStyle.PaperSize.Width * .9, 200), context, "Year", "Hours")));

            // Takes the bill line items from the same first result as the summary table.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading("Utility Bill Details" + (context.Multiyear ? " (first year)" : ""), context.Template.DocumentStyle.SubHeadingFontSize),
                TableUtils.UtilityDetailTable(context.ProposedSystemResults.FirstYearResults.Utility.Results[0].Items, context.Template.DocumentStyle)));

            // Multiyear trends
            if(context.Multiyear)
            {
                // These names are matched as substrings of the series keys, not as whole keys.
                var utilityNames = new List<string>{"Utility total consumption charge", "Utility total fixed charge", "Utility total demand charge"};

                // Names with no matching key are dropped. Each remaining name takes the first
                // series whose key contains it, and its time steps become bars under that legend
                // name.
                var utilityCosts = utilityNames.Where(n => context.MultiyearTimeSeries.Any(ts => ts.Key.Contains(n))).SelectMany(n => {
                    var series = context.MultiyearTimeSeries.FirstOrDefault(ts => ts.Key.Contains(n)).Value;
                    if(series == null)
                        return null;

                    return series.TimeSteps.Select(step => new CostData
                    {
                        LegendCategory = n,
                        Value = step.Value,
                        XCategory = (step.Time.AddDays(180)).Year.ToString()
                    });
                }).ToList();
            

                // plot
                blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(DocumentUtils.MakeHeading("Utility Bill Multi-Year Trends", context.Template.DocumentStyle.SubHeadingFontSize),
                    ChartUtils.GetCostBarChart(utilityCosts, context.TempDirectory, new WSize(context.Template.DocumentStyle.PaperSize.Width * .9  - 150, 300), context)));
            }

            return blocks;
        }
    }
}
