/*
 * Builds one fixed report section of marketing text and a map image, laid out as a single
 * three-column table. GetSection wraps the blocks from GetTitlePageProposal in one section with a
 * client header, and those blocks come from GetMarketingInfo. The table alternates title rows,
 * whose one cell spans all three columns, with content rows that open with an empty white indent
 * cell. That indent is followed either by a text cell spanning the other two columns, or by an
 * image cell and a caption cell. The row helpers share paragraph settings of exact zero line
 * spacing and no spacing before or after, and take their styles from the template's document
 * style.
 */
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Common.Model;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    /// <summary>
    /// Only the template's document style is read from the context, so the content is the same for
    /// every report.
    /// </summary>
    public class ProMarketingSection : ReportSection
    {
        public ProMarketingSection(ReportContext context) : base(context)
        {
        }

        /// <summary>
        /// Yields exactly one section, whose header is labelled with the fixed section name.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection(null, GetTitlePageProposal(context), context, false, new ClientHeaderData() { SectionName = "BRINOTIA Energy" });
        }

        /// <summary>
        /// Returns true for every result and problem, so this section is never filtered out by the
        /// results.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name
        {
            get
            {
                return "BRINOTIA Energy Section";
            }
        }

        private IEnumerable<Block> GetTitlePageProposal(ReportContext context)
        {
            // The title page content is just the marketing blocks, copied into a new list.
            var retValue = new List<Block>();
            retValue.AddRange(GetMarketingInfo(context));
            return retValue;
        }

        private IEnumerable<Block> GetMarketingInfo(ReportContext context)
        {
            var table = new Table();
            // Row order is title, description, title, image row, description; rows render in the
            // order they are added.
            table.AddRow(AddTitle("About BRINOTIA Pro", context.Template.DocumentStyle));
            var textList = new List<string>();
            textList.Add("BRINOTIA® Pro simulates engineering and economic feasibility of microgrid or distributed energy systems that are off-grid or tied to an unreliable grid and enables the design of least-cost electrical systems and risk-mitigation strategies. The software provides insight into cost-effectively combining conventional and renewable energy, storage, grid resources (where available), and load management.");
            textList.Add("In a single data run, BRINOTIA Pro simulates the operation of a hybrid microgrid or distributed energy system for an entire year, evaluating and optimizing the electrical system design, load profiles, components, fuel costs, and environmental variables. The simulation produces key information on technical performance, risk-mitigation, and projected cost-savings to inform system design and optimization. Results are presented in a succinct Microgrid Proposal. For more information, visit GaldaNo.example.");
            table.AddRow(CreateDescriptionSection(textList, context.Template.DocumentStyle));
            table.AddRow(AddTitle("About BRINOTIA Energy by Contoso", context.Template.DocumentStyle));
            // A fresh list keeps the first description's paragraphs out of the second description
            // row.
            textList = new List<string>();
            // The image row is added before the second list is filled, yet the paragraphs still
            // land in a later row, because only the AddRow order sets the layout.
            table.AddRow(AddImageRow(GetSampleResourceStream("map.png", 220, 240), "BRINOTIA software is used by more than 200,000 users in 193 different countries.", context.Template.DocumentStyle));
            textList.Add("BRINOTIA Energy by Contoso is the developer and distributor of BRINOTIA software, a global standard for energy modeling tools that analyze solar-plus-storage, microgrids, and other distributed energy projects.");
            textList.Add("BRINOTIA software helps engineers and project developers navigate the complexities of designing cost-effective and reliable microgrids that combine traditional and renewable generation sources. The company makes two software platforms: BRINOTIA Pro for the design of least-cost hybrid microgrid or distributed energy systems for use off-grid or when tied to an unreliable grid; and BRINOTIA Grid, which helps design behind-the-meter solar-plus-storage systems to reduce costs and lower carbon footprints.");
            textList.Add("Since its founding in Boulder, Colorado in 2009, BRINOTIA Energy software has proven effective for analyzing complex distributed energy systems, including grid-tied hybrid renewable microgrids and situations where the grid is insufficiently reliable, such as islands and remote communities. In 2019, BRINOTIA Energy was acquired by Contoso. More than 200,000 BRINOTIA Pro users in over 190 countries have produced economic feasibility studies, system design, engineering insight, and energy cost savings. Learn more at www.galdano.example.");
            table.AddRow(CreateDescriptionSection(textList, context.Template.DocumentStyle));
            // Column 0 is the 10 percent indent; description cells span columns 1 and 2 for 90
            // percent, while the image row puts the map in the 60 percent column and the caption
            // in the 30 percent one.
            table.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 10));
            table.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 60));
            table.SetGridColumnWidth(2, new TableWidthUnit(TableWidthUnitType.Percent, 30));
            return new List<Block> { table };
        }

        /// <summary>
        /// The stream is consumed and disposed by ImageCell, so it cannot be reused after this
        /// call.
        /// </summary>
        private TableRow AddImageRow(Stream mapStream, string text, DocumentStyleInfo documentStyle)
        {
            var row = new TableRow();
            row.Cells.Add(MakeEmptyCell(Colors.White));
            row.Cells.Add(ImageCell(mapStream));

            // Despite its name, this cell carries the caption text in the third column.
            var spacerCell = new TableCell();
            var spacerParagraph = new Paragraph();
            spacerParagraph.Inlines.Add(MakeSpan(text));
            spacerParagraph.Style = documentStyle.PageDescriptionStyle;
            spacerParagraph.LineSpacingType = LineSpacingType.Exact;
            spacerParagraph.LineSpacing = 0;
            spacerParagraph.SpacingAfter = 0;
            spacerParagraph.SpacingBefore = 0;
            spacerCell.Blocks.Add(spacerParagraph);
            // Vertical centring lines the caption up with the middle of the image beside it.
            spacerCell.VerticalAlignment = RadVerticalAlignment.Center;
            row.Cells.Add(spacerCell);

            return row;
        }

        private TableRow AddTitle(string text, DocumentStyleInfo documentStyle)
        {
            var row = new TableRow();
            row.Cells.Add(MakeTitleCell(text, documentStyle));
            return row;
        }

        /// <summary>
        /// A column span of 3 lets a title cover the whole table width, with no indent cell before
        /// it.
        /// </summary>
        private TableCell MakeTitleCell(string text, DocumentStyleInfo documentStyle)
        {
            var cell = new TableCell();
            var paragraph = new Paragraph();
            paragraph.Inlines.Add(MakeTitleSpan(text));
            paragraph.Style = documentStyle.PageTitleStyle;
            paragraph.LineSpacingType = LineSpacingType.Exact;
            paragraph.LineSpacing = 0d;
            paragraph.SpacingAfter = 0;
            paragraph.SpacingBefore = 0;
            cell.Blocks.Add(paragraph);
            cell.Padding = new Padding(5, 0, 0, 5);
            cell.ColumnSpan = 3;
            return cell;
        }

        private TableRow CreateDescriptionSection(List<string> textList, DocumentStyleInfo documentStyle)
        {
            var row = new TableRow();
            row.Cells.Add(MakeEmptyCell(Colors.White));
            row.Cells.Add(MakeCell(textList, Colors.White, documentStyle));
            return row;
        }

        /// <summary>
        /// Each string becomes a styled italic paragraph followed by an unstyled single-space
        /// paragraph that acts as a blank line. For example, three strings give six blocks, and an
        /// empty list gives a cell with no blocks at all.
        /// </summary>
        private TableCell MakeCell(List<string> textList, Color color, DocumentStyleInfo documentStyle)
        {
            var cell = new TableCell();

            foreach (var text in textList)
            {
                var paragraph = new Paragraph();
                paragraph.Inlines.Add(MakeSpan(text));
                paragraph.Style = documentStyle.PageDescriptionStyle;
                paragraph.LineSpacingType = LineSpacingType.Exact;
                paragraph.LineSpacing = 0;
                paragraph.SpacingAfter = 0;
                paragraph.SpacingBefore = 0;
                cell.Blocks.Add(paragraph);

                // This separator keeps the default paragraph style rather than the description
                // style.
                paragraph = new Paragraph();
                paragraph.Inlines.Add(MakeSpan(" "));
                cell.Blocks.Add(paragraph);
            }
            cell.Padding = new Padding(5, 0, 0, 0);
            cell.Background = color;
            // A span of 2 fills columns 1 and 2 after the indent cell, so each description row has
            // two cells covering three columns.
            cell.ColumnSpan = 2;

            return cell;
        }

        private TableCell MakeEmptyCell(Color color)
        {
            // Add an invisible text so that the cell will be displayed
            var paragraph = new Paragraph();           
            paragraph.Inlines.Add(DocumentUtils.MakeSpan(" "));

            // With zero padding, the indent's width comes only from the width of column 0.
            var cell = new TableCell();
            paragraph.LineSpacingType = LineSpacingType.Exact;
            paragraph.LineSpacing = 0;
            paragraph.SpacingAfter = 0;
            paragraph.SpacingBefore = 0;
            cell.Blocks.Add(paragraph);
            cell.Background = color;
            // Callers here always pass white, so indent cells blend with the description
            // background.
            cell.Padding = new Padding(0, 0, 0, 0);

            return cell;
        }

        private Span MakeTitleSpan(string text)
        {
            // Title text is bold and carries no italic setting, unlike the description spans.
            var span = new Span(text);
            span.FontWeight = FontWeights.Bold;
            return span;
        }

        private Span MakeSpan(string text)
        {
            // Normal weight with italics is shared by description paragraphs and the image
            // caption.
            var span = new Span(text);
            span.FontWeight = FontWeights.Normal;
            span.FontStyle = FontStyles.Italic;
            return span;
        }

        private Stream GetSampleResourceStream(string resource, int height, int width)
        {
            // The resource name is appended to a fixed pack URI folder inside the application.
            var layoutImageUri = new Uri("pack://application:,,,/Images/ProposalToolImages/" + resource, System.UriKind.RelativeOrAbsolute);
            // Only the first item of the returned tuple, the resized image stream, is used. The
            // arguments follow ResizeImage's height-then-width order.
            return ImageUtils.ResizeImage(layoutImageUri.AbsoluteUri, height, width).Item1;
        }

        private TableCell ImageCell(Stream imageStream, StyleDefinition style = null)
        {
            var paragraph = new Paragraph();
            ImageInline imageInline;

            // The stream is disposed right after the inline is constructed, so nothing after this
            // block may read it.
            using (imageStream)
            {
                imageInline = new ImageInline(imageStream);
            }
            paragraph.Inlines.Add(imageInline);
            // A null style keeps whatever style the new paragraph already has; the only caller
            // passes none.
            paragraph.Style = style ?? paragraph.Style;

            // Right alignment pushes the image against the caption column next to it.
            paragraph.TextAlignment = RadTextAlignment.Right;

            var cell = new TableCell();
            cell.Blocks.Add(paragraph);
            cell.VerticalAlignment = RadVerticalAlignment.Center;
            return cell;
        }
    }
}
