using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// The cost summary tab of the result detail window (also used by the engineer report): per
    /// component, its capital, replacement, O&amp;M, fuel and salvage costs, as net present costs
    /// (the discounted cash flow summed over the project) and annualized (times the capital
    /// recovery factor), with a last "System" row of the totals.
    /// </summary>
    public class CostSummaryViewModel : ControlsViewModel
    {
        /// <summary>One row of the cost tables. The report reads its decimal properties by reflection, in this order.</summary>
        public class Item
        {
            public string Name { get; set; }
            public decimal Capital { get; set; }
            public decimal Replacement { get; set; }
            public decimal OM { get; set; }
            public decimal Fuel { get; set; }
            public decimal Salvage { get; set; }
            public decimal Total => Capital + Replacement + OM + Fuel + Salvage;

            public Item Scale(decimal factor) => new Item
            {
                Name = Name,
                Capital = Capital * factor,
                Replacement = Replacement * factor,
                OM = OM * factor,
                Fuel = Fuel * factor,
                Salvage = Salvage * factor
            };
        }

        public CostSummaryViewModel(ResultModel result, CashFlow cashFlow, SolviVelblem problem, SensitivityCase sensitivityCase, OptimizationCase optimizationCase)
        {
            Result = result;
            SensitivityCase = sensitivityCase;
            OptimizationCase = optimizationCase;
            Costs = BuildCosts(cashFlow);
            var crf = problem == null ? 0 : CashFlowUtils.CalculateCapitalRecoveryFactor(problem);
            CostsAnnualized = Costs.Select(c => c.Scale(crf)).ToList();
        }

        public string Name => "Cost Summary";

        public override string ToString() => Name;

        public ResultModel Result { get; }
        public SensitivityCase SensitivityCase { get; }
        public OptimizationCase OptimizationCase { get; }

        /// <summary>Net present costs per component, then the "System" total.</summary>
        public IReadOnlyList<Item> Costs { get; }

        /// <summary>The net present costs spread evenly over the project's years.</summary>
        public IReadOnlyList<Item> CostsAnnualized { get; }

        /// <summary>
        /// Sums the discounted cash flow by component and category; costs are positive, the
        /// salvage (an income) negative. No cash flow gives only an all-zero "System" row.
        /// </summary>
        public static List<Item> BuildCosts(CashFlow cashFlow)
        {
            var items = (cashFlow?.Discounted ?? new List<CashFlow.Item>())
                .GroupBy(x => x.Component ?? "")
                .Select(g => new Item
                {
                    Name = g.Key,
                    Capital = Sum(g, CashFlow.Category.Capital),
                    Replacement = Sum(g, CashFlow.Category.Replacement),
                    OM = Sum(g, CashFlow.Category.Operating),
                    Fuel = Sum(g, CashFlow.Category.Fuel),
                    Salvage = Sum(g, CashFlow.Category.Salvage)
                })
                .ToList();
            items.Add(new Item
            {
                Name = "System",
                Capital = items.Sum(x => x.Capital),
                Replacement = items.Sum(x => x.Replacement),
                OM = items.Sum(x => x.OM),
                Fuel = items.Sum(x => x.Fuel),
                Salvage = items.Sum(x => x.Salvage)
            });
            return items;
        }

        // The cash flow counts costs as outflows (negative), so they are turned round here.
        private static decimal Sum(IEnumerable<CashFlow.Item> items, CashFlow.Category category) => -items.Where(x => x.Category == category).Sum(x => x.Value);
    }
}
