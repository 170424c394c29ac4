/*
 * Builds the cost part of the report as one section: a cost bar chart, then a net present cost
 * table, then an annualized cost table. GetCostSummary creates a CostSummaryViewModel from the
 * proposed system's optimization case, cash flow, calculated problem and sensitivity case. The
 * chart and both tables are built from that view model's item lists. Chart categories and table
 * columns come from reflecting over the public properties of CostSummaryViewModel.Item, so adding,
 * removing or reordering a property there changes the chart and the tables without any edit here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Documents.Model;
using RalbeTro.Controls.Reporting.Utils;
using RalbeTro.Controls.Reporting.SectionDesign;
using BelviNia.Model;
using BelviNia.Model.Results;
using RalbeTro.Controls.Results;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    /// <summary>
    /// Report section that is offered for every result, because IncludedAndCheckedInReport returns
    /// true whatever result and problem it is given.
    /// </summary>
    public class CostSummarySection : ReportSection
    {
        public CostSummarySection(ReportContext context)
            : base(context)
        { }

        /// <summary>
        /// Yields exactly one section titled Cost Summary, whose blocks are produced by
        /// GetCostSummary.
        /// </summary>
        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection("Cost Summary", GetCostSummary(context), context, true);
        }

        public override bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem)
        {
            return true;
        }

        public override string Name
        {
            get { return "Cost Summary Section"; }
        }

        IEnumerable<Block> GetCostSummary(ReportContext context)
        {
            // The view model is built once, and both Costs and CostsAnnualized are read from it
            // below.
            var costSummary = new CostSummaryViewModel(context.ProposedSystemResults.OptimizationCase.Result, context.ProposedSystemResults.DetailedResults.CashFlow, Context.Homer.CalculatedProblem, context.ProposedSystemResults.SensitivityCase, context.ProposedSystemResults.OptimizationCase);
            var retVal = new List<Block>();
            // The chart is 90% of the paper width less 150, and 300 high. For example, a paper
            // width of 800 gives 800 * 0.9 - 150 = 570.
            retVal.Add(ChartUtils.GetCostBarChart(GetCostSummaryChartData(costSummary.Costs), context.TempDirectory, new Size(context.Template.DocumentStyle.PaperSize.Width * .9 - 150, 300), context));
            // Each heading is passed together with its table to MakeNonBreakingBlocks, and the
            // results are appended in order: net present costs first, then annualized costs.
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading("Net Present Costs", context.Template.DocumentStyle.SubHeadingFontSize, false),
               BuildCostSummaryTable(context, costSummary.Costs)));
            retVal.AddRange(DocumentUtils.MakeNonBreakingBlocks(
               DocumentUtils.MakeHeading("Annualized Costs", context.Template.DocumentStyle.SubHeadingFontSize, false),
               BuildCostSummaryTable(context, costSummary.CostsAnnualized)));
            return retVal;
        }

        /// <summary>
        /// Turns the cost items into chart points, one CostData for each pair of an item and one of
        /// its decimal properties. The property name becomes the X category and the item name
        /// becomes the legend category. Null items and the item named System are skipped, and so
        /// are the Total and Name properties. For example, an item with three decimal cost
        /// properties besides Total yields three points, all under that item's legend.
        /// </summary>
        List<CostData> GetCostSummaryChartData(IReadOnlyList<CostSummaryViewModel.Item> result)
        {
            var retVal = new List<CostData>();
            foreach (var item in result)
            {
                if (item == null || item.Name == "System") continue;
                foreach (var property in typeof(CostSummaryViewModel.Item).GetProperties())
                {
                    if (property.Name == "Total" || property.Name == "Name") continue;
                    object value = property.GetValue(item);
                    // Only values that are decimals become chart points; properties of any other
                    // type add nothing.
                    if (value is decimal)
                    {
                        retVal.Add(new CostData() { XCategory = property.Name, LegendCategory = item.Name, Value = (decimal)value });
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a table with a header row of property names, followed by one row per non-null
        /// item. A row is added only when at least one of its decimal values is nonzero, so an item
        /// whose costs are all zero is left out. String values are shown as they are, and decimals
        /// go through DocumentUtils.FormatCost.
        /// </summary>
        Table BuildCostSummaryTable(ReportContext context, IReadOnlyList<CostSummaryViewModel.Item> items)
        {
            var retVal = new Table();
            var header = new TableRow();
            foreach (var property in typeof(CostSummaryViewModel.Item).GetProperties())
            {
               // Header columns are picked by declared property type, in the same reflection order
               // that the data cells use below, so that each cell lines up under its column.
               if (property.PropertyType == typeof(string) || property.PropertyType == typeof(decimal))
                {
                    header.Cells.Add(TableUtils.PlainTextCell(property.Name, context.Template.DocumentStyle.TableTextStyle));
                }
            }
            retVal.Rows.Add(header);
            foreach (var item in items)
            {
                if (item == null)
                    continue;
                // Set to true by the first nonzero decimal. For example, a row whose costs are all
                // 0 stays false and is dropped.
                bool addItem = false;
               TableRow row = new TableRow();
                foreach (var property in typeof(CostSummaryViewModel.Item).GetProperties())
                {
                    object element = property.GetValue(item);
                    string text = "";
                    if (element is string)
                        text = (string)element;
                    else if (element is decimal)
                    {
                        text = DocumentUtils.FormatCost(element);
                        if ((decimal)element != 0)
                        {
                            addItem = true;
                        }
                    }
                    else
                        continue;
                    // One cell is added for each string or decimal value; values of other types
                    // were skipped by the continue above.
                    row.Cells.Add(TableUtils.PlainTextCell(text, context.Template.DocumentStyle.TableTextStyle));
                }
                if (addItem)
                    retVal.Rows.Add(row);
            }
            retVal.StyleName = context.Template.DocumentStyle.TableStyleName;
            return retVal;
        }

         List<Tuple<string, string>> NetPresentCosts
         {
            get
            {
               return new List<Tuple<string, string>>()
               {
                  new Tuple<string, string>("Component", "Name"),
                  new Tuple<string, string>("Capital", "NetPresentCapitalCost"),
                  new Tuple<string, string>("Replacement", "NetPresentReplacementCost"),
                  new Tuple<string, string>("O&M", "NetPresentOperatingCost"),
                  new Tuple<string, string>("Fuel", "NetPresentFuelCost"),
                  new Tuple<string, string>("Salvage", "NetPresentSalvageCost"),
                  new Tuple<string, string>("Total", "NetPresentTotalCost")
               };
            }
         }

         List<Tuple<string, string>> AnnualizedCosts
         {
            get
            {
               return new List<Tuple<string, string>>()
               {
                  new Tuple<string, string>("Component", "Name"),
                  new Tuple<string, string>("Capital", "AnnualizedCapitalCost"),
                  new Tuple<string, string>("Replacement", "AnnualizedReplacementCost"),
                  new Tuple<string, string>("O&M", "AnnualizedOperatingCost"),
                  new Tuple<string, string>("Fuel", "AnnualizedFuelCost"),
                  new Tuple<string, string>("Salvage", "AnnualizedSalvageCost"),
                  new Tuple<string, string>("Total", "AnnualizedTotalCost")
               };
            }
         }
    }
}
