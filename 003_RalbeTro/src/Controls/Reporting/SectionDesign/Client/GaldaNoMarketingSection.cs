/*
 * Builds a fixed marketing section for a report: one document section holding a single
 * three-column table of headings, an image with a caption, and italic description paragraphs.
 * GetSection passes the section title, plus the blocks that GetMarketingInfo produces, to
 * DocumentUtils.MakeSection. GetMarketingInfo adds rows in display order, and the row helpers
 * share one layout rule: every row fills exactly three grid columns, either with one cell spanning
 * all three or with a spacer cell followed by content. Paragraph styles come from the report
 * template's DocumentStyle, and the image is loaded from application resources and resized before
 * it is embedded.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Documents.Model;
using System.IO;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using System.Windows;
using BelviNia.Model;
using BelviNia.Model.Results;
using BelviNia.Utils;


namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class GaldaNoMarketingSection : ReportSection
    {
        public GaldaNoMarketingSection(ReportContext context) : base(context)
        {

        }

        /// <summary>
        /// Yields one section; because this is an iterator, none of the table or image work runs
        /// until the caller enumerates the result.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection("BRINOTIA Energy",
                 GetTitlePageProposal(context), context);
        }

        /// <summary>
        /// Ignores both arguments and returns true, so this section is included for any result and
        /// problem.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name => "BRINOTIA Energy Section";

        /// <summary>
        /// Wraps the marketing blocks in a new list, which holds only the blocks from
        /// GetMarketingInfo.
        /// </summary>
        private IEnumerable<Block> GetTitlePageProposal(ReportContext context)
        {
            List<Block> blockList = new List<Block>();

            blockList.AddRange(GetMarketingInfo(context));

            return blockList;
        }




        /// <summary>
        /// Assembles the table in reading order: a title, the map image with its caption, three
        /// description paragraphs, a second title, then two more paragraphs; the table is the only
        /// block returned.
        /// </summary>
        private IEnumerable<Block> GetMarketingInfo(ReportContext context)
        {
            List<Block> blockList = new List<Block>();
            Table tableAboutBRINOTIA = new Table();





            // Title rows hold a single cell that spans all three columns.
            tableAboutBRINOTIA.AddRow(AddTitle("ABOUT BRINOTIA ENERGY", context.Template.DocumentStyle));


            List<string> textList = new List<string>();


            // The resource is resized with the arguments 220 and 240 and placed in the middle
            // column, with the caption in the right column.
            tableAboutBRINOTIA.AddRow(AddImageRow(GetSampleResourceStream("map.png", 220, 240),
              "BRINOTIA software is used by more than 200,000 users in 193 different countries.", context.Template.DocumentStyle));



            textList.Add("BRINOTIA Energy is the world’s leading microgrid modeling software company. The Hybrid Optimization of Multiple Energy Resources (BRINOTIA) software helps engineers and project developers navigate the complexities of designing cost-effective and reliable microgrids that combine traditional and renewable generation sources.");

            textList.Add("BRINOTIA evaluates thousands of variables to compare value streams, assess system options, and provide risk-mitigation and cost reduction strategies. The software includes hundreds of preconfigured components to offer detailed insight, while addressing the modeling requirements of all major microgrid segments.");



            textList.Add("BRINOTIA software is utilized by over 200,000 users in 193 countries and is trusted by governments, financial institutions, military agencies, utilities, energy systems integrators, and NGOs to design hybrid power systems. In the last decade, BRINOTIA has demonstrated its effectiveness for analyzing complex distributed energy systems, including grid-tied hybrid renewable microgrids and situations where the grid is insufficiently reliable, such as islands and remote communities.");



            // All three paragraphs go into one cell spanning columns 1 and 2, after a blank spacer
            // in column 0.
            tableAboutBRINOTIA.AddRow(CreateDescriptionSection(textList, context.Template.DocumentStyle));



            tableAboutBRINOTIA.AddRow(AddTitle("ABOUT BRINOTIA GRID", context.Template.DocumentStyle));



            // The variable is reassigned to a fresh list, so the second description row gets only
            // its own two paragraphs.
            textList = new List<string>();


            textList.Add("BRINOTIA Grid is a powerful software solution for modeling hybrid energy systems and evaluating options to reduce electricity expenditures. It is a robust tool that combines engineering and economics information in one comprehensive model while rapidly performing complex calculations to determine the value of self-consumption, demand charge reduction, and energy arbitrage.");


            textList.Add("BRINOTIA Grid allows users to compare multiple components and design outcomes, identify points at which different technologies become cost-competitive, and consider options for minimizing project risk and determining the most economic design. With integrated access to more than 20k tariffs in the US, Canada, and Mexico, and the ability to model any tariff, BRINOTIA Grid simulates real-world performance to deliver informed choices for system design and optimization.");



            tableAboutBRINOTIA.AddRow(CreateDescriptionSection(textList, context.Template.DocumentStyle));

            // Table Columns Width
            tableAboutBRINOTIA.SetGridColumnWidth(0, new TableWidthUnit(TableWidthUnitType.Percent, 10));
            // The percentages add up to 100: the 10% column is the spacer indent, the 60% column
            // holds the image and the 30% column the caption; description cells span the last two
            // columns, so text gets 90% of the width.
            tableAboutBRINOTIA.SetGridColumnWidth(1, new TableWidthUnit(TableWidthUnitType.Percent, 60));
            tableAboutBRINOTIA.SetGridColumnWidth(2, new TableWidthUnit(TableWidthUnitType.Percent, 30));




            blockList.Add(tableAboutBRINOTIA);

            return blockList;
        }


        /// <summary>
        /// Builds a three-cell row: a white spacer, the image (building that cell disposes
        /// mapStream), and a caption paragraph in the description style, centered vertically
        /// against the image.
        /// </summary>
        private TableRow AddImageRow(Stream mapStream, string text, DocumentStyleInfo documentStyle)
        {
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(MakeEmptyCell(Colors.White));
            tableRow.Cells.Add(ImageCell(mapStream));

            TableCell cellCaption = new TableCell();
            Paragraph paragraphCaption = new Paragraph();
            paragraphCaption.Inlines.Add(MakeSpan(text));
            paragraphCaption.Style = documentStyle.PageDescriptionStyle;
            paragraphCaption.LineSpacingType = Telerik.Windows.Documents.Model.LineSpacingType.Multiple;
            paragraphCaption.LineSpacing = 0.0;
            paragraphCaption.SpacingAfter = 0.0;
            paragraphCaption.SpacingBefore = 0.0;
            cellCaption.Blocks.Add(paragraphCaption);

            cellCaption.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center;

            tableRow.Cells.Add(cellCaption);

            return tableRow;
        }

        /// <summary>
        /// The row has one cell; MakeTitleCell's ColumnSpan of 3 makes it cover the full table
        /// width.
        /// </summary>
        private TableRow AddTitle(string text, DocumentStyleInfo documentStyle)
        {
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(MakeTitleCell(text, documentStyle));
            return tableRow;
        }


        /// <summary>
        /// Bold text in the template's PageTitleStyle, with spacing before and after the paragraph
        /// set to zero.
        /// </summary>
        private TableCell MakeTitleCell(string text, DocumentStyleInfo documentStyle)
        {
            TableCell cell = new TableCell();

            Paragraph p = new Paragraph();
            p.Inlines.Add(MakeTitleSpan(text));
            p.Style = documentStyle.PageTitleStyle;
            p.LineSpacingType = Telerik.Windows.Documents.Model.LineSpacingType.Multiple;
            p.LineSpacing = 0.0;
            p.SpacingAfter = 0.0;
            p.SpacingBefore = 0.0;

            cell.Blocks.Add(p);
            cell.Padding = new Telerik.Windows.Documents.Layout.Padding(5, 0.0, 0.0, 5.0);

            // Spanning all three grid columns keeps the title row as wide as the three-cell image
            // row.
            cell.ColumnSpan = 3;

            return cell;
        }


        /// <summary>
        /// Two cells: the white spacer in column 0 and the text cell, whose ColumnSpan of 2 fills
        /// columns 1 and 2.
        /// </summary>
        private TableRow CreateDescriptionSection(List<string> textList, DocumentStyleInfo documentStyle)
        {
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(MakeEmptyCell(Colors.White));
            tableRow.Cells.Add(MakeCell(textList, Colors.White, documentStyle));
            return tableRow;
        }



        /// <summary>
        /// Each string becomes its own italic paragraph in the description style, followed by a
        /// paragraph holding a single space as a blank line. Two strings therefore give four
        /// blocks, ending with a blank, and an empty list leaves the cell with no blocks.
        /// </summary>
        private TableCell MakeCell(List<string> textList, Color color, DocumentStyleInfo documentStyle)
        {
            TableCell cell = new TableCell();

            Paragraph p;
            foreach (string text in textList)
            {
                p = new Paragraph();
                p.Inlines.Add(MakeSpan(text));
                p.Style = documentStyle.PageDescriptionStyle;
                p.LineSpacingType = Telerik.Windows.Documents.Model.LineSpacingType.Multiple;
                p.LineSpacing = 0.0;
                p.SpacingAfter = 0.0;
                p.SpacingBefore = 0.0;
                cell.Blocks.Add(p);

                // The blank paragraph gets no style or spacing settings and keeps its defaults,
                // unlike the text paragraph above.
                p = new Paragraph();
                p.Inlines.Add(MakeSpan(" "));
                cell.Blocks.Add(p);
            }



            cell.Padding = new Telerik.Windows.Documents.Layout.Padding(5, 0.0, 0.0, 0.0);


            cell.Background = color;

            // A span of 2 relies on the caller placing exactly one cell before this one, so the
            // row totals three columns.
            cell.ColumnSpan = 2;

            return cell;
        }


        /// <summary>
        /// Spacer cell with a one-space paragraph and zero padding, placed in column 0 to indent
        /// the content of image and description rows. Its span comes from DocumentUtils.MakeSpan,
        /// not from this class's italic MakeSpan.
        /// </summary>
        private TableCell MakeEmptyCell(Color color)
        {
            Span span = RalbeTro.Controls.Reporting.Utils.DocumentUtils.MakeSpan(" ");

            Paragraph paragraph = new Paragraph();
            TableCell cell = new TableCell();
            paragraph.LineSpacingType = Telerik.Windows.Documents.Model.LineSpacingType.Multiple;
            paragraph.LineSpacing = 0.0;
            paragraph.SpacingAfter = 0.0;
            paragraph.SpacingBefore = 0.0;

            paragraph.Inlines.Add(span);
            cell.Blocks.Add(paragraph);
            cell.Background = color;

            cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 0, 0, 0);
            return cell;
        }




        /// <summary>
        /// Sets bold weight only; the font style is left unset.
        /// </summary>
        private Span MakeTitleSpan(string text)
        {
            Span span = new Span(text);
            span.FontWeight = FontWeights.Bold;
            return span;
        }

        /// <summary>
        /// Used for captions and descriptions: normal weight, italic.
        /// </summary>
        private Span MakeSpan(string text)
        {
            Span span = new Span(text);
            span.FontWeight = FontWeights.Normal;
            span.FontStyle = FontStyles.Italic;
            return span;
        }



        /// <summary>
        /// Locates the image among the application's resources through a pack URI under
        /// Images/ProposalToolImages and asks ImageUtils.ResizeImage for a resized version. Only
        /// the first tuple item, the stream, is returned; the second item is dropped.
        /// </summary>
        private Stream GetSampleResourceStream(string resource, int height, int width)
        {
            Uri imageLocalUri =
                new Uri("pack://application:,,,/Images/ProposalToolImages/" + resource,
                            UriKind.RelativeOrAbsolute);

            var imageUri = ImageUtils.ResizeImage(imageLocalUri.AbsoluteUri, height, width);

            return imageUri.Item1;
        }


        /// <summary>
        /// The using block disposes imageStream as soon as the ImageInline has been created, so
        /// callers must pass a stream they don't need afterwards. A null style keeps the
        /// paragraph's existing style, and the image is centered horizontally in its paragraph and
        /// vertically in the cell.
        /// </summary>
        private TableCell ImageCell(Stream imageStream,
             Telerik.Windows.Documents.Model.Styles.StyleDefinition style = null)
        {
            Paragraph paragraph = new Paragraph();

            using (imageStream)
            {
                ImageInline imageInline = new ImageInline(imageStream);
                paragraph.Inlines.Add(imageInline);
            }

            paragraph.Style = style ?? paragraph.Style;
            paragraph.TextAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;
            TableCell imageCell = new TableCell();

            imageCell.Blocks.Add(paragraph);
            imageCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Center;
            return imageCell;
        }
    }
}
