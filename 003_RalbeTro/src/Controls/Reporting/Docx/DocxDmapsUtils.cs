/*
 * Replaces placeholder runs in a Word document with two inline charts: a main image and a legend
 * for it. Each chart is an empty scatter chart whose plot area is filled with a PNG read from
 * disk, so Word draws real axes, ticks and titles around a picture. ReplaceDmapPlaceholder creates
 * both chart parts first and then passes their relationship ids to InsertAt for every matched run.
 * A static counter shared by all calls in the process gives each inserted drawing its own
 * DocProperties id.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Chart = DocumentFormat.OpenXml.Drawing.Charts.Chart;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties;
using Stretch = DocumentFormat.OpenXml.Drawing.Stretch;
using Color = System.Windows.Media.Color;

namespace RalbeTro.Controls.Reporting.Docx
{
    /// <summary>
    /// Utilities for generating DMAPS Docx Reports.
    /// </summary>
    public static class DocxDmapsUtils
    {
        /// <summary>
        /// Content type given to every embedded image part, so the files at chartPath and
        /// legendPath are expected to be PNGs.
        /// </summary>
        private static string PngContentType = "image/png";
        /// <summary>
        /// Colour used for every axis line and axis title fill in both charts, converted to hex
        /// text by DocxUtils.ColorToString.
        /// </summary>
        private static Color AxisColor = Colors.Black;
        /// <summary>
        /// DrawingML font sizes are in hundredths of a point, so 1050 gives 10.5 pt axis titles.
        /// </summary>
        private static int AxisTitleSize = 1050;
        /// <summary>
        /// Static and never reset, so ids keep rising across documents for the process lifetime;
        /// each placeholder consumes two values, for example 1 and 2, then 3 and 4.
        /// </summary>
        private static uint internalId = 1;

        /// <summary>
        /// Extension entry point. The count argument sets how many major intervals the legend's
        /// value axis is split into.
        /// </summary>
        public static void ReplaceDmapPlaceholder(this WordprocessingDocument docx, string placeholderId, string chartPath,
            string legendPath, string units, double minimum, double maximum, string xtext, string ytext, int count = 4)
        {
            // Both parts are added before placeholders are searched, so they are added to the
            // package even when no placeholder matches.
            var chartPartId = AddChartPart(docx, chartPath, xtext, ytext);
            var legendPartId = AddLegendPart(docx, legendPath, units, minimum, maximum, count);
            // Every matching run reuses the same two chart parts, so repeated placeholders show
            // the same images without copying the PNG data.
            foreach (var r in DocxUtils.FindPlaceholder(docx, placeholderId, true))
            {
                InsertAt(r, chartPartId, legendPartId);
            }
        }

        /// <summary>
        /// Builds a chart part whose plot area shows the image at chartPath under fixed axis ranges
        /// and returns the main part's relationship id for it.
        /// </summary>
        private static string AddChartPart(WordprocessingDocument docx, string chartPath, string xtext, string ytext)
        {
            MainDocumentPart mainPart = docx.MainDocumentPart;
            // A new chart part is created on every call; nothing is reused between calls.
            ChartPart chartPart = mainPart.AddNewPart<ChartPart>();

            // Relationship id of the image inside the chart part; the Blip below refers to it via
            // Embed, so both must stay identical. Relationship ids are scoped per part, so the
            // legend part can reuse the same text.
            string rel = "data";
            ImagePart imagePart = chartPart.AddNewPart<ImagePart>(PngContentType, rel);
            // The stream is closed once FeedData has copied the file into the package, so the
            // source file is not held open afterwards.
            using (FileStream infile = File.OpenRead(chartPath))
            {
                imagePart.FeedData(infile);
            }

            // The two ids only pair the scatter chart with its axes: each ValueAxis declares one
            // id and names the other as its CrossingAxis. They must match the AxisId elements
            // below.
            var xAxisId = 510055408U;
            var yAxisId = 510408384U;
            // The series has an index and order but no values, so nothing is plotted; the chart
            // exists only to frame the image with axes.
            var chart = new ScatterChart(new ScatterStyle() { Val = ScatterStyleValues.Line }
                                        , new ScatterChartSeries(new Index() { Val = 0 }, new Order() { Val = 0 })
                                        , new AxisId() { Val = xAxisId }
                                        , new AxisId() { Val = yAxisId });

            // Despite its name, this axis carries yAxisId, sits on the left and holds the ytext
            // title rotated by -5400000 sixtieths of a degree, that is -90 degrees, so it reads
            // upward. Its range is fixed at 0 to 24, with a label every 6.
            var valueAxisX = new ValueAxis(
                                    new AxisId() { Val = yAxisId }
                                    , new Scaling(new Orientation() { Val = OrientationValues.MinMax },
                                    new MaxAxisValue() { Val = 24 }, new MinAxisValue() { Val = 0 })
                                    , new Delete() { Val = false }
                                    , new AxisPosition() { Val = AxisPositionValues.Left }
                                    , new Title(
                                        new ChartText(
                                            new RichText(
                                                new BodyProperties() { Rotation = -5400000 },
                                                new Paragraph(
                                                    new Run(
                                                        new RunProperties() { FontSize = AxisTitleSize },
                                                        new Text() { Text = ytext }))),
                                                new Overlay() { Val = false },
                                                new TextProperties(
                                                    new BodyProperties() { Rotation = -5400000 },
                                                    new Paragraph(
                                                        new ParagraphProperties(
                                                            new DefaultRunProperties(
                                                                new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) })))))))
                                    , new MajorTickMark() { Val = TickMarkValues.Outside },
                                    new MinorTickMark() { Val = TickMarkValues.None },
                                    new TickLabelPosition() { Val = TickLabelPositionValues.NextTo }
                                    , new ShapeProperties(
                                        new Outline(new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }), new Round()))
                                    , new CrossingAxis() { Val = xAxisId }
                                    , new Crosses() { Val = CrossesValues.AutoZero }
                                    , new MajorUnit() { Val = 6 });

            // The horizontal axis, at the bottom, titled with xtext and fixed to 0 to 365 with a
            // major step of 30.
            var valueAxisY = new ValueAxis(
                                      new AxisId() { Val = xAxisId }
                                      , new Scaling(new Orientation() { Val = OrientationValues.MinMax }, new MaxAxisValue() { Val = 365 },
                                                    new MinAxisValue() { Val = 0 })
                                      , new Delete() { Val = false }
                                      , new AxisPosition() { Val = AxisPositionValues.Bottom }
                                      , new Title(
                                          new ChartText(
                                          new RichText(
                                              new BodyProperties() { Rotation = 0 },
                                              new Paragraph(
                                                  new Run(
                                                      new RunProperties() { FontSize = AxisTitleSize },
                                                      new Text() { Text = xtext }))),
                                          new Overlay() { Val = false },
                                          new TextProperties(
                                              new BodyProperties() { Rotation = 0 },
                                              new Paragraph(
                                                  new ParagraphProperties(
                                                      new DefaultRunProperties(
                                                          new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) })))))))
                                      , new MajorTickMark() { Val = TickMarkValues.Outside },
                                      new MinorTickMark() { Val = TickMarkValues.None },
                                      new TickLabelPosition() { Val = TickLabelPositionValues.NextTo }
                                      , new ShapeProperties(
                                        new Outline(new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }), new Round()))
                                      , new CrossingAxis() { Val = yAxisId }
                                      , new Crosses() { Val = CrossesValues.AutoZero }
                                      , new MajorUnit() { Val = 30 });

            // The BlipFill with a stretched FillRectangle scales the PNG to the full plot area
            // whatever its size. The outer ShapeProperties with NoFill removes the chart border.
            chartPart.ChartSpace = new ChartSpace(
                    new EditingLanguage() { Val = "en-us" },
                    new Chart(
                        new PlotArea(
                                new Layout(),
                                chart,
                                valueAxisY,
                                valueAxisX,
                                new ShapeProperties(
                                    new BlipFill(
                                    new Blip() { Embed = rel },
                                   new SourceRectangle(),
                                        new Stretch(
                                                new FillRectangle(
                               ))),
                                   new Outline(new NoFill()),
                                   new EffectList()

                                   )),
            new PlotVisibleOnly() { Val = true }), new ShapeProperties(new Outline(new NoFill())));

            // This id is what a ChartReference in the document body must use to point at this
            // part.
            return mainPart.GetIdOfPart(chartPart);
        }

        /// <summary>
        /// Builds the legend chart: the PNG at legendPath fills the plot area, and a visible
        /// vertical axis running from minimum to maximum labels it with units.
        /// </summary>
        private static string AddLegendPart(WordprocessingDocument docx, string legendPath, string units, double minimum, double maximum, int count)
        {
            MainDocumentPart mainPart = docx.MainDocumentPart;
            ChartPart chartPart = mainPart.AddNewPart<ChartPart>();

            // Same "data" relationship id as in AddChartPart; it is valid because it lives in this
            // new chart part's own relationships.
            string rel = "data";
            ImagePart imagePart = chartPart.AddNewPart<ImagePart>(PngContentType, rel);
            using (FileStream infile = File.OpenRead(legendPath))
            {
                imagePart.FeedData(infile);
            }

            // These ids differ from AddChartPart's, but each chart part is a separate XML tree, so
            // they only have to match within this method.
            var xAxisId = 510055428U;
            var yAxisId = 510408354U;
            var chart = new ScatterChart(new ScatterStyle() { Val = ScatterStyleValues.Line }
                                        , new ScatterChartSeries(new Index() { Val = 0 }, new Order() { Val = 0 })
                                        , new AxisId() { Val = xAxisId }
                                        , new AxisId() { Val = yAxisId });

            // The visible legend scale on the left. MajorUnit divides the range into count steps;
            // for example minimum 0, maximum 100 and count 4 give labels every 25. count must be
            // nonzero for a finite step.
            var valueAxisX = new ValueAxis(
                                    new AxisId() { Val = yAxisId }
                                    , new Scaling(new Orientation() { Val = OrientationValues.MinMax },
                                    new MaxAxisValue() { Val = maximum }, new MinAxisValue() { Val = minimum })
                                    , new Delete() { Val = false }
                                    , new AxisPosition() { Val = AxisPositionValues.Left }
                                    , CreateTitle(units ?? "", true)        // created function so it could be vertical axis title.
                                    , new MajorTickMark() { Val = TickMarkValues.Outside },
                                    new MinorTickMark() { Val = TickMarkValues.None },
                                    new TickLabelPosition() { Val = TickLabelPositionValues.NextTo }
                                    , new ShapeProperties(
                                        new Outline(new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }), new Round()))
                                    , new CrossingAxis() { Val = xAxisId }
                                    , new Crosses() { Val = CrossesValues.AutoZero }
                                    , new MajorUnit() { Val = (maximum - minimum) / count });


            // A hidden companion axis (Delete true) fixed to 0 to 1; a scatter chart needs two
            // axes, but only the vertical scale should show next to the legend image.
            var valueAxis2X = new ValueAxis(
                                    new AxisId() { Val = xAxisId },
                                    new Scaling(new Orientation() { Val = OrientationValues.MinMax },
                                    new MaxAxisValue()
                                    {
                                        Val = 1
                                    },
                                    new MinAxisValue() { Val = 0 })
                                    , new Delete() { Val = true }
                                    , new AxisPosition() { Val = AxisPositionValues.Bottom }
                                    , new MajorTickMark() { Val = TickMarkValues.Outside },
                                    new MinorTickMark() { Val = TickMarkValues.None },
                                    new TickLabelPosition() { Val = TickLabelPositionValues.NextTo }
                                    , new ShapeProperties(
                                        new Outline(new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }), new Round()))
                                    , new CrossingAxis() { Val = yAxisId }
                                    , new Crosses() { Val = CrossesValues.AutoZero }
                                    , new MajorUnit() { Val = 1 });

            // Same layout as the main chart, except the hidden horizontal axis takes the second
            // axis slot.
            chartPart.ChartSpace = new ChartSpace(
                    new EditingLanguage() { Val = "en-us" },
                    new Chart(
                        new PlotArea(
                                new Layout(),
                                chart,
                                valueAxis2X,
                                valueAxisX,
                                new ShapeProperties(
                                    new BlipFill(
                                    new Blip() { Embed = rel },
                                   new SourceRectangle(),
                                        new Stretch(
                                                new FillRectangle(
                               ))),
                                   new Outline(new NoFill()),
                                   new EffectList()

                                   )),
            new PlotVisibleOnly() { Val = true }),
            new ShapeProperties(new Outline(new NoFill())));

            return mainPart.GetIdOfPart(chartPart);
        }

        /// <summary>
        /// Builds an axis title in AxisColor at AxisTitleSize; isVertical rotates both the text and
        /// its default properties by -90 degrees. It gives the same markup as the inline titles in
        /// AddChartPart.
        /// </summary>
        private static Title CreateTitle(string label, bool isVertical)
        {
            return new Title(
                new ChartText(
                    new RichText(
                        new BodyProperties()
                        {
                            Rotation = (isVertical) ? -5400000 : 0
                        },
                        new Paragraph(
                            new Run(
                                new RunProperties() { FontSize = AxisTitleSize },
                                new Text(label)))),
                    new Overlay() { Val = false },
                    new TextProperties(
                        new BodyProperties()
                        {
                            Rotation = (isVertical) ? -5400000 : 0
                        },
                        new Paragraph(
                            new ParagraphProperties(
                                new DefaultRunProperties(
                                    new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) })))))));
        }

        /// <summary>
        /// Empties the placeholder run and puts the chart and the legend side by side as two inline
        /// drawings in that run, in that order.
        /// </summary>
        private static void InsertAt(DocumentFormat.OpenXml.Wordprocessing.Run r, string chartPartId, string legendPartId)
        {
            // Extents are in EMUs (360000 per centimetre): both drawings are 4.5 cm high.
            var height = 1620000;
            // The main chart is 14 cm wide.
            var width = 5040000;
            // The legend is 3 cm wide, so the pair spans 17 cm in total.
            var legendWidth = 1080000;

            // https://social.msdn.microsoft.com/Forums/office/en-us/13fda02f-7a5e-4d18-97be-f812b2f7afae/sizing-embedded-excel-chart-picture-in-txtbx?forum=oxmlsdk

            // Remove the placeholder and replace with a chart part reference
            r.RemoveAllChildren();
            // Each drawing takes the next internalId value so that DocProperties ids differ within
            // the document; the GraphicData Uri marks the content as a DrawingML chart, resolved
            // through the chart part relationship id.
            r.Append(
                new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                    new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = width, Cy = height },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties() { Id = internalId++, Name = "" },
                        new Graphic(
                            new GraphicData(
                                new ChartReference() { Id = chartPartId }
                        ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/chart" }))),
                new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                    new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = legendWidth, Cy = height },
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties() { Id = internalId++, Name = "" },
                        new Graphic(
                            new GraphicData(
                                new ChartReference() { Id = legendPartId }
                        ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/chart" })))
                );

        }
    }
}
