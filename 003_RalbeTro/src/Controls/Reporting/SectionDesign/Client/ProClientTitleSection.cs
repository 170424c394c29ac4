/*
 * Builds the cover page of a client report as one document section: a two-row table, five empty
 * paragraphs, then an indented disclaimer paragraph. GetSection drives the build. CoverPageTable
 * asks GetCoverImages for the top row of two image tiles and MakeBottomRow for a row made of
 * LeftTileCell and RightTileCell. All content comes from the shared Context: template styles,
 * proposed-system results and account details. RightTileCell casts the template to
 * ClientReportTemplate, so the section needs a template of that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ProClientTitleSection : ReportSection
    {
        public ProClientTitleSection(ReportContext context) : base(context) { }

        public override IEnumerable<Section> GetSection(ReportContext reportContext)
        {
            var section = DocumentUtils.MakeSection(null, Context);
            section.Blocks.Add(CoverPageTable(Context.Template.DocumentStyle));
            // The five empty paragraphs are spacing that pushes the disclaimer down, below the
            // cover table.
            for (var i = 0; i < 5; i++) section.Blocks.Add(new Paragraph());
            section.Blocks.Add(BrinotiaBlurb(Context.Template.DocumentStyle.CoverPageDisclaimerStyle));
            yield return section;
        }

        /// <summary>
        /// The cover page is kept whatever the result or problem passed in.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) { return true; }

        public override string Name => "Title Section";
        public override bool ExcludeFromToc => true;

        private Block CoverPageTable(DocumentStyleInfo style)
        {
            var table = new Table();

            table.AddRow(GetCoverImages());
            table.AddRow(MakeBottomRow());

            return table;
        }

        private TableRow GetCoverImages()
        {
            // Most architecture flags are collections, read with Any, but HasHydro and
            // HasHydrokinetic are single booleans.
            var resultSummary = Context.ProposedSystemResults.OptimizationCase.ResultSummary.Architecture;
            var families = Context.ProposedSystemResults.FirstYearResults;

            // List order sets priority: the first two true flags choose the images. Generator
            // appears twice, so a system with only a generator shows generator-1 and generator-2.
            // PV, storage and generator together give pv and storage.
            var selectors = new List<(bool, string)>();
            selectors.Add((resultSummary.HasPV.Any(x => x), "pv"));
            selectors.Add((resultSummary.HasWindTurbine.Any(x => x), "wind"));
            selectors.Add((resultSummary.HasStorage.Any(x => x), "storage"));
            selectors.Add((resultSummary.HasGenerator.Any(x => x), "generator-1"));
            selectors.Add((resultSummary.HasHydro, "hydro"));
            // The grid tile also shows when only a grid extension exists in the first-year
            // results.
            selectors.Add((resultSummary.HasGrid || families.GridExtension != null, "grid"));
            selectors.Add((resultSummary.HasHydrokinetic, "hydrokinetic"));
            selectors.Add((resultSummary.HasGenerator.Any(x => x), "generator-2"));

            var names = new List<string>();
            foreach (var (flag, name) in selectors)
            {
                if (flag) names.Add(name);
                // Stopping at two means later matches are ignored, so the row always has two tiles
                // at most.
                if (names.Count == 2) break;
            }

            // The fallback fills the row to two entries. Only grid gives grid and pv. Only pv
            // skips this line and gets wind on the next. No flags at all gives pv and then wind.
            if (names.Count < 2 && !names.Contains("pv")) names.Add("pv");
            if (names.Count < 2) names.Add("wind");

            var row = new TableRow();

            row.Cells.AddRange(names.Select(x =>
            {
                var cell = new TableCell();

                var blocks = cell.Blocks;

                var IMG = new Paragraph();

                // Each image is placed at 335 by 335, whatever the size of its source file.
                var destRect = new Size(335, 335);

                // Each selector string is used as a file name, so every name above needs a
                // matching jpg in this resource folder.
                var img = Application.GetResourceStream(new Uri($"pack://application:,,,/Images/ProposalToolImages/pro/{x}.jpg", UriKind.RelativeOrAbsolute))?.Stream;
                IMG.Inlines.Add(new ImageInline(img, destRect,"jpg"));
                blocks.Add(IMG);

                return cell;

            }));

            return row;
        }
        

        private TableCell RightTileCell()
        {
            // The client block comes before the account block, both in one cell.
            var leadNamePara = new Paragraph {SpacingBefore = 12, Style = Context.Template.DocumentStyle.CoverPageSubTitleStyle};
            leadNamePara.Inlines.Add(new Span("PREPARED FOR:"));
            // A direct cast throws InvalidCastException if the template is of another type.
            var template = (ClientReportTemplate) Context.Template;
            var para1 = new Paragraph {Style = Context.Template.DocumentStyle.PageDescriptionStyle};
            para1.Inlines.AddRange(new DocumentInline[]
            {
                new Span(template.LeadName + ", " + template.LeadCompany), new Break(
                    BreakType.LineBreak), new Span(template.ProjectLocation), new Break(BreakType.LineBreak),
            });
            var accountNamePara = new Paragraph {Style = Context.Template.DocumentStyle.CoverPageSubTitleStyle};
            accountNamePara.Inlines.Add(new Span("PREPARED BY:"));
            var accountInfo = new Paragraph {Style = Context.Template.DocumentStyle.PageDescriptionStyle};
            accountInfo.Inlines.AddRange(new DocumentInline[]
            {
                new Span(Context.Account.AccountName + ", " + Context.Account.AccountTitle),
                new Break(BreakType.LineBreak),
                new Span(Context.Account.AccountCompanyName + ", " + Context.Account.AccountEmail),
                new Break(BreakType.LineBreak),
                new Span(Context.Account.AccountPhone)
            });

            // Bottom alignment puts the contact text at the foot of the row, while the left title
            // cell is top-aligned.
            var cell = new TableCell{VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Bottom};
            cell.Blocks.Add(leadNamePara);
            cell.Blocks.Add(para1);
            cell.Blocks.Add(accountNamePara);
            cell.Blocks.Add(accountInfo);
            return cell;
        }

        /// <summary>
        /// The style comes in as an argument, and the paragraph is indented 125 units from the left
        /// so it sits clear of the page edge.
        /// </summary>
        private Paragraph BrinotiaBlurb(StyleDefinition style)
        {
            var blurb = "This proposal was generated using BRINOTIA Pro, a dynamic software engine that runs complex simulations of your hybrid electrical system’s energy data and system components to determine the least-cost solution and most effective risk-mitigation strategies." +
            " Originally developed at the US Department of Energy’s National Renewable Energy Laboratory (NREL), BRINOTIA software set the global standard for optimizing microgrid design. More than 200,000 BRINOTIA Pro users worldwide have produced economic feasibility studies, system design, engineering insight, and energy cost savings.";
            var p = new Paragraph();
            p.Inlines.Add(new Span(blurb));
            p.Style = style;
            p.LeftIndent = 125.0;
            return p;
        }
        /// <summary>
        /// Holds only the fixed title paragraph, top-aligned, opposite the bottom-aligned contact
        /// cell.
        /// </summary>
        private TableCell LeftTileCell(StyleDefinition style)
        {
            var compPara = new Paragraph();
            compPara.Style = style;
            compPara.SpacingBefore = 12;
            compPara.Inlines.Add(new Span("Microgrid Proposal"));
            var listPara = compPara;
            var cell = new TableCell();
            cell.Blocks.Add(listPara);
            cell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
            return cell;
        }

        private TableRow MakeBottomRow()
        {
            var row = new TableRow();
            // The title cell is added first, so it takes the left column and the contact cell the
            // right.
            row.Cells.Add(LeftTileCell(Context.Template.DocumentStyle.CoverPageTitleStyle));
            row.Cells.Add(RightTileCell());
            return row;
        }
    }
}
