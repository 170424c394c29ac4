// Stands in for Telerik UI for WPF's HTML and RTF format providers (Telerik.Windows.Documents.FormatProviders.Html,
// .Rtf): write a RadDocument as plain HTML (pictures inline as data URIs) and as RTF.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Fields;

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    /// <summary>
    /// Only export exists in this stub; Telerik's HtmlFormatProvider can also import HTML into a
    /// RadDocument. Here Export(document) is inherited from the base and gives bytes, while
    /// Telerik's text-based providers return the HTML as a string.
    /// </summary>
    public class HtmlFormatProvider : DocumentFormatProviderBase
    {
        public override void Export(RadDocument document, Stream output)
        {
            PrepareFields(document);
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\" />\n</head>\n<body>\n");
            foreach (var section in document.Sections)
            {
                html.Append("<div class=\"section\" style=\"page-break-before: always\">\n");
                if (section.Headers?.Default?.Body != null)
                    WriteBody(html, section.Headers.Default.Body, "header");
                foreach (var block in section.Blocks)
                    WriteBlock(html, block);
                if (section.Footers?.Default?.Body != null)
                    WriteBody(html, section.Footers.Default.Body, "footer");
                html.Append("</div>\n");
            }
            html.Append("</body>\n</html>\n");
            var bytes = new UTF8Encoding(false).GetBytes(html.ToString());
            output.Write(bytes, 0, bytes.Length);
        }

        private static void WriteBody(StringBuilder html, RadDocument body, string tag)
        {
            html.Append('<').Append(tag).Append(">\n");
            foreach (var block in body.Sections.SelectMany(s => s.Blocks))
                WriteBlock(html, block);
            html.Append("</").Append(tag).Append(">\n");
        }

        private static string Px(double dip) => dip.ToString("0.##", CultureInfo.InvariantCulture) + "px";
        private static string Css(System.Windows.Media.Color c) => $"#{c.R:X2}{c.G:X2}{c.B:X2}";
        private static string Encode(string s) => WebUtility.HtmlEncode(s ?? string.Empty).Replace("\n", "<br />").Replace("\t", "&emsp;");

        private static void WriteBlock(StringBuilder html, Block block)
        {
            if (block is Paragraph p)
                WriteParagraph(html, p);
            else if (block is Table t)
                WriteTable(html, t);
        }

        private static void WriteParagraph(StringBuilder html, Paragraph p)
        {
            var style = $"margin: {Px(p.SpacingBefore)} 0 {Px(p.SpacingAfter)} {Px(p.LeftIndent)}; text-align: {p.TextAlignment.ToString().ToLowerInvariant()}; font-size: {Px(p.FontSize)}";
            if (p.LineSpacingType == LineSpacingType.Auto && p.LineSpacing > 0)
                style += "; line-height: " + p.LineSpacing.ToString("0.##", CultureInfo.InvariantCulture);
            else if (p.LineSpacingType != LineSpacingType.Auto && p.LineSpacing > 0)
                style += "; line-height: " + Px(p.LineSpacing);
            var heading = Model.Styles.RadDocumentDefaultStyles.HeadingLevel(p.Style);
            var tag = heading > 0 && heading <= 6 ? "h" + heading : "p";
            var list = p.ListId >= 0 ? Lists.DocumentList.Find(p.ListId) : null;
            if (list != null)
            {
                var number = ListNumber(p);
                html.Append($"<{tag} style=\"{style}\">{(list.Style.IsNumbered ? number + ". " : "\u2022 ")}");
            }
            else
            {
                html.Append($"<{tag} style=\"{style}\">");
            }
            foreach (var inline in p.Inlines)
            {
                switch (inline)
                {
                    case Span s:
                        html.Append($"<span style=\"font-family: '{s.FontFamily?.Source}'; font-size: {Px(s.FontSize)}; font-weight: {s.FontWeight.ToOpenTypeWeight()}; color: {Css(s.ForeColor)}{(s.FontStyle == System.Windows.FontStyles.Italic ? "; font-style: italic" : "")}\">{Encode(s.Text)}</span>");
                        break;
                    case Break b when b.BreakType == BreakType.PageBreak:
                        html.Append("<br style=\"page-break-after: always\" />");
                        break;
                    case Break _:
                        html.Append("<br />");
                        break;
                    case ImageInline img when img.Data != null:
                        html.Append(Img(img.Data, img.Width, img.Height, null));
                        break;
                    case FloatingImageBlock f when f.ImageInline.Data != null:
                        html.Append(Img(f.ImageInline.Data, f.FloatWidth, f.FloatHeight, Float(f)));
                        break;
                    case FloatingUIContainer u:
                        var data = UiImage.Render(u.UIContainer);
                        if (data != null)
                            html.Append(Img(data, u.FloatWidth, u.FloatHeight, "position: absolute; z-index: -1"));
                        break;
                    case BookmarkRangeStart bs:
                        html.Append($"<a name=\"{WebUtility.HtmlEncode(bs.Name)}\"></a>");
                        break;
                    case FieldRangeStart fs when fs.Field is PageReferenceField r:
                        html.Append($"<a href=\"#{WebUtility.HtmlEncode(r.BookmarkName)}\">{Encode(fs.Field.DisplayText)}</a>");
                        break;
                    case FieldRangeStart fs when fs.Field != null:
                        html.Append(Encode(fs.Field.DisplayText));
                        break;
                }
            }
            html.Append($"</{tag}>\n");
        }

        internal static int ListNumber(Paragraph p)
        {
            var number = 0;
            foreach (var other in (p.Document as DocumentElement ?? TopOf(p)).Descendants().OfType<Paragraph>())
            {
                if (other.ListId == p.ListId)
                    number++;
                if (other == p)
                    break;
            }
            return number;
        }

        private static DocumentElement TopOf(DocumentElement e)
        {
            while (e.Parent != null)
                e = e.Parent;
            return e;
        }

        private static string Float(FloatingBlock f) =>
            f.HorizontalPosition.Alignment == RadHorizontalAlignment.Right ? "float: right" : f.HorizontalPosition.Alignment == RadHorizontalAlignment.Left ? "float: left" : "display: block; margin: auto";

        private static string Img(ImageData data, double width, double height, string style)
        {
            var mime = data.Extension == "jpg" ? "image/jpeg" : "image/" + data.Extension;
            return $"<img src=\"data:{mime};base64,{Convert.ToBase64String(data.Bytes)}\" width=\"{Math.Round(width)}\" height=\"{Math.Round(height)}\"{(style == null ? "" : $" style=\"{style}\"")} />";
        }

        private static void WriteTable(StringBuilder html, Table t)
        {
            var bordered = t.StyleName != null;
            html.Append($"<table style=\"border-collapse: collapse; width: 100%\"{(bordered ? " border=\"1\"" : "")}>\n");
            foreach (var row in t.Rows)
            {
                html.Append(row.Height > 0 ? $"<tr style=\"height: {Px(row.Height)}\">" : "<tr>");
                foreach (var cell in row.Cells)
                {
                    var pad = cell.ActualPadding;
                    var style = new StringBuilder($"padding: {Px(pad.Top)} {Px(pad.Right)} {Px(pad.Bottom)} {Px(pad.Left)}; vertical-align: {(cell.VerticalAlignment == RadVerticalAlignment.Center ? "middle" : cell.VerticalAlignment.ToString().ToLowerInvariant())}");
                    if (cell.Background.A > 0)
                        style.Append("; background-color: ").Append(Css(cell.Background));
                    void Edge(string side, Border b)
                    {
                        if (b.IsVisible)
                            style.Append($"; border-{side}: {Px(b.Thickness)} solid {Css(b.Color)}");
                    }
                    Edge("left", cell.Borders.Left);
                    Edge("top", cell.Borders.Top);
                    Edge("right", cell.Borders.Right);
                    Edge("bottom", cell.Borders.Bottom);
                    if (cell.PreferredWidth != null && cell.PreferredWidth.Type != TableWidthUnitType.Auto)
                        style.Append("; width: ").Append(cell.PreferredWidth.Type == TableWidthUnitType.Percent
                            ? cell.PreferredWidth.Value.ToString("0.##", CultureInfo.InvariantCulture) + "%" : Px(cell.PreferredWidth.Value));
                    html.Append("<td");
                    if (cell.ColumnSpan > 1)
                        html.Append($" colspan=\"{cell.ColumnSpan}\"");
                    if (cell.RowSpan > 1)
                        html.Append($" rowspan=\"{cell.RowSpan}\"");
                    html.Append($" style=\"{style}\">");
                    foreach (var block in cell.Blocks)
                        WriteBlock(html, block);
                    html.Append("</td>");
                }
                html.Append("</tr>\n");
            }
            html.Append("</table>\n");
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    /// <summary>
    /// Only export exists in this stub; Telerik's RtfFormatProvider can also import RTF into a
    /// RadDocument. Here Export(document) is inherited from the base and gives ASCII bytes, while
    /// Telerik's text-based providers return the RTF as a string.
    /// </summary>
    public class RtfFormatProvider : DocumentFormatProviderBase
    {
        public override void Export(RadDocument document, Stream output)
        {
            PrepareFields(document);
            var w = new RtfWriter(document);
            var bytes = Encoding.ASCII.GetBytes(w.Write());
            output.Write(bytes, 0, bytes.Length);
        }

        private sealed class RtfWriter
        {
            private readonly RadDocument _document;
            private readonly List<string> _fonts = new List<string>();
            private readonly List<System.Windows.Media.Color> _colors = new List<System.Windows.Media.Color>();
            private readonly StringBuilder _body = new StringBuilder();

            public RtfWriter(RadDocument document)
            {
                _document = document;
            }

            private static int Twips(double dip) => (int)Math.Round(dip * 15);

            private int Font(string name)
            {
                name = name ?? "Verdana";
                var i = _fonts.IndexOf(name);
                if (i < 0)
                {
                    _fonts.Add(name);
                    i = _fonts.Count - 1;
                }
                return i;
            }

            private int Color(System.Windows.Media.Color c)
            {
                c.A = 255;
                var i = _colors.IndexOf(c);
                if (i < 0)
                {
                    _colors.Add(c);
                    i = _colors.Count - 1;
                }
                return i + 1;
            }

            private static string Escape(string s)
            {
                var sb = new StringBuilder();
                foreach (var ch in s ?? string.Empty)
                {
                    switch (ch)
                    {
                        case '\\': sb.Append("\\\\"); break;
                        case '{': sb.Append("\\{"); break;
                        case '}': sb.Append("\\}"); break;
                        case '\t': sb.Append("\\tab "); break;
                        case '\n': sb.Append("\\line "); break;
                        case '\r': break;
                        default:
                            if (ch > 127)
                                sb.Append("\\u").Append(((int)(short)ch).ToString(CultureInfo.InvariantCulture)).Append('?');
                            else
                                sb.Append(ch);
                            break;
                    }
                }
                return sb.ToString();
            }

            public string Write()
            {
                var sections = _document.Sections.ToList();
                for (var i = 0; i < sections.Count; i++)
                {
                    var s = sections[i];
                    var size = s.ActualPageSize;
                    var m = s.PageMargin;
                    _body.Append($"\\sectd\\pgwsxn{Twips(size.Width)}\\pghsxn{Twips(size.Height)}\\marglsxn{Twips(m.Left)}\\margrsxn{Twips(m.Right)}\\margtsxn{Twips(m.Top)}\\margbsxn{Twips(m.Bottom)}\\headery{Twips(s.HeaderTopMargin)}\\footery{Twips(s.FooterBottomMargin)}\n");
                    // Only the Default header and footer of each section are written, so
                    // first-page and even-page headers are lost, which Telerik's RTF export keeps.
                    if (s.Headers?.Default?.Body != null)
                        WriteHeaderFooter("header", s.Headers.Default.Body);
                    if (s.Footers?.Default?.Body != null)
                        WriteHeaderFooter("footer", s.Footers.Default.Body);
                    foreach (var block in s.Blocks)
                        WriteBlock(block, false);
                    if (i < sections.Count - 1)
                        _body.Append("\\sect\n");
                }
                var rtf = new StringBuilder("{\\rtf1\\ansi\\deff0\n{\\fonttbl");
                for (var i = 0; i < _fonts.Count; i++)
                    rtf.Append($"{{\\f{i} {Escape(_fonts[i])};}}");
                rtf.Append("}\n{\\colortbl ;");
                foreach (var c in _colors)
                    rtf.Append($"\\red{c.R}\\green{c.G}\\blue{c.B};");
                rtf.Append("}\n").Append(_body).Append("}\n");
                return rtf.ToString();
            }

            private void WriteHeaderFooter(string kind, RadDocument body)
            {
                _body.Append('{').Append('\\').Append(kind).Append(' ');
                foreach (var block in body.Sections.SelectMany(x => x.Blocks))
                    WriteBlock(block, false);
                _body.Append("}\n");
            }

            private void WriteBlock(Block block, bool inTable)
            {
                if (block is Paragraph p)
                    WriteParagraph(p, inTable);
                else if (block is Table t)
                    WriteTable(t);
            }

            private void WriteParagraph(Paragraph p, bool inTable)
            {
                _body.Append("\\pard");
                if (inTable)
                    _body.Append("\\intbl");
                _body.Append($"\\sb{Twips(p.SpacingBefore)}\\sa{Twips(p.SpacingAfter)}\\li{Twips(p.LeftIndent)}");
                _body.Append(p.TextAlignment == RadTextAlignment.Center ? "\\qc" : p.TextAlignment == RadTextAlignment.Right ? "\\qr" : p.TextAlignment == RadTextAlignment.Justify ? "\\qj" : "\\ql");
                if (p.LineSpacingType == LineSpacingType.Exact && p.LineSpacing > 0)
                    _body.Append($"\\sl-{Twips(p.LineSpacing)}\\slmult0");
                else if (p.LineSpacingType == LineSpacingType.AtLeast)
                    _body.Append($"\\sl{Twips(p.LineSpacing)}\\slmult0");
                else if (p.LineSpacingType == LineSpacingType.Auto && p.LineSpacing > 0)
                    _body.Append($"\\sl{(int)Math.Round(240 * p.LineSpacing)}\\slmult1");
                foreach (var t in p.TabStops)
                    _body.Append(t.Leader == TabStopLeader.Dot ? "\\tldot" : "").Append(t.Type == TabStopType.Right ? "\\tqr" : t.Type == TabStopType.Center ? "\\tqc" : "").Append($"\\tx{Twips(t.Position)}");
                _body.Append(' ');
                // List markers are written as plain text before a tab, not as RTF list definitions
                // as Telerik's export writes them. The number counts every paragraph up to this
                // one with the same ListId, whatever its level. For example, the third such
                // paragraph gets "3.".
                var list = p.ListId >= 0 ? Lists.DocumentList.Find(p.ListId) : null;
                if (list != null)
                    _body.Append(list.Style.IsNumbered ? Html.HtmlFormatProvider.ListNumber(p) + ".\\tab " : "\\bullet\\tab ");
                for (var i = 0; i < p.Inlines.Count; i++)
                {
                    switch (p.Inlines[i])
                    {
                        case Span s:
                            _body.Append('{').Append(Format(s)).Append(' ').Append(Escape(s.Text)).Append('}');
                            break;
                        case Break b when b.BreakType == BreakType.PageBreak:
                            _body.Append("\\page ");
                            break;
                        case Break _:
                            _body.Append("\\line ");
                            break;
                        case ImageInline img when img.Data != null:
                            Picture(img.Data, img.Width, img.Height);
                            break;
                        case FloatingImageBlock f when f.ImageInline.Data != null:
                            Picture(f.ImageInline.Data, f.FloatWidth, f.FloatHeight);
                            break;
                        case BookmarkRangeStart bs:
                            _body.Append("{\\*\\bkmkstart ").Append(Escape(bs.Name)).Append('}');
                            break;
                        case BookmarkRangeEnd be when be.Start is BookmarkRangeStart start:
                            _body.Append("{\\*\\bkmkend ").Append(Escape(start.Name)).Append('}');
                            break;
                        case FieldRangeStart fs when fs.Field != null:
                            var next = p.Inlines.Skip(i + 1).OfType<Span>().FirstOrDefault();
                            _body.Append("{\\field{\\*\\fldinst ").Append(Escape(fs.Field.Instruction)).Append("}{\\fldrslt {")
                                .Append(next == null ? "" : Format(next)).Append(' ').Append(Escape(fs.Field.DisplayText)).Append("}}}");
                            break;
                    }
                }
                _body.Append(inTable ? "\n" : "\\par\n");
            }

            private string Format(Span s) =>
                $"\\f{Font(s.FontFamily?.Source)}\\fs{(int)Math.Round(Unit.DipToPoint(s.FontSize) * 2)}\\cf{Color(s.ForeColor)}{(s.FontWeight.ToOpenTypeWeight() >= 600 ? "\\b" : "")}{(s.FontStyle == System.Windows.FontStyles.Italic ? "\\i" : "")}";

            private void Picture(ImageData data, double width, double height)
            {
                var kind = data.Extension == "jpg" ? "\\jpegblip" : data.Extension == "png" ? "\\pngblip" : null;
                if (kind == null)
                    return;
                _body.Append($"{{\\pict{kind}\\picw{(int)data.PixelWidth}\\pich{(int)data.PixelHeight}\\picwgoal{Twips(width)}\\pichgoal{Twips(height)}\n");
                for (var i = 0; i < data.Bytes.Length; i++)
                {
                    _body.Append(data.Bytes[i].ToString("x2"));
                    if (i % 64 == 63)
                        _body.Append('\n');
                }
                _body.Append("}");
            }

            private void WriteTable(Table t)
            {
                var section = t.Document?.Sections.FirstOrDefault();
                var width = section == null ? t.Document?.SectionDefaultPageSize.Width - 192 ?? 624 : section.ActualPageSize.Width - section.PageMargin.Left - section.PageMargin.Right;
                var widths = DocumentLayout.ColumnWidths(t, width);
                foreach (var row in t.Rows)
                {
                    _body.Append("\\trowd");
                    if (row.Height > 0)
                        _body.Append($"\\trrh{Twips(row.Height)}");
                    var col = 0;
                    var right = 0.0;
                    foreach (var cell in row.Cells)
                    {
                        var span = Math.Max(1, cell.ColumnSpan);
                        right += widths.Skip(col).Take(span).Sum();
                        col += span;
                        if (cell.Background.A > 0)
                            _body.Append($"\\clcbpat{Color(cell.Background)}");
                        void Edge(string side, Border b)
                        {
                            if (b.IsVisible)
                                _body.Append($"\\clbrdr{side}\\brdrs\\brdrw{Math.Max(1, Twips(b.Thickness))}\\brdrcf{Color(b.Color)}");
                            else if (t.StyleName != null && !cell.Borders.Any)
                                _body.Append($"\\clbrdr{side}\\brdrs\\brdrw10");
                        }
                        Edge("t", cell.Borders.Top);
                        Edge("l", cell.Borders.Left);
                        Edge("b", cell.Borders.Bottom);
                        Edge("r", cell.Borders.Right);
                        _body.Append(cell.VerticalAlignment == RadVerticalAlignment.Center ? "\\clvertalc" : cell.VerticalAlignment == RadVerticalAlignment.Bottom ? "\\clvertalb" : "\\clvertalt");
                        _body.Append($"\\cellx{Twips(right)}");
                    }
                    _body.Append('\n');
                    foreach (var cell in row.Cells)
                    {
                        var blocks = cell.Blocks.ToList();
                        if (blocks.Count == 0)
                            _body.Append("\\pard\\intbl ");
                        // Telerik's RTF export writes nested tables as tables; here their
                        // paragraphs go straight into the outer cell.
                        for (var i = 0; i < blocks.Count; i++)
                        {
                            // A nested table is written as its text, a paragraph per row.
                            if (blocks[i] is Table nested)
                                foreach (var para in nested.Descendants().OfType<Paragraph>())
                                    WriteParagraph(para, true);
                            else
                                WriteBlock(blocks[i], true);
                            if (i < blocks.Count - 1)
                                _body.Append("\\par ");
                        }
                        _body.Append("\\cell\n");
                    }
                    _body.Append("\\row\n");
                }
                _body.Append("\\pard\n");
            }
        }
    }
}
