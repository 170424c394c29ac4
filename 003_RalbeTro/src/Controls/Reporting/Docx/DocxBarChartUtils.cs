using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Run = DocumentFormat.OpenXml.Wordprocessing.Run;

namespace RalbeTro.Controls.Reporting.Docx
{
    /// <summary>
    /// Class for building bar charts in Microsoft Word documents
    /// </summary>
    public static class DocxBarChartUtils
    {
        /// <summary>
        /// Describes different grouping of bar chart series
        /// </summary>
        public enum SeriesGrouping
        {
            /// <summary>
            /// Stack the series on top of each other
            /// </summary>
            Stacked,
            /// <summary>
            /// Draw the series next to each other
            /// </summary>
            Clustered,
            /// <summary>
            /// Stack the series on top of each other but display each value as a
            /// percentage of the total of all values in that category
            /// </summary>
            PercentStacked
        };

        /// <summary>
        /// Replace a bar chart in the document with the given inputs
        /// </summary>
        /// <param name="docx">document in which to find the placeholder</param>
        /// <param name="placeholderId">unique placeholder id</param>
        /// <param name="series">list of bar series</param>
        /// <param name="categories">list of categories</param>
        /// <param name="values">list of (series, category, value) entries</param>
        /// <param name="colors">colors for each bar series</param>
        /// <param name="grouping">how the series are grouped</param>
        /// <param name="minimum">minimum value for the chart axis</param>
        /// <param name="maximum">maximum value for the chart axis</param>
        /// <param name="title">chart title</param>
        /// <param name="xtext">axis text for categories</param>
        /// <param name="ytext">axis text for values</param>
        /// <param name="format">format string to be used on text</param>
        /// <param name="height">desired height of the chart</param>
        /// <param name="count">how many increments to show on the chart</param>
        public static void ReplaceBarChartPlaceholder(this WordprocessingDocument docx, string placeholderId,
            List<string> series, List<string> categories, List<(string, string, double)> values,
            Dictionary<string, Color> colors,
            SeriesGrouping grouping, double minimum, double maximum,
            string title, string xtext, string ytext,
            string format, int height, int count = 5)
        {
            // A lone series is padded with an unnamed second series coloured black, so the chart
            // always has at least two series. The padding series gets no fill further down, so it
            // is not drawn. Note that this changes the caller's series list and colour dictionary.
            if (series.Count == 1)
            {
                string empty = "";
                series.Add(empty);
                colors[empty] = Colors.Black;
            }

            // The chart part is built once, and every placeholder run found below points at that
            // same part.
            string id = AddBarChartPart(docx, series, categories, values, colors, grouping, minimum, maximum, count,
                title, xtext, ytext, format);

            // With no part id there is nothing to reference, so the placeholders are left
            // untouched.
            if(id == null)
            {
                return;
            }

            // Every run that matches the placeholder gets its own drawing. They all share the one
            // chart part.
            foreach (Run r in DocxUtils.FindPlaceholder(docx, placeholderId, true))
            {
                InsertAt(r, id, height);
            }
        }

