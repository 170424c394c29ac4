// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model): the document, its caret
// position and the editor that inserts at the caret, as this project's report code drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model.Fields;
using Telerik.Windows.Documents.Model.Styles;

namespace Telerik.Windows.Documents.Model
{
    public class RadDocument : DocumentElement
    {
        private DocumentLayout _layout;

        public RadDocument()
        {
            Sections = new DocumentCollection<Section>(this);
            CaretPosition = new DocumentPosition(this);
        }

        public DocumentCollection<Section> Sections { get; }
        internal override IChildList ChildList => Sections;

        public StyleCollection StyleRepository { get; } = new StyleCollection();

        public DocumentPosition CaretPosition { get; }

        public DocumentLayoutMode LayoutMode { get; set; } = DocumentLayoutMode.Paged;

        /// <summary>The page size, in DIP, of sections that set none.</summary>
        public Size SectionDefaultPageSize { get; set; } = PaperTypeConverter.ToSize(PaperTypes.Letter);

        /// <summary>The pages of the last layout (laid out now if there is none yet).</summary>
        public DocumentLayoutBox DocumentLayoutBox => new DocumentLayoutBox(Layout);

        internal DocumentLayout Layout => _layout ?? (_layout = Arrange());

        /// <summary>Lays the document out in pages again, after changes to its content.</summary>
        public void EnsureDocumentMeasuredAndArranged() => _layout = Arrange();

        public void UpdateLayout() => _layout = Arrange();

        /// <summary>Lays the document out; a section must end in a paragraph, so one ending in a table gets an empty one.</summary>
        private DocumentLayout Arrange()
        {
            foreach (var section in Sections)
                if (section.Blocks.Last is Table)
                    section.Blocks.Add(new Paragraph());
            return DocumentLayout.Create(this);
        }

        internal void InvalidateLayout() => _layout = null;

        /// <summary>The range markers of the given kind, in document order.</summary>
        public IEnumerable<T> GetAnnotationMarkersOfType<T>() where T : AnnotationMarkerBase => Descendants().OfType<T>();

        internal IEnumerable<Paragraph> Paragraphs => Descendants().OfType<Paragraph>();

        /// <summary>The last paragraph of the document, adding a section and a paragraph where there is none.</summary>
        internal Paragraph EnsureParagraph()
        {
            var last = Paragraphs.LastOrDefault();
            if (last != null)
                return last;
            var section = Sections.Last;
            if (section == null)
                Sections.Add(section = new Section());
            var paragraph = new Paragraph();
            section.Blocks.Add(paragraph);
            return paragraph;
        }
    }

    /// <summary>A place between two inlines of a paragraph.</summary>
    public class DocumentPosition
    {
        private readonly RadDocument _document;

        internal DocumentPosition(RadDocument document)
        {
            _document = document;
        }

        internal Paragraph Paragraph { get; private set; }

        /// <summary>The index in the paragraph's inlines of the inline just after the position.</summary>
        internal int Index { get; private set; }

        internal void Set(Paragraph paragraph, int index)
        {
            Paragraph = paragraph;
            Index = Math.Max(0, Math.Min(index, paragraph?.Inlines.Count ?? 0));
        }

        /// <summary>The position; at the end of the document when it has none yet.</summary>
        internal void Ensure()
        {
            if (Paragraph == null || Paragraph.Document != _document)
            {
                var p = _document.EnsureParagraph();
                Set(p, p.Inlines.Count);
            }
        }

        public bool IsPositionInsideTable
        {
            get
            {
                for (DocumentElement e = Paragraph; e != null; e = e.Parent)
                    if (e is TableCell)
                        return true;
                return false;
            }
        }

        public void MoveToInline(Inline inline)
        {
            var p = inline.Paragraph ?? throw new ArgumentException("The inline is not in a paragraph.", nameof(inline));
            Set(p, p.Inlines.IndexOf(inline));
        }

        public void MoveToFirstPositionInParagraph() => Set(Paragraph, 0);

        public void MoveToStartOfDocumentElement(DocumentElement element)
        {
            var p = element as Paragraph ?? element.Descendants().OfType<Paragraph>().FirstOrDefault()
                    ?? throw new ArgumentException("The element holds no paragraph.", nameof(element));
            Set(p, 0);
        }

        public void MoveToEndOfDocumentElement(DocumentElement element)
        {
            var p = element as Paragraph ?? element.Descendants().OfType<Paragraph>().LastOrDefault()
                    ?? throw new ArgumentException("The element holds no paragraph.", nameof(element));
            Set(p, p.Inlines.Count);
        }

