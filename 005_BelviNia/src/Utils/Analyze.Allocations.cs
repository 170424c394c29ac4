using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.RevenueStreams;
using SolsaTia.Model.Utils;

namespace BelviNia.Utils
{
    public static partial class Analyze
    {
        /// <summary>
        /// Whether some sensitivity case gives allocations that cannot be simulated. Every case
        /// takes one value of each allocation's contracted percent; linked variables move together.
        /// Energy market allocations (exactTotal) must sum to exactly 100%, contracted storage
        /// agreement allocations to 100% or less. Allocations not given as a percent, and missing
        /// ones, are left out.
        /// </summary>
        private static bool AnyInvalidCombinations(IEnumerable<ContractedComponentCapacity> allocations, SolviVelblem problem, bool exactTotal)
        {
            var variables = allocations
                .Where(a => a != null && a.ContractMode == ContractMode.SpecifiedPercent && a.ContractedPercentSensitivity != null)
                .Select(a => a.ContractedPercentSensitivity)
                .Where(v => v.Count > 0)
                .Distinct()
                .ToList();
            if (variables.Count == 0)
            {
                return false;
            }

            // Variables of one linked group share an index; others get a group of their own.
            var byReference = new VariableHelper(problem).VariablesByReference;
            var groups = variables
                .Select((v, i) => new { Variable = v, Group = byReference.TryGetValue(v, out var data) ? data.Group : -1 - i })
                .GroupBy(x => x.Group, x => x.Variable)
                .Select(g => g.ToList())
                .ToList();

            var combinations = groups
                .Select(g => Enumerable.Range(0, g.Max(v => v.Count)))
                .CartesianProduct();

            foreach (var combination in combinations)
            {
                var indexes = combination.ToList();
                var total = groups
                    .Select((g, i) => g.Sum(v => v[System.Math.Min(indexes[i], v.Count - 1)]))
                    .Sum();
                if (exactTotal ? total != 100 : total > 100)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
