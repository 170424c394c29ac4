/*
 * Builds the report section for the thermal load controller in the proposed system's first-year
 * results. GetSection returns either an empty list or a single section titled with the
 * controller's name, depending on the HasThermalLoadController flag. GetTlcSummary fills that
 * section. It wraps the controller result and the first time series in a TlcResultsViewModel, then
 * adds a heading with a quantity/value/units table, then a heading with an output chart in kW. In
 * multiyear reports it also appends the multiyear plots. IncludedAndCheckedInReport uses the same
 * flag, read from the ResultModel it is given.
 */
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using BelviNia.Model;
using BelviNia.Model.Results;
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerThermalLoadControllerSection : ReportSection
    {
        public EngineerThermalLoadControllerSection(ReportContext context) : base(context)
        {
        }
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            var sections = new List<Section>();
            // With no controller the list stays empty, so the report gets no controller heading at
            // all.
            if (context.ProposedSystemResults.FirstYearResults.HasThermalLoadController)
                sections.Add(DocumentUtils.MakeSection("Thermal Load Controller: " + context.ProposedSystemResults.FirstYearResults.ThermalLoadController.Name, GetTlcSummary(context, context.ProposedSystemResults.FirstYearResults.ThermalLoadController), context));
            return sections;
        }
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return result.HasThermalLoadController;
        }
        public override string Name
        {
            get { return "Thermal Load Controller Section"; }
        }
        public IEnumerable<Block> GetTlcSummary(ReportContext context, ResultTlc resultTlc)
        {
            // Only time series index 0 feeds the view model, which is why multiyear headings say
            // "first year".
            var tlcResults = new TlcResultsViewModel(resultTlc, context.ProposedSystemResults.DetailedResults.TimeSeries[0]);
            var documentStyle = context.Template.DocumentStyle;
            var blocks = new List<Block>();
            // Each heading goes into one MakeNonBreakingBlocks call together with the table or
            // chart that follows it.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                    DocumentUtils.MakeHeading(resultTlc.Name + " Summary" + (context.Multiyear ? " (First Year)" : ""), documentStyle.SubHeadingFontSize),
                    TableUtils.SimpleTable(tlcResults.TlcInfo, TableUtils.HeaderRow("Quantity", "Value", "Units", documentStyle), documentStyle)));
            // The chart is 90% of the paper width and a fixed 300 high; for example, a paper width
            // of 800 gives a 720 by 300 chart.
            blocks.AddRange(DocumentUtils.MakeNonBreakingBlocks(DocumentUtils.MakeHeading(tlcResults.Name + " Output (kW" + (context.Multiyear ? ", first year" : "") + ")", documentStyle.SubHeadingFontSize), ChartUtils.MakeDmap(tlcResults.TlcOutput, context.TempDirectory, new System.Windows.Size(documentStyle.PaperSize.Width * 0.9, 300), context)));
            // Multiyear plots come after the first-year blocks and are requested by the view
            // model's Name.
            if (context.Multiyear)
            {
                blocks.AddRange(ChartUtils.MakeMultiyearPlots(context, tlcResults.Name));
            }
            return blocks;
        }
    }
}