        /// <summary>Moves to the first position on the given page of the last layout.</summary>
        public bool MoveToPage(int pageNumber)
        {
            var layout = _document.Layout;
            foreach (var (p, i) in AllPositions())
            {
                if (layout.PageOf(p, i) == pageNumber)
                {
                    Set(p, i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Moves one position on in document order; false at the end.</summary>
        public bool MoveToNext()
        {
            Ensure();
            if (Index < Paragraph.Inlines.Count)
            {
                Set(Paragraph, Index + 1);
                return true;
            }
            var paragraphs = _document.Paragraphs.ToList();
            var k = paragraphs.IndexOf(Paragraph);
            if (k < 0 || k + 1 >= paragraphs.Count)
                return false;
            Set(paragraphs[k + 1], 0);
            return true;
        }

        /// <summary>The page of the position in the last layout.</summary>
        public SectionLayoutBox GetCurrentSectionBox()
        {
            Ensure();
            return new SectionLayoutBox(_document.Layout.PageOf(Paragraph, Index));
        }

        private IEnumerable<(Paragraph, int)> AllPositions()
        {
            foreach (var p in _document.Paragraphs)
                for (var i = 0; i <= p.Inlines.Count; i++)
                    yield return (p, i);
        }
    }

    /// <summary>Edits a document at its caret position.</summary>
    public class RadDocumentEditor
    {
        private readonly RadDocument _document;

        public RadDocumentEditor(RadDocument document)
        {
            _document = document;
        }

        private DocumentPosition Caret => _document.CaretPosition;

        /// <summary>Inserts text at the caret, formatted like the text beside it.</summary>
        public void Insert(string text)
        {
            Caret.Ensure();
            var span = new Span(text);
            var neighbour = Caret.Paragraph.Inlines.Take(Caret.Index).OfType<Span>().LastOrDefault()
                            ?? Caret.Paragraph.Inlines.Skip(Caret.Index).OfType<Span>().FirstOrDefault();
            if (neighbour != null)
            {
                span.FontSize = neighbour.FontSize;
                span.FontFamily = neighbour.FontFamily;
                span.FontWeight = neighbour.FontWeight;
                span.FontStyle = neighbour.FontStyle;
                span.ForeColor = neighbour.ForeColor;
            }
            InsertInline(span);
        }

        public void InsertInline(Inline inline)
        {
            Caret.Ensure();
            Caret.Paragraph.Inlines.Insert(Caret.Index, inline);
            Caret.Set(Caret.Paragraph, Caret.Index + 1);
            _document.InvalidateLayout();
        }

        public void InsertPageBreak() => InsertInline(new Break(BreakType.PageBreak));

        public void InsertField(CodeBasedField field) => InsertField(field, FieldDisplayMode.Result);

        public void InsertField(CodeBasedField field, FieldDisplayMode displayMode)
        {
            field.DisplayMode = displayMode;
            var start = new FieldRangeStart { Field = field };
            var end = new FieldRangeEnd();
            end.PairWithStart(start);
            InsertInline(start);
            InsertInline(end);
            field.Update(_document.Layout);
        }

        /// <summary>Inserts the page number (or text) of a bookmark as a field.</summary>
        public void InsertCrossReferenceToBookmark(string bookmarkName, ReferenceContentType contentType, bool insertAsHyperlink)
        {
            if (contentType != ReferenceContentType.PageNumber)
                throw new NotSupportedException("Only page number references are written.");
            InsertField(new PageReferenceField(bookmarkName), FieldDisplayMode.Result);
        }

        /// <summary>Lays the document out and recomputes every field from that layout.</summary>
        public void UpdateAllFields()
        {
            // Twice: results such as a table of contents change the layout they were read from.
            for (var pass = 0; pass < 2; pass++)
            {
                _document.UpdateLayout();
                foreach (var start in _document.GetAnnotationMarkersOfType<FieldRangeStart>())
                    start.Field?.Update(_document.Layout);
            }
            _document.UpdateLayout();
        }

        public void AddTabStop(TabStop tabStop)
        {
            Caret.Ensure();
            Caret.Paragraph.TabStops.Add(tabStop);
        }

        public void ChangeFontSize(double fontSize)
        {
            Caret.Ensure();
            Caret.Paragraph.FontSize = fontSize;
        }

        public void ChangeSectionPageMargin(Padding margin)
        {
            Caret.Ensure();
            for (DocumentElement e = Caret.Paragraph; e != null; e = e.Parent)
            {
                if (e is Section section)
                {
                    section.PageMargin = margin;
                    return;
                }
            }
        }
    }
}
