/*
 * Adds an electrolyzer section to the report when the first-year results have an electrolyzer,
 * titled with its name. GetElectrolyzerSummary builds an ElectrolyzerResultsViewModel from the
 * electrolyzer result and the first time series. From it come a summary table, a statistics table
 * and an input power chart, followed by multiyear plots in multiyear reports.
 */
using System.Collections.Generic;
using System.Windows;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.Reporting.SectionDesign;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerElectrolyzerSection : ReportSection
    {
        public EngineerElectrolyzerSection(ReportContext context)
            : base(context)
        {
        }
        /// <summary>
        /// Collects sections in a list instead of yielding them. The list holds one section when an
        /// electrolyzer is present and is empty otherwise.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            List<Section> retVal = new List<Section>();
            if (context.ProposedSystemResults.FirstYearResults.HasElectrolyzer)
            {
                retVal.Add(DocumentUtils.MakeSection("Electrolyzer: " + context.ProposedSystemResults.FirstYearResults.Electrolyzer.Name,
                    GetElectrolyzerSummary(context, context.ProposedSystemResults.FirstYearResults.Electrolyzer),
                    context, true));
            }
            return retVal;
        }

        /// <summary>
        /// The section is offered only when the result has an electrolyzer.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return result.HasElectrolyzer;
        }

        public override string Name
        {
            get { return "Electrolyzer Section"; }
        }

        IEnumerable<Block> GetElectrolyzerSummary(ReportContext context, ResultElectrolyzer resultElectrolyzer)
        {
            // Only index 0 of TimeSeries is read, so that list must have at least one entry.
            var electrolyzerResults = new ElectrolyzerResultsViewModel(resultElectrolyzer,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0]);
            DocumentStyleInfo style = context.Template.DocumentStyle;
            var retVal = new List<Block>();
            // These headings are the bare words Summary and Statistics, with no component name.
            // The name appears only in the section title and the chart heading.
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading("Summary" + (context.Multiyear ? " (First Year)" : ""), style.SubHeadingFontSize, false),
               TableUtils.SimpleTable(electrolyzerResults.ElectroElectrical,
                  TableUtils.HeaderRow("Quantity", "Value", "Units", style),
                  style)));
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading("Statistics" + (context.Multiyear ? " (First Year)" : ""), style.SubHeadingFontSize, false),
               TableUtils.SimpleTable(electrolyzerResults.ElectroStatistics,
                  TableUtils.HeaderRow("Quantity", "Value", "Units", style),
                  style)));
            // The input power chart is 90% of the paper width and 300 high, and its heading gives
            // the unit as kW.
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading(electrolyzerResults.Name + " Input Power (kW" + (context.Multiyear ? ", first year" : "") + ")", style.SubHeadingFontSize, false),
               ChartUtils.MakeDmap(electrolyzerResults.ElectroInput, context.TempDirectory, new Size(style.PaperSize.Width * .9, 300), context, "Year", "Hours")));
            // Multiyear plots are appended last, keyed by the view model's Name.
            if (context.Multiyear)
            {
                retVal.AddRange(ChartUtils.MakeMultiyearPlots(context, electrolyzerResults.Name));
            }
            return retVal;
        }
    }
}
