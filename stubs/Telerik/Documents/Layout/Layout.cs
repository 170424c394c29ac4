// Stands in for Telerik UI for WPF's document layout (Telerik.Windows.Documents.Layout): paddings, alignments, layout
// boxes, and a plain page layout of a RadDocument (lines broken by estimated text widths, tables, page breaks) from
// which page numbers, fields and the PDF output are taken.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Fields;

namespace Telerik.Windows.Documents.Layout
{
    public struct Padding
    {
        public Padding(double all) : this(all, all, all, all)
        {
        }

        public Padding(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public Padding(Padding other) : this(other.Left, other.Top, other.Right, other.Bottom)
        {
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public enum RadTextAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum RadVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public enum RadHorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// LayoutBox is an empty abstract class in this stub, unlike Telerik's LayoutBox, which carries
    /// layout members such as the box's size and location.
    /// </summary>
    public abstract class LayoutBox
    {
    }

    /// <summary>One page of a section.</summary>
    public class SectionLayoutBox : LayoutBox
    {
        internal SectionLayoutBox(int pageNumber)
        {
            PageNumber = pageNumber;
        }

        public int PageNumber { get; }
    }

    public class FormattingSymbolLayoutBox : LayoutBox
    {
        public const string TAB = "\t";
    }

    public class LayoutBoxCollection : IEnumerable<LayoutBox>
    {
        private readonly List<LayoutBox> _boxes;

        internal LayoutBoxCollection(IEnumerable<LayoutBox> boxes)
        {
            _boxes = boxes.ToList();
        }

        public int Count => _boxes.Count;
        public LayoutBox First => _boxes.FirstOrDefault();
        public LayoutBox Last => _boxes.LastOrDefault();
        public IEnumerator<LayoutBox> GetEnumerator() => _boxes.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The pages of a laid-out document, one section box per page.</summary>
    public class DocumentLayoutBox : LayoutBox
    {
        internal DocumentLayoutBox(DocumentLayout layout)
        {
            ChildLayoutBoxes = new LayoutBoxCollection(layout.Pages.Select(p => (LayoutBox)new SectionLayoutBox(p.Number)));
        }

        public LayoutBoxCollection ChildLayoutBoxes { get; }
    }

    internal abstract class DrawItem
    {
        public double X, Y;
        public abstract DrawItem Offset(double dx, double dy);
    }

    internal sealed class TextItem : DrawItem
    {
        public string Text;
        public double FontSize;
        public bool Bold, Italic;
        public Color Color;
        public string FontName;
        public double Width;
        public override DrawItem Offset(double dx, double dy) => new TextItem { X = X + dx, Y = Y + dy, Text = Text, FontSize = FontSize, Bold = Bold, Italic = Italic, Color = Color, FontName = FontName, Width = Width };
    }

    internal sealed class ImageItem : DrawItem
    {
        public double Width, Height;
        public ImageInline Image;
        public InlineUIContainer Container;
        public override DrawItem Offset(double dx, double dy) => new ImageItem { X = X + dx, Y = Y + dy, Width = Width, Height = Height, Image = Image, Container = Container };
    }

    internal sealed class RectItem : DrawItem
    {
        public double Width, Height;
        public Color Fill;
        public override DrawItem Offset(double dx, double dy) => new RectItem { X = X + dx, Y = Y + dy, Width = Width, Height = Height, Fill = Fill };
    }

    internal sealed class LineItem : DrawItem
    {
        public double X2, Y2, Thickness;
        public Color Color;
        public override DrawItem Offset(double dx, double dy) => new LineItem { X = X + dx, Y = Y + dy, X2 = X2 + dx, Y2 = Y2 + dy, Thickness = Thickness, Color = Color };
    }

    internal sealed class Page
    {
        public int Number;
        public Section Section;
        public Size Size;
        public readonly List<DrawItem> Items = new List<DrawItem>();
    }

    /// <summary>
    /// The document laid out in pages. Text widths are estimated from the font size (half an em a character, a little
    /// more in bold), which is enough for page numbers and page breaks; each section starts a new page.
    /// </summary>
    internal sealed class DocumentLayout
    {
        private readonly Dictionary<DocumentElement, int> _pageOf = new Dictionary<DocumentElement, int>();
        private readonly Dictionary<Paragraph, int[]> _positionPages = new Dictionary<Paragraph, int[]>();

        private DocumentLayout(RadDocument document)
        {
            Document = document;
        }

        public RadDocument Document { get; }
        public List<Page> Pages { get; } = new List<Page>();
        public int PageCount => Math.Max(1, Pages.Count);

        public static DocumentLayout Create(RadDocument document)
        {
            var layout = new DocumentLayout(document);
            foreach (var section in document.Sections)
                layout.LayoutSection(section);
            foreach (var page in layout.Pages)
                layout.AddHeaderAndFooter(page);
            return layout;
        }

        public int PageOf(DocumentElement element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (_pageOf.TryGetValue(e, out var page))
                    return page;
            return 1;
        }

        public int PageOf(Paragraph paragraph, int index)
        {
            if (_positionPages.TryGetValue(paragraph, out var pages) && pages.Length > 0)
                return pages[Math.Min(index, pages.Length - 1)];
            return PageOf(paragraph);
        }

        // ---- sections and pages ----

        private Page _page;
        private Section _section;
        private double _y, _top, _bottom;

        private void LayoutSection(Section section)
        {
            _section = section;
            NewPage();
            var margin = section.PageMargin;
            var width = _page.Size.Width - margin.Left - margin.Right;
            var sink = new PageSink(this);
            foreach (var block in section.Blocks)
                LayoutBlock(block, margin.Left, width, sink);
        }

        private void NewPage()
        {
            _page = new Page { Number = Pages.Count + 1, Section = _section, Size = _section.ActualPageSize };
            Pages.Add(_page);
            _y = Math.Max(_section.PageMargin.Top, _section.HeaderTopMargin + HeaderHeight(_section));
            _bottom = _page.Size.Height - Math.Max(_section.PageMargin.Bottom, _section.FooterBottomMargin + FooterHeight(_section));
            if (_bottom - _y < 48)
                _bottom = _y + 48;
            _top = _y;
        }

        private double HeaderHeight(Section s) => s.Headers?.Default?.Body == null ? 0 : Measure(s.Headers.Default.Body, s).Height;
        private double FooterHeight(Section s) => s.Footers?.Default?.Body == null ? 0 : Measure(s.Footers.Default.Body, s).Height;

        private (double Height, List<DrawItem> Items) Measure(RadDocument body, Section owner, int page = 1, int pageCount = 1)
        {
            var width = owner.ActualPageSize.Width - owner.PageMargin.Left - owner.PageMargin.Right;
            var sink = new MeasureSink(this) { Page = page, Count = pageCount };
            foreach (var block in body.Sections.SelectMany(s => s.Blocks))
                LayoutBlock(block, 0, width, sink);
            return (sink.Y, sink.Items);
        }

        private void AddHeaderAndFooter(Page page)
        {
            var s = page.Section;
            if (s.Headers?.Default?.Body != null)
            {
                var (_, items) = Measure(s.Headers.Default.Body, s, page.Number, Pages.Count);
                page.Items.AddRange(items.Select(i => i.Offset(s.PageMargin.Left, s.HeaderTopMargin)));
            }
            if (s.Footers?.Default?.Body != null)
            {
                var (h, items) = Measure(s.Footers.Default.Body, s, page.Number, Pages.Count);
                page.Items.AddRange(items.Select(i => i.Offset(s.PageMargin.Left, page.Size.Height - s.FooterBottomMargin - h)));
            }
        }

        // ---- where laid-out content goes ----

        private abstract class Sink
        {
            protected readonly DocumentLayout L;
            protected Sink(DocumentLayout layout) { L = layout; }
            public abstract double Y { get; set; }
            public abstract double Bottom { get; }
            public abstract double Top { get; }
            public abstract int CurrentPage { get; }
            public abstract int PageCount { get; }
            public abstract Size PageSize { get; }
            public abstract void NewPage();
            public abstract void Add(DrawItem item);
            public virtual void Mark(DocumentElement e) { }
            public virtual void MarkPositions(Paragraph p, int[] pages) { }
        }

        private sealed class PageSink : Sink
        {
            public PageSink(DocumentLayout layout) : base(layout) { }
            public override double Y { get => L._y; set => L._y = value; }
            public override double Bottom => L._bottom;
            public override double Top => L._top;
            public override int CurrentPage => L._page.Number;
            public override int PageCount => L.Pages.Count;
            public override Size PageSize => L._page.Size;
            public override void NewPage() => L.NewPage();
            public override void Add(DrawItem item) => L._page.Items.Add(item);
            public override void Mark(DocumentElement e) { if (!L._pageOf.ContainsKey(e)) L._pageOf[e] = L._page.Number; }
            public override void MarkPositions(Paragraph p, int[] pages) => L._positionPages[p] = pages;
        }

        /// <summary>Content measured apart (a table cell, a header): no page breaks, items from (0, 0).</summary>
        private sealed class MeasureSink : Sink
        {
            public MeasureSink(DocumentLayout layout) : base(layout) { }
            public readonly List<DrawItem> Items = new List<DrawItem>();
            public readonly List<DocumentElement> Marked = new List<DocumentElement>();
            public readonly List<(Paragraph, int[])> Positions = new List<(Paragraph, int[])>();
            public int Page = 1;
            public override double Y { get; set; }
            public override double Bottom => double.PositiveInfinity;
            public override double Top => 0;
            public override int CurrentPage => Page;
            public int Count = 1;
            public override int PageCount => Count;
            public override Size PageSize => L._page?.Size ?? L.Document.SectionDefaultPageSize;
            public override void NewPage() { }
            public override void Add(DrawItem item) => Items.Add(item);
            public override void Mark(DocumentElement e) => Marked.Add(e);
            public override void MarkPositions(Paragraph p, int[] pages) => Positions.Add((p, pages));
        }

        // ---- blocks ----

        private void LayoutBlock(Block block, double left, double width, Sink sink)
        {
            sink.Mark(block);
            if (block is Paragraph p)
                LayoutParagraph(p, left, width, sink);
            else if (block is Table t)
                LayoutTable(t, left, width, sink);
        }

        private static double CharWidth(double fontSize, bool bold) => fontSize * (bold ? 0.55 : 0.5);

        /// <summary>
        /// Width is the character count times the per-character estimate, so five characters at 10
        /// points give 25, or 27.5 in bold; Telerik instead measures the actual glyphs of the font,
        /// so widths and line breaks here can differ from Telerik's.
        /// </summary>
        internal static double TextWidth(string text, double fontSize, bool bold) => text.Length * CharWidth(fontSize, bold);

        private sealed class Fragment
        {
            public double X, Width, Height, FontSize;
            public DrawItem Item;
        }

        private void LayoutParagraph(Paragraph p, double left, double width, Sink sink)
        {
            var x0 = left + p.LeftIndent;
            var maxWidth = Math.Max(10, width - p.LeftIndent);
            sink.Y += p.SpacingBefore;
            var line = new List<Fragment>();
            var x = 0.0;
            var positionPages = new int[p.Inlines.Count + 1];
            var tabStart = -1;
            TabStop pendingStop = null;
            Fragment leader = null;
            // Tab stops are measured from the left edge of the text column, not from the indent.
            double StopX(TabStop t) => t.Position - p.LeftIndent;

            void EndTabSegment()
            {
                if (pendingStop == null || tabStart < 0)
                    return;
                var segment = line.Skip(tabStart).ToList();
                var segWidth = segment.Sum(f => f.Width);
                var target = pendingStop.Type == TabStopType.Right ? StopX(pendingStop) - segWidth
                    : StopX(pendingStop) - segWidth / 2;
                var start = segment.Count > 0 ? segment[0].X : x;
                var shift = Math.Max(0, target - start);
                foreach (var f in segment)
                    f.X += shift;
                x += shift;
                if (leader != null && leader.Item is TextItem dots)
                {
                    // The leader fills the gap up to where the tabbed text now starts.
                    var count = Math.Max(0, (int)((start + shift - leader.X) / CharWidth(dots.FontSize, false)) - 2);
                    dots.Text = " " + new string('.', count);
                }
                pendingStop = null;
                leader = null;
                tabStart = -1;
            }

            void FlushLine()
            {
                EndTabSegment();
                var fontSize = p.FontSize;
                var natural = line.Count == 0 ? fontSize * 1.2 : line.Max(f => f.Height);
                double height;
                switch (p.LineSpacingType)
                {
                    case LineSpacingType.Exact:
                        height = p.LineSpacing > 0 ? p.LineSpacing : natural;
                        break;
                    case LineSpacingType.AtLeast:
                        height = Math.Max(natural, p.LineSpacing);
                        break;
                    default:
                        height = natural * (p.LineSpacing > 0 ? p.LineSpacing : 1);
                        break;
                }
                if (sink.Y + height > sink.Bottom && sink.Y > sink.Top)
                    sink.NewPage();
                var used = line.Count == 0 ? 0 : line.Max(f => f.X + f.Width);
                var shift = p.TextAlignment == RadTextAlignment.Center ? (maxWidth - used) / 2
                    : p.TextAlignment == RadTextAlignment.Right ? maxWidth - used : 0;
                foreach (var f in line)
                {
                    if (f.Item == null)
                        continue;
                    var baseline = sink.Y + height - (f.Item is ImageItem ? f.Height : f.FontSize * 1.2);
                    f.Item.X = x0 + f.X + Math.Max(0, shift);
                    f.Item.Y = baseline;
                    sink.Add(f.Item);
                }
                sink.Y += height;
                line.Clear();
                x = 0;
            }

            void AddText(string text, double fontSize, Color color, bool bold, bool italic, string fontName)
            {
                var words = SplitWords(text);
                foreach (var word in words)
                {
                    if (word == "\n")
                    {
                        FlushLine();
                        continue;
                    }
                    if (word == "\t")
                    {
                        EndTabSegment();
                        var stop = p.TabStops.Where(t => StopX(t) > x + 0.5).OrderBy(t => t.Position).FirstOrDefault();
                        var next = stop != null ? StopX(stop) : (Math.Floor(x / 48) + 1) * 48;
                        if (stop != null && stop.Leader == TabStopLeader.Dot)
                        {
                            var dots = new string('.', Math.Max(0, (int)((next - x) / CharWidth(fontSize, false)) - 2));
                            leader = new Fragment { X = x, Width = 0, Height = fontSize * 1.2, FontSize = fontSize, Item = new TextItem { Text = " " + dots, FontSize = fontSize, Color = color, FontName = fontName } };
                            line.Add(leader);
                        }
                        if (stop != null && stop.Type != TabStopType.Left)
                        {
                            pendingStop = stop;
                            tabStart = line.Count;
                        }
                        else
                        {
                            x = Math.Max(x, next);
                            leader = null;
                        }
                        continue;
                    }
                    var w = TextWidth(word, fontSize, bold);
                    if (x + w > maxWidth && x > 0 && !string.IsNullOrWhiteSpace(word) && pendingStop == null)
                        FlushLine();
                    line.Add(new Fragment
                    {
                        X = x, Width = w, Height = fontSize * 1.2, FontSize = fontSize,
                        Item = new TextItem { Text = word, FontSize = fontSize, Bold = bold, Italic = italic, Color = color, FontName = fontName, Width = w }
                    });
                    x += w;
                }
            }

            for (var i = 0; i < p.Inlines.Count; i++)
            {
                positionPages[i] = sink.CurrentPage;
                var inline = p.Inlines[i];
                sink.Mark(inline);
                switch (inline)
                {
                    case Span s:
                        AddText(s.Text ?? string.Empty, s.FontSize, s.ForeColor, s.FontWeight.ToOpenTypeWeight() >= 600, s.FontStyle == FontStyles.Italic, s.FontFamily?.Source);
                        break;
                    case Break b when b.BreakType == BreakType.PageBreak:
                        if (line.Count > 0)
                            FlushLine();
                        sink.NewPage();
                        break;
                    case Break _:
                        FlushLine();
                        break;
                    case ImageInline img:
                        if (x + img.Width > maxWidth && x > 0)
                            FlushLine();
                        line.Add(new Fragment { X = x, Width = img.Width, Height = img.Height, Item = new ImageItem { Image = img, Width = img.Width, Height = img.Height } });
                        x += img.Width;
                        break;
                    case FloatingBlock fb:
                        sink.Add(PlaceFloating(fb, x0, maxWidth, sink));
                        break;
                    case FieldRangeStart fs when fs.Field != null:
                        var next = p.Inlines.Skip(i + 1).OfType<Span>().FirstOrDefault();
                        var size = next?.FontSize ?? p.FontSize;
                        var text = fs.Field.DisplayMode == FieldDisplayMode.Code ? fs.Field.DisplayText : fs.Field.ResultOnPage(sink.CurrentPage, sink.PageCount);
                        if (fs.Field is TableOfContentsField)
                        {
                            foreach (var line2 in text.Split('\n'))
                            {
                                FlushLine();
                                AddText(line2, size, Colors.Black, false, false, null);
                            }
                        }
                        else
                        {
                            AddText(text, size, next?.ForeColor ?? Colors.Black, next != null && next.FontWeight.ToOpenTypeWeight() >= 600, false, next?.FontFamily?.Source);
                        }
                        break;
                }
            }
            positionPages[p.Inlines.Count] = sink.CurrentPage;
            FlushLine();
            sink.MarkPositions(p, positionPages);
            sink.Y += p.SpacingAfter;
        }

        private static IEnumerable<string> SplitWords(string text)
        {
            var current = new System.Text.StringBuilder();
            foreach (var c in text)
            {
                if (c == '\n' || c == '\t')
                {
                    if (current.Length > 0) yield return current.ToString();
                    current.Clear();
                    yield return c.ToString();
                    continue;
                }
                if (c == '\r')
                    continue;
                current.Append(c);
                if (c == ' ')
                {
                    yield return current.ToString();
                    current.Clear();
                }
            }
            if (current.Length > 0)
                yield return current.ToString();
        }

        private static DrawItem PlaceFloating(FloatingBlock fb, double columnLeft, double columnWidth, Sink sink)
        {
            var w = fb.FloatWidth;
            var h = fb.FloatHeight;
            var page = fb.HorizontalPosition.RelativeFrom == Model.FloatingBlocks.HorizontalRelativeFrom.Page;
            var areaLeft = page ? 0 : columnLeft;
            var areaWidth = page ? sink.PageSize.Width : columnWidth;
            var x = fb.HorizontalPosition.Alignment == RadHorizontalAlignment.Center ? areaLeft + (areaWidth - w) / 2
                : fb.HorizontalPosition.Alignment == RadHorizontalAlignment.Right ? areaLeft + areaWidth - w : areaLeft;
            double y;
            if (fb.VerticalPosition.RelativeFrom == Model.FloatingBlocks.VerticalRelativeFrom.Page)
                y = fb.VerticalPosition.Alignment == RadVerticalAlignment.Center ? (sink.PageSize.Height - h) / 2
                    : fb.VerticalPosition.Alignment == RadVerticalAlignment.Bottom ? sink.PageSize.Height - h : 0;
            else
                y = sink.Y;
            return new ImageItem
            {
                X = x, Y = y, Width = w, Height = h,
                Image = (fb as FloatingImageBlock)?.ImageInline,
                Container = (fb as FloatingUIContainer)?.UIContainer
            };
        }

        // ---- tables ----

        internal static double[] ColumnWidths(Table table, double width)
        {
            var n = Math.Max(1, table.GridColumnsCount);
            var widths = new double[n];
            var set = new bool[n];
            for (var i = 0; i < n; i++)
            {
                var w = table.GetGridColumnWidth(i)?.Resolve(width) ?? 0;
                if (w > 0)
                {
                    widths[i] = w;
                    set[i] = true;
                }
            }
            var firstRow = table.Rows.First;
            if (firstRow != null)
            {
                var col = 0;
                foreach (var cell in firstRow.Cells)
                {
                    var w = cell.PreferredWidth?.Resolve(width) ?? 0;
                    if (w > 0 && cell.ColumnSpan <= 1 && col < n && !set[col])
                    {
                        widths[col] = w;
                        set[col] = true;
                    }
                    col += Math.Max(1, cell.ColumnSpan);
                }
            }
            var fixedSum = widths.Sum();
            var free = set.Count(s => !s);
            if (free > 0)
            {
                var each = Math.Max(10, (width - fixedSum) / free);
                for (var i = 0; i < n; i++)
                    if (!set[i])
                        widths[i] = each;
            }
            var total = widths.Sum();
            if (total > width && total > 0)
                for (var i = 0; i < n; i++)
                    widths[i] *= width / total;
            return widths;
        }

        private void LayoutTable(Table table, double left, double width, Sink sink)
        {
            var widths = ColumnWidths(table, width);
            var occupied = new int[widths.Length];
            var styled = table.StyleName != null;
            foreach (var row in table.Rows)
            {
                var cells = new List<(TableCell Cell, double X, double W, MeasureSink M)>();
                var col = 0;
                foreach (var cell in row.Cells)
                {
                    while (col < widths.Length && occupied[col] > 0)
                        col++;
                    var span = Math.Max(1, cell.ColumnSpan);
                    var x = widths.Take(col).Sum();
                    var w = widths.Skip(col).Take(span).Sum();
                    if (w <= 0)
                        w = 20;
                    var pad = cell.ActualPadding;
                    var m = new MeasureSink(this) { Page = sink.CurrentPage, Count = sink.PageCount };
                    m.Y = pad.Top;
                    foreach (var block in cell.Blocks)
                        LayoutBlock(block, pad.Left, Math.Max(10, w - pad.Left - pad.Right), m);
                    m.Y += pad.Bottom;
                    cells.Add((cell, x, w, m));
                    for (var k = 0; k < span && col + k < occupied.Length; k++)
                        occupied[col + k] = Math.Max(1, cell.RowSpan);
                    col += span;
                }
                for (var k = 0; k < occupied.Length; k++)
                    if (occupied[k] > 0)
                        occupied[k]--;

                var height = Math.Max(row.Height, cells.Where(c => c.Cell.RowSpan <= 1).Select(c => c.M.Y).DefaultIfEmpty(0).Max());
                if (sink.Y + height > sink.Bottom && sink.Y > sink.Top)
                    sink.NewPage();
                sink.Mark(row);
                var top = sink.Y;
                foreach (var (cell, x, w, m) in cells)
                {
                    sink.Mark(cell);
                    var h = Math.Max(height, m.Y);
                    if (cell.Background.A > 0)
                        sink.Add(new RectItem { X = left + x, Y = top, Width = w, Height = h, Fill = cell.Background });
                    var b = cell.Borders;
                    void Edge(Border border, double x1, double y1, double x2, double y2)
                    {
                        if (border.IsVisible)
                            sink.Add(new LineItem { X = x1, Y = y1, X2 = x2, Y2 = y2, Thickness = border.Thickness, Color = border.Color });
                        else if (styled && !b.Any)
                            sink.Add(new LineItem { X = x1, Y = y1, X2 = x2, Y2 = y2, Thickness = 0.75, Color = Color.FromRgb(191, 191, 191) });
                    }
                    Edge(b.Left, left + x, top, left + x, top + h);
                    Edge(b.Top, left + x, top, left + x + w, top);
                    Edge(b.Right, left + x + w, top, left + x + w, top + h);
                    Edge(b.Bottom, left + x, top + h, left + x + w, top + h);
                    var dy = cell.VerticalAlignment == RadVerticalAlignment.Center ? (h - m.Y) / 2
                        : cell.VerticalAlignment == RadVerticalAlignment.Bottom ? h - m.Y : 0;
                    foreach (var item in m.Items)
                        sink.Add(item.Offset(left + x, top + dy));
                    foreach (var e in m.Marked)
                        sink.Mark(e);
                    foreach (var (p, pages) in m.Positions)
                        sink.MarkPositions(p, pages.Select(_ => sink.CurrentPage).ToArray());
                }
                sink.Y = top + height;
            }
        }
    }
}
