/*
 * Builds the single cover-page section of a client report. The cover holds a two-row table, with
 * cover images on top and a bottom row of title and contact details, then five empty paragraphs,
 * then an indented fixed disclaimer paragraph. GetSection drives the build, and the private
 * helpers each return one row, cell or paragraph. The helpers read template styles, the client
 * template fields and the account from the shared Context.
 */
using System;
using System.Windows;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using Telerik.Windows.Documents.Model;
using BelviNia.Model;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model.Styles;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientTitleSection : ReportSection
    {
        public ClientTitleSection(ReportContext context) : base(context)
        {
        }

        /// <summary>
        /// This is an iterator that yields exactly one section. It builds that section from the
        /// Context field rather than from its reportContext argument.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext reportContext)
        {
            Section cover = DocumentUtils.MakeSection(null, Context);
            cover.Blocks.Add(CoverPageTable(Context.Template.DocumentStyle));

            // Five blank paragraphs add vertical space between the cover table and the disclaimer.
            for (int i = 0; i < 5; i++)
            {
                cover.Blocks.Add(new Paragraph());
            }

            cover.Blocks.Add(HomerBlurb(Context.Template.DocumentStyle.CoverPageDisclaimerStyle));

            yield return cover;
        }

        /// <summary>
        /// Always true, so the cover appears whatever the result or problem.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name => "Title Section";
        public override bool ExcludeFromToc => true;
        /// <summary>
        /// The table gets two rows in order: the image row from GetCoverImages, then the
        /// title/contact row from MakeBottomRow.
        /// </summary>
        private Block CoverPageTable(DocumentStyleInfo style)
        {
            Telerik.Windows.Documents.Model.Table table = new Telerik.Windows.Documents.Model.Table();
            table.AddRow(GetCoverImages());
            table.AddRow(MakeBottomRow());
            return table;
        }
        /// <summary>
        /// Picks exactly two cover images. Each architecture flag is a bool array that counts as
        /// present if any element is true, checked in fixed priority Pv, Wind, Battery, Genset.
        /// Example: wind and generator present gives Wind, Genset. Only storage present gives
        /// Battery, Grid. Nothing present gives Grid, Pv.
        /// </summary>
        private TableRow GetCoverImages()
        {
            var coverContents = Context.ProposedSystemResults.OptimizationCase.ResultSummary.Architecture;
            var boolTypeTuples = new List<(bool[], string)>
            {
                (coverContents.HasPV, "Pv"),
                (coverContents.HasWindTurbine, "Wind"),
                (coverContents.HasStorage, "Battery"),
                (coverContents.HasGenerator, "Genset")
            };

            var coverTypes = new List<string>();

            foreach (var (boolValues, types) in boolTypeTuples)
            {
                if (boolValues.Any(x => x))
                {
                    coverTypes.Add(types);
                }

                // Stopping at two means lower-priority components are ignored once two images are
                // chosen.
                if (coverTypes.Count == 2) break;
            }

            // Padding runs in order. One match gets Grid appended; zero matches get Grid and then
            // Pv.
            if (coverTypes.Count < 2) coverTypes.Add("Grid");
            if (coverTypes.Count < 2) coverTypes.Add("Pv");

            var tableRow = new TableRow();
            tableRow.Cells.AddRange(coverTypes.Select(x =>
            {
                var tableCell = new TableCell();
                var blocks = tableCell.Blocks;

                var para = new Paragraph();
                // Each image comes from an application pack resource named Cover plus the chosen
                // type, drawn at 335 by 335. The ?. passes a null stream rather than dereferencing
                // a null resource result here.
                para.Inlines.Add(new ImageInline(Application.GetResourceStream(new Uri($"pack://application:,,,/Images/ProposalToolImages/Cover{x}.jpg",
                    UriKind.RelativeOrAbsolute))?.Stream, new Size(335, 335), "jpg"));
                
                blocks.Add(para);
                return tableCell;
            }));

            return tableRow;
        }

        /// <summary>
        /// Builds the top-aligned right cell: a PREPARED FOR heading, lead name, company and
        /// project location, then a PREPARED BY heading and the account's name, title, company,
        /// email and phone.
        /// </summary>
        private TableCell RightTileCell()
        {
            var projectInformation = new Paragraph(){SpacingBefore = 12};
            projectInformation.Style = this.Context.Template.DocumentStyle.CoverPageSubTitleStyle;
            projectInformation.Inlines.Add(new Span("PREPARED FOR:"));

            // The cast throws InvalidCastException if the context template is not a
            // ClientReportTemplate.
            var template = (ClientReportTemplate)Context.Template;

            var paragraph = new Paragraph();
            paragraph.Style = Context.Template.DocumentStyle.PageDescriptionStyle;
            paragraph.Inlines.Add(new Span($"{template.LeadName}, {template.LeadCompany}"));
            paragraph.Inlines.Add(new Break(BreakType.LineBreak));
            paragraph.Inlines.Add(new Span(template.ProjectLocation));
            paragraph.Inlines.Add(new Break(BreakType.LineBreak));

            var solviVelInformation = new Paragraph();
            solviVelInformation.Style = Context.Template.DocumentStyle.CoverPageSubTitleStyle;
            solviVelInformation.Inlines.Add(new Span("PREPARED BY:"));


            var proparagraph = new Paragraph();
            proparagraph.Style = Context.Template.DocumentStyle.PageDescriptionStyle;
            proparagraph.Inlines.Add(new Span($"{Context.Account.AccountName}, {Context.Account.AccountTitle}"));
            proparagraph.Inlines.Add(new Break(BreakType.LineBreak));
            proparagraph.Inlines.Add(new Span($"{Context.Account.AccountCompanyName}, {Context.Account.AccountEmail}"));
            proparagraph.Inlines.Add(new Break(BreakType.LineBreak));
            proparagraph.Inlines.Add(new Span(Context.Account.AccountPhone));

            var tableCell = new TableCell
            {
                VerticalAlignment   = RadVerticalAlignment.Top
            };

            tableCell.Blocks.Add(projectInformation);
            tableCell.Blocks.Add(paragraph);
            tableCell.Blocks.Add(solviVelInformation);
            tableCell.Blocks.Add(proparagraph);

            return tableCell;
        }
        
        /// <summary>
        /// Returns the fixed disclaimer text in the given style, indented 125 units from the left.
        /// </summary>
        private Paragraph HomerBlurb(StyleDefinition style)
        {
            var introText =
                "This proposal has been generated using HOMER Grid, a dynamic software engine that runs complex simulations and sensitivity analyses with your energy data. It evaluates thousands of variables to compare value streams, assess system options, and provide risk-mitigation and cost reduction strategies. Originally developed at the US Department of Energy’s National Renewable Energy Laboratory, the HOMER software is a risk-mitigation tool trusted by over 200,000 project developers and financial institutions to produce informed economic feasibility studies, system design and engineering insight, as well as energy cost savings.";

            var block = new Paragraph();
            block.Inlines.Add(new Span(introText));
            block.Style = style;
            block.LeftIndent = 125;
            return block;
        }

        /// <summary>
        /// The title cell is bottom-aligned while the right cell is top-aligned, so the title sits
        /// at the foot of the row.
        /// </summary>
        private TableCell LeftTileCell(StyleDefinition style)
        {
            var title = new Paragraph
            {
                Style = style,
                SpacingBefore = 12
            };

            title.Inlines.Add(new Span("Distributed Generation Proposal"));
            
            var tableCell = new TableCell {Blocks = {title}, VerticalAlignment = RadVerticalAlignment.Bottom};
            return tableCell;
        }

        /// <summary>
        /// Cell order fixes the layout: title on the left, contact details on the right.
        /// </summary>
        private TableRow MakeBottomRow()
        {
            var tableRow = new TableRow();
            tableRow.Cells.Add(LeftTileCell(Context.Template.DocumentStyle.CoverPageTitleStyle));
            tableRow.Cells.Add(RightTileCell());
            return tableRow;
        }
    }
}
