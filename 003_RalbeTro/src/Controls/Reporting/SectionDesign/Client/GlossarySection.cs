/*
 * Produces a fixed glossary of financial terms for the client report. GetSection wraps the blocks
 * from GetCostSummary in one document section titled "Glossary Section" without client header
 * data. GetCostSummary builds one table, adds a gray title-and-description row for each term in a
 * fixed order, sets two column widths and returns the table as the only block. Nothing is read
 * from the results, so the glossary text is the same in every report, and
 * IncludedAndCheckedInReport always returns true.
 */
using System.Collections.Generic;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using Document = Telerik.Windows.Documents.Model.Document;
using Image = Telerik.Windows.Documents.Model.Image;
using Paragraph = Telerik.Windows.Documents.Model.Paragraph;
using Section = Telerik.Windows.Documents.Model.Section;
using Table = Telerik.Windows.Documents.Model.Table;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class GlossarySection : ReportSection
    {
        public GlossarySection(ReportContext context) : base(context)
        {
        }

        /// <summary>
        /// The header data argument is null, unlike the other client sections, which pass
        /// ClientHeaderData carrying the section name.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection("Glossary Section", 
                GetCostSummary(context), 
                context, 
                true,
                null);
        }

        /// <summary>
        /// Always true, so the glossary is included regardless of result or problem.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name => "Glossary Section";

        /// <summary>
        /// Despite its name, this method returns the glossary table; only the context's document
        /// style is read from the context.
        /// </summary>
        private IEnumerable<Block> GetCostSummary(ReportContext context)
        {
            List<Block> blocks = new List<Block>();
            // The document style is passed to each gray row so titles and descriptions match the
            // rest of the report.
            var template = context.Template.DocumentStyle;

            // All terms share one table, so they read as one continuous glossary rather than
            // separate blocks.
            Table table = new Table();
            // The title and description variables are reassigned before each AddRow, so each row
            // must be added before the next pair is set.
            var title = "Annualized Savings";
            var description =
                "The difference in annualized cost between the base case system and the " +
                "proposed system. The annualized cost is " +
                "the cost that, if it were to repeat in every year of the project lifetime," +
                " would give the same net present cost as the actual cash flow sequence.";

            // Rows appear in the order they are added, so moving an AddRow call changes where that
            // term appears in the glossary.
            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            title = "Capital Investment";
            description = "The capital investment is the additional installed cost of the " +
                          "proposed system relative to the base case system at the start of the project.";

            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            // Only the first word of this title is capitalized, unlike most of the other titles.
            title = "Internal rate of return";
            description = "Internal rate of return (IRR) is the discount rate at which the " +
                          "base case and proposed system have the same net present cost. " +
                          "BRINOTIA calculates the IRR by determining the discount rate that makes " +
                          "the present value of the difference of the two cash flow sequences " +
                          "equal to zero.";

            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            // This is the longest description, and it sits in the wider second column like the
            // others.
            title = "Net Present Cost";
            description = "The total net present cost (NPC) of a system is the present value " +
                          "of all the costs the system incurs over its lifetime, minus the " +
                          "present value of all the revenue it earns over its lifetime. " +
                          "Costs include capital costs, replacement costs, O & M costs, " +
                          "fuel costs, emissions penalties, and the costs of buying power " +
                          "from the grid. Revenues include salvage value and grid sales revenue. " +
                          "BRINOTIA calculates the total NPC by summing the total discounted cash " +
                          "flows in each year of the project lifetime.";
            
            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            title = "Net Present Value";
            description =
                "Net Present Value (NPV), also referred to as net present worth, is the difference " +
                "between the net present costs of the base case system and the proposed system.";

            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            title = "Return on Investment";
            description =
                "Return on Investment (ROI) is the yearly cost savings relative to the initial investment. " +
                "The ROI is the average yearly difference in nominal cash flows over the project lifetime, " +
                "divided by the difference in capital cost.";

            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            // Like the internal rate of return entry, this title keeps the lowercase second word,
            // and the text appears exactly as written.
            title = "Simple payback";
            description =
                "Simple payback is the number of years at which the cumulative cash flow of the difference between " +
                "the proposed system and base case system switches from negative to positive. The payback is an " +
                "indication of how long it would take to recover the difference in investment costs " +
                "between the proposed system and the base case system.";

            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            // This is the last term added, so it appears at the end of the glossary table.
            title = "Total Annualized Cost";
            description =
                "Total Annualized Cost is the annualized value of the total net present cost. The annualized cost of " +
                "a component is the cost that, if it were to occur equally in every year of the project " +
                "lifetime, would give the same net present cost as the actual cash flow sequence associated with " +
                "that component. BRINOTIA calculates annualized cost by first calculating the net present cost, then " +
                "multiplying it by the capital recovery factor.";

            table.AddRow(ParagraphUtils.CreateGraySection(title, description, template));

            // The widths are set after all rows are added; the first column gets 10% of the table
            // width.
            table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 10));
            // The second column gets the remaining 90%, so together the two widths fill the full
            // table width.
            table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 90));

            // The list holds only this table, so the section body is a single block.
            blocks.Add(table);

            return blocks;


        }
    }
}
