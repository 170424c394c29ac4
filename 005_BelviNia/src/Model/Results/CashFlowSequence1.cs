using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Compares the cash flow sequence of a design (the current case) with that of a base case
    /// and derives the usual investment metrics from the difference: present and annual worth,
    /// return on investment, internal rate of return, and simple and discounted payback. The
    /// difference is current minus base, so spending more up front is a negative flow at year 0
    /// and lower running costs are positive flows after it.
    /// </summary>
    public static class CashFlowSequence1
    {
        public class Metrics
        {
            /// <summary>
            /// Base case net present cost minus current case net present cost ($).
            /// </summary>
            public float? PresentWorth { get; set; }

            /// <summary>
            /// PresentWorth spread over the project lifetime with the capital recovery factor ($/yr).
            /// </summary>
            public float? AnnualWorth { get; set; }

            /// <summary>
            /// Average yearly nominal saving over the extra investment (%).
            /// </summary>
            public float? ReturnOnInvestment { get; set; }

            /// <summary>
            /// The discount rate at which both cases have the same present cost (%). Null when the
            /// difference has no such rate.
            /// </summary>
            public float? InternalRateOfReturn { get; set; }

            /// <summary>
            /// Years until the nominal savings repay the extra investment. Null when they never do.
            /// </summary>
            public float? SimplePayback { get; set; }

            /// <summary>
            /// Years until the discounted savings repay the extra investment. Null when they never do.
            /// </summary>
            public float? DiscountedPayback { get; set; }

            /// <summary>
            /// Yearly utility (or grid) bill of the base case minus that of the current case ($/yr).
            /// Null when neither case buys from a utility or grid.
            /// </summary>
            public float? UtilitySavings { get; set; }

            public float? DemandChargeSavings { get; set; }

            public float? EnergyChargeSavings { get; set; }
        }

        /// <summary>
        /// Compares the case with the sensitivity case's default base case (the case with the
        /// lowest capital cost).
        /// </summary>
        public static Metrics CalculateMetrics(SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver,
            SensitivityCase sensitivityCase, OptimizationCase optimizationCase)
        {
            return CalculateMetrics(problem, extensionResolver, sensitivityCase, sensitivityCase.DefaultBaseCase, optimizationCase);
        }

        public static Metrics CalculateMetrics(SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver,
            SensitivityCase sensitivityCase, OptimizationCase baseCase, OptimizationCase optimizationCase)
        {
            var metrics = new Metrics();
            if (baseCase == null || optimizationCase == null)
            {
                return metrics;
            }

            var current = GetCashFlow(problem, extensionResolver, optimizationCase);
            var reference = GetCashFlow(problem, extensionResolver, baseCase);

            var n = Math.Min(current.N, reference.N);
            var nominal = Enumerable.Range(0, n + 1)
                .Select(t => current.NominalTotalValuesByYear[t] - reference.NominalTotalValuesByYear[t]).ToList();
            var discounted = Enumerable.Range(0, n + 1)
                .Select(t => current.DiscountedTotalValuesByYear[t] - reference.DiscountedTotalValuesByYear[t]).ToList();

            var presentWorth = discounted.Sum();
            metrics.PresentWorth = (float)presentWorth;
            metrics.AnnualWorth = (float)(presentWorth * CashFlowUtils.CalculateCapitalRecoveryFactor(problem));

            // The extra investment is the difference in year-0 flows; without one there is nothing
            // to pay back and the investment metrics stay null.
            var investment = -nominal[0];
            if (investment > 0 && n > 0)
            {
                var averageSaving = nominal.Skip(1).Sum() / n;
                metrics.ReturnOnInvestment = (float)(averageSaving / investment * 100M);
                metrics.InternalRateOfReturn = InternalRateOfReturn(nominal) * 100f;
                metrics.SimplePayback = Payback(nominal);
                metrics.DiscountedPayback = Payback(discounted);
            }

            SetUtilitySavings(metrics, baseCase.ResultSummary, optimizationCase.ResultSummary);
            return metrics;
        }

        /// <summary>
        /// A multi-year case needs the cash flow built from every year's results; a single-year
        /// cash flow is built straight from the case's summary.
        /// </summary>
        private static CashFlow GetCashFlow(SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver, OptimizationCase optimizationCase)
        {
            if (problem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
            {
                return optimizationCase.GetCashFlow(problem, extensionResolver);
            }

            return CashFlow.Create(problem, optimizationCase.ResultSummary);
        }

        /// <summary>
        /// The time, in years, at which the cumulative flows first turn non-negative, interpolated
        /// within that year. Null when they stay negative to the end.
        /// </summary>
        private static float? Payback(IList<decimal> flows)
        {
            var cumulative = flows[0];
            for (var t = 1; t < flows.Count; t++)
            {
                var previous = cumulative;
                cumulative += flows[t];
                if (cumulative >= 0 && flows[t] > 0)
                {
                    return (float)(t - 1 + -previous / flows[t]);
                }
            }

            return null;
        }

        /// <summary>
        /// Finds by bisection the rate that brings the net present value of the flows to zero.
        /// </summary>
        private static float? InternalRateOfReturn(IList<decimal> flows)
        {
            Func<double, double> npv = r => flows.Select((f, t) => (double)f / Math.Pow(1 + r, t)).Sum();

            double low = -0.99, high = 10.0;
            double npvLow = npv(low), npvHigh = npv(high);
            if (double.IsNaN(npvLow) || double.IsNaN(npvHigh) || Math.Sign(npvLow) == Math.Sign(npvHigh))
            {
                return null;
            }

            for (var i = 0; i < 200; i++)
            {
                var mid = (low + high) / 2;
                var npvMid = npv(mid);
                if (Math.Abs(npvMid) < 1e-9 || high - low < 1e-10)
                {
                    return (float)mid;
                }

                if (Math.Sign(npvMid) == Math.Sign(npvLow))
                {
                    low = mid;
                    npvLow = npvMid;
                }
                else
                {
                    high = mid;
                }
            }

            return (float)((low + high) / 2);
        }

        private static void SetUtilitySavings(Metrics metrics, ResultSummary baseSummary, ResultSummary currentSummary)
        {
            var baseBill = GetBill(baseSummary);
            var currentBill = GetBill(currentSummary);
            if (baseBill == null && currentBill == null)
            {
                return;
            }

            var b = baseBill ?? (0f, 0f, 0f);
            var c = currentBill ?? (0f, 0f, 0f);
            metrics.DemandChargeSavings = b.Demand - c.Demand;
            metrics.EnergyChargeSavings = b.Energy - c.Energy;
            metrics.UtilitySavings = (b.Demand + b.Energy - b.Sales) - (c.Demand + c.Energy - c.Sales);
        }

        /// <summary>
        /// The yearly demand charges, energy charges and sales income of the utilities bought in a
        /// design, or of its grid. Null when the design buys from neither.
        /// </summary>
        private static (float Demand, float Energy, float Sales)? GetBill(ResultSummary summary)
        {
            if (summary == null)
            {
                return null;
            }

            var found = false;
            float demand = 0, energy = 0, sales = 0;
            for (var i = 0; i < (summary.HasUtility?.Length ?? 0); i++)
            {
                var utility = summary.Utility?[i];
                if (summary.HasUtility[i] && utility != null)
                {
                    found = true;
                    demand += utility.DemandCost;
                    energy += utility.PowerCost;
                    sales += utility.SalesIncome;
                }
            }

            if (summary.HasGrid)
            {
                found = true;
                demand += summary.Grid.DemandCost;
                energy += summary.Grid.PowerCost;
                sales += summary.Grid.SalesIncome;
            }

            return found ? (demand, energy, sales) : ((float, float, float)?)null;
        }
    }
}
