/*
 * Builds one report section titled "Cash Flow" holding two bar charts of the proposed system's
 * nominal cash flow, one split by cost category and one by component. GetSection wraps the block
 * list from GetCashFlow, and each chart method sorts its rows by year and turns each row into a
 * CostData. In that CostData the year is the x-category and the category label or component name
 * is the legend entry. The list then goes to ChartUtils.GetCostBarChart.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalbeTro.Controls.Reporting.Utils;
using BelviNia.Model.Results;
using Telerik.Windows.Documents.Model;

namespace RalbeTro.Controls.Reporting.SectionDesign.Engineer
{
    public class EngineerCashFlowSection: ReportSection
    {
        public EngineerCashFlowSection(ReportContext context)
            : base(context)
        {
        }

        public override IEnumerable<Section> GetSection(ReportContext context)
        {
            yield return DocumentUtils.MakeSection("Cash Flow", GetCashFlow(context), context, true);
        }

        /// <summary>
        /// Returns true for any result and problem, so this section is always offered as included
        /// and checked.
        /// </summary>
        public override bool IncludedAndCheckedInReport(ResultModel result, BelviNia.Model.SolviVelblem problem)
        {
            return true;
        }

        public override string Name => "Cash Flow Section";

        private IEnumerable<Block> GetCashFlow(ReportContext context)
        {
            // Both charts get the same size: 90% of the paper width less 150, by 300 high. For a
            // paper width of 800 that is 570 by 300.
            return new List<Block>{
                CashFlowChartByCategory(context, new Size(context.Template.DocumentStyle.PaperSize.Width * .9 - 150, 300)),
                CashFlowChartByComponent(context, new Size(context.Template.DocumentStyle.PaperSize.Width * .9 - 150, 300))
            };
        }

        private Paragraph CashFlowChartByCategory(ReportContext context, Size size)
        {
            var cashFlow = context.ProposedSystemResults.DetailedResults.CashFlow.NominalByCategory;
            // OrderBy is stable, so rows sharing a year keep their source order across categories.
            var costs = cashFlow.OrderBy(i => i.Year).Select(x => new CostData()
            {
                XCategory = x.Year.ToString(),
                LegendCategory = x.CategoryLabel,
                Value = x.Value
            }).ToList();

            return ChartUtils.GetCostBarChart(costs, context.TempDirectory, size, context);
        }

        private Paragraph CashFlowChartByComponent(ReportContext context, Size size)
        {
            var cashFlow = context.ProposedSystemResults.DetailedResults.CashFlow.NominalByComponent;
            var costs = cashFlow.OrderBy(i => i.Year).Select(x => new CostData()
            {
                XCategory = x.Year.ToString(),
                LegendCategory = x.Component,
                Value = x.Value
            }).ToList();

            return ChartUtils.GetCostBarChart(costs, context.TempDirectory, size, context);
        }
    }
}
