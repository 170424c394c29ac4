using System;
using System.Collections.Generic;
using System.Linq;
using SolsaTia.Model.Utils;
using BelviNia.Model;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Slices a set of optimization cases along decision variables so the cases can be charted over
    /// zero, one or two axes.
    /// </summary>
    public static class OptimizationHyperCube
    {
        public class Dimension
        {
            public VariableData Variable { get; }
            public string Id => Variable.Id;
            public bool IsNumeric => Variable.IsNumeric;
            public bool IsDiscrete => !Variable.IsNumeric;


            public IReadOnlyList<decimal> Points { get; }

            /// <summary>
            /// Returns a list of normalized increments between 0 and 1, e.g. [0.00, 0.25, 0.50, 0.75, 1.00].
            /// This is for discrete variables as well.
            /// </summary>
            /// <remarks>
            /// For a numeric variable, the steps are the cumulative distances between the points, normalized to 1.
            /// For a discrete variable, don't try to interpolate, simply divide into equal sized steps per category.
            /// </remarks>
            public IReadOnlyList<decimal> Steps { get; }

            public decimal Min => Points.First();

            public decimal Max => Points.Last();

            public decimal Range => Max - Min;

            public decimal GetStep(decimal value)
            {
                // A range that is zero or nearly zero maps every value to step 0 and avoids
                // dividing by zero.
                return Range.AlmostEquals(0.0M, 0.0000000596046448M) ? 0.0M : (value - Min) / Range;
            }

            public decimal GetValue(decimal step)
            {
                return Min + step * Range;
            }

            /// <summary>
            /// Represents the values this dimension can take on in the problem (if continuous, or discrete).
            /// First value is always the minimum, and last value is always the maximum.
            /// </summary>
            public IReadOnlyList<object> Values { get; }

            /// <summary>
            /// Represents labels for each value in this dimension (if continuous, or discrete).
            /// </summary>
            public IReadOnlyList<string> Labels { get; }

            public Dimension(VariableData variable)
            {
                Variable = variable;

                // Values are sorted before duplicates are dropped, so Min and Max come from the
                // first and last entry.
                Values = Variable.Values.Cast<object>().OrderBy(x => x).Distinct().ToList();
                Labels = Values.Select(Convert.ToString).ToList();

                if (Variable.IsNumeric)
                {
                    // Points is only filled for numeric variables; Min, Max, Range, GetStep,
                    // GetValue and the section methods must not be used on a discrete dimension.
                    Points = Values.Select(MathUtils.SafeToDecimal).ToList();
                    Steps = GetInterpolationSteps(Points);
                }
                else
                {
                    Points = null;
                    Steps = GetUniformSteps(Labels);
                }
            }

            private static List<decimal> GetInterpolationSteps(IReadOnlyList<decimal> values)
            {
                // A single point has no gaps, so it gets step 0 and the division below never runs
                // on a zero total.
                if (values.Count == 1)
                    return new List<decimal> {0};

                // Steps are the running total of gaps between neighbouring points, scaled so the
                // last is 1. For points 0, 10 and 40 the gaps are 10 and 30, the totals 0, 10 and
                // 40, and the steps 0, 0.25 and 1.
                var steps = values.Zip(values.Skip(1), (x0, x1) => Math.Abs(x0 - x1))
                    .ToList()
                    .CumulativeSum()
                    .ToList();
                steps.Insert(0, 0);

                // normalize to 1 at last position
                var m = steps.Last();
                // If every point is equal after conversion, m is zero and this division throws.
                steps = steps.Select(x => x / m).ToList();

                return steps;
            }

            private static List<decimal> GetUniformSteps(IEnumerable<object> values)
            {
                var n = values.Count();
                // Gives n + 1 boundaries for n categories, so three labels give 0, 1/3, 2/3 and 1.
                // With zero labels the division throws.
                return Enumerable.Range(0, n + 1).Select(x => (decimal)x / n).ToList();
            }
        }

        /// <summary>
        /// Given a problem, with all non-fixed, numeric or discrete decision dimensions, returns a <see cref="IReadOnlyList{T}"/> of
        /// <see cref="Dimension"/> objects that contains enough useful information about the dimension to be stored
        /// in a view model for a view.
        /// </summary>
        public static IReadOnlyList<Dimension> GetDimensions(SolviVelblem problem)
        {
            return new VariableHelper(problem, true, true, true).Variables
                .Where(x => x.Kind == DecisionKind.Variable)
                .Where(x => x.Values.Count >= 2)
                .Select(x => new Dimension(x))
                .ToList();
        }

        public static IEnumerable<OptimizationCase> Filter(IEnumerable<OptimizationCase> cases,
            Tuple<string, decimal> assignment)
        {
            var id = assignment.Item1;
            var value = assignment.Item2;
            // A case is kept when one of its design entries has this name and a value that
            // converts to exactly the given decimal.
            return cases.Where(sc => sc.OptimizationDesignCases.Any(dc => dc.Name == id && dc.Value.SafeToDecimal() == value));
        }

        public static IEnumerable<OptimizationCase> FilterMany(IEnumerable<OptimizationCase> cases,
            IEnumerable<Tuple<string, decimal>> assignments)
        {
            // Each assignment narrows the output of the one before, so the result matches every
            // assignment. No assignments return the cases unchanged.
            return assignments.Aggregate(cases, Filter);
        }

        /// <summary>
        /// Returns a subset of <paramref name="cases"/> with all fixed variables at their given index.
        /// </summary>
        public static IEnumerable<OptimizationCase> GetSection(IEnumerable<OptimizationCase> cases, Dimension dim,
            int pointIndex)
        {
            // pointIndex must lie within Points. Filtering is deferred until the result is
            // enumerated.
            return FilterMany(cases, LinqExtensions.Yield(Tuple.Create(dim.Id, dim.Points[pointIndex])));
        }

        /// <summary>
        /// Returns a subset of <paramref name="cases"/> with all fixed variables at their given index.
        /// </summary>
        public static IEnumerable<OptimizationCase> GetSection(IEnumerable<OptimizationCase> cases,
            IEnumerable<Tuple<Dimension, int>> fixedDimensions)
        {
            var dimensions = fixedDimensions.Select(kv => Tuple.Create(kv.Item1.Id, kv.Item1.Points[kv.Item2]));
            return FilterMany(cases, dimensions);
        }

        /// <summary>
        /// Converts a sequence of optimization cases to a 2D matrix with values for optimization criteria determined
        /// by <paramref name="x"/> and <paramref name="y"/>.
        /// </summary>
        /// <param name="x">Dimension on x-axis</param>
        /// <param name="y">Dimension on y-axis</param>
        public static List<List<List<OptimizationCase>>> To2D(IEnumerable<OptimizationCase> cases, Dimension x,
            Dimension y)
        {
            // The result is indexed [xi][yi] and holds the cases at that pair of points. The x
            // slice is re-enumerated once for every y point.
            return Enumerable.Range(0, x.Points.Count)
                .Select(xi =>
                {
                    var xx = GetSection(cases, x, xi);
                    return Enumerable.Range(0, y.Points.Count)
                        .Select(yi => GetSection(xx, y, yi).ToList()).ToList();
                })
                .ToList();
        }

        /// <summary>
        /// Converts a sequence of optimization cases to a 1D vector with values for optimization criteria determined
        /// by <paramref name="x" />.
        /// </summary>
        /// <param name="x">Dimension on x-axis</param>
        public static List<List<OptimizationCase>> To1D(IEnumerable<OptimizationCase> cases, Dimension x)
        {
            // The result is indexed by point position along x. Each entry may be empty when no
            // case has that value.
            return Enumerable.Range(0, x.Points.Count)
                .Select(ix => GetSection(cases, x, ix).ToList())
                .ToList();
        }

        /// <summary>
        /// Converts a sequence of optimization cases to a 0D vector with values for optimization criteria determined
        /// by the problem settings.
        /// </summary>
        public static List<OptimizationCase> To0D(IEnumerable<OptimizationCase> cases)
        {
            return cases.ToList();
        }
    }
}
