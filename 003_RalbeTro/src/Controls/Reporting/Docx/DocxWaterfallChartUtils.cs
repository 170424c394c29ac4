/*
 * Builds a Word waterfall chart as a chartex part and puts it in place of every run that matches a
 * placeholder. ReplaceWaterfallChartPlaceholder first calls AddWaterfallChartPart, which adds an
 * extended chart part holding the data, the series and axes, a chart style part and a color style
 * part, and returns its relationship id. Each placeholder run found by DocxUtils.FindPlaceholder
 * is then emptied by InsertAt and given an inline drawing that points at that one part. All
 * matches therefore share a single chart part. The static internalId counter is the only state
 * kept between calls.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2013.Drawing.ChartStyle;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using C = DocumentFormat.OpenXml.Drawing.Charts;
using Wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Cx2016 = DocumentFormat.OpenXml.Office2016.Drawing.ChartDrawing;

using D = DocumentFormat.OpenXml.Drawing;
using Color = System.Windows.Media.Color;

namespace RalbeTro.Controls.Reporting.Docx
{
	public static class DocxWaterfallChartUtils
	{
		/// <summary>
		/// Extension entry point. The chart part is built once, before any placeholder search, and
		/// every matching run gets a drawing with the same relationship id.
		/// </summary>
		public static void ReplaceWaterfallChartPlaceholder(this DocumentFormat.OpenXml.Packaging.WordprocessingDocument docx, string placeholderId, List<string> categories, List<(string name, double value)> values, Color color, string chartTitle, string xAxisTitle, string yAxisTitle, double minimum, double maximum, string currencySymbol, int count = 5)
		{
			string chartPartId = AddWaterfallChartPart(docx, categories, values, color, chartTitle, xAxisTitle, yAxisTitle, minimum, maximum, currencySymbol, count);
			// If no part id comes back, the placeholders are left untouched.
			if (chartPartId == null)
			{
				return;
			}
			foreach (DocumentFormat.OpenXml.Wordprocessing.Run r in DocxUtils.FindPlaceholder(docx, placeholderId, false))
			{
				InsertAt(r, chartPartId);
			}
		}

		/// <summary>
		/// Builds the chartex tree in three pieces: a data block, the chart with its series and
		/// axes, and the chart space that wraps both. Style and color parts are attached as
		/// children of the chart part. Returns the main part's relationship id for the new part.
		/// </summary>
		private static string AddWaterfallChartPart(DocumentFormat.OpenXml.Packaging.WordprocessingDocument docx, List<string> categories, List<(string name, double value)> values, Color color, string chartTitle, string xAxisTitle, string yAxisTitle, double minimum, double maximum, string currencySymbol, int count)
		{
			DocumentFormat.OpenXml.Packaging.MainDocumentPart mainPart = docx.MainDocumentPart;
			DocumentFormat.OpenXml.Packaging.ExtendedChartPart chartPart = mainPart.AddNewPart<DocumentFormat.OpenXml.Packaging.ExtendedChartPart>();
			// The same id is set on the data block and on the series' DataId, which is how the
			// series finds its numbers. The two values must stay equal.
			uint chartID = 0;
			
			// Category labels come from the names in values, not from the categories argument, and
			// each point's Index is its list position.
			var category = new Cx2016.ChartData(
				new Cx2016.Data(
					new Cx2016.StringDimension(
						new Cx2016.StringLevel(
							values.Select((x, index) => new Cx2016.ChartStringValue(x.name)
							{
								Index = (uint)index
							}))
						{
							PtCount = (uint)values.Count
						})
					{
						Type = Cx2016.StringDimensionType.Cat
					},
					new Cx2016.NumericDimension(
						new Cx2016.NumericLevel(
							values.Select((x, index) => new Cx2016.ChartStringValue(x.value.ToString(CultureInfo.InvariantCulture))
							{
								Index = (uint)index
							}))
						{
							PtCount = (uint)values.Count
						})
					{
						Type = Cx2016.NumericDimensionType.Val
					})
				{
					Id = chartID
				});
			var chart = new Cx2016.Chart(
				new Cx2016.ChartTitle(
					new Cx2016.Text(
						new Cx2016.TextData(
							new Cx2016.VXsdstring(chartTitle))))
				{
					Pos = Cx2016.SidePos.T,
					Overlay = false
				},
				new Cx2016.PlotArea(
					new Cx2016.PlotAreaRegion(
						new Cx2016.Series(
							new Cx2016.Text(
								new Cx2016.TextData(
									new Cx2016.VXsdstring("series"))),
							new Cx2016.DataLabels(
								new Cx2016.DataLabelVisibilities
								{
									SeriesName = false,
									CategoryName = false,
									Value = true
								})
							{
								// Labels show only the value, formatted with the currency prefix.
								// With "$", the format is "$#,##0" and 1234.5 shows as $1,235.
								NumberFormat = new Cx2016.NumberFormat
								{
									FormatCode = currencySymbol + "#,##0"
								}
							},
							new Cx2016.DataId
							{
								Val = chartID
							},
							new Cx2016.SeriesLayoutProperties(
								new Cx2016.Subtotals(
									new Cx2016.IdxXsdunsignedInt
									{
										Text = (values.Count - 1).ToString()
									})))
						{
							LayoutId = Cx2016.SeriesLayout.Waterfall,
							UniqueId = Guid.NewGuid().ToString()
						}),
					new Cx2016.Axis(
						new Cx2016.CategoryAxisScaling
						{
							GapWidth = "0.5"
						},
						new Cx2016.AxisTitle(
							new Cx2016.Text(
								new Cx2016.TextData(
									new Cx2016.VXsdstring(xAxisTitle)))),
						new Cx2016.TickLabels())
					{
						Id = 0U
					},
					new Cx2016.Axis(
						new Cx2016.ValueAxisScaling(),
						new Cx2016.MajorGridlinesGridlines(),
						new Cx2016.AxisTitle(
							new Cx2016.Text(
								new Cx2016.TextData(
									new Cx2016.VXsdstring(yAxisTitle)))),
						new Cx2016.TickLabels(),
						new Cx2016.NumberFormat
						{
							FormatCode = currencySymbol + "#,##0"
						})
					{
						Id = 1U
					}));
			// The outline with NoFill removes the border around the whole chart.
			Cx2016.ChartSpace chartSpace = new Cx2016.ChartSpace(
				category,
				chart,
				new Cx2016.ShapeProperties(
					new D.Outline(
						new D.NoFill())));

			AddChartStyle(chartPart, color);
			AddChartColors(chartPart);
			
			chartPart.ChartSpace = chartSpace;

			return mainPart.GetIdOfPart(chartPart);
		}

		/// <summary>
		/// Fills the style part with an entry for each chart element. Only DataPoint takes the
		/// caller's color, through CreateFillStyleEntry. Every other entry uses scheme colors.
		/// </summary>
		private static void AddChartStyle(DocumentFormat.OpenXml.Packaging.ExtendedChartPart chartPart, System.Windows.Media.Color color)
		{
			DocumentFormat.OpenXml.Packaging.ChartStylePart chartStylePart1 = chartPart.AddNewPart<DocumentFormat.OpenXml.Packaging.ChartStylePart>();
			ChartStyle chartStyle1 = new ChartStyle() { Id = (UInt32Value)395U };
			chartStyle1.AddNamespaceDeclaration("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
			chartStyle1.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
			AxisTitle axisTitle1 = new AxisTitle(CreateStyleEntry());
			CategoryAxis categoryAxis1 = new CategoryAxis(CreateStyleEntry(true));
			// These modifiers let the chart override the style's fill and line, for example with
			// the no-fill outline set on the chart space.
			ChartArea ca1 = new ChartArea(CreateStyleEntry(true)) { Modifiers = new ListValue<StringValue>() { InnerText = "allowNoFillOverride allowNoLineOverride" } };
			ChartArea chartArea1 = ca1;
			// The data label entry is the shared style entry with a numbering format appended
			// after it.
			DataLabel dataLabel1 = new DataLabel(CreateStyleEntry(true).Concat(new List<OpenXmlElement>()
				{
					new C.NumberingFormat { FormatCode = "2"}
				}));
			DataLabelCallout dataLabelCallout1 = new DataLabelCallout(CreateStyleEntry(true));
			DataPoint dataPoint1 = new DataPoint(CreateFillStyleEntry(color));
			DataPoint3D dataPoint3D1 = new DataPoint3D(CreateStyleEntry(true));
			DataPointLine dataPointLine1 = new DataPointLine(CreateStyleEntry(true));
			DataPointMarker dataPointMarker1 = new DataPointMarker(CreateStyleEntry());
			DataPointWireframe dataPointWireframe1 = new DataPointWireframe(CreateStyleEntry(true));
			DataTableStyle dataTableStyle1 = new DataTableStyle(CreateStyleEntry(true));
			DownBar downBar1 = new DownBar(CreateStyleEntry(true));
			DropLine dropLine1 = new DropLine(CreateStyleEntry(true));
			ErrorBar errorBar1 = new ErrorBar(CreateStyleEntry(true));
			Floor floor1 = new Floor(CreateStyleEntry(true));
			GridlineMajor gridlineMajor1 = new GridlineMajor(CreateStyleEntry());
			GridlineMinor gridlineMinor1 = new GridlineMinor(CreateStyleEntry());
			HiLoLine hiLoLine1 = new HiLoLine(CreateStyleEntry(true));
			LeaderLine leaderLine1 = new LeaderLine(CreateStyleEntry(true));
			LegendStyle legendStyle1 = new LegendStyle(CreateStyleEntry());
			PlotArea plotArea1 = new PlotArea(CreateStyleEntry());
			PlotArea3D plotArea3D1 = new PlotArea3D(CreateStyleEntry());
			SeriesAxis seriesAxis1 = new SeriesAxis(CreateStyleEntry(true));
			SeriesLine seriesLine1 = new SeriesLine(CreateStyleEntry(true));
			TitleStyle titleStyle1 = new TitleStyle(CreateStyleEntry());
			TrendlineStyle trendlineStyle1 = new TrendlineStyle(CreateStyleEntry(true));
			TrendlineLabel trendlineLabel1 = new TrendlineLabel(CreateStyleEntry());
			UpBar upBar1 = new UpBar(CreateStyleEntry(true));
			ValueAxis valueAxis1 = new ValueAxis(CreateStyleEntry(true));
			Wall wall1 = new Wall(CreateStyleEntry());

			// Entries are appended in the order the chartStyle schema lists its elements, so new
			// entries should keep that sequence.
			chartStyle1.Append(axisTitle1);
			chartStyle1.Append(categoryAxis1);
			chartStyle1.Append(chartArea1);
			chartStyle1.Append(dataLabel1);
			chartStyle1.Append(dataLabelCallout1);
			chartStyle1.Append(dataPoint1);
			chartStyle1.Append(dataPoint3D1);
			chartStyle1.Append(dataPointLine1);
			chartStyle1.Append(dataPointMarker1);
			chartStyle1.Append(dataPointWireframe1);
			chartStyle1.Append(dataTableStyle1);
			chartStyle1.Append(downBar1);
			chartStyle1.Append(dropLine1);
			chartStyle1.Append(errorBar1);
			chartStyle1.Append(floor1);
			chartStyle1.Append(gridlineMajor1);
			chartStyle1.Append(gridlineMinor1);
			chartStyle1.Append(hiLoLine1);
			chartStyle1.Append(leaderLine1);
			chartStyle1.Append(legendStyle1);
			chartStyle1.Append(plotArea1);
			chartStyle1.Append(plotArea3D1);
			chartStyle1.Append(seriesAxis1);
			chartStyle1.Append(seriesLine1);
			chartStyle1.Append(titleStyle1);
			chartStyle1.Append(trendlineStyle1);
			chartStyle1.Append(trendlineLabel1);
			chartStyle1.Append(upBar1);
			chartStyle1.Append(valueAxis1);
			chartStyle1.Append(wall1);

			chartStylePart1.ChartStyle = chartStyle1;
		}
		/// <summary>
		/// An iterator, so each call yields new element instances. Each style entry needs its own,
		/// because an OpenXml element can have only one parent. The yield order (line, fill,
		/// effect, font, optional shape properties, text properties) follows the style entry
		/// schema.
		/// </summary>
		private static IEnumerable<OpenXmlElement> CreateStyleEntry(bool hasOutline = false)
		{
			yield return new LineReference { Index = 0U };
			yield return new FillReference { Index = 0U };
			yield return new EffectReference { Index = 0U };

			yield return new FontReference(new D.SchemeColor() { Val = D.SchemeColorValues.Text1 }) { Index = D.FontCollectionIndexValues.Minor };

			// The outline option adds a solid Text1-colored line around the element.
			if (hasOutline)
				yield return new ShapeProperties(new D.Outline(new D.SolidFill(new D.SchemeColor() { Val = D.SchemeColorValues.Text1 })));

			// Font size is in hundredths of a point, so 900 is 9 pt.
			yield return new TextCharacterPropertiesType() { FontSize = 900 };
		}

		/// <summary>
		/// Same layout as CreateStyleEntry, but the shape properties fill bars with the caller's
		/// color as RGB hex from DocxUtils.ColorToString and outline them with Accent1.
		/// </summary>
		private static IEnumerable<OpenXmlElement> CreateFillStyleEntry(System.Windows.Media.Color color)
		{
			yield return new LineReference { Index = 0U };
			yield return new FillReference(new StyleColor() { Val = (StringValue)"auto" }) { Index = 0U };
			yield return new EffectReference { Index = 0U };

			yield return new FontReference(new D.SchemeColor() { Val = D.SchemeColorValues.Text1 }) { Index = D.FontCollectionIndexValues.Minor };
			yield return new ShapeProperties(new D.SolidFill(new D.RgbColorModelHex() { Val = DocxUtils.ColorToString(color) }), new D.Outline(new D.SolidFill(new D.SchemeColor() { Val = D.SchemeColorValues.Accent1 })));
			yield return new TextCharacterPropertiesType() { FontSize = 900 };
		}

		/// <summary>
		/// The color style part cycles through the six theme accent colors in order for any series
		/// colors taken from the theme.
		/// </summary>
		private static void AddChartColors(DocumentFormat.OpenXml.Packaging.ExtendedChartPart chartPart)
		{
			DocumentFormat.OpenXml.Packaging.ChartColorStylePart chartColorStylePart1 = chartPart.AddNewPart<DocumentFormat.OpenXml.Packaging.ChartColorStylePart>();
			ColorStyle colorStyle1 = new ColorStyle() { Id = 10U, Method = (StringValue)"cycle" };
			colorStyle1.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
			colorStyle1.Append(
				new D.SchemeColor { Val = D.SchemeColorValues.Accent1 },
				new D.SchemeColor { Val = D.SchemeColorValues.Accent2 },
				new D.SchemeColor { Val = D.SchemeColorValues.Accent3 },
				new D.SchemeColor { Val = D.SchemeColorValues.Accent4 },
				new D.SchemeColor { Val = D.SchemeColorValues.Accent5 },
				new D.SchemeColor { Val = D.SchemeColorValues.Accent6 }
			);

			chartColorStylePart1.ColorStyle = colorStyle1;
		}

		/// <summary>
		/// Shared by all calls in the process and incremented for each inserted drawing. Each
		/// DocProperties Id handed out in a run is therefore distinct: the first drawing gets 1,
		/// the next 2.
		/// </summary>
		private static uint internalId = 1;
		/// <summary>
		/// Turns a placeholder run into the chart: the run keeps its position in the paragraph but
		/// loses all its content.
		/// </summary>
		private static void InsertAt(DocumentFormat.OpenXml.Wordprocessing.Run r, string chartPartId)
		{
			// Sizes are in EMUs (360,000 per cm). Because Cx receives the first value, the drawing
			// is 18.5 cm wide and 7 cm tall.
			int height = 6660000;
			int width = 2520000;

			// Clears the placeholder text and run properties so only the drawing remains.
			r.RemoveAllChildren();

			r.Append(
				new DocumentFormat.OpenXml.Wordprocessing.Drawing(
					new Wp.Inline(
						(new Wp.Extent() { Cx = height, Cy = width }),
						new Wp.DocProperties { Id = (UInt32Value)internalId++, Name = "" },
						new D.Graphic(
							new D.GraphicData(
								new Cx2016.RelId() { Id = chartPartId }
							)
							{ Uri = "http://schemas.microsoft.com/office/drawing/2014/chartex" }
						)
					)
				)
			);
		}
	}
}
