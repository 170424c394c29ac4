using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Optimization;

namespace BelviNia.Utils
{
    public static class CostUtils
    {
        /// <summary>
        /// The costs of size x read off a cost table, as a new row whose Quantity is x. An empty
        /// table costs nothing. A single row is taken as a price per unit of its quantity, so a row
        /// of 100 at quantity 1 gives 300 at size 3. With more rows the costs are interpolated
        /// linearly between the two rows around x, and beyond either end the nearest two rows are
        /// extended in a straight line.
        /// </summary>
        public static Cost InterpolateCost(IList<Cost> costs, decimal x)
        {
            var rows = costs?.Where(c => c != null).OrderBy(c => c.Quantity).ToList() ?? new List<Cost>();
            if (rows.Count == 0)
            {
                return new Cost { Quantity = x };
            }

            if (rows.Count == 1)
            {
                var row = rows[0];
                // A single row at quantity zero has no size to scale by, so it is a fixed cost.
                var factor = row.Quantity == 0 ? 1 : x / row.Quantity;
                return new Cost
                {
                    Quantity = x,
                    Initial = row.Initial * factor,
                    Replacement = row.Replacement * factor,
                    Operating = row.Operating * factor
                };
            }

            var upper = rows.FindIndex(c => c.Quantity >= x);
            if (upper <= 0)
            {
                // Below the table (or at its first row) the first segment is used, above it the
                // last segment.
                upper = upper == 0 ? 1 : rows.Count - 1;
            }
            var a = rows[upper - 1];
            var b = rows[upper];
            if (b.Quantity == a.Quantity)
            {
                return new Cost
                {
                    Quantity = x,
                    Initial = b.Initial,
                    Replacement = b.Replacement,
                    Operating = b.Operating
                };
            }

            var t = (x - a.Quantity) / (b.Quantity - a.Quantity);
            return new Cost
            {
                Quantity = x,
                Initial = a.Initial + t * (b.Initial - a.Initial),
                Replacement = a.Replacement + t * (b.Replacement - a.Replacement),
                Operating = a.Operating + t * (b.Operating - a.Operating)
            };
        }
    }
}
