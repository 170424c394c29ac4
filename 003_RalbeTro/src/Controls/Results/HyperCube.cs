/*
 * Turns the discrete decision variables of a problem into the axes of a grid of sensitivity cases,
 * and cuts those cases into 0-, 1- or 2-dimensional slices for result plots. GetDimensions builds
 * one Dimension per variable group. The filtering methods keep only the cases whose design cases
 * match the coordinates of chosen points. To1D and To2D repeat that filtering for every point of
 * one or two dimensions, and the HasAnyData methods report whether a slice holds any case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaTia.Model.Utils;
using BelviNia.Model;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results
{
    public static class HyperCube
    {
        /// <summary>
        /// One axis of the grid. Ids follow the order of Variables, and Steps holds one value per
        /// entry of Points.
        /// </summary>
        public class Dimension
        {
            public IReadOnlyList<VariableData> Variables { get; }
            public IReadOnlyList<string> Ids { get; }
            public IReadOnlyList<Vector> Points { get; }
            public IReadOnlyList<decimal> Steps { get; }
            public Dimension(IReadOnlyList<VariableData> variables, IReadOnlyList<string> ids, IReadOnlyList<Vector> points, IReadOnlyList<decimal> steps)
            {
                Variables = variables;
                Ids = ids;
                Points = points;
                Steps = steps;
            }
        }
        public static IReadOnlyList<Dimension> GetDimensions(SolviVelblem problem)
        {
            // Only discrete variables with at least two values count. Variables that share a Group
            // become one Dimension, so their values form a single axis together.
            return new VariableHelper(problem, true, false, true).Variables
                                                    .Where(dv => dv.Kind == DecisionKind.Discrete)
                                                    .Where(dv => dv.Values.Count >= 2)
                                                    .GroupBy(x => x.Group, (group, variables) => variables.ToList())
                                                    .Select(variables =>
                                                            {
                                                                var ids = variables.Select(x => x.Id).ToList();
                                                                // ZipMany combines the variables' values into Vector
                                                                // points. Duplicates are then dropped and the points
                                                                // sorted, which fixes the order that point indexes
                                                                // refer to.
                                                                var allpoints = variables.Select(x => x.Values.Cast<decimal>())
                                                                                         .ZipMany(x => new Vector(x))
                                                                                         .Distinct()
                                                                                         .OrderBy(x => x)
                                                                                         .ToList();
                                                                var steps = GetInterpolationSteps(allpoints);
                                                                return new Dimension(variables, ids, allpoints, steps);
                                                            }).ToList();
        }
        /// <summary>
        /// Gives each point its share of the path length along the sorted points: cumulative
        /// distances with a leading zero, divided by the total. For distances 1 and 3 this yields
        /// 0, 0.25 and 1. A single point gives 0.
        /// </summary>
        private static List<decimal> GetInterpolationSteps(IList<Vector> values)
        {
            if (values.Count == 1) return new List<decimal> {0.0M};
            var result = values.Zip(values.Skip(1), (x0, x1) => x0.DistanceTo(x1))
                               .ToList()
                               .CumulativeSum()
                               .ToList();
            result.Insert(0, 0.0M);
            var max = result.Last();
            result = result.Select(x => x / max).ToList();
            return result;
        }
        public static IEnumerable<SensitivityCase> Filter(IEnumerable<SensitivityCase> cases, Tuple<string, decimal> assignment)
        {
            var id = assignment.Item1;
            var value = assignment.Item2;
            // A case is kept only if one of its design cases has this name and equals this value.
            // Evaluation is deferred.
            return cases.Where(sc => sc.DesignCases.Any(dc => dc.Name == id && dc.Value.Equals(value)));
        }
        public static IEnumerable<SensitivityCase> FilterMany(IEnumerable<SensitivityCase> cases, IEnumerable<Tuple<string, decimal>> assignments)
        {
            // Each assignment filters the output of the previous one, so a case must match all of
            // them. With no assignments the cases come back unchanged.
            return assignments.Aggregate(cases, Filter);
        }
        public static IEnumerable<SensitivityCase> GetSection(IEnumerable<SensitivityCase> cases, Dimension dim, int pointIndex)
        {
            // Pairs each variable id with the matching coordinate of the chosen point.
            var assignments = dim.Ids.Zip(dim.Points[pointIndex], Tuple.Create);
            return FilterMany(cases, assignments);
        }
        public static IEnumerable<SensitivityCase> GetSection(this IEnumerable<SensitivityCase> cases, IEnumerable<Tuple<Dimension, int>> fixedDimensions)
        {

            // Fixes several dimensions at once, each at its own point index.
            var assignments = fixedDimensions.SelectMany(kv => kv.Item1.Ids.Zip(kv.Item1.Points[kv.Item2], Tuple.Create));
            return FilterMany(cases, assignments);
        }
        public static List<List<List<SensitivityCase>>> To2D(IEnumerable<SensitivityCase> cases, Dimension x, Dimension y)
        {
            // The result is indexed by x point and then by y point, and each cell holds the cases
            // at that pair of points.
            return Enumerable.Range(0, x.Points.Count).Select(xi =>
            {
                var sx = GetSection(cases, x, xi);
                return Enumerable.Range(0, y.Points.Count).Select(yi => GetSection(sx, y, yi).ToList()).ToList();
            }).ToList();
        }
        public static List<List<SensitivityCase>> To1D(this IEnumerable<SensitivityCase> cases, Dimension x)
        {
            return Enumerable.Range(0, x.Points.Count).Select(ix => GetSection(cases, x, ix).ToList()).ToList();
        }
        public static List<SensitivityCase> To0D(this IEnumerable<SensitivityCase> cases)
        {
            return cases.ToList();
        }
        public static bool HasAnyData2D(this List<List<List<SensitivityCase>>> data)
        {
            return data.Any(HasAnyData1D);
        }
        public static bool HasAnyData1D(this List<List<SensitivityCase>> data)
        {
            return data.Any(HasAnyData0D);
        }
        public static bool HasAnyData0D(this List<SensitivityCase> data)
        {
            return data.Any();
        }
    }
}
