/*
 * Builds a report as a Telerik RadDocument from the context's included sections and exports it to
 * a file whose extension picks the format. CreateReport runs fixed steps in order: it flags
 * whether chart placeholders are wanted (only for .docx), resets the chart data cache, assembles
 * and finishes the document, then saves it. For .docx it then reopens the saved file with the Open
 * XML SDK and swaps each cached chart placeholder for a chart. The context's Document, Sections,
 * Template and ChartDataCache are the state shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.Reporting.SectionDesign.Common;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using RalbeTro.Controls.Reporting.Docx;
using Telerik.Windows.Documents.FormatProviders;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.OpenXml.Docx;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using Telerik.Windows.Documents.FormatProviders.Rtf;
using Telerik.Windows.Documents.Model;
using DocxBarChartUtils = RalbeTro.Controls.Reporting.Docx.DocxBarChartUtils;
using DocxLineChartUtils = RalbeTro.Controls.Reporting.Docx.DocxLineChartUtils;
using DocxWaterfallChartUtils = RalbeTro.Controls.Reporting.Docx.DocxWaterfallChartUtils;

namespace RalbeTro.Controls.Reporting
{
	public class ReportGenerator
	{
		private readonly ReportContext _context;

		/// <summary>
		/// The context's document is replaced unconditionally, and the template then configures
		/// that new instance, so every generator starts from an empty, templated document.
		/// </summary>
		public ReportGenerator(ReportContext context)
		{
			context.Document = new RadDocument();	// Create document if null or if recycled
			_context = context;
			_context.Template.ConfigureDocument(_context.Document);
		}

		public void CreateReport(string path)
		{
			// The extension test is case-sensitive: "report.DOCX" yields false, so no placeholders
			// are requested and no post-processing runs.
			var docx = Path.GetExtension(path) == ".docx";
			_context.GenerateChartPlaceholders = docx;
            // A fresh cache per run keeps chart entries from an earlier report out of the
            // post-processing loops.
            _context.ChartDataCache = new ChartDataCache();
			GenerateReport();
			SaveReport(path);
			// Post-processing edits the file on disk, so it must follow SaveReport.
			if (docx)
				PostProcessReport(path);
		}

		private void GenerateReport()
		{
			// Only the first included HomerTableOfContents receives index entries and writes its
			// contents; null means none is included, and the calls below are skipped.
			var homerToc = _context.Sections.FirstOrDefault(s => s is HomerTableOfContents && s.IncludedInReport) as HomerTableOfContents;
			var editor = new RadDocumentEditor(_context.Document);
			foreach (var section in _context.Sections)
			{
				if (!section.IncludedInReport)
					continue;

				// Materialized once so the first generated section can be indexed and the same
				// instances appended; a report section that yields nothing is left out of the
				// index.
				var document = section.GetSection(_context).ToList();
				if (document.Count > 0)
				{
					homerToc?.AddToIndex(section, document[0]);
				}

				_context.Document.Sections.AddRange(document);
				// The caret goes to the end of the last section in the document, which is the one
				// just appended, so the field lands inside this section's output.
				if (section is TableOfContents)
				{
					_context.Document.CaretPosition.MoveToEndOfDocumentElement(_context.Document.Sections.Last);
					editor.InsertField(new TableOfContentsField(), FieldDisplayMode.Result);
				}
			}

			// Fields are updated only after every section is appended and page breaks are
			// adjusted, so the inserted table-of-contents field covers the whole document; the
			// Homer contents are written after that update.
			_context.Document.AdjustPageBreaks(_context);
			editor.UpdateAllFields();

			homerToc?.WriteToc();

			// Watermarking runs last, over the pages of the finished document.
			DocumentUtils.WatermarkDocumentPages(StaticBrinotiaBase.ModuleManager.Watermark, _context.Document, _context);
		}

		private void SaveReport(string path)
		{
			SaveReport(_context.Document, path);
		}

		private static void SaveReport(RadDocument document, string path)
		{
			IDocumentFormatProvider provider;
			// Unrecognized extensions, including none, fall back to RTF; matching is
			// case-sensitive, so ".PDF" also exports RTF.
			switch (Path.GetExtension(path))
			{
				case ".html":
					provider = new HtmlFormatProvider();
					break;
				case ".docx":
					provider = new DocxFormatProvider();
					break;
				case ".pdf":
					provider = new PdfFormatProvider();
					break;
				default:
					provider = new RtfFormatProvider();
					break;
			}

			try
			{
				// File.OpenWrite does not truncate an existing file, so deleting first keeps the
				// tail of a longer earlier file from remaining after the new export; deleting a
				// missing file does not throw.
				File.Delete(path);
				using (var stream = File.OpenWrite(path))
				{
					provider.Export(document, stream);
				}
			}
			catch (IOException e)
			{
				// Only IOException is logged here; other exceptions, such as access denial, pass
				// up without being logged in this method.
				StaticBrinotiaBase.TelemetryClient.TrackException(e);
				// Thrown on to the caller, which shows the message, so that a file that was not
				// written is neither post-processed nor opened as the report.
				throw;
			}
		}

        /// <summary>
        /// Public entry to the static export, so a caller can write any RadDocument without
        /// building a report.
        /// </summary>
        public static void MockSaveReport(RadDocument document, string path)
        {
            SaveReport(document, path);
        }

        private void PostProcessReport(string path)
		{
            // Opened for editing; disposing the package at the end of the using block saves the
            // replacements into the file.
            using (var document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(path, true))
            {
                foreach (var dmap in _context.ChartDataCache.Dmaps)
                {
                    // A data map's images are looked up by its Id in the temp directory: Id 7
                    // gives 7-chart.png and 7-legend.png.
                    var chartPngPath = Path.Combine(_context.TempDirectory, $"{dmap.Id}-chart.png");
                    var legendPngPath = Path.Combine(_context.TempDirectory, $"{dmap.Id}-legend.png");
                    document.ReplaceDmapPlaceholder(
                            dmap.Id,
                            chartPngPath,
                            legendPngPath,
                            dmap.Units, dmap.Minimum, dmap.Maximum,
                            dmap.XText,
                            dmap.YText,
                            4
                        );
                }

                foreach (var barChart in _context.ChartDataCache.BarCharts)
                {
                    document.ReplaceBarChartPlaceholder(
                           barChart.Id, barChart.Series,
                           barChart.Categories, barChart.Values, barChart.Colors, GetChartGrouping(barChart.Grouping),
                           barChart.Minimum, barChart.Maximum,
                           barChart.Title, barChart.XText, barChart.YText, barChart.Format, barChart.Height, barChart.Count
                           );
                }

                foreach (var timeSeriesChart in _context.ChartDataCache.TimeSeriesCharts)
                {
                    document.ReplaceTimeSeriesChartPlaceholder(
                        timeSeriesChart.Id, timeSeriesChart.Series,
                        timeSeriesChart.Values, timeSeriesChart.Colors,
                        timeSeriesChart.StartDate, timeSeriesChart.EndDate,
                        timeSeriesChart.Units, timeSeriesChart.Minimum, timeSeriesChart.Maximum, timeSeriesChart.Count
                        );
                }

                foreach (var lineChart in _context.ChartDataCache.LineCharts)
                {
                    document.ReplaceLineChartPlaceholder(
                        lineChart.Id, lineChart.Series, lineChart.Categories,
                        lineChart.Values, lineChart.Title,
                        lineChart.XUnits, lineChart.YUnits, lineChart.Colors,
                        lineChart.Minimum, lineChart.Maximum,
                        lineChart.Width, lineChart.Height, lineChart.Count
                        );
                }

                foreach (var waterfallChart in _context.ChartDataCache.WaterfallCharts)
                {
                    // The waterfall chart takes its currency symbol from the proposed system
                    // results rather than from the cached chart data.
                    document.ReplaceWaterfallChartPlaceholder(
                        waterfallChart.Id, waterfallChart.Categories,
                        waterfallChart.Values, waterfallChart.Color,
                        waterfallChart.ChartTitle,
                        waterfallChart.XAxisTitle, waterfallChart.YAxisTitle,
                        waterfallChart.Minimum, waterfallChart.Maximum, _context.ProposedSystemResults.CurrencySymbol, waterfallChart.Count
                    );
                }
            }
        }

        /// <summary>
        /// Maps the cached bar grouping to the DOCX writer's enum one to one; any other value
        /// throws, which stops post-processing after the file has already been saved.
        /// </summary>
        private static DocxBarChartUtils.SeriesGrouping GetChartGrouping(BarChartData.SeriesGrouping grouping)
        {
            switch (grouping)
            {
                case BarChartData.SeriesGrouping.Clustered:
                    return DocxBarChartUtils.SeriesGrouping.Clustered;
                case BarChartData.SeriesGrouping.Stacked:
                    return DocxBarChartUtils.SeriesGrouping.Stacked;
                case BarChartData.SeriesGrouping.PercentStacked:
                    return DocxBarChartUtils.SeriesGrouping.PercentStacked;
                default:
                    throw new ArgumentException("grouping");
            }
        }
    }
}
