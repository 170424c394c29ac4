using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Incentives;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Adds the cash flows of the project's incentives (tax credits, depreciation and rebates) to
    /// a cash flow table. The cost basis, production and capacity of the components an incentive
    /// applies to come from CashFlowBuilder.IncentivesData, so every component cost must be in
    /// the table already. Incentives are incomes: their values are positive. Each item is named
    /// after the component group it applies to plus the incentive kind, for example "PV ITC".
    /// </summary>
    public class CashFlowIncentives
    {
        /// <summary>
        /// MACRS percentages of the basis for 5-year property (half-year convention), years 1 to 6.
        /// </summary>
        private static readonly decimal[] MacrsSchedule = { 20M, 32M, 19.2M, 11.52M, 11.52M, 5.76M };

        private readonly List<CashFlow.Item> _table;
        private readonly int _years;

        public CashFlowIncentives(List<CashFlow.Item> table, int years)
        {
            _table = table;
            _years = years;
        }

        /// <summary>
        /// One component group an incentive can apply to, with its cost basis, capacity and yearly
        /// production taken from the incentive data of each year.
        /// </summary>
        private class Target
        {
            public string Name;
            public decimal CostBasis;
            public decimal Capacity;
            public IReadOnlyList<decimal> Production;
        }

        public void AddIncentive(Incentive incentive, CashFlowBuilder.IncentivesData data, double renewablePercent)
        {
            AddIncentive(incentive, new List<CashFlowBuilder.IncentivesData> { data }, renewablePercent);
        }

        /// <summary>
        /// Adds one incentive from per-year incentive data (one entry per year for multi-year
        /// projects, otherwise a single entry used for every year). The cost basis is that of the
        /// first year. Storage counts only with the renewable share of its charging energy for the
        /// investment tax credit.
        /// </summary>
        public void AddIncentive(Incentive incentive, IReadOnlyList<CashFlowBuilder.IncentivesData> data, double renewablePercent)
        {
            if (incentive == null || data == null || data.Count == 0)
            {
                return;
            }

            foreach (var target in GetTargets(incentive, data))
            {
                var name = target.Name + GetSuffix(incentive);

                switch (incentive)
                {
                    case Itc itc:
                        {
                            var basis = target.CostBasis * itc.EligiblePercent / 100M;
                            if (target.Name == "Storage")
                            {
                                basis *= (decimal)renewablePercent / 100M;
                            }
                            Add(1, name, basis * itc.ItcMaxPercent / 100M);
                            break;
                        }
                    case BonusDepreciation bonus:
                        {
                            var basis = target.CostBasis * bonus.EligiblePercent / 100M;
                            Add(1, name, basis * bonus.BonusPercent / 100M * bonus.MarginalTaxPercent / 100M);
                            break;
                        }
                    case Macrs macrs:
                        {
                            var basis = target.CostBasis * macrs.EligiblePercent / 100M;
                            for (var i = 0; i < MacrsSchedule.Length; i++)
                            {
                                Add(i + 1, name, basis * MacrsSchedule[i] / 100M * macrs.MarginalTaxPercent / 100M);
                            }
                            break;
                        }
                    case Depreciation depreciation:
                        {
                            var basis = target.CostBasis * depreciation.EligiblePercent / 100M;
                            var curve = depreciation.DepreciationCurve?.ToList() ?? new List<decimal>();
                            for (var i = 0; i < curve.Count; i++)
                            {
                                Add(i + 1, name, basis * curve[i] / 100M * depreciation.MarginalTaxPercent / 100M);
                            }
                            break;
                        }
                    case CapitalBased capital:
                        {
                            var basis = target.CostBasis * capital.EligiblePercent / 100M;
                            var tax = capital.MarginalTaxPercent / 100M;

                            // The deduction lowers taxable income, so it is worth the deduction
                            // times the marginal tax rate.
                            var deduction = Math.Min(basis * capital.PercentDeduction / 100M, capital.MaxDeduction);
                            var credit = Math.Min(basis * capital.PercentCredit / 100M + target.Capacity * capital.CreditPerKw, capital.MaxCredit);
                            if (capital.CreditIsTaxable)
                            {
                                credit *= 1 - tax;
                            }

                            Add(1, name, deduction * tax + credit);
                            break;
                        }
                    case ProductionBased production:
                        {
                            var years = production.UseIncentiveDuration
                                ? (int)Math.Min(Math.Ceiling(production.IncentiveDuration), _years)
                                : _years;
                            for (var year = 1; year <= years; year++)
                            {
                                // A single year of data stands for every year of the project.
                                var kwh = target.Production[Math.Min(year - 1, target.Production.Count - 1)];
                                var credit = Math.Min(kwh * production.CreditPerKwh, production.MaxCredit);
                                // The last year counts only with its share when the duration is
                                // not a whole number of years.
                                if (production.UseIncentiveDuration && year > production.IncentiveDuration)
                                {
                                    credit *= production.IncentiveDuration - (year - 1);
                                }
                                if (production.CreditIsTaxable)
                                {
                                    credit *= 1 - production.CreditTaxPercentage / 100M;
                                }
                                Add(year, name, credit);
                            }
                            break;
                        }
                }
            }
        }

        private void Add(decimal moment, string name, decimal value)
        {
            if (value == 0M || moment > _years)
            {
                return;
            }

            _table.Add(new CashFlow.Item(moment, CashFlow.Category.Operating, name, value, name));
        }

        /// <summary>
        /// The same suffixes the reports append to a component name to find an incentive's items.
        /// </summary>
        private static string GetSuffix(Incentive incentive)
        {
            switch (incentive)
            {
                case Itc _: return " ITC";
                case BonusDepreciation _: return " Bonus Depreciation";
                case Macrs _: return " MACRS";
                case CapitalBased _: return " Capital Incentive";
                case ProductionBased _: return " Production Incentive";
                case Depreciation _: return " Depreciation Incentive";
                default: return " " + incentive.Name;
            }
        }

        private static IEnumerable<Target> GetTargets(Incentive incentive, IReadOnlyList<CashFlowBuilder.IncentivesData> data)
        {
            var first = data[0];
            if (incentive.AppliesToPv && first.PvCostBasis + first.PvCapacity > 0)
            {
                yield return new Target { Name = "PV", CostBasis = first.PvCostBasis, Capacity = first.PvCapacity, Production = data.Select(d => d.PvProduction).ToList() };
            }

            if (incentive.AppliesToWindTurbine && first.WindTurbineCostBasis + first.WindTurbineCapacity > 0)
            {
                yield return new Target { Name = "Wind Turbine", CostBasis = first.WindTurbineCostBasis, Capacity = first.WindTurbineCapacity, Production = data.Select(d => d.WindTurbineProduction).ToList() };
            }

            if (incentive.AppliesToStorage && first.StorageCostBasis + first.StorageCapacity > 0)
            {
                // Storage produces nothing of its own, so it gets no production-based incentive.
                yield return new Target { Name = "Storage", CostBasis = first.StorageCostBasis, Capacity = first.StorageCapacity, Production = data.Select(d => 0M).ToList() };
            }

            if (incentive.AppliesToCustom && first.CustomCostBasis + first.CustomCapacity > 0)
            {
                yield return new Target { Name = "Custom", CostBasis = first.CustomCostBasis, Capacity = first.CustomCapacity, Production = data.Select(d => d.CustomProduction).ToList() };
            }
        }
    }
}
