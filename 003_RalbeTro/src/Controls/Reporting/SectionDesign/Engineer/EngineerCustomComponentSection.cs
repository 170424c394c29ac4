/*
 * Adds one report section for each non-null custom component in the first-year results, titled
 * with that component's name. GetCustomSummary builds a CustomResultsViewModel from the component
 * result and the first time series. It emits an electrical summary table, a statistics table and
 * an output chart, then multiyear plots when the report is multiyear. Headings carry a first-year
 * suffix in multiyear reports.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
   public class EngineerCustomComponentSection : ReportSection
   {
      public EngineerCustomComponentSection(ReportContext context)
         : base(context)
      { }

      public override IEnumerable<Section> GetSection(RalbeTro.Controls.Reporting.SectionDesign.ReportContext context)
      {
         // Null entries in Customs are filtered out. An empty or all-null list yields no section
         // at all.
         foreach (var resultCustom in context.ProposedSystemResults.FirstYearResults.Customs.Where(g => g != null))
         {
            yield return DocumentUtils.MakeSection(
               "Custom Component: " + resultCustom.Name,
               GetCustomSummary(context, resultCustom),
               context, true);
         }
      }

      /// <summary>
      /// The section is offered when HasCustoms contains at least one element.
      /// </summary>
      public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
      {
         return result.HasCustoms.Any();
      }

      public override string Name
      {
         get { return "Custom Component Section"; }
      }

      /// <summary>
      /// Public, unlike the other summary builders. It returns a list whose block order is:
      /// electrical table, statistics table, output chart, then any multiyear plots.
      /// </summary>
      public IEnumerable<Block> GetCustomSummary(ReportContext context, ResultCustom resultCustom)
      {
         // Only index 0 of TimeSeries is read, so that list must be non-empty.
         var customResults = new CustomResultsViewModel(resultCustom,
             context.ProposedSystemResults.DetailedResults.TimeSeries[0]);
         DocumentStyleInfo style = context.Template.DocumentStyle;
         var retVal = new List<Block>();
         retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
              DocumentUtils.MakeHeading(resultCustom.Name + " Electrical Summary" + (context.Multiyear ? " (First Year)" : ""), style.SubHeadingFontSize, false),
              TableUtils.SimpleTable(customResults.CustomElectrical,
                 TableUtils.HeaderRow("Quantity", "Value", "Units", style),
                 style)));
         retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
            DocumentUtils.MakeHeading(resultCustom.Name + " Statistics" + (context.Multiyear ? " (First Year)" : ""), style.SubHeadingFontSize, false),
            TableUtils.SimpleTable(customResults.CustomStatistics,
               TableUtils.HeaderRow("Quantity", "Value", "Units", style),
               style)));
         // The output chart is 90% of the paper width and 300 high. For example, a paper width of
         // 800 gives a chart 720 by 300.
         retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
            DocumentUtils.MakeHeading(customResults.Name + " Output (kW" + (context.Multiyear ? ", first year" : "") + ")", style.SubHeadingFontSize, false),
            ChartUtils.MakeDmap(customResults.CustomOutput, context.TempDirectory, new System.Windows.Size(style.PaperSize.Width * .9, 300), context, "Year", "Hours")));
         // Multiyear plots are keyed by the view model's Name, not by resultCustom.Name.
         if (context.Multiyear)
         {
            retVal.AddRange(ChartUtils.MakeMultiyearPlots(context, customResults.Name));
         }
         return retVal;
      }
   }
}
