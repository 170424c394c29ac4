/*
 * Builds a line-style scatter chart from per-series lists of time and value pairs, saves it as a
 * new chart part of a Word document, and puts an inline drawing pointing to that part in place of
 * each run that DocxUtils.FindPlaceholder returns for a placeholder id. The public extension
 * method pads a lone series with an empty one, calls AddTimeSeriesChartPart to build the chart XML
 * and get its relationship id, then calls InsertAt for every run found. Times become day counts
 * from ZeroDate, and the same conversion sets the horizontal axis bounds, so points and bounds
 * share one scale. The static internalId counter is shared by every call, so each inserted drawing
 * gets its own DocProperties id.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Chart = DocumentFormat.OpenXml.Drawing.Charts.Chart;

namespace RalbeTro.Controls.Reporting.Docx {
    public static class TimeSeriesChartUtils {
        /// <summary>
        /// Extension entry point. Every name in series must be a key in both values and colors, or
        /// the dictionary indexers in AddTimeSeriesChartPart throw KeyNotFoundException. The
        /// caller's list and dictionaries are changed when only one series is given.
        /// </summary>
        public static void ReplaceTimeSeriesChartPlaceholder(
            this WordprocessingDocument docx,
            String placeholderId,
            List<String> series,
            Dictionary<String, List<(DateTime time, Double value)>> values,
            Dictionary<String, Color> colors,
            DateTime startDate, DateTime endDate,
            String units,
            Double minimum, Double maximum,
            Int32 count = 5
        ) {
            // With exactly one series, an empty-named series with no points and a black colour is
            // added. Its outline gets NoFill, so it draws no line, but it still holds a legend
            // slot.
            if (series.Count == 1) {
                var dummySeries = "";
                series.Add(dummySeries);
                values[dummySeries] = new List<(DateTime time, Double value)>();
                colors[dummySeries] = Colors.Black;
            }


            // Returns the relationship id that links the main document part to the new chart part.
            // InsertAt needs this id to point a drawing at the chart.
            var chartPartId = AddTimeSeriesChartPart(
                 docx: docx,
                 series: series,
                 values: values,
                 colors: colors,
                 startDate: startDate,
                 endDate: endDate,
                 units: units,
                 minimum: minimum,
                 maximum: maximum,
                 count: count
             );

            if (chartPartId == null) {
                return;
            }

            // Every matching run gets the same part id, so several placeholders with one id all
            // show the same single chart.
            var runs = DocxUtils.FindPlaceholder(docx, placeholderId, false);
            foreach (var r in runs) {
                InsertAt(r, chartPartId);
            }
        }

        /// <summary>
        /// Day zero for the serial numbers used on the horizontal axis. It is the same base as
        /// DateTime.ToOADate, so the x values match spreadsheet date serials that the "d mmm"
        /// format can show.
        /// </summary>
        private static DateTime ZeroDate = new DateTime(1899, 12, 30);
        /// <summary>
        /// Major unit of the horizontal axis, in days. A 28-day range gets gridlines and labels at
        /// the start, start plus 14 days and start plus 28 days.
        /// </summary>
        private static Int32 AxisTickDays = 14;

        private static Color AxisColor = Colors.Black;
        private static Color AxisGridLinesColor = Colors.Gray;
        /// <summary>
        /// DrawingML font sizes are in hundredths of a point, so 1050 is 10.5 pt.
        /// </summary>
        private static Int32 AxisTitleSize = 1050;

        private static String AddTimeSeriesChartPart(
            WordprocessingDocument docx,
            List<String> series,
            Dictionary<String, List<(DateTime time, Double value)>> values,
            Dictionary<String, Color> colors,
            DateTime startDate,
            DateTime endDate,
            String units,
            Double minimum, Double maximum,
            Int32 count = 5
        ) {

            MainDocumentPart mainPart = docx.MainDocumentPart;
            // Each call adds a new chart part, even if no placeholder run is found later.
            ChartPart chartPart = mainPart.AddNewPart<ChartPart>();
            // The two ids only link the chart's AxisId entries to the two ValueAxis elements and
            // each axis to its CrossingAxis. They must differ from each other and match in all
            // three places.
            UInt32 x_axisId = 510055408;
            UInt32 y_axisId = 510408384;

            // A scatter chart with numeric x values places points by their real time, so unevenly
            // spaced samples keep their true spacing. A category chart would space them evenly.
            var lineChart = new ScatterChart(
                new ScatterStyle() { Val = ScatterStyleValues.Line }
            );
            // The position i in series sets both Index and Order, so the legend and drawing order
            // follow the list.
            lineChart.Append(
                series.Select((s, i) => {

                    var color = DocxUtils.ColorToString(colors[s]);
                    var values_ = values[s];
                    // Both caches state the same point count, because every point supplies one x
                    // and one y value at the same index.
                    var xCache = new NumberingCache(
                                new FormatCode("d mmm"),
                                new PointCount { Val = ((UInt32)values_.Count) }
                            );
                    // Dates are stored as day counts from ZeroDate, so the horizontal axis is a
                    // plain value axis shown with the "d mmm" format. For example, 15 Jan 1900
                    // becomes 16.0, and times of day become fractions, such as 12:00 giving 0.5.
                    xCache.Append(values_.Select(p => (p.time - ZeroDate).TotalDays).Select((x, index) => DocxUtils.ToNumericPoint(x, index)));
                    var yCache = new NumberingCache(
                                new PointCount { Val = ((UInt32)values_.Count) }
                            );
                    yCache.Append(values_.Select(p => p.value).Select((x, index) => DocxUtils.ToNumericPoint(x, index)));
                    // The series name is stored only as a one-point cached string, and the data
                    // only as cached numbers. Smooth makes the line a curve, and picture markers
                    // are used in place of plain point symbols.
                    return new ScatterChartSeries(
                        new Index { Val = (UInt32)i },
                        new Order { Val = (UInt32)i },
                        new SeriesText(
                            new StringReference(
                                new Formula(""),
                                new StringCache(
                                    new PointCount { Val = 1 },
                                    DocxUtils.ToStringPoint(s, 0)
                                )
                            )
                        ),
                        new ChartShapeProperties(
                            new Outline(
                                string.IsNullOrEmpty(s)
                                ? new NoFill()
                                : new SolidFill(
                                    new RgbColorModelHex { Val = color }
                                )
                            )
                        ),
                        new Marker(new Symbol { Val = MarkerStyleValues.Picture }),
                        new XValues(
                            new NumberReference(
                                new Formula(""),
                                xCache
                            )
                        ),
                        new YValues(
                            new NumberReference(
                                new Formula(""),
                                yCache
                            )
                        ),
                        new Smooth { Val = true }
                    );
                })
            );
            // The chart refers to both axes by id. These must be the two axes declared in the plot
            // area below.
            lineChart.Append(
                new AxisId { Val = x_axisId },
                new AxisId { Val = y_axisId }
            );

            // The horizontal axis is clipped to startDate and endDate, changed to day counts the
            // same way as the points, so points outside that range fall outside the axis. The tick
            // label rotation of -2700000 is in 60000ths of a degree, so -45°. CrossesAt minimum
            // puts the horizontal axis at the bottom of the vertical range.
            var plotArea = new PlotArea(
                    new Layout(),
                    lineChart,
                   new ValueAxis(
                        new AxisId { Val = x_axisId }, //  X axis value.                
                        new Scaling( //Min,Max Scale Setup
                            new Orientation { Val = OrientationValues.MinMax },
                            new MaxAxisValue { Val = (Double)((endDate - ZeroDate).TotalDays) },
                            new MinAxisValue { Val = (Double)((startDate - ZeroDate).TotalDays) }
                        ),
                        new Delete() { Val = false },
                        new AxisPosition { Val = AxisPositionValues.Bottom },
                        new MajorGridlines(
                            new ChartShapeProperties(
                                new Outline(
                                    new SolidFill(
                                        new RgbColorModelHex { Val = DocxUtils.ColorToString(AxisGridLinesColor) }
                                    )
                                )
                            )
                        ),
                        new MajorTickMark() { Val = TickMarkValues.Outside },
                        new MinorTickMark() { Val = TickMarkValues.None },
                        new TickLabelPosition() { Val = TickLabelPositionValues.NextTo },
                        new ChartShapeProperties(
                            new Outline(
                                new SolidFill(
                                    new RgbColorModelHex { Val = DocxUtils.ColorToString(AxisColor) }
                                ),
                                new Round()
                            )
                        ),
                        new TextProperties(
                            new BodyProperties() { Rotation = -2700000 },
                            new Paragraph(
                                new ParagraphProperties(
                                    new DefaultRunProperties(
                                        new SolidFill(
                                            new RgbColorModelHex { Val = DocxUtils.ColorToString(AxisColor) }
                                        )
                                    )
                                )
                            )
                        ),
                        new CrossingAxis() { Val = y_axisId },  // Cross Value 
                        new CrossesAt() { Val = minimum },
                        new MajorUnit() { Val = AxisTickDays }
                    ),
                    new ValueAxis(
                        new AxisId() { Val = y_axisId }, // Y Axis Value
                        new Scaling( //Displayed Value Range  (Minimum , Maximum)
                            new Orientation() { Val = OrientationValues.MinMax },
                            new MaxAxisValue { Val = maximum },
                            new MinAxisValue { Val = minimum }
                        ),
                        new Delete() { Val = false },
                        new AxisPosition() { Val = AxisPositionValues.Left },
                        new Title(
                            new ChartText(
                                new RichText(
                                    new BodyProperties() { Rotation = -5400000 },
                                    new Paragraph(
                                        new Run(
                                            new RunProperties() { FontSize = AxisTitleSize },
                                            new DocumentFormat.OpenXml.Drawing.Text(units)
                                        )
                                    )
                                )
                            ),
                            new Overlay() { Val = false },
                            new TextProperties(
                                new BodyProperties() { Rotation = -5400000 },
                                new Paragraph(
                                    new ParagraphProperties(
                                        new DefaultRunProperties(
                                            new SolidFill(
                                                new RgbColorModelHex { Val = DocxUtils.ColorToString(AxisColor) }
                                            )
                                        )
                                    )
                                )
                            )
                        ),
                        new MajorTickMark() { Val = TickMarkValues.Outside },
                        new MinorTickMark() { Val = TickMarkValues.None },
                        new TickLabelPosition() { Val = TickLabelPositionValues.NextTo },
                        new ChartShapeProperties(
                            new Outline(
                                new SolidFill(
                                    new RgbColorModelHex { Val = DocxUtils.ColorToString(AxisColor) }
                                ),
                                new Round()
                            )
                        ),
                        new CrossingAxis() { Val = x_axisId },  // Cross Value
                        new Crosses() { Val = CrossesValues.AutoZero },
                        new MajorUnit() { Val = (Double)((maximum - minimum) / count) }
                    )
                );

            // The legend sits at the right without overlapping the plot. The outer outline has no
            // fill, so no border is drawn around the chart.
            var chartSpace = new ChartSpace(
                new EditingLanguage { Val = "en-us" },
                new Chart(
                    plotArea,
                    new Legend(
                        new LegendPosition { Val = LegendPositionValues.Right },
                        new Overlay() { Val = false }
                    ),
                    new PlotVisibleOnly { Val = true }
                ),
                new DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties(
                    new Outline(
                        new NoFill()
                    )
                )
            );

            // Assigning ChartSpace makes it the root element that the package writes into the
            // chart part.
            chartPart.ChartSpace = chartSpace;

            // This id is what ChartReference.Id in InsertAt must carry.
            return mainPart.GetIdOfPart(chartPart);
        }

        /// <summary>
        /// Incremented for each drawing inserted by any call, and never reset. Drawings added in
        /// one process therefore get increasing DocProperties ids.
        /// </summary>
        private static UInt32 internalId = 1;

        private static void InsertAt(W.Run r, String chartPartId) {

            // Extents are in EMUs, at 360000 per centimetre, so the chart is 18.5 cm wide and 7 cm
            // high.
            int height = 2520000;
            int width = 6660000;

            // Removes the placeholder run's text and its run properties too, leaving the drawing
            // as the run's only content.
            r.RemoveAllChildren();
            // The GraphicData Uri must be the DrawingML chart namespace. Word then reads the child
            // as a chart reference and loads the part named by chartPartId.
            r.Append(
                new W.Drawing(
                    new Inline(
                        new Extent() { Cx = width, Cy = height },
                        new DocProperties() { Id = internalId++, Name = "" },
                            new Graphic(
                                new GraphicData(
                                    new ChartReference() { Id = chartPartId }
                                ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/chart" }
                            )
                        )
                    )
                );
        }

    }
}
