/*
 * Builds the report's consumption summary page, with one entry each for electric, thermal and
 * hydrogen load whenever that column exists in the first time series of the proposed system's
 * detailed results. GetSection looks up each load column and hands it to CreateLoadEntry with that
 * load's chart items and axis label. CreateLoadEntry turns the series into two rounded figures
 * with GetStats and Round, places them in a sentence above a production bar chart, and keeps the
 * title and table together as non-breaking blocks. All entries go into a single document section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SolsaTia.Model.Utils;
using RalbeTro.Controls.Results;
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model;
using BelviNia.Model.Results;
using static BelviNia.Model.Results.TimeSeriesData;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;
using Newtonsoft.Json;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Client
{
    public class ClientLoadSection : ReportSection
    {
        /// <summary>
        /// Read from the context's template on each access, so entries follow whatever template the
        /// context holds when the section is built.
        /// </summary>
        private DocumentStyleInfo DocumentStyle => Context.Template.DocumentStyle;

        public ClientLoadSection(ReportContext context) : base(context)
        {
        }

        public override string Name
        {
            get { return "Consumption Summary"; }
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        /// <summary>
        /// Fills the {0} slot of each description sentence, so the wording follows the module
        /// manager's PeakShaving flag.
        /// </summary>
        private static string FacilityText => StaticBrinotiaBase.ModuleManager.PeakShaving ? "facility uses" : "microgrid requires";

        /// <summary>
        /// Only TimeSeries[0] and ResultModels[0] are read, so any later time series or result
        /// models do not appear in this page.
        /// </summary>
        public override IEnumerable<Telerik.Windows.Documents.Model.Section> GetSection(ReportContext context)
        {
            var detailedResults = context.ProposedSystemResults.DetailedResults;
            var blocks = new List<Block>();
            // A null column means the proposed system has no electric load, and the electric entry
            // is skipped.
            var loadTimeSeries = detailedResults.TimeSeries[0].GetTimeSeriesColumn(ColumnName.TotalLoadServed);
            if (loadTimeSeries != null)
            {
                blocks.AddRange(
                CreateLoadEntry("Electric Consumption\n",
                    "This {0} {1} kWh/day and has a peak of {2} kW. In the proposed system, the following generation sources serve the electrical load.", 
                    loadTimeSeries,
                    new ElectricalViewModel(detailedResults.ResultModels[0]).ChartItems,
                    "Production (MWh)"));
            }

            var loadThermalTimeSeries = detailedResults.TimeSeries[0].GetTimeSeriesColumn(ColumnName.ThermalLoad);
            if (loadThermalTimeSeries != null)
            {
                blocks.AddRange(
                    CreateLoadEntry("Thermal Consumption\n", 
                        "This {0} {1} kWh(th)/day and has a peak of {2} kW. In the proposed system, the following generation sources serve the thermal load.",
                        loadThermalTimeSeries,
                        new ThermalViewModel(detailedResults.ResultModels[0]).ChartItems,
                        "Production (MWh(th))"));
            }


            var loadHydrogenTimeSeries = detailedResults.TimeSeries[0].GetTimeSeriesColumn(ColumnName.HydrogenLoad);
            if (loadHydrogenTimeSeries != null)
            {
                blocks.AddRange(
                    CreateLoadEntry("Hydrogen Consumption\n",
                        "This {0} {1} kg/day and has a peak of {2} kg/hr. In the proposed system, the following generation sources serve the hydrogen load.",
                        loadHydrogenTimeSeries,
                        new HydrogenViewModel(detailedResults.ResultModels[0].AnnualHydrogenProduction).ChartItems,
                        "Production (kg/yr)"));
            }
            // One section is always returned, even when no load column was found and the block
            // list is empty.
            yield return DocumentUtils.MakeSection(null, blocks, context,
                true, new ClientHeaderData() { SectionName = Name });
        }

        /// <summary>
        /// Fills the description with FacilityText as {0}, the first statistic as {1} and the
        /// second as {2}, then adds a chart row below it in the same two-column table.
        /// </summary>
        private IEnumerable<Block> CreateLoadEntry(string titleText, string descriptionText, ITimeSeries ts, List<EnergyProductionItem> items, string yText)
        {
            // The first value is the mean of the monthly average-daily figures, not a minimum, and
            // the second is the highest monthly maximum; both are already rounded.
            var (min, max) = GetStats(ts.Values);

            TableRow descRow = TableUtils.CreateComponentDescription(string.Format(descriptionText, FacilityText, min, max),
                Colors.White,
                this.DocumentStyle.PageDescriptionStyle);

            Table leftLegendTable = TableUtils.MakeEmptyTable(new int[] { 5, 100 });
            leftLegendTable.AddRow(descRow);

            var title = TableUtils.MakeSectionTitle(titleText, DocumentStyle.PageTitleStyle);

            // Chart width is 90% of the paper width less 150, so a paper width of 816 gives 584.4;
            // height is fixed at 100.
            var chartSize = new Size(DocumentStyle.PaperSize.Width * 0.9 - 150, 100);

            // Uses the same threshold as Round: a peak of 7.25 gets three decimals on the axis,
            // while a peak of 1235 gets whole numbers with a minus sign for negatives.
            var yFormat = max < 10 ? "#,##0.000" : "#,##0;\\-#,##0";

            var chart23 =
                ChartUtils.GetProductionBarChart(items, Context.TempDirectory,
                    chartSize,
                    Context, "",
                    yText,
                    yFormat);

            // The chart cell spans both legend columns so the chart uses the full table width
            // under the description.
            var chartRow = new TableRow() {Height = 250 };
            var chartCell = new TableCell{ColumnSpan = 2};
            chartCell.Blocks.Add(chart23);
            chartRow.Cells.Add(chartCell);

            leftLegendTable.AddRow(chartRow);
            // Title and table are kept together so the heading is not left alone at the foot of a
            // page.
            return DocumentUtils.MakeNonBreakingBlocks(new Block[] { title, leftLegendTable });
        }

        /// <summary>
        /// Small values keep three decimals (4.56789 becomes 4.568); values of 10 or more are
        /// rounded to whole numbers (123.6 becomes 124).
        /// </summary>
        private static decimal Round(decimal x)
        {
            if (x < 10) return Math.Round(x, 3);
            return Math.Round(x);
        }
        /// <summary>
        /// Both statistics come from the monthly breakdown; an empty monthly result would make
        /// Average and Max throw.
        /// </summary>
        private static (decimal min, decimal max) GetStats(List<decimal> loadValues)
        {
            var result = MonthlyStatistics.ComputeMonthlyStatistics(loadValues, 2007);
            decimal min = result.Average(x => x.AverageDaily);
            decimal max = result.Max(x => x.Maximum);
            return (Round(min), Round(max));
        }
    }
}
