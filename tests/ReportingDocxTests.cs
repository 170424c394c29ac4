/*
 * Exercises report-generator helpers without a UI. An in-memory DOCX is built and searched for
 * chart placeholders, and chart points are checked under a comma-decimal culture. Waterfall inputs
 * and icon lists are checked for order, and incentive cash-flow lines are summed into a net
 * present cost. Each test builds its own data, and the one that changes the thread culture
 * restores it.
 */
using System.IO;
using System.Linq;
using BelviNia.Model.Incentives;
using BelviNia.Model.Results;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using RalbeTro.Controls.Reporting.Docx;
using RalbeTro.Controls.Reporting.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The WPF-free rules of the report generator (003 Controls/Reporting): finding the chart
    /// placeholders the DOCX post-processing replaces, the chart points it writes, and the figures
    /// the sections put into their tables and waterfall charts.
    /// </summary>
    public class ReportingDocxTests
    {
        private static Paragraph TextParagraph(string text) => new Paragraph(new Run(new Text(text)));

        /// <summary>
        /// The fixture holds two body paragraphs whose whole text is chart-1 (first and last), one
        /// where chart-1 is only a prefix, one chart-2 paragraph and one table cell holding
        /// chart-1. A body-only search should therefore find 2 runs and a search that includes
        /// tables should find 3.
        /// </summary>
        private static MemoryStream MakeDocx()
        {
            var stream = new MemoryStream();
            // Disposing the package writes its parts into the stream, which stays open for the
            // test to read.
            using (var docx = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = docx.AddMainDocumentPart();
                main.Document = new Document(new Body(
                    TextParagraph("chart-1"),
                    TextParagraph("chart-1 with more text"),
                    TextParagraph("chart-2"),
                    new Table(new TableRow(new TableCell(TextParagraph("chart-1")))),
                    TextParagraph("chart-1")));
                main.Document.Save();
            }
            // Rewinds the stream so that Open reads the package from its start rather than from
            // the end just written.
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void PlaceholdersAreRunsWhoseWholeTextIsTheChartId()
        {
            using (var stream = MakeDocx())
            using (var docx = WordprocessingDocument.Open(stream, false))
            {
                var inBody = DocxUtils.FindPlaceholder(docx, "chart-1").ToList();
                Assert.Equal(2, inBody.Count);
                Assert.All(inBody, r => Assert.Equal("chart-1", r.GetFirstChild<Text>().Text));
                // A run's parent is its paragraph and the paragraph's parent is the Body, which
                // shows that the default search skips the table cell.
                Assert.All(inBody, r => Assert.IsType<Body>(r.Parent.Parent));

                // The third argument adds table cells to the search: 2 body runs plus 1 cell run
                // gives 3.
                var withTables = DocxUtils.FindPlaceholder(docx, "chart-1", true).ToList();
                Assert.Equal(3, withTables.Count);
                // Table cells are searched first.
                Assert.IsType<TableCell>(withTables[0].Parent.Parent);

                Assert.Single(DocxUtils.FindPlaceholder(docx, "chart-2"));
                // An id that is not present gives an empty sequence.
                Assert.Empty(DocxUtils.FindPlaceholder(docx, "chart-3", true));
            }
        }

        [Fact]
        public void ChartPointsAreWrittenInInvariantCultureWithTheirIndex()
        {
            // The culture is per-thread state, so it is saved here and restored in finally;
            // otherwise it would leak into later tests on the same thread.
            var previous = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // A German culture would print 1234.5 as "1234,5", so the expected "1234.5" proves
                // the point text is written invariantly.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var point = DocxUtils.ToNumericPoint(1234.5, 7);
                Assert.Equal("1234.5", point.NumericValue.Text);
                Assert.Equal(7u, point.Index.Value);

                var label = DocxUtils.ToStringPoint("Jan", 2);
                // The label point also carries its text in a NumericValue element.
                Assert.Equal("Jan", label.NumericValue.Text);
                Assert.Equal(2u, label.Index.Value);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void WaterfallInputsKeepTheirOrderAndRepeats()
        {
            // AddItem appends to parallel lists. A repeated category such as Energy becomes a
            // second entry rather than being merged, and the values come back as doubles in each
            // pair's Item2.
            var inputs = new WaterfallChartInputs();
            inputs.AddItem("Energy", 120.5m, "Energy charges");
            inputs.AddItem("Demand", -30m, "Demand charges");
            inputs.AddItem("Energy", 4m, "Again");

            Assert.Equal(new[] { "Energy", "Demand", "Energy" }, inputs.Categories);
            Assert.Equal(new[] { 120.5, -30.0, 4.0 }, inputs.Values.Select(v => v.Item2));
            Assert.Equal(new[] { "Energy charges", "Demand charges", "Again" }, inputs.Descriptions);
        }

        [Fact]
        public void ArchitectureIconsAreJoinedByPlusSignsOnly()
        {
            // The separator goes only between items: three icons give five entries, one icon gives
            // one entry, and no icons give none.
            Assert.Equal(new[] { "pv", "_plus", "grid", "_plus", "battery" }, new[] { "pv", "grid", "battery" }.Intersperse("_plus"));
            Assert.Equal(new[] { "pv" }, new[] { "pv" }.Intersperse("_plus"));
            Assert.Empty(new string[0].Intersperse("_plus"));
        }

        [Fact]
        public void IncentiveNetPresentCostSumsTheComponentsIncentiveLines()
        {
            // For an Itc the label has a leading space, so a component name plus this suffix gives
            // line names like "PV ITC"; null gives an empty string.
            var itc = ReportCalculationUtils.GetIncentiveString(new Itc());
            Assert.Equal(" ITC", itc);
            Assert.Equal("", ReportCalculationUtils.GetIncentiveString(null));

            var items = new[]
            {
                new CashFlow.Item(CashFlow.Account.Discounted, 0, CashFlow.Category.Capital, "PV ITC", -100m),
                new CashFlow.Item(CashFlow.Account.Discounted, 1, CashFlow.Category.Capital, "PV ITC", -25.5m),
                new CashFlow.Item(CashFlow.Account.Discounted, 0, CashFlow.Category.Capital, "PV", 1000m),
                new CashFlow.Item(CashFlow.Account.Discounted, 0, CashFlow.Category.Capital, "Wind ITC", -7m),
            };

            // Only lines named "PV ITC" count, across both years: -100 + -25.5 = -125.5. The PV
            // capital line and the Wind ITC line are left out, and a component with no matching
            // lines gives 0.
            Assert.Equal(-125.5m, ReportCalculationUtils.GetIncentiveNpc(items, "PV", itc));
            Assert.Equal(0m, ReportCalculationUtils.GetIncentiveNpc(items, "Storage", itc));
        }
    }
}
