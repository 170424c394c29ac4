// Stand-in for WkHtmlToXSharp.WkHtmlToPdfConverter (WkHtmlToXSharp over native wkhtmltox). The real
// converter renders the page in WebKit; this one reads the HTML page named by ObjectSettings.Page,
// takes its text (headings, paragraphs, table rows; scripts and styles left out) and lays it out on
// A4 pages of a plain PDF document.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace WkHtmlToXSharp
{
    public class WkHtmlToPdfConverter : IDisposable
    {
        const int LinesPerPage = 64;
        const int CharactersPerLine = 100;

        public WkHtmlToPdfConverter()
        {
            ObjectSettings = new PdfObjectSettings();
        }

        public PdfObjectSettings ObjectSettings { get; }

        /// <summary>Converts the page and returns the bytes of the PDF file.</summary>
        public byte[] Convert()
        {
            var page = ObjectSettings.Page;
            if (string.IsNullOrEmpty(page))
            {
                throw new InvalidOperationException("No page to convert.");
            }
            // Only local paths and file URLs can be read here; the real converter also loads pages
            // over http.
            if (Uri.TryCreate(page, UriKind.Absolute, out var uri) && uri.IsFile)
            {
                page = uri.LocalPath;
            }
            var html = File.ReadAllText(page);
            return WritePdf(Wrap(HtmlToLines(html)).ToList());
        }

        /// <summary>
        /// Nothing is held here, whereas the real converter's Dispose releases its native wkhtmltox
        /// state.
        /// </summary>
        public void Dispose()
        {
        }

        static IEnumerable<string> HtmlToLines(string html)
        {
            var text = Regex.Replace(html, @"<(script|style|head)\b[^>]*>.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<!--.*?-->", "", RegexOptions.Singleline);
            // Cells of a row stay on one line; block elements start a new one.
            text = Regex.Replace(text, @"</t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/?p|/?div|/?tr|/?h[1-6]|/?li|/?fieldset|/?legend|/?table|/?form)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = HttpUtility.HtmlDecode(text);
            foreach (var line in text.Split('\n'))
            {
                var clean = Regex.Replace(line.Replace('\t', ' '), @"[ \r\u00a0]+", " ").Trim();
                if (clean.Length > 0)
                {
                    yield return clean;
                }
            }
        }

        static IEnumerable<string> Wrap(IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                var rest = line;
                while (rest.Length > CharactersPerLine)
                {
                    var cut = rest.LastIndexOf(' ', CharactersPerLine);
                    if (cut <= 0)
                    {
                        cut = CharactersPerLine;
                    }
                    yield return rest.Substring(0, cut);
                    rest = rest.Substring(cut).TrimStart();
                }
                yield return rest;
            }
        }

        static string PdfString(string text)
        {
            var sb = new StringBuilder("(");
            foreach (var c in text)
            {
                if (c == '(' || c == ')' || c == '\\')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < 32 || c > 255)
                {
                    sb.Append('?');
                }
                else if (c > 126)
                {
                    sb.Append('\\').Append(System.Convert.ToString(c, 8).PadLeft(3, '0'));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.Append(')').ToString();
        }

        static byte[] WritePdf(IList<string> lines)
        {
            var pages = new List<IList<string>>();
            for (var i = 0; i < lines.Count; i += LinesPerPage)
            {
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());
            }
            if (pages.Count == 0)
            {
                pages.Add(new List<string>());
            }

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream for each page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => $"{4 + 2 * i} 0 R")) + $"] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 9 Tf 11 TL 40 800 Td\n");
                foreach (var line in page)
                {
                    content.Append(PdfString(line)).Append(" Tj T*\n");
                }
                content.Append("ET");
                var pageObject = objects.Count + 1;
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {pageObject + 1} 0 R >>");
                objects.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
            }

            var encoding = Encoding.GetEncoding(28591);
            using (var memory = new MemoryStream())
            {
                void Write(string s)
                {
                    var bytes = encoding.GetBytes(s);
                    memory.Write(bytes, 0, bytes.Length);
                }
                Write("%PDF-1.4\n");
                var offsets = new List<long>();
                for (var i = 0; i < objects.Count; i++)
                {
                    offsets.Add(memory.Position);
                    Write($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
                }
                var xref = memory.Position;
                Write($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                {
                    Write(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
                }
                Write($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
                return memory.ToArray();
            }
        }
    }
}
