/*
 * Helpers for writing Word (Open XML) reports. They find placeholder runs whose text equals an id,
 * turn WPF colours into hex strings, and wrap values as chart category or value points.
 * FindPlaceholder is a lazy iterator, so nothing is searched until the caller enumerates it. When
 * tables are included, matches inside tables come before matches in body paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace RalbeTro.Controls.Reporting.Docx
{
    public static class DocxUtils
    {
        /// <summary>
        /// Only the first run of each paragraph is checked, and only that run's first Text element
        /// must equal the id exactly. A placeholder whose text is split over several runs, or that
        /// follows other text, is not found.
        /// </summary>
        public static IEnumerable<Run> FindPlaceholder(WordprocessingDocument docx, string id, bool searchTables = false)
        {
            var mainPart = docx.MainDocumentPart;
            var paragraphs = mainPart.Document.Body.Elements<Paragraph>();

            if (searchTables)
            {
                var tables = mainPart.Document.Body.Elements<Table>();
                var paragraphsInTables = new List<Paragraph>();
                foreach (var table in tables)
                {
                    // Descends exactly three levels (table, row, cell), so paragraphs sit directly
                    // in a cell of a top-level body table; paragraphs in nested tables are not
                    // collected.
                    foreach (var child1 in table.ChildElements)
                    {
                        foreach (var child2 in child1.ChildElements)
                        {
                            foreach (var child3 in child2.ChildElements)
                            {
                                if (child3 is Paragraph paragraph)
                                {
                                    paragraphsInTables.Add(paragraph);
                                }
                            }
                        }
                    }
                }

                foreach (var paragraph in paragraphsInTables)
                {
                    var run = paragraph.GetFirstChild<Run>();
                    var text = run?.GetFirstChild<Text>();
                    if (text != null && text.Text == id)
                    {
                        yield return run;
                    }
                }
            }

            // Body paragraphs are scanned in both modes; only direct children of the body are seen
            // here.
            foreach (var paragraph in paragraphs)
            {
                var run = paragraph.GetFirstChild<Run>();
                var text = run?.GetFirstChild<Text>();
                if (text != null && text.Text == id)
                {
                    yield return run;
                }
            }
        }

        /// <summary>
        /// Alpha is dropped; for example R=255, G=128, B=0 gives "FF8000".
        /// </summary>
        public static string ColorToString(System.Windows.Media.Color color) => $"{color.R:X2}{color.G:X2}{color.B:X2}";

        /// <summary>
        /// The string is stored in a NumericValue element, which is the Open XML value holder for
        /// both string and numeric chart points; a negative index wraps when cast to uint.
        /// </summary>
        public static StringPoint ToStringPoint(string x, int index = 0) => new StringPoint(new NumericValue(x))
        {
            Index = (uint)index,
        };

        /// <summary>
        /// Invariant culture keeps the decimal point, so 1.5 is written as "1.5" under any locale.
        /// </summary>
        public static NumericPoint ToNumericPoint(double x, int index = 0) => new NumericPoint(new NumericValue(x.ToString(CultureInfo.InvariantCulture)))
        {
            Index = (uint)index,
        };
    }
}
