/*
 * Builds the parts of a Telerik RadDocument report: headings, spans and sections whose headers,
 * footer and margins come from the report template in a ReportContext, plus a page watermark and
 * number-formatting helpers. Two passes then work on a finished document. WatermarkDocumentPages
 * lays the document out in paged mode and inserts a floating watermark on each page.
 * AdjustPageBreaks finds the NonBreakingRangeStart/End markers that MakeNonBreakingBlocks placed
 * while the document was being built, and moves a range onto a new page when it crosses a page
 * boundary. For that to work, MakeNonBreakingBlocks must run on the blocks before AdjustPageBreaks
 * runs on the laid-out document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Utils;
using BelviNia.Model;
using BelviNia.Utils;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Section = Telerik.Windows.Documents.Model.Section;

namespace RalbeTro.Controls.Reporting.Utils
{
    public static class DocumentUtils
    {
        /// <summary>
        /// Space before the heading scales with its size: fontSize 14 gives 28 before and 0 after.
        /// The optional page break goes in the same paragraph, ahead of the bold span, so the
        /// heading text opens the new page.
        /// </summary>
        public static Paragraph MakeHeading(string text, int fontSize, bool pageBreakBefore = false)
        {
            var para = new Paragraph
            {
                SpacingAfter = 0,
                SpacingBefore = fontSize * 2
            };
            if (pageBreakBefore)
                para.Inlines.Add(new Break(BreakType.PageBreak));
            para.Inlines.Add(new Span
            {
                Text = text,
                FontWeight = FontWeights.Bold,
                FontSize = fontSize
            });
            return para;
        }

        /// <summary>
        /// Returns a bare normal-weight inline with the given size and font family, which the
        /// caller must place inside a paragraph.
        /// </summary>
        public static Span MakeSpan(string text, int fontSize, FontFamily fontFamily, bool pageBreakBefore = false)
        {
            return new Span
            {
                Text = text,
                FontWeight = FontWeights.Normal,
                FontSize = fontSize,
                FontFamily = fontFamily
            };
        }

        public static Span MakeSpan(string text)
        {
            return new Span(text);
        }

        /// <summary>
        /// Headers come from the template, using the optional headerData, and the default footer is
        /// built from the paper size and account. A null or empty title gives a section with no
        /// blocks.
        /// </summary>
        public static Section MakeSection(string title, ReportContext context, bool includeInToc = true, HeaderData headerData = null)
        {
            Section section = new Section
            {
                Headers = context.Template.GetHeaders(context, headerData),
                HeaderTopMargin = 10,
                FooterBottomMargin = 10,
                PageMargin = context.Template.PageMargin,
                Footers = { Default = context.Template.GetFooter(context, context.Template.DocumentStyle.PaperSize, context.Account)}
            };

            if (!string.IsNullOrEmpty(title))
            {
                var heading = new Paragraph();
                heading.Inlines.Add(new Span(title)
                {
                    FontSize = context.Template.DocumentStyle.SectionHeadingFontSize,
                    FontWeight = FontWeights.Bold,
                    ForeColor = context.Template.DocumentStyle.SectionHeadingColor
                });
                // The Heading1 style from the document's style repository is applied only when
                // includeInToc is true. The span's own size, weight and colour are set either way.
                if (includeInToc)
                    heading.Style = context.Document.StyleRepository["Heading1"];
                section.Blocks.Add(heading);
            }

            return section;
        }


        /// <summary>
        /// The blocks are appended after the section heading, so any title heading stays first.
        /// </summary>
        public static Section MakeSection(string title, IEnumerable<Block> blocks, ReportContext context, bool includeInToc = true, HeaderData headerData = null)
        {
            Section section = MakeSection(title, context, includeInToc, headerData);
            section.Blocks.AddRange(blocks);
            return section;
        }

        /// <summary>
        /// The box is 50 units smaller than the paper in each direction and drawn at 0.4 opacity.
        /// The text is rotated along the box diagonal, atan2(height, width) in degrees. For
        /// example, paper of 816x1056 gives a 766x1006 box and a rotation of about 52.7 degrees.
        /// </summary>
        private static FloatingBlock GetWatermark(string watermarkText, Size paperSize)
        {
            UserControl uc = new UserControl
            {
                Height = paperSize.Height - 50,
                Width = paperSize.Width - 50,
                Opacity = 0.4
            };
            uc.Content = new TextBlock
            {
                Text = watermarkText,
                Height = 50,
                Width = 800,
                RenderTransform = new RotateTransform(System.Math.Atan2(uc.Height, uc.Width) * 180 / System.Math.PI, uc.Width / 2, uc.Height / 2)
            };

            // The block floats behind the text and is centred on the page, not on the paragraph it
            // is anchored in.
            FloatingUIContainer watermark = new FloatingUIContainer
            {
                WrappingStyle = WrappingStyle.BehindText,
                UIContainer = { UiElement = uc, Height = uc.Height, Width = uc.Width },
                HorizontalPosition =
                    new FloatingBlockHorizontalPosition(
                        Telerik.Windows.Documents.Model.FloatingBlocks.HorizontalRelativeFrom.Page,
                        RadHorizontalAlignment.Center),
                VerticalPosition =
                    new FloatingBlockVerticalPosition(
                        Telerik.Windows.Documents.Model.FloatingBlocks.VerticalRelativeFrom.Page,
                        RadVerticalAlignment.Center)
            };

            return watermark;
        }

        public static void WatermarkDocumentPages(string watermark, RadDocument document, ReportContext context)
        {
            // A null, empty or whitespace watermark leaves the document untouched.
            if (string.IsNullOrWhiteSpace(watermark))
                return;

            // Paged layout and a full measure/arrange pass are needed before page numbers can be
            // read from layout boxes.
            document.LayoutMode = DocumentLayoutMode.Paged;
            document.EnsureDocumentMeasuredAndArranged();
            document.UpdateLayout();

            var editor = new RadDocumentEditor(document);

            // The page count is the page number of the last child layout box, which is cast to a
            // SectionLayoutBox.
            int pages = ((SectionLayoutBox)document.DocumentLayoutBox.ChildLayoutBoxes.Last).PageNumber;

            for (var i = 1; i <= pages; i++)
            {
                // For each page from 1 to the count, the caret moves to the page start, then steps
                // forward at least once. It keeps stepping while inside a table, so the watermark
                // is not inserted into a table cell.
                document.CaretPosition.MoveToPage(i);

                do
                {
                    document.CaretPosition.MoveToNext();
                } while (document.CaretPosition.IsPositionInsideTable);
                // A new floating block is built for each page, because one block instance is
                // inserted at one position.
                editor.InsertInline(GetWatermark(watermark, context.Template.DocumentStyle.PaperSize));
            }
        }

        public static void AdjustPageBreaks(this RadDocument document, ReportContext context)
        {
            document.LayoutMode = DocumentLayoutMode.Paged;
            document.EnsureDocumentMeasuredAndArranged();
            document.UpdateLayout();

            var editor = new RadDocumentEditor(document);

            // Markers are listed in document order, and the i-th start is paired with the i-th
            // end. This matches what MakeNonBreakingBlocks produces when ranges neither overlap
            // nor nest.
            var starts = document.GetAnnotationMarkersOfType<NonBreakingRangeStart>().ToList();
            var ends = document.GetAnnotationMarkersOfType<NonBreakingRangeEnd>().ToList();
            for (var i = 0; i < starts.Count; ++i)
            {
                document.CaretPosition.MoveToInline(starts[i]);
                var startPage = document.CaretPosition.GetCurrentSectionBox().PageNumber;
                document.CaretPosition.MoveToInline(ends[i]);
                var endPage = document.CaretPosition.GetCurrentSectionBox().PageNumber;
                // A range that fits on one page is left alone. If it starts on page 3 and ends on
                // page 4, the caret goes back to the start marker and to the first position of its
                // paragraph, and a page break is inserted there so the range begins on the next
                // page.
                if (startPage < endPage)
                {
                    document.CaretPosition.MoveToInline(starts[i]);
                    document.CaretPosition.MoveToFirstPositionInParagraph();
                    editor.InsertPageBreak();
                }
            }
        }

        /// <summary>
        ///     Adds annotations to keep all the blocks, or the last block of the paragraphs, on the same page when building the
        ///     document.
        /// </summary>
        /// <param name="blocks">The blocks to operate on.</param>
        /// <returns>The sent blocks with the added annotations.</returns>
        public static List<Block> MakeNonBreakingBlocks(List<Block> blocks)
        {
            // The list itself is changed in place (a paragraph may be inserted or appended) and
            // then returned. Null or empty input is returned unchanged.
            if (blocks == null || blocks.IsEmpty()) return blocks;

            var start = new NonBreakingRangeStart();
            var end = new NonBreakingRangeEnd();
            // Linking the end to its start makes the two markers one annotation range.
            end.PairWithStart(start);

            // A table cannot hold the start marker directly, so a leading empty paragraph carries it.
            if (blocks.First() is Table)
                blocks.Insert(0, new Paragraph());
            // The start marker goes before the first existing child of the first block, or becomes
            // its only child when the block is empty.
            var firstBlockChildren = blocks.First().Children;
            if (firstBlockChildren.IsEmpty)
                firstBlockChildren.Add(start);
            else firstBlockChildren.AddBefore(firstBlockChildren.First.AssociatedDocumentElement, start);
            var lastBlock = blocks.Last();
            if (lastBlock is Table)
            {
                // if the last element is a table, insert the end after a new empty block.
                lastBlock = new Paragraph();
                blocks.Add(lastBlock);
            }

            // The end marker goes after the last child of the last block, or becomes its only
            // child when the block is empty.
            var lastBlockChildren = lastBlock.Children;
            if (lastBlockChildren.IsEmpty)
                lastBlockChildren.Add(end);
            else lastBlockChildren.AddAfter(lastBlockChildren.Last(), end);

            return blocks;
        }

        /// <param name="blocks">The params to send as blocks.</param>
        /// <inheritdoc cref="MakeNonBreakingBlocks(List{Telerik.Windows.Documents.Model.Block})" />
        public static List<Block> MakeNonBreakingBlocks(params Block[] blocks)
        {
            // The params array is copied into a new list, so any paragraphs inserted go into that
            // list and the caller's array is unchanged.
            return MakeNonBreakingBlocks(blocks.ToList());
        }

        public static string FormatNumber(this object number, int sigFigs = 3)
        {
            // The doubled braces escape to literal braces, so sigFigs 3 builds the format string
            // "{0:N3}" and sigFigs 0 builds "{0:N0}". The value is then formatted with
            // HomerNumberFormatter as the provider.
            return string.Format(new BelviNia.Utils.HomerNumberFormatter(),
                string.Format("{{0:N{0}}}", sigFigs), number);
        }

        public static string FormatInteger(this object number)
        {
            // Uses format string N0 through the same HomerNumberFormatter provider.
            return string.Format(new BelviNia.Utils.HomerNumberFormatter(), "{0:N0}", number);
        }

        public static string FormatCost(this object number)
        {
            // Uses format string C3 through the same HomerNumberFormatter provider.
            return string.Format(new BelviNia.Utils.HomerNumberFormatter(), "{0:C3}", number);
        }
    }
}
