using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Results
{
    public static class CashFlowUtils
    {
        /// <summary>
        /// Calculates the moments in the project lifetime that a component with a given life time
        /// would be replaced. Thus resultant list starts at the life time and is incremented by life times.
        /// The end of the project life is the upper bound on the value of the moment.
        /// </summary>
        public static List<decimal> BuildReplacementMoments(decimal projectLifeTime, decimal componentLifeTime, decimal initialYears = 0)
        {
            var output = new List<decimal>();

            // A zero life time would never advance the loop, so no replacements are returned.
            if (componentLifeTime == 0M)
            {
                return output;
            }

            // Replacements fall every componentLifeTime years, shifted back by initialYears
            // already used; moments at or before zero are skipped. Example: project 25, life 10,
            // initial 3 gives 7, 17. The 0.999 factor drops a moment landing on the project end,
            // so a life of 12.5 in a 25 year project gives only 12.5.
            for (var i = componentLifeTime - initialYears; i < projectLifeTime * .999M; i += componentLifeTime)
            {
                if (i > 0)
                {
                    output.Add(i);
                }
            }

            return output;
        }

        public static decimal CalculateDiscountFactor(decimal interestRate, decimal t)
        {
            // Beyond 1000 years the power underflows or overflows in double and the decimal cast
            // would throw; the factor is taken as zero instead.
            if (t > 1000)
            {
                // To avoid inf/NaN values
                return 0;
            }

            // Present value of one unit at year t: (1+i)^-t, so i = 0.05 and t = 10 gives about
            // 0.614.
            return (decimal)Math.Pow(1 + (double)interestRate, -(double)t);
        }

        public static decimal CalculateCapitalRecoveryFactor(decimal interestRate, decimal t)
        {
            // With zero interest the factor reduces to straight division over the years; t of zero
            // divides by zero here.
            if (interestRate == 0.0M)
            {
                return 1 / t;
            }
            
            // As t grows the factor tends toward the interest rate itself, so that limit is
            // returned before Math.Pow gets too large for decimal.
            if (t > 1000)
            {
                // To avoid inf/NaN values
                return interestRate;
            }

            var compoundFactor = (decimal)Math.Pow(1 + (double)interestRate, (double)t);

            // Example: i = 0.05, t = 10 gives compoundFactor about 1.629 and a factor of about 0.1295.
            return interestRate * compoundFactor / (compoundFactor - 1);
        }

        public static decimal CalculateCapitalRecoveryFactor(SolviVelblem problem)
        {
            var ipa = CalculateRealInterestRate(problem);
            var t = problem.SimulationParameters.Economics.CompleteYears;
            return CashFlowUtils.CalculateCapitalRecoveryFactor(ipa, t);
        }

        public static decimal CalculateRealInterestRate(SolviVelblem problem,
            int interestRateIndex = 0, int inflationRateIndex = 0)
        {
            var i = problem.SimulationParameters.Economics.InterestRateSensitivity[interestRateIndex] / 100; // i is annual rate
            var f = problem.SimulationParameters.Economics.InflationRateSensitivity[inflationRateIndex] / 100; // f is annual rate
            // Real rate from nominal interest and inflation in percent, e.g. 8 and 2 give
            // (0.08-0.02)/1.02, about 0.0588.
            return (i - f)/(1 + f);
        }

        /// <summary>
        /// Calculates the cost from the component curves.
        /// </summary>
        public static Cost CalculateCost(Component component, decimal x, IList<Cost> otherCostMatrix = null,
            Variable<decimal> otherCapitalMultiplier = null,
            Variable<decimal> otherOperatingMultiplier = null,
            Variable<decimal> otherReplacementMultiplier = null)
        {
            // Any override replaces the component's own cost table or multiplier, and only the
            // first sensitivity value of each multiplier is used.
            var cost = CostUtils.InterpolateCost(otherCostMatrix ?? component.CostMatrix, x);
            var capitalMultiplier = (otherCapitalMultiplier ?? component.CapitalCostMultiplierSensitivity)[0];
            var operatingMultiplier = (otherOperatingMultiplier ?? component.OmCostMultiplierSensitivity)[0];
            var replacementMultiplier = (otherReplacementMultiplier ?? component.ReplacementCostMultiplierSensitivity)[0];

            cost.Initial *= capitalMultiplier;
            cost.Operating *= operatingMultiplier;
            cost.Replacement *= replacementMultiplier;
            
            return cost;
        }

        public static Cost CalculateCostFromCostTable(CostTable table, decimal x)
        {
            var cost = CostUtils.InterpolateCost(table.Costs, x);

            cost.Initial *= table.CapitalMultiplier[0];
            cost.Operating *= table.OmMultiplier[0];
            cost.Replacement *= table.ReplacementMultiplier[0];

            return cost;
        }

        public static decimal GetValue(this IEnumerable<CashFlow.Item> self, CashFlow.Category category)
        {
            return self.Where(x => x.Category == category).Sum(x => x.Value);
        }
    }
}
