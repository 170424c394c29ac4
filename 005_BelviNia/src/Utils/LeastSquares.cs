using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.Components;

namespace BelviNia.Utils
{
    /// <summary>
    /// Least-squares fits of a generator fuel curve, fuel consumption against output power.
    /// </summary>
    public static class LeastSquares
    {
        /// <summary>
        /// Straight line consumption = slope * power + intercept. Fails (returns false and zeros)
        /// with fewer than two points of different power.
        /// </summary>
        public static bool FitFuelCurve(IList<FuelCurveElement> curve, out decimal slope, out decimal intercept)
        {
            slope = 0;
            intercept = 0;
            var points = Points(curve);
            if (points.Select(p => p.x).Distinct().Count() < 2)
            {
                return false;
            }

            var n = points.Count;
            var meanX = points.Average(p => p.x);
            var meanY = points.Average(p => p.y);
            var sxx = points.Sum(p => (p.x - meanX) * (p.x - meanX));
            var sxy = points.Sum(p => (p.x - meanX) * (p.y - meanY));
            if (sxx == 0 || n < 2)
            {
                return false;
            }

            var b = sxy / sxx;
            var a = meanY - b * meanX;
            if (!IsFinite(a) || !IsFinite(b))
            {
                return false;
            }
            slope = (decimal)b;
            intercept = (decimal)a;
            return true;
        }

        /// <summary>
        /// Parabola consumption = x2 * power² + x1 * power + x0. Fails (returns false and zeros)
        /// with fewer than three points of different power.
        /// </summary>
        public static bool FitFuelCurve(IList<FuelCurveElement> curve, out decimal x0, out decimal x1, out decimal x2)
        {
            x0 = 0;
            x1 = 0;
            x2 = 0;
            var points = Points(curve);
            if (points.Select(p => p.x).Distinct().Count() < 3)
            {
                return false;
            }

            // Normal equations of the quadratic fit, solved by Gaussian elimination with partial
            // pivoting. Sums are taken about the mean power to keep the system well conditioned.
            var mean = points.Average(p => p.x);
            var m = new double[3, 4];
            foreach (var point in points)
            {
                var u = point.x - mean;
                var y = point.y;
                var powers = new[] { 1.0, u, u * u };
                for (var r = 0; r < 3; r++)
                {
                    for (var c = 0; c < 3; c++)
                    {
                        m[r, c] += powers[r] * powers[c];
                    }
                    m[r, 3] += powers[r] * y;
                }
            }

            var solution = Solve(m);
            if (solution == null)
            {
                return false;
            }

            // Shift back from u = x - mean to x: c0 + c1 u + c2 u² with u = x - mean.
            var c0 = solution[0];
            var c1 = solution[1];
            var c2 = solution[2];
            var a2 = c2;
            var a1 = c1 - 2 * c2 * mean;
            var a0 = c0 - c1 * mean + c2 * mean * mean;
            if (!IsFinite(a0) || !IsFinite(a1) || !IsFinite(a2))
            {
                return false;
            }

            x0 = (decimal)a0;
            x1 = (decimal)a1;
            x2 = (decimal)a2;
            return true;
        }

        private static List<(double x, double y)> Points(IList<FuelCurveElement> curve)
        {
            return curve?.Where(p => p != null)
                       .Select(p => ((double)p.OutputPower, (double)p.FuelConsumption))
                       .ToList()
                   ?? new List<(double x, double y)>();
        }

        private static double[] Solve(double[,] m)
        {
            const int n = 3;
            for (var col = 0; col < n; col++)
            {
                var pivot = col;
                for (var row = col + 1; row < n; row++)
                {
                    if (Math.Abs(m[row, col]) > Math.Abs(m[pivot, col])) pivot = row;
                }
                if (Math.Abs(m[pivot, col]) < 1e-300)
                {
                    return null;
                }
                if (pivot != col)
                {
                    for (var c = 0; c <= n; c++)
                    {
                        var tmp = m[col, c];
                        m[col, c] = m[pivot, c];
                        m[pivot, c] = tmp;
                    }
                }
                for (var row = 0; row < n; row++)
                {
                    if (row == col) continue;
                    var factor = m[row, col] / m[col, col];
                    for (var c = col; c <= n; c++)
                    {
                        m[row, c] -= factor * m[col, c];
                    }
                }
            }

            var result = new double[n];
            for (var i = 0; i < n; i++)
            {
                result[i] = m[i, n] / m[i, i];
            }
            return result;
        }

        private static bool IsFinite(double x) => !double.IsNaN(x) && !double.IsInfinity(x) && Math.Abs(x) < (double)decimal.MaxValue;
    }
}
