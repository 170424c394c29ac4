/*
 * Builds one report section per wind turbine in the proposed system's first-year results, skipping
 * null entries. IncludedAndCheckedInReport reports the section as present when any of the result's
 * HasWindTurbine flags is true. GetWindTurbineSummary wraps a turbine result and the first time
 * series in a WindTurbineResultsViewModel. From it, the method emits an electrical summary table,
 * a statistics table and an output chart in kW, each under its own heading. In multiyear reports
 * it also appends the multiyear plots.
 */
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerWindTurbineSection : ReportSection
    {
        public EngineerWindTurbineSection(ReportContext context) : base(context)
        {
        }
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // Null slots are filtered out. For example, a list of [turbine, null, turbine] yields
            // two sections.
            foreach (var resultWindTurbine in context.ProposedSystemResults.FirstYearResults.WindTurbines.Where(g => g != null))
            {
                yield return DocumentUtils.MakeSection("Wind Turbine: " + resultWindTurbine.Name, GetWindTurbineSummary(context, resultWindTurbine), context);

            }
        }
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // Any returns false for an empty flag collection, so that case reports no wind turbine
            // section.
            return result.HasWindTurbine.Any(x => x);
        }
        public override string Name
        {
            get { return "Wind Turbine Section"; }
        }
        private IEnumerable<Block> GetWindTurbineSummary(ReportContext context, ResultWindTurbine resultWindTurbine)
        {
            // Only time series index 0 is used, so the tables and chart describe the first year.
            var windTurbineResults = new WindTurbineResultsViewModel(resultWindTurbine, context.ProposedSystemResults.DetailedResults.TimeSeries[0]);
            var documentStyle = context.Template.DocumentStyle;
            var blocks = new List<Block>();

            // In multiyear reports, the headings for both tables get a " (First Year)" suffix.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(resultWindTurbine.Name + " Electrical Summary" + (context.Multiyear ? " (First Year)" : ""), documentStyle.SubHeadingFontSize),
                TableUtils.SimpleTable(windTurbineResults.WindTurbineElectrical, TableUtils.HeaderRow("Quantity", "Value", "Units", documentStyle), documentStyle)));

            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(resultWindTurbine.Name + " Statistics" + (context.Multiyear ? " (First Year)" : ""), documentStyle.SubHeadingFontSize),
                TableUtils.SimpleTable(windTurbineResults.WindTurbineStatistics, TableUtils.HeaderRow("Quantity", "Value", "Units", documentStyle), documentStyle)));

            // This heading uses the view model's Name, while the two headings above use the
            // result's Name. The chart is 90% of the paper width and 300 high.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading(windTurbineResults.Name + " Output (kW" + (context.Multiyear ? ", first year" : "") + ")", documentStyle.SubHeadingFontSize),
                ChartUtils.MakeDmap(windTurbineResults.WindTurbineOutput, context.TempDirectory, new System.Windows.Size(documentStyle.PaperSize.Width * 0.9, 300), context)));
            // The multiyear plots are added last and are requested by the view model's Name.
            if(context.Multiyear)
            {
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, windTurbineResults.Name));
            }

            return blocks;
        }
    }
}
