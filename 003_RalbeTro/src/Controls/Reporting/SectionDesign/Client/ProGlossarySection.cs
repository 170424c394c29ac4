/*
 * Produces a single report section: a glossary table of fixed term definitions, followed by an
 * "Abbreviations" heading and a table built from the problem's components. GetSection joins the
 * blocks from GetBlocks and GetAbbreviations in that order. It passes the section a header that
 * carries Name. Glossary rows are built by ParagraphUtils.CreateGraySection with the template's
 * document style. Abbreviation rows pair each component's abbreviation with its name, in the order
 * of AllComponents.
 */
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ProGlossarySection : ReportSection
    {
        public ProGlossarySection(ReportContext context) : base(context) { }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            // Concat keeps the glossary table first, then the heading, then the abbreviation
            // table, all in one section.
            yield return DocumentUtils.MakeSection(null, GetBlocks().Concat(GetAbbreviations()), context,
                true, new ClientHeaderData {SectionName = Name});
        }

        /// <summary>
        /// The glossary is included regardless of the result or problem.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) { return true; }



        public override string Name => "Glossary and Abbreviations";

        private IEnumerable<Block> GetBlocks()
        {
            var table = new Table();

            // Rows are appended in the order genEntries yields them.
            foreach (var entry in genEntries())
            {
                table.AddRow(entry);
            }
            // The 10/90 split is the same one the abbreviation table uses, so both tables give
            // their first column the same share of the width.
            table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 10));
            table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 90));
            return new List<Block>() { table };
        }

        private TableRow MakeEntry(string title, string body)
        {
            // Row layout and colouring are left to CreateGraySection; this only supplies the
            // template's document style.
            return ParagraphUtils.CreateGraySection(title, body, Context.Template.DocumentStyle);
        }

        private IEnumerable<Block> GetAbbreviations()
        {
            var table = new Table();
            // Each component yields one row. Components sharing an abbreviation give repeated
            // rows, and with no components the table is empty but the heading is still emitted.
            foreach (var (name, abbr) in genAbbrevations())
            {
                var row = MakeAbbrEntry(name, abbr);
                table.AddRow(row);
            }

            table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 10));
            table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 90));

            var ret = new Paragraph(); ret.Inlines.Add(new Span("Abbreviations")); ret.Style = Context.Template.DocumentStyle.PageTitleStyle;
            var title = ret;
            // The heading is returned ahead of the table so it renders above it.
            return new List<Block> { title, table };
        }

        private TableRow MakeAbbrEntry(string name, string abbr)
        {
            var row = new TableRow();
            // The abbreviation goes in the narrow first column and the full name in the wide
            // second one, both on a white background.
            var abbrCell = TableUtils.MakeCell(abbr, Colors.White, Context.Template.DocumentStyle.PageDescriptionStyle, 1);
            var nameCell = TableUtils.MakeCell(name, Colors.White, Context.Template.DocumentStyle.PageDescriptionStyle, 1);

            row.Cells.Add(abbrCell);
            row.Cells.Add(nameCell);

            return row;
        }

        private IEnumerable<TableRow> genEntries()
        {
            yield return MakeEntry("Net Present Value", "The total net present cost (NPC) of a system is the present value of all the costs the system incurs over its lifetime, minus the present value of all the revenue it earns over its lifetime. Costs include capital costs, replacement costs, O & M costs, fuel costs, emissions penalties, and the costs of buying power from the grid. Revenues include salvage value and grid sales revenue. BRINOTIA calculates the total NPC by summing the total discounted cash flows in each year of the project lifetime.");
            yield return MakeEntry("Total Annualized Cost", "- is the annualized value of the total net present cost. The annualized cost of a component is the cost that, if it were to occur equally in every year of the project lifetime, would give the same net present cost as the actual cash flow sequence associated with that component. BRINOTIA calculates annualized cost by first calculating the net present cost, then multiplying it by the capital recovery factor.");
            yield return MakeEntry("Simple payback", "- is the number of years at which the cumulative cash flow of the difference between the current system and base case system switches from negative to positive. The payback is an indication of how long it would take to recover the difference in investment costs between the current system and the base case system.");
            yield return MakeEntry("Return on Investment (ROI)", "- is the yearly cost savings relative to the initial investment. The ROI is the average yearly difference in nominal cash flows over the project lifetime, divided by the difference in capital cost.");
            yield return MakeEntry("Internal rate of return (IRR)", "- is the discount rate at which the base case and current system have the same net present cost. BRINOTIA calculates the IRR by determining the discount rate that makes the present value of the difference of the two cash flow sequences equal to zero.");

            // The closing row uses the single-text overload, so it has a title and no body.
            yield return ParagraphUtils.CreateGraySection("Refer to BRINOTIA Pro Online Help Manual", Context.Template.DocumentStyle);
        }

        private IEnumerable<(string, string)> genAbbrevations()
        {
            // Components are yielded lazily, so the list is read only when the abbreviation table
            // is built.
            foreach (var component in Context.Homer.Problem.AllComponents)
            {
                yield return (component.Name, component.Abbreviation);
            }
        }
    }
}
