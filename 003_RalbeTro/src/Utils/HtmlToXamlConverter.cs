/*
 * Converts HTML by walking it once with a regex tokenizer, while a Builder streams XAML through an
 * XmlWriter. The Builder keeps a stack of the open XAML elements, each paired with the HTML tag
 * that opened it. Text is always written as a Run inside a Paragraph, and a paragraph (plus a
 * ListItem when it sits directly in a List) is opened as needed. Closing tags unwind the stack
 * down to their match, and unmatched closing tags are ignored. Whatever is still open at the end
 * gets closed, so unbalanced HTML still yields well-formed XAML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Turns the simple HTML of an advert (paragraphs, headings, lists, links, bold, italic,
    /// underline, line breaks) into FlowDocument XAML that XamlReader can load. Unknown tags are
    /// dropped and their text kept; links keep their target only when it is an absolute address.
    /// </summary>
    internal static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// The alternatives are a comment (no group succeeds, so it is dropped), a tag (group 1 the
        /// slash, group 2 the name, group 3 the attributes), a text run (group 4), or a lone
        /// "&lt;". For example, "a &lt; b" gives the text "a ", then "&lt;", then " b".
        /// </summary>
        private static readonly Regex Token = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|([^<]+)|<", RegexOptions.Singleline);
        /// <summary>
        /// The value may be double-quoted (group 1), single-quoted (group 2) or bare up to
        /// whitespace or "&gt;" (group 3).
        /// </summary>
        private static readonly Regex Href = new Regex(@"href\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);

        private static readonly Dictionary<string, string> Inlines = new Dictionary<string, string>
        {
            ["b"] = "Bold", ["strong"] = "Bold", ["i"] = "Italic", ["em"] = "Italic", ["u"] = "Underline", ["span"] = "Span", ["a"] = "Hyperlink",
        };

        /// <summary>
        /// Block tags that each become a Paragraph; "li" also gets a ListItem around its paragraph.
        /// </summary>
        private static readonly HashSet<string> Paragraphs = new HashSet<string> { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li" };

        private static readonly Dictionary<string, string> HeadingSizes = new Dictionary<string, string>
        {
            ["h1"] = "24", ["h2"] = "20", ["h3"] = "17", ["h4"] = "15", ["h5"] = "13", ["h6"] = "12",
        };

        /// <summary>
        /// Converts the HTML; the root is a FlowDocument, or a Section when asFlowDocument is false.
        /// </summary>
        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var output = new StringBuilder();
            // The writer must be disposed, which flushes it into output, before output is read
            // below.
            using (var writer = XmlWriter.Create(new StringWriter(output), new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new Builder(writer).Build(htmlString ?? string.Empty, asFlowDocument ? "FlowDocument" : "Section");
            }
            return output.ToString();
        }

        private sealed class Builder
        {
            private readonly XmlWriter _writer;

            // The open XAML elements below the root, innermost last, each with the HTML tag that opened it.
            private readonly List<(string Html, string Xaml)> _open = new List<(string Html, string Xaml)>();

            public Builder(XmlWriter writer)
            {
                _writer = writer;
            }

            public void Build(string html, string root)
            {
                _writer.WriteStartElement(root, XamlNamespace);
                foreach (Match m in Token.Matches(html))
                {
                    // Groups are tested in the same order as the regex alternatives. Text is
                    // entity-decoded, so "&amp;" becomes "&".
                    if (m.Groups[4].Success)
                        Text(WebUtility.HtmlDecode(m.Groups[4].Value));
                    else if (m.Value == "<")
                        Text("<");
                    else if (m.Groups[2].Success)
                    {
                        // Names are lowercased so that "<B>" and "</b>" pair up.
                        var tag = m.Groups[2].Value.ToLowerInvariant();
                        if (m.Groups[1].Value == "/")
                            Close(tag);
                        else
                            Open(tag, m.Groups[3].Value);
                    }
                }
                // Tags left unclosed in the HTML are closed here, innermost first.
                while (_open.Count > 0)
                    Pop();
                _writer.WriteEndElement();
            }

            /// <summary>
            /// The whole stack is searched, so text inside a Bold inside a Paragraph still counts
            /// as being in the paragraph.
            /// </summary>
            private bool InParagraph => _open.Any(o => o.Xaml == "Paragraph");

            private void Text(string text)
            {
                if (!InParagraph)
                {
                    // Whitespace between blocks, such as a newline between "</p>" and "<p>", does
                    // not create an empty paragraph.
                    if (string.IsNullOrWhiteSpace(text))
                        return;
                    OpenParagraph();
                }
                _writer.WriteStartElement("Run", XamlNamespace);
                // Runs of whitespace collapse to one space, so "a\n  b" becomes "a b".
                _writer.WriteAttributeString("Text", Regex.Replace(text, @"\s+", " "));
                _writer.WriteEndElement();
            }

            private void Open(string tag, string attributes)
            {
                // A line break outside any paragraph is dropped.
                if (tag == "br")
                {
                    if (InParagraph)
                        _writer.WriteElementString("LineBreak", XamlNamespace, string.Empty);
                    return;
                }
                if (tag == "ul" || tag == "ol")
                {
                    CloseParagraph();
                    Push(tag, "List");
                    if (tag == "ol")
                        _writer.WriteAttributeString("MarkerStyle", "Decimal");
                    return;
                }
                if (Paragraphs.Contains(tag))
                {
                    // A new "li" also closes the previous list item.
                    CloseParagraph(tag == "li");
                    if (tag == "li")
                    {
                        // A stray "li" with no ul or ol gets an implicit List. That List has no
                        // HTML tag, so no closing tag matches it.
                        if (!_open.Any(o => o.Xaml == "List"))
                            Push("", "List");
                        Push(tag, "ListItem");
                    }
                    else if (_open.Count > 0 && _open[_open.Count - 1].Xaml == "List")
                        Push("", "ListItem");
                    Push(tag, "Paragraph");
                    // These attributes must be written right after the start element and before
                    // any content.
                    if (HeadingSizes.TryGetValue(tag, out var size))
                    {
                        _writer.WriteAttributeString("FontSize", size);
                        _writer.WriteAttributeString("FontWeight", "Bold");
                    }
                    return;
                }
                // Unknown tags write nothing, but their text still comes through. A self-closing
                // inline such as "<b/>" is skipped, because no closing tag would ever end it.
                if (!Inlines.TryGetValue(tag, out var element) || attributes.TrimEnd().EndsWith("/"))
                    return;
                if (!InParagraph)
                    OpenParagraph();
                if (element == "Hyperlink")
                {
                    var href = Href.Match(attributes);
                    // The value comes from whichever quoting form matched, with entities decoded.
                    var target = href.Success ? WebUtility.HtmlDecode(href.Groups[1].Success ? href.Groups[1].Value : href.Groups[2].Success ? href.Groups[2].Value : href.Groups[3].Value) : null;
                    // A missing or relative link becomes a plain Span. It is still tagged "a", so
                    // "</a>" closes it.
                    if (target == null || !Uri.TryCreate(target, UriKind.Absolute, out var uri))
                    {
                        Push(tag, "Span");
                        return;
                    }
                    Push(tag, element);
                    _writer.WriteAttributeString("NavigateUri", uri.AbsoluteUri);
                    return;
                }
                Push(tag, element);
            }

            private void Close(string tag)
            {
                // The innermost match is used, and everything above it closes too: "<p><b>x</p>"
                // ends both the Bold and the Paragraph.
                var index = _open.FindLastIndex(o => o.Html == tag);
                if (index < 0)
                    return;
                while (_open.Count > index)
                    Pop();
                // A list item's paragraph closes with its ListItem, and so does a paragraph that
                // needed a list item of its own inside a list.
                if (_open.Count > 0 && _open[_open.Count - 1].Xaml == "ListItem" && (tag == "li" || _open[_open.Count - 1].Html == ""))
                    Pop();
            }

            /// <summary>
            /// Closes the open paragraph; the list item around it closes too when a new list item
            /// starts, or when it was opened only for that paragraph.
            /// </summary>
            private void CloseParagraph(bool closeListItem = false)
            {
                var index = _open.FindLastIndex(o => o.Xaml == "Paragraph");
                if (index < 0)
                    return;
                // Inline elements still open inside the paragraph are closed along with it.
                while (_open.Count > index)
                    Pop();
                if (_open.Count > 0 && _open[_open.Count - 1].Xaml == "ListItem" && (closeListItem || _open[_open.Count - 1].Html == ""))
                    Pop();
            }

            /// <summary>
            /// A paragraph for loose text; inside a list it needs a list item around it.
            /// </summary>
            private void OpenParagraph()
            {
                if (_open.Count > 0 && _open[_open.Count - 1].Xaml == "List")
                    Push("", "ListItem");
                // The paragraph has no HTML tag, so only a new block, a closing tag further out,
                // or the end of input closes it.
                Push("", "Paragraph");
            }

            private void Push(string html, string xaml)
            {
                _writer.WriteStartElement(xaml, XamlNamespace);
                // The stack mirrors the writer's open elements, so Pop always ends the element
                // that was started last.
                _open.Add((html, xaml));
            }

            private void Pop()
            {
                _writer.WriteEndElement();
                _open.RemoveAt(_open.Count - 1);
            }
        }
    }
}
