/*
 * Produces a Fuel Summary section when any generator flag in the first-year results is true or a
 * boiler is present. GetFuelSummary walks every fuel listed by FuelResultsViewModel and adds a
 * statistics table and a consumption chart for each one. It then appends an emissions table from
 * EmissionsResultsViewModel and, in multiyear reports, the multiyear plots for emissions.
 */
using RalbeTro.Controls.Results;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerFuelSection : ReportSection
    {
        public EngineerFuelSection(ReportContext context)
            : base(context)
        { }

        public override IEnumerable<Section> GetSection(RalbeTro.Controls.Reporting.SectionDesign.ReportContext context)
        {
            var retVal = new List<Section>();
            // Any(x => x) requires at least one HasGenerator entry to be true; otherwise a boiler
            // must be present. When neither holds, the returned list is empty.
            if (context.ProposedSystemResults.FirstYearResults.HasGenerator.Any(x => x) || context.ProposedSystemResults.FirstYearResults.HasBoiler)
                retVal.Add(DocumentUtils.MakeSection("Fuel Summary", GetFuelSummary(context), context, true));
            return retVal;
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            // The section is offered when HasGenerator has any element, or when a reformer or a
            // boiler is present.
            return result.HasGenerator.Any() || result.HasReformer || result.HasBoiler;
        }

        public override string Name
        {
            get { return "Fuel Summary Section"; }
        }

        public IEnumerable<Block> GetFuelSummary(ReportContext context)
        {
            var fuelResults = new FuelResultsViewModel(context.ProposedSystemResults.FirstYearResults,
                context.ProposedSystemResults.DetailedResults.TimeSeries[0], context.Homer.CalculatedProblem);
            var retVal = new List<Block>();
            // Each iteration sets SelectedFuelIndex to i and only then reads FuelData, FuelUnits
            // and FuelOutput for that fuel's heading, table and chart. With no fuels the loop adds
            // nothing, and only the emissions part follows.
            for (int i = 0; i < fuelResults.AvailableFuelNames.Count; i++)
            {
                fuelResults.SelectedFuelIndex = i;
                retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                    DocumentUtils.MakeHeading(fuelResults.AvailableFuelNames[i] + " Consumption Statistics", context.Template.DocumentStyle.SubHeadingFontSize, false),
                    TableUtils.SimpleTable(fuelResults.FuelData, TableUtils.HeaderRow("Quantity", "Value", "Units", context.Template.DocumentStyle), context.Template.DocumentStyle)));
                // The heading's unit is FuelUnits per hour. For example, a fuel named F with units
                // L gives "F Consumption (L/hr)".
                retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                    DocumentUtils.MakeHeading(fuelResults.AvailableFuelNames[i] + " Consumption (" + fuelResults.FuelUnits + "/hr)", context.Template.DocumentStyle.SubHeadingFontSize, false),
                    ChartUtils.MakeDmap(fuelResults.FuelOutput, context.TempDirectory,
                        new System.Windows.Size(context.Template.DocumentStyle.PaperSize.Width * .9, 300), context, "Year", "Hours", fuelResults.FuelUnits + "/hr")));
            }

            // Emissions are built once, after all the fuels, from the first-year results alone, so
            // they do not depend on the last selected fuel.
            var emissionResults = new EmissionsResultsViewModel(context.ProposedSystemResults.FirstYearResults);
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                DocumentUtils.MakeHeading("Emissions", context.Template.DocumentStyle.SubHeadingFontSize, false),
                TableUtils.SimpleTable(emissionResults.EmissionsStatistics, TableUtils.HeaderRow("Pollutant", "Quantity", "Unit", context.Template.DocumentStyle), context.Template.DocumentStyle)));
            if (context.Multiyear)
            {
                // Multiyear plots are requested with the fixed key "emissions" rather than a
                // component name.
                retVal.AddRange(ChartUtils.MakeMultiyearPlots(context, "emissions"));
            }

            return retVal;
        }
    }
}
