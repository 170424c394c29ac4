/*
 * Builds Telerik table rows for report sections, each pairing a white spacer cell with a shaded
 * text cell. The text cell holds an optional bold title paragraph in the page heading style, then
 * a body paragraph in the page description style, then a trailing blank paragraph. Both
 * CreateGraySection overloads delegate to MakeEmptyCell and MakeCell, and callers place the
 * returned row in a table.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.SectionDesign;

namespace RalbeTro.Controls.Reporting.Utils {
    public static class ParagraphUtils
    {
        /// <summary>
        /// The first cell is the white spacer and the second is the titled cell, shaded with the
        /// color parsed from the fixed string on each call.
        /// </summary>
        public static TableRow CreateGraySection(string title, string body, DocumentStyleInfo documentStyle)
        {
            TableRow result = new TableRow();
            result.Cells.Add(MakeEmptyCell(Colors.White));
            result.Cells.Add(MakeCell(title, body, (Color)ColorConverter.ConvertFromString("#dbe3e3"), documentStyle));
            return result;
        }

        /// <summary>
        /// Passing null as the title makes MakeCell skip the heading paragraph, leaving body and
        /// blank paragraphs only.
        /// </summary>
        public static TableRow CreateGraySection(string body, DocumentStyleInfo documentStyle)
        {
            TableRow result = new TableRow();
            result.Cells.Add(MakeEmptyCell(Colors.White));
            result.Cells.Add(MakeCell(null, body, (Color)ColorConverter.ConvertFromString("#dbe3e3"), documentStyle));
            return result;
        }

        public static TableCell MakeCell(string title, string body, Color color, DocumentStyleInfo documentStyle)
        {
            var paragraph = new Paragraph();
            TableCell result = new TableCell();

            // Only null skips the heading; an empty string still adds a heading paragraph with an
            // empty bold span.
            if (title != null)
            {
                paragraph.Inlines.Add(MakeTitleSpan(title));
                paragraph.Style = documentStyle.PageHeadingStyle;
                paragraph.LineSpacingType = LineSpacingType.Exactly;
                paragraph.LineSpacing = 0;
                paragraph.SpacingAfter = 0;
                paragraph.SpacingBefore = 0;
                result.Blocks.Add(paragraph);
            }
            // Reassigning to a fresh paragraph keeps the body settings from touching the title
            // paragraph already added to the cell.
            paragraph = new Paragraph();
            paragraph.Inlines.Add(MakeSpan(body));
            paragraph.Style = documentStyle.PageDescriptionStyle;
            paragraph.LineSpacingType = LineSpacingType.Exactly;
            paragraph.LineSpacing = 0;
            paragraph.SpacingAfter = 0;
            paragraph.SpacingBefore = 0;
            result.Blocks.Add(paragraph);

            // This single-space paragraph keeps default spacing, unlike the zero-spaced paragraphs
            // above.
            paragraph = new Paragraph();
            paragraph.Inlines.Add(MakeSpan(" "));
            result.Blocks.Add(paragraph);

            // Only the left side is padded, by 5.
            result.Padding = new Padding(5, 0, 0, 0);
            result.Background = color;

            return result;
        }

        public static TableCell MakeEmptyCell(Color color)
        {
            var paragraph = new Paragraph();
            // This span comes from DocumentUtils rather than this class's MakeSpan.
            paragraph.Inlines.Add(DocumentUtils.MakeSpan(" "));

            var result = new TableCell();
            paragraph.LineSpacingType = LineSpacingType.Exactly;
            paragraph.LineSpacing = 0;
            paragraph.SpacingAfter = 0;
            paragraph.SpacingBefore = 0;
            result.Blocks.Add(paragraph);
            result.Background = color;

            result.Padding = new Padding(0, 0, 0, 0); 
            
            return result;
        }
        public static Span MakeTitleSpan(string text)
        {
            return new Span(text) { FontWeight = FontWeights.Bold };
        }

        public static Span MakeSpan(string text)
        {
            return new Span(text) { FontWeight = FontWeights.Normal };
        }
    }
}
