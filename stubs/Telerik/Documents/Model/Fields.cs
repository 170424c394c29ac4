// Stands in for Telerik UI for WPF's document model (Telerik.Windows.Documents.Model and .Model.Fields): fields
// (page number, page count, date, table of contents, page reference) and the markers that hold them in a paragraph.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telerik.Windows.Documents.Model.Fields;

namespace Telerik.Windows.Documents.Model.Fields
{
    /// <summary>A field: an instruction whose result the document computes.</summary>
    public abstract class CodeBasedField
    {
        public FieldDisplayMode DisplayMode { get; set; } = FieldDisplayMode.Result;

        /// <summary>The field instruction in Word's syntax, such as <c>PAGE</c>.</summary>
        internal abstract string Instruction { get; }

        /// <summary>The result last computed for the document as a whole.</summary>
        internal string Result { get; set; } = string.Empty;

        /// <summary>The result on a given page of the laid-out document.</summary>
        internal virtual string ResultOnPage(int page, int pageCount) => Result;

        internal abstract void Update(Layout.DocumentLayout layout);

        internal string DisplayText => DisplayMode == FieldDisplayMode.Code ? "{" + Instruction + "}" : Result;
    }
}

namespace Telerik.Windows.Documents.Model
{
    public enum FieldDisplayMode
    {
        Code,
        Result,
        DisplayName
    }

    public class PageField : CodeBasedField
    {
        internal override string Instruction => "PAGE";
        internal override string ResultOnPage(int page, int pageCount) => page.ToString(CultureInfo.CurrentCulture);
        internal override void Update(Layout.DocumentLayout layout) => Result = "1";
    }

    public class NumPagesField : CodeBasedField
    {
        internal override string Instruction => "NUMPAGES";
        internal override string ResultOnPage(int page, int pageCount) => pageCount.ToString(CultureInfo.CurrentCulture);
        internal override void Update(Layout.DocumentLayout layout) => Result = (layout?.PageCount ?? 1).ToString(CultureInfo.CurrentCulture);
    }

    public class DateField : CodeBasedField
    {
        internal override string Instruction => "DATE";
        internal override void Update(Layout.DocumentLayout layout) => Result = DateTime.Now.ToString("d", CultureInfo.CurrentCulture);
    }

    /// <summary>The page number of a bookmark.</summary>
    public class PageReferenceField : CodeBasedField
    {
        public PageReferenceField(string bookmarkName)
        {
            BookmarkName = bookmarkName;
        }

        public string BookmarkName { get; }

        internal override string Instruction => "PAGEREF " + BookmarkName + " \\h";

        internal override void Update(Layout.DocumentLayout layout)
        {
            var start = layout?.Document.GetAnnotationMarkersOfType<BookmarkRangeStart>().FirstOrDefault(b => b.Name == BookmarkName);
            Result = start == null ? "?" : layout.PageOf(start).ToString(CultureInfo.CurrentCulture);
        }
    }

    /// <summary>A table of contents: one line per heading paragraph, with its page number.</summary>
    public class TableOfContentsField : CodeBasedField
    {
        internal override string Instruction => "TOC \\o \"1-3\" \\h";

        internal List<(string Text, int Level, int Page)> Entries { get; } = new List<(string, int, int)>();

        internal override void Update(Layout.DocumentLayout layout)
        {
            Entries.Clear();
            if (layout == null)
                return;
            foreach (var p in layout.Document.Descendants().OfType<Paragraph>())
            {
                var level = Styles.RadDocumentDefaultStyles.HeadingLevel(p.Style);
                if (level < 1 || level > 3)
                    continue;
                // The heading's own text: results of fields in it (this table of contents among them) are left out.
                var text = string.Concat(p.Inlines.OfType<Span>().Select(s => s.Text)).Trim();
                if (text.Length > 0)
                    Entries.Add((text, level, layout.PageOf(p)));
            }
            Result = string.Join("\n", Entries.Select(e => e.Text + "\t" + e.Page));
        }
    }

    public class FieldRangeStart : AnnotationRangeStart
    {
        public CodeBasedField Field { get; set; }

        internal override string PlainText => Field?.DisplayText ?? string.Empty;
    }

    public class FieldRangeEnd : AnnotationRangeEnd
    {
        protected override AnnotationRangeStart CreateRangeStartInstance() => new FieldRangeStart();
    }
}