        /// <summary>
        /// Adds the chart XML format as the ChartPart of the document and
        /// returns the id of the part to be used in drawing directives.
        /// </summary>
        /// <param name="docx">document to which to add the part</param>
        /// <param name="series">list of bar series</param>
        /// <param name="categories">list of categories</param>
        /// <param name="values">list of (series, category, value) entries</param>
        /// <param name="colors">colors for each bar series</param>
        /// <param name="grouping">how the series are grouped</param>
        /// <param name="minimum">minimum value for the chart axis</param>
        /// <param name="maximum">maximum value for the chart axis</param>
        /// <param name="count">how many increments to show on the value axis</param>
        /// <param name="title">chart title</param>
        /// <param name="xtext">axis text for categories</param>
        /// <param name="ytext">axis text for values</param>
        /// <param name="format">format string to be used on text</param>
        private static string AddBarChartPart(WordprocessingDocument docx, List<string> series, List<string> categories, List<(string, string, double)> values, Dictionary<string, Color> colors,
            SeriesGrouping grouping, double minimum, double maximum, int count,
            string title, string xtext, string ytext, string format = null)
        {
            MainDocumentPart main = docx.MainDocumentPart;
            ChartPart chart = main.AddNewPart<ChartPart>();

            // These numbers only link the axes together. The same value must appear in the bar
            // chart's AxisId, in the axis's own AxisId and in the other axis's CrossingAxis.
            uint xAxisNumber = 510055408;
            uint yAxisNumber = 510408384;
            DocumentFormat.OpenXml.Drawing.Charts.BarChart barChart = new DocumentFormat.OpenXml.Drawing.Charts.BarChart(new DocumentFormat.OpenXml.Drawing.Charts.BarDirection()
            {
                Val = new EnumValue<BarDirectionValues>(BarDirectionValues.Column)
            },
            new DocumentFormat.OpenXml.Drawing.Charts.BarGrouping()
            {
                Val = new EnumValue<BarGroupingValues>(GetGroupingValue(grouping))
            });
            // Series index and order follow the position in the series list, so the first entry is
            // drawn first and listed first in the legend.
            barChart.Append(series.Select((s, i) =>
            {
                // This throws KeyNotFoundException if a series has no entry in the colour
                // dictionary.
                string color = DocxUtils.ColorToString(colors[s]);

                List<(string series, string category, double value)> seriesValues =
                    values.Where(x => x.Item1 == s).ToList();

                // Both literals declare categories.Count points, so every series carries one point
                // per category in the same order.
                StringLiteral categoryLiteral = new StringLiteral(
                    new PointCount()
                    {
                        Val = (uint)categories.Count,
                    });
                categoryLiteral.Append(categories.Select((c, index) => DocxUtils.ToStringPoint(c, index)));

                NumberLiteral valueLiteral = new NumberLiteral(
                    new FormatCode("General"),
                    new PointCount()
                    {
                        Val = (uint)categories.Count
                    });
                // If a series has no entry for a category, FirstOrDefault yields a default tuple
                // and that bar gets 0. If there are duplicate entries, only the first one is used.
                valueLiteral.Append(categories.Select((c, index) =>
                    DocxUtils.ToNumericPoint(seriesValues.FirstOrDefault(x => x.category == c).value, index)));

                // An empty series name is given NoFill instead of a solid colour, which is what
                // keeps the padding series invisible.
                return new BarChartSeries(
                    new Index() { Val = (uint)i },
                    new Order() { Val = (uint)i },
                    new SeriesText(new NumericValue(s)),
                    new ChartShapeProperties(
                        !string.IsNullOrEmpty(s) ? new SolidFill(new RgbColorModelHex() { Val = color }) :
                        new NoFill()),
                    new CategoryAxisData(categoryLiteral),
                    new Values(valueLiteral));
            }));

            // GapWidth is the space between category groups as a percentage of bar width. With 55
            // the gap is a little over half a bar.
            barChart.Append(new GapWidth() { Val = 55 });

            // Overlap 100 puts the bars of each category in the same spot, so stacked and
            // percent-stacked series sit on top of each other instead of side by side.
            if (grouping == SeriesGrouping.PercentStacked || grouping == SeriesGrouping.Stacked)
            {
                barChart.Append(new Overlap() { Val = 100 });
            }

            barChart.Append(new AxisId() { Val = xAxisNumber });
            barChart.Append(new AxisId() { Val = yAxisNumber });
            // The value axis uses minimum and maximum as fixed bounds. MajorUnit splits that range
            // into count steps. For example, with 0 to 100 and count 5, a gridline and label
            // appear every 20.
            DocumentFormat.OpenXml.Drawing.Charts.Chart chartElement = new DocumentFormat.OpenXml.Drawing.Charts.Chart(
                new Title(
                    new ChartText(new RichText(
                        new BodyProperties(),
                        new ListStyle(),
                        new Paragraph(
                            new ParagraphProperties(new DefaultRunProperties()),
                            new DocumentFormat.OpenXml.Drawing.Run(
                                new RunProperties() { FontSize = TitleSize, Bold = false },
                                new Text(title))))),
                    new Overlay() { Val = false }),
                new AutoTitleDeleted() { Val = false },
                new PlotArea(
                    new Layout(),
                    barChart,
                    new CategoryAxis(
                        new AxisId() { Val = xAxisNumber },
                        new Scaling(
                            new Orientation() { Val = OrientationValues.MinMax }),
                        new Delete() { Val = false },
                        new AxisPosition() { Val = AxisPositionValues.Bottom },
                        new Title(
                            new ChartText(new RichText(
                                new BodyProperties() { Rotation = 0 },
                                new Paragraph(
                                    new DocumentFormat.OpenXml.Drawing.Run(
                                        new RunProperties() { FontSize = AxisTitleSize },
                                        new Text(xtext))))),
                            new Overlay() { Val = false },
                            new TextProperties(
                                new BodyProperties() { Rotation = 0 },
                                new Paragraph(
                                    new ParagraphProperties(
                                        new DefaultRunProperties(
                                            new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) })))))),
                        new MajorTickMark() { Val = TickMarkValues.Outside },
                        new MinorTickMark() { Val = TickMarkValues.None },
                        new TickLabelPosition() { Val = TickLabelPositionValues.NextTo },
                        new DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties(
                            new Outline(
                                new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }),
                                new Round()
                            )),
                        new CrossingAxis() { Val = yAxisNumber },
                        new CrossesAt() { Val = minimum },
                        new AutoLabeled() { Val = true },
                        new LabelAlignment() { Val = LabelAlignmentValues.Center }),
                    new ValueAxis(
                        new AxisId() { Val = yAxisNumber },
                        new Scaling(
                            new Orientation() { Val = OrientationValues.MinMax },
                            new MaxAxisValue() { Val = maximum },
                            new MinAxisValue() { Val = minimum }),
                        new Delete() { Val = false },
                        new AxisPosition() { Val = AxisPositionValues.Left },
                        new Title(
                            new ChartText(new RichText(
                                new BodyProperties() { Rotation = -5400000 },
                                new Paragraph(
                                    new DocumentFormat.OpenXml.Drawing.Run(
                                        new RunProperties() { FontSize = AxisTitleSize },
                                        new Text(ytext))))),
                            new Overlay() { Val = false },
                            new TextProperties(
                                new BodyProperties() { Rotation = -5400000 },
                                new Paragraph(
                                    new ParagraphProperties(
                                        new DefaultRunProperties(
                                            new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) })))))),
                        new NumberingFormat() { FormatCode = format, SourceLinked = false },
                        new MajorGridlines(new DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties(
                            new Outline(new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) })))),
                        new MajorTickMark() { Val = TickMarkValues.Outside },
                        new MinorTickMark() { Val = TickMarkValues.None },
                        new TickLabelPosition() { Val = TickLabelPositionValues.NextTo },
                        new DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties(
                            new Outline(
                                new SolidFill(new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }),
                                new Round()
                            )),
                        new CrossingAxis() { Val = xAxisNumber },
                        new Crosses() { Val = CrossesValues.AutoZero },
                        new MajorUnit() { Val = (maximum - minimum)/count })),
                new Legend(
                    new LegendPosition() { Val = LegendPositionValues.Top },
                    new Overlay() { Val = false }),
                new PlotVisibleOnly() { Val = true }
                );

            // The outline with NoFill means no border is drawn around the chart area.
            chart.ChartSpace = new ChartSpace(
                new EditingLanguage() { Val = "en-us" },
                chartElement,
                new DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties(
                    new Outline(
                        new NoFill())));

            // The relationship id returned here is what ChartReference uses to locate the part.
            return main.GetIdOfPart(chart);
        }

        /// <summary>
        /// Convert from the SeriesGrouping type to the enum equivalent for the OpenXml library.
        /// </summary>
        /// <param name="grouping">how the series are grouped</param>
        private static BarGroupingValues GetGroupingValue(SeriesGrouping grouping)
        {
            // Any value outside the three defined members, such as an integer cast to
            // SeriesGrouping, throws ArgumentException.
            switch (grouping)
            {
                case SeriesGrouping.Clustered:
                     return BarGroupingValues.Clustered;
                case SeriesGrouping.Stacked:
                    return BarGroupingValues.Stacked;
                case SeriesGrouping.PercentStacked:
                    return BarGroupingValues.PercentStacked;
                default:
                    throw new ArgumentException("grouping");
            }
        }

        /// <summary>
        /// This colour is used for axis lines, axis title text and major gridlines.
        /// </summary>
        static Color AxisColor = Colors.Black;

        /// <summary>
        /// Font sizes are in hundredths of a point, so 1200 is 12 pt.
        /// </summary>
        static int TitleSize = 1200;

        /// <summary>
        /// 1050 is 10.5 pt, which keeps axis titles slightly smaller than the chart title.
        /// </summary>
        static int AxisTitleSize = 1050;

        /// <summary>
        /// This is shared by every call in the process and increases with each inserted chart, so
        /// each drawing gets a different DocProperties id.
        /// </summary>
        static uint internalId = 1;

        /// <summary>
        /// Puts the relevant XML directives into the Run at the given chartPartId 
        /// with the given heightPoints.
        /// </summary>
        /// <param name="r">Word Run to be modified in-place</param>
        /// <param name="chartPartId">id of a chart part added to the document with ChartPart</param>
        /// <param name="heightPoints">desired height of the chart in millimetres</param>
        static void InsertAt(Run r, string chartPartId, int heightPoints)
        {
            // 1 mm is 36,000 EMU, so the height in millimetres is multiplied by 36,000. For
            // example, 50 mm becomes 1,800,000 EMU.
            int heightEmu = heightPoints * 360 * 100;
            // The width is fixed regardless of height. 6,120,000 EMU is 170 mm.
            int widthEmu = 6120000;

            // The placeholder text and any other run content are removed so that the run holds
            // only the drawing.
            r.RemoveAllChildren();

            r.Append(
                    new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                        new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                           new Extent() { Cx = widthEmu, Cy = heightEmu },
                           new DocProperties()
                           {
                               Id = internalId++,
                               Name = ""
                           },
                           new Graphic(
                               new GraphicData(
                                   new ChartReference() { Id = chartPartId })
                               {
                                   // This URI marks the graphic data as a DrawingML chart, so the
                                   // ChartReference inside it is resolved as a chart part.
                                   Uri = "http://schemas.openxmlformats.org/drawingml/2006/chart"
                               }))));
        }
    }
}
