/*
 * Builds a line chart as its own chart part of a Word document and puts it in place of placeholder
 * runs. ReplaceLineChartPlaceholder first has AddLineChartPart assemble the series, both axes and
 * the chart space and return the part's relationship id. It then hands that id to InsertAt for
 * each run that DocxUtils.FindPlaceholder returns, so every matching placeholder shows the same
 * chart part. CreateTitle formats both axis titles, and the static color and size fields are
 * shared by every chart. InsertAt numbers the inline drawings from one static counter that keeps
 * running across calls.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using System;
using Color = System.Windows.Media.Color;

namespace RalbeTro.Controls.Reporting.Docx
{
    public static class DocxLineChartUtils
    {
        /// <summary>
        /// Color of the major gridlines, both axis lines and the axis title text.
        /// </summary>
        static Color AxisColor = System.Windows.Media.Colors.Black;
        /// <summary>
        /// Chart title font size in hundredths of a point, so 1200 is 12 pt; it is only used when
        /// there is more than one series.
        /// </summary>
        static int TitleSize = 1200;
        /// <summary>
        /// Axis title font size in hundredths of a point, so 1050 is 10.5 pt.
        /// </summary>
        static int AxisTitleSize = 1050;

		/// <summary>
		/// Every name in series needs an entry in colors. Width and height are millimetres, as
		/// InsertAt converts them, and count is how many major steps split the Y range.
		/// </summary>
		public static void ReplaceLineChartPlaceholder(this WordprocessingDocument docx, string placeholderId, List<string> series, List<string> categories,
			List<(string series, string category, double value)> values, string title, string xUnits, string yUnits,
			Dictionary<string, Color> colors, double minimum, double maximum, int width, int height, int count = 5)
		{
			// The chart part is added to the package before any placeholder is looked up, so it
			// stays in the document even when no run matches.
			var id = AddLineChartPart(docx, series, categories, values, title, xUnits, yUnits, colors, minimum, maximum, count);
			if (id == null) return;

			// All runs found receive the same relationship id, so repeated placeholders share one
			// chart part.
			var runs = DocxUtils.FindPlaceholder(docx, placeholderId, true);
			foreach (var run in runs)
				InsertAt(run, id, width, height);
		}
		
        /// <summary>
        /// Adds the line chart to the document
        /// </summary>
        /// <param name="docx">Open XML handle</param>
        /// <param name="series">Names of the series</param>
        /// <param name="categories">List of categories</param>
        /// <param name="values">Value of each series in each category</param>
        /// <param name="title">Plot title</param>
        /// <param name="minimum">Min value on the Y axis</param>
        /// <param name="maximum">Max value on the Y axis</param>
        /// <param name="xUnits">Label for the categories</param>
        /// <param name="yUnits">Description of values</param>
		private static string AddLineChartPart(WordprocessingDocument docx, List<string> series, List<string> categories, 
			List<(string series, string category, double value)> values, string title, string xUnits, string yUnits,
			Dictionary<string, Color> colors, double minimum, double maximum, int count)
        {
            MainDocumentPart mainDocPart = docx.MainDocumentPart;

            //set up docx plot
            //Note: need to use different ID for the axis to what the chart uses
			var chartPart = mainDocPart.AddNewPart<ChartPart>();
			var valueAxisId = 510055408U;
            // The ValueAxis below takes categoryAxisId as its own id and the CategoryAxis takes
            // valueAxisId; each CrossingAxis names the other one and lineChart lists both. The Y
            // scale runs from minimum to maximum with a major unit of (maximum - minimum) / count,
            // e.g. 0 to 100 with count 5 gives a gridline every 20.
            var categoryAxisId = 510408384U;

			//plot lines
			var lineChart = new LineChart(
				new Grouping() { Val = GroupingValues.Standard });
			lineChart.Append(
				series.Select((s, i) => { var seriesValues = values.Where(x => x.series == s).ToList();
										// The dictionary indexer throws if s has no color entry.
										var color = DocxUtils.ColorToString(colors[s]);

										// Each series carries its own copy of the category labels,
										// indexed in the order of categories.
										var categoryCache = new StringCache(
											new PointCount() { Val = (uint)categories.Count });
										categoryCache.Append(categories.Select((c, index) => DocxUtils.ToStringPoint(c, index)));

										var valueCache = new NumberingCache(
											new PointCount() { Val = (uint)categories.Count });
										// One point per category: on duplicates the first match
										// wins, and a category with no value for this series
										// yields the default tuple, so it plots as 0.
										valueCache.Append(categories.Select((c, index) =>
											DocxUtils.ToNumericPoint(seriesValues.FirstOrDefault(x => x.category == c).value, index)));

										// Index and Order follow the position of s in series. The
										// formulas are empty strings, so the cached points built
										// above are the only data the series holds.
										return new LineChartSeries(
										   new Index() { Val = (uint)i },
										   new Order() { Val = (uint)i },
										   new SeriesText(
											   new StringReference(
												   new Formula(""),
												   new StringCache(
													   new PointCount() { Val = 1 },
													   DocxUtils.ToStringPoint(s))
											   )
										   ),
											new ChartShapeProperties(
													new Outline(
														new SolidFill(
															new RgbColorModelHex() { Val = color }
														)
													)
											),
											new Marker(
												new Symbol() { Val = MarkerStyleValues.Picture }
											),

											new CategoryAxisData(
												new StringReference(
													new Formula(""),
													categoryCache
												)
											),

											new Values(
												new NumberReference(
													new Formula(""),
													valueCache
												)
											),
											new Smooth() { Val = false }
										);
									}
								).ToList());
			//show axis
			lineChart.Append(
				new AxisId() { Val = valueAxisId },
				new AxisId() { Val = categoryAxisId }
			);

			// https://stackoverflow.com/questions/11311887/setting-chart-axis-properties-using-openxml
			//values axis
			var valueAxis = new ValueAxis(
				new AxisId() { Val = categoryAxisId },
				new Scaling(
					new Orientation() { Val = OrientationValues.MinMax },
					new MaxAxisValue() { Val = maximum },
					new MinAxisValue() { Val = minimum }),
				new Delete() { Val = false },
				new AxisPosition() { Val = AxisPositionValues.Left },
				new MajorGridlines(
					new ChartShapeProperties(
						new Outline(
							new SolidFill(
								new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }
							)
						)
					)
				),
				CreateTitle(yUnits, true), // rotated
				new MajorTickMark() { Val = TickMarkValues.Outside },
				new MinorTickMark() { Val = TickMarkValues.None },
				new TickLabelPosition() { Val = TickLabelPositionValues.NextTo },
				new ChartShapeProperties(
					new Outline(
						new SolidFill(
							new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }
						),
						new Round()
					)
				),
				new CrossingAxis() { Val = valueAxisId },
				new Crosses() { Val = CrossesValues.AutoZero },
				new MajorUnit() { Val = ((maximum - minimum) / count) }
			);
			//categories axis
			var categoryAxis = new CategoryAxis(
				new AxisId() { Val = valueAxisId },
				new Scaling(
					new Orientation() { Val = OrientationValues.MinMax }),
				new Delete() { Val = false },
				new AxisPosition() { Val = AxisPositionValues.Bottom },
				CreateTitle(xUnits, false),
				new MajorTickMark() { Val = TickMarkValues.Outside },
				new MinorTickMark() { Val = TickMarkValues.None },
				new TickLabelPosition() { Val = TickLabelPositionValues.NextTo },
				new ChartShapeProperties(
					new Outline(
						new SolidFill(
							new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }
						),
						new Round()
					)
				),
				new CrossingAxis() { Val = categoryAxisId },
				new CrossesAt() { Val = minimum },
				new AutoLabeled() { Val = true },
				new LabelAlignment() { Val = LabelAlignmentValues.Center }
			);
			// With ten or more categories only every (Count / 5)-th label and tick is drawn, e.g.
			// 12 categories give a skip of 2 and 6 labels, 23 give a skip of 4 and 6 labels.
			if (categories.Count > 9)
				categoryAxis.Append(
					new TickLabelSkip { Val = categories.Count / 5 }, // only show about 5 labels on the axis
					new TickMarkSkip { Val = categories.Count / 5 }
				);

			// An empty Layout leaves the plot area position to the rendering application.
			var plotArea = new PlotArea(
				new Layout(),
				lineChart,
				categoryAxis,
				valueAxis);

			ChartSpace chartSpace;
			// Title and legend are only written when there is more than one series; with one or no
			// series the title argument is not used.
			if (series.Count > 1)
				chartSpace = new ChartSpace(
					new EditingLanguage() { Val = "en-us" },
					new DocumentFormat.OpenXml.Drawing.Charts.Chart(
						new Title( // show title
							new ChartText(
								new RichText(
									new BodyProperties(),
									new ListStyle(),
									new Paragraph(
										new ParagraphProperties(
											new DefaultRunProperties()),
										new Run(
											new RunProperties() { FontSize = TitleSize, Bold = false }, // -- this is where to set size of title
											new Text(title))))),
							new Overlay() { Val = false }),
						new AutoTitleDeleted() { Val = false },
						plotArea,
						new Legend( // show serie labels
						   new LegendPosition() { Val = LegendPositionValues.Bottom },
						   new Overlay() { Val = false }),
						new PlotVisibleOnly() { Val = true } // plot visible cells only
					),
					// Format the chart-space itsself
					new ChartShapeProperties(
						new Outline(
							new NoFill()
						)
					)
				);
			else
				chartSpace = new ChartSpace(
					new EditingLanguage() { Val = "en-us" },
					new DocumentFormat.OpenXml.Drawing.Charts.Chart(
						plotArea,
						new PlotVisibleOnly() { Val = true } // plot visible cells only
					),
					// Format the chart-space itsself
					new ChartShapeProperties(
						new Outline(
							new NoFill()
						)
					)
				);

            // Assigning ChartSpace sets the chart XML of the new part.
            chartPart.ChartSpace = chartSpace;

            // This relationship id links the main document part to the chart part and is what
            // ChartReference in InsertAt points to.
            return mainDocPart.GetIdOfPart(chartPart);
        }

        /// <summary>
        /// Creates Formatted Axis Title
        /// </summary>
        /// <param name="label">Label of the axis</param>
        /// <param name="isVertical">True for Y-Axis</param>
        /// <returns></returns>
        static Title CreateTitle(string label, bool isVertical)
        {
            // Rotation is in 60000ths of a degree, so -5400000 turns the Y axis title by -90
            // degrees; it is set on both the title text and its text properties, and the default
            // run properties color the text with AxisColor.
            return new Title(
                new ChartText(
                    new RichText(
                        new BodyProperties() { Rotation = isVertical ? -5400000 : 0 },
                        new Paragraph(
                            new Run(
                                new RunProperties() { FontSize = AxisTitleSize },
                                new Text(label))))),

                new Overlay() { Val = false },
                new TextProperties(
                    new BodyProperties() { Rotation = isVertical ? -5400000 : 0 },
                    new Paragraph(
                        new ParagraphProperties(
                            new DefaultRunProperties(
                                new SolidFill(
                                    new RgbColorModelHex() { Val = DocxUtils.ColorToString(AxisColor) }
                                )
                            )
                        )))
                );
        }

        /// <summary>
        /// Shared by every call in the process and never reset, so each inserted drawing gets the
        /// next value starting from 1.
        /// </summary>
        private static uint internalId = 1;

        //inserts chart at dimensions width x height (unit: mm)
        private static void InsertAt(DocumentFormat.OpenXml.Wordprocessing.Run r, string chartPartId, int widthPoints, int heightPoints)
		{
			// One millimetre is 36000 EMU, e.g. a height of 150 mm becomes 5,400,000.
			var cy = heightPoints * 36000;
			var cx = widthPoints * 36000;

            // The placeholder run's children are cleared so the run holds only the chart drawing.
            r.RemoveAllChildren();
            // The GraphicData Uri marks the content as a chart, so its Id is resolved through the
            // main document part's relationships.
            r.Append(
                 new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                     new Inline(
                         new Extent() { Cx = cx, Cy = cy },
                         new DocProperties() { Id = internalId++, Name = "" },
                         new Graphic(
                             new GraphicData(
                                 new DocumentFormat.OpenXml.Drawing.Charts.ChartReference() { Id = chartPartId }
                             )
                             { Uri = @"http://schemas.openxmlformats.org/drawingml/2006/chart" }
                         )
                     )
                 )
             );
        }
    }
}
