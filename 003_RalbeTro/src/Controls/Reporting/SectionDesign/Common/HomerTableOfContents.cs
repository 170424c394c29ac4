/*
 * Builds a table of contents in two passes. GetSection first emits a placeholder section that
 * holds a single space and stores it, while other sections register through AddToIndex as they are
 * generated. WriteToc must run after both, because it needs the stored placeholder and the
 * registered entries. For each entry it drops a bookmark at the start of that section and appends
 * a line with the section name, a tab and a page-number cross-reference to the bookmark.
 * Subclasses set the layout of each line through GetEmptyTocLine.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Fields;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using BelviNia.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Common
{
    public abstract class HomerTableOfContents : ReportSection
    {
        private Section _tocSection;
        /// <summary>
        /// Entries are kept in the order AddToIndex received them, which is the order WriteToc
        /// lists them in.
        /// </summary>
        private readonly List<(ReportSection reportSection, Section telerikSection)> _tocIndex;

        protected abstract Paragraph GetEmptyTocLine();

        protected HomerTableOfContents(ReportContext context) : base(context)
        {
            _tocIndex = new List<(ReportSection reportSection, Section telerikSection)>();
        }

        public void AddToIndex(ReportSection reportSection, Section telerikSection)
        {
            // Sections that opt out of the contents, this one included, are never indexed.
            if (reportSection.ExcludeFromToc)
            {
                return;
            }
            _tocIndex.Add((reportSection, telerikSection));
        }
        
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            _tocSection = DocumentUtils.MakeSection(null, new List<Block>
            {
                new Paragraph
                {
                    Inlines = { new Span(" ") }
                }
            }, context, false, new ClientHeaderData { SectionName = Name });
            yield return _tocSection;
        }

        public void WriteToc()
        {
            if (!IncludedInReport)
            {
                return;
            }
            var editor = new RadDocumentEditor(Context.Document);
            Context.Document.CaretPosition.MoveToStartOfDocumentElement(_tocSection);

            foreach (var (section, generatedSection) in _tocIndex)
            {
                // The bookmark name keeps only the letters and digits of the section name, so
                // "Cost Summary" becomes "CostSummary".
                var uuid = new string(section.Name.Where(char.IsLetterOrDigit).ToArray());
                InsertBookmark(uuid, generatedSection);
                var newParagraph = GetEmptyTocLine();
                _tocSection.Blocks.Add(newParagraph);
                // Export hates inserting when the Caret is in the wrong place
                Context.Document.CaretPosition.MoveToStartOfDocumentElement(newParagraph);
                // The page-number reference goes in first, and the caret is then moved back so
                // that the name and tab are inserted in front of it.
                editor.InsertCrossReferenceToBookmark(uuid, ReferenceContentType.PageNumber, true);
                Context.Document.CaretPosition.MoveToStartOfDocumentElement(newParagraph);
                editor.Insert($"{section.Name}\t");
            }
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem) => true;
        
        public override string Name => "Table of Contents";

        public override bool ExcludeFromToc => true;

        /// <summary>
        /// Bookmarks the first block of the section that yields a paragraph, and returns false if
        /// none does.
        /// </summary>
        private bool InsertBookmark(string name, Section section)
        {
            foreach (var block in section.Blocks)
            {
                if (InsertBookmark(name, block))
                {
                    return true;
                }
            }

            return false;
        }

        private bool InsertBookmark(string name, Block block)
        {
            Paragraph targetParagraph = null;
            if (block is Paragraph p)
            {
                targetParagraph = p;
            }
            else if (block is Table table)
            {
                var nRecursion = 0;
                // Descends through nested tables by way of each first cell's first block until a
                // paragraph turns up, and gives up after 99 steps.
                while (targetParagraph == null && nRecursion++ < 99) // recursion protection
                {
                    targetParagraph = table?.Rows.First.Cells.First.Blocks.First as Paragraph;
                    table = table?.Rows.First.Cells.First.Blocks.First as Table;
                }
            }

            if (targetParagraph == null)
            {
                return false;
            }

            var start = new BookmarkRangeStart(name);
            // Start and end share one annotation id and point at each other. Both go before the
            // paragraph's first inline, so the bookmark marks where the paragraph starts.
            var end = new BookmarkRangeEnd { AnnotationID = start.AnnotationID, Start = start };
            start.End = end;

            targetParagraph.Inlines.AddBefore(targetParagraph.Inlines.First, start);
            targetParagraph.Inlines.AddAfter(start, end);

            return true;
        }

    }
}
