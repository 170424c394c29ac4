/*
 * Immutable plot point that pairs an optimization case with its X and Y coordinates and the
 * label/value architecture items shown for that case, all set once in the constructor.
 */
using System.Collections.Generic;
using BelviNia.Model;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Results.Graphics
{
    public class OptimizationSeriesPoint
    {
        public OptimizationSeriesPoint(OptimizationCase oc, decimal x, decimal y, IReadOnlyList<OptimizationSeriesPointArchitectureItem> items)
        {
            OptimizationCase = oc;
            X = x;
            Y = y;
            Items = items;
        }

        public OptimizationCase OptimizationCase { get; }
        public decimal X { get; }
        public decimal Y { get; }
        public IReadOnlyList<OptimizationSeriesPointArchitectureItem> Items { get; }
    }
}
