/*
 * Adds one Electrical Summary section to the report for every result. It builds an
 * ElectricalViewModel from the first result model and lays out up to three heading-and-table
 * pairs: excess and unmet statistics, production by component, and consumption by component. The
 * first pair is left out when ModuleManager.PeakShaving is set, so the section then starts with
 * the production summary.
 */
using RalbeTro.Controls.Results;
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerLoadSection : ReportSection
    {
        public EngineerLoadSection(ReportContext context)
            : base(context)
        { }

        public override IEnumerable<Section> GetSection(RalbeTro.Controls.Reporting.SectionDesign.ReportContext context)
        {
            yield return DocumentUtils.MakeSection("Electrical Summary", GetElectricalSummary(context), context, true);
        }

        /// <summary>
        /// The section is always offered, whatever the result and problem.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name
        {
            get { return "Electrical Summary Section"; }
        }

        private IEnumerable<Block> GetElectricalSummary(ReportContext context)
        {
            // Only ResultModels[0] is read, so that list must be non-empty.
            var electricalViewModel = new ElectricalViewModel(context.ProposedSystemResults.DetailedResults.ResultModels[0]);
            var retVal = new List<Block>();

            // With PeakShaving on, the Excess and Unmet table is skipped, and the section holds
            // two tables instead of three.
            if (!StaticBrinotiaBase.ModuleManager.PeakShaving)
            {
               retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
                  DocumentUtils.MakeHeading("Excess and Unmet", context.Template.DocumentStyle.SubHeadingFontSize, false),
                  GetStatisticsTable(context, electricalViewModel)
                  ));
            }
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading("Production Summary", context.Template.DocumentStyle.SubHeadingFontSize, false),
               GetProductionSummaryTable(context, electricalViewModel)
            ));
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading("Consumption Summary", context.Template.DocumentStyle.SubHeadingFontSize, false),
               GetConsumptionSummaryTable(context, electricalViewModel)
            ));

            return retVal;
        }

        /// <summary>
        /// Builds a three-column Quantity, Value, Units table from the ElectricalUnmet rows.
        /// </summary>
        private Block GetStatisticsTable(ReportContext context, ElectricalViewModel electricalViewModel)
        {
            var headerRow = TableUtils.HeaderRow("Quantity", "Value", "Units", context.Template.DocumentStyle);
            return TableUtils.SimpleTable(electricalViewModel.ElectricalUnmet, headerRow, context.Template.DocumentStyle);
        }

        /// <summary>
        /// The production and consumption tables pass null and true as extra SimpleTable arguments,
        /// which the statistics table does not. Their columns are the component, kWh per year and
        /// percent.
        /// </summary>
        private Block GetProductionSummaryTable(ReportContext context, ElectricalViewModel electricalViewModel)
        {
            var headerRow = TableUtils.HeaderRow("Component", "Production (kWh/yr)", "Percent", context.Template.DocumentStyle);
            return TableUtils.SimpleTable(electricalViewModel.ElectricalProduction, headerRow, context.Template.DocumentStyle, null, true);
        }
        /// <summary>
        /// Same layout as the production table, but filled from the ElectricalConsumption rows.
        /// </summary>
        private Block GetConsumptionSummaryTable(ReportContext context, ElectricalViewModel electricalViewModel)
        {
            var headerRow = TableUtils.HeaderRow("Component", "Consumption (kWh/yr)", "Percent", context.Template.DocumentStyle);
            return TableUtils.SimpleTable(electricalViewModel.ElectricalConsumption, headerRow, context.Template.DocumentStyle, null, true);
        }

    }
}
