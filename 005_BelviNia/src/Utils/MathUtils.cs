using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BelviNia.Utils
{
    public static class MathUtils
    {
        public static double CrestFactor(this IList<float> value)
        {
            // An empty series has no RMS, so NaN is returned rather than letting Average throw.
            if (value.Count == 0)
            {
                return double.NaN;
            }
            var rms = Math.Sqrt(value.Select(x => Math.Pow(x, 2.0)).Average());
            // Divides the largest magnitude by the RMS, so a series whose peak is negative
            // reports the magnitude of that peak. For {3, 4} the RMS is
            // sqrt(12.5) ≈ 3.54 and the result ≈ 1.13. An all-zero series gives 0/0 = NaN.
            return value.Max(x => Math.Abs(x)) / rms;
        }

        /// <summary>
        ///     Normalizes a value to fit between 0 and 1
        /// </summary>
        /// <param name="value">The value to linearly normalize to [0,1]</param>
        /// <param name="min">The value that will be interpreted as 0</param>
        /// <param name="max">The value that will be interpreted as 1</param>
        /// <returns> A number between 0 and 1 </returns>
        public static double GetNormalizedValue(double value, double min, double max)
        {
            if (value < min)
            {
                return 0;
            }

            if (value > max)
            {
                return 1;
            }

            // Checked after both range tests, so a degenerate range maps values at or beyond it to
            // 0 or 1 and only the exact value to 0, avoiding division by zero.
            if (min == max)
            {
                return 0;
            }

            // Example: value 15, min 10, max 20 gives 0.5.
            return (value - min) / (max - min);
        }

        /// <summary>
        ///     Normalizes a value to fit between 0.0m and 1.0m
        /// </summary>
        /// <param name="value">The value to linearly normalize to [0,1]</param>
        /// <param name="min">The value that will be interpreted as 0.0m</param>
        /// <param name="max">The value that will be interpreted as 1.0m</param>
        /// <returns> A number between 0.0m and 1.0m inclusive </returns>
        public static decimal GetNormalizedValue(decimal value, decimal min, decimal max)
        {
            if (value < min)
            {
                return 0.0m;
            }

            if (value > max)
            {
                return 1.0m;
            }

            // Checked after the range tests for the same reason as the double overload: decimal
            // division by zero would throw.
            if (min == max)
            {
                return 0.0m;
            }

            return (value - min) / (max - min);
        }

        /// <summary>
        ///     Clamps x between a and b
        /// </summary>
        /// <param name="x"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static double Clamp(double x, double a, double b)
        {
            // If a is greater than b the result is always b, because the upper bound is applied
            // last.
            return Math.Min(Math.Max(x, a), b);
        }

        /// <summary>
        ///     Clamps x between a and b
        /// </summary>
        /// <param name="x"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static decimal Clamp(decimal x, decimal a, decimal b)
        {
            return Math.Min(Math.Max(x, a), b);
        }

        /// <summary>
        ///     Clamps x between a and b
        /// </summary>
        /// <param name="x"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int Clamp(int x, int a, int b)
        {
            return Math.Min(Math.Max(x, a), b);
        }

        public static bool IsInteger(this decimal x)
        {
            // Decimal keeps its scale, but equality ignores trailing zeros, so 2.00m counts as an
            // integer.
            return Math.Round(x) == x;
        }

        /// <summary>
        ///     Returns a random number from a normal distribution.
        ///     This uses a Maclaurin series with 20 terms to calculate the error function,
        ///     but by comparing against BSD's implementation only the first ~8 significant
        ///     figures are accurate due to floating point arithmetic and addition/subtraction
        ///     of small numbers.
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        public static decimal RandomNormal(this Random g)
        {
            double u = g.NextDouble();
            // Maps the uniform sample onto [-1, 1], the interval the series is evaluated over.
            double x = 2 * u - 1;
            List<double> c = new List<double>(20) { 1 };
            double erf = 0;
            for (int n = 0; n < 20; n++)
            {
                c.Add(0);
                for (int m = 0; m < n; m++)
                {
                    // Builds the coefficients of the Maclaurin series in the summary by recurrence
                    // on all earlier terms, so c must be filled in index order starting from c[0]
                    // = 1.
                    c[n] += c[m] * c[n - 1 - m] / ((m + 1) * (2 * m + 1));
                }

                // Adds the odd-power term of degree 2n+1. Scaling x by sqrt(pi)/2 must match the
                // recurrence above, and changing the term count changes the accuracy described in
                // the summary.
                erf += (c[n] / (2 * n + 1)) * Math.Pow(Math.Sqrt(Math.PI) / 2 * x, 2 * n + 1);
            }

            return (decimal)(Math.Sqrt(2) * erf);
        }

        public static decimal RoundToSignificantFigures(decimal x, int sigFigs = 2)
        {
            if (x == decimal.Zero)
            {
                return x;
            }
            // The scale is the power of ten of the last kept digit. For 1234 with two figures,
            // floor(log10) = 3, so the scale is 10^2 = 100 and the result is 1200. A negative x
            // uses its magnitude here and keeps its sign through the division.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs((double)x))) - sigFigs + 1);
            return Math.Round(x / (decimal)scale) * (decimal)scale;
        }

        public static decimal Median(List<decimal> items)
        {
            // From Apache POI, used to calculate percentiles
            //  See http://en.wikipedia.org/wiki/Percentile

            items.Sort();
            // With an even count, n has no fraction, so the two middle items are averaged. Count 4
            // gives start 1 and averages items 1 and 2. An odd count, such as 5, takes item 2
            // alone. An empty list ends up averaging an empty range.
            decimal n = items.Count * 0.50m;
            int start = (int)Math.Floor(n);
            int loopLimit = 1;
            if (n - Math.Floor(n) < 0.1m && n >= 1)
            {
                loopLimit = 2;
                start--;
            }
            return items.GetRange(start, loopLimit).Average();
        }

        public static T Median<T>(List<T> items)
        {
            // From Apache POI, used to calculate percentiles
            //  See http://en.wikipedia.org/wiki/Percentile

            items.Sort();
            decimal n = items.Count * 0.50m;
            // No averaging is done, so an even count returns the upper of the two middle items.
            // Count 4 returns index 2.
            return items[(int)Math.Floor(n)];
        }

        public static decimal SafeToDecimal(this float s)
        {
            // Out-of-range and NaN inputs are clamped to a large sentinel instead of throwing. NaN
            // maps to the positive sentinel.
            if (float.IsNaN(s) || float.IsPositiveInfinity(s) || s > (float)decimal.MaxValue)
            {
                Trace.TraceError($"Cast to decimal failed for '{s}'");
                return SafeMaxDecimal;
            }
            if (float.IsNegativeInfinity(s) || s < (float)decimal.MinValue)
            {
                Trace.TraceError($"Cast to decimal failed for '{s}'");
                return -SafeMaxDecimal;
            }
            return (decimal)s;
        }

        public static bool Equals(decimal d1, decimal d2, decimal eps)
        {
            // Relative tolerance: two zeros are equal here, because the bound becomes 0 and
            // the comparison is inclusive.
            return Math.Abs(d1 - d2) <= Math.Max(Math.Abs(d1), Math.Abs(d2)) * eps;
        }

        public const decimal SafeMaxDecimal = 999000000000000000000m;

        public static decimal SafeToDecimal(string s)
        {
            decimal dec = SafeMaxDecimal;
            // The sentinel's sign is chosen before parsing, so it only matters when parsing fails.
            // "-inf" yields the negative sentinel, and any other unparseable text, including
            // "inf", yields the positive one. A null string throws here.
            if (s.ToLowerInvariant() == "-inf")
            {
                dec = -SafeMaxDecimal;
            }
            // The invariant culture makes "." the decimal separator regardless of the machine's
            // locale.
            if (decimal.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal parsed))
            {
                return parsed;
            }

            Trace.TraceError("Parse failed for '" + s + "'");
            return dec;
        }

        public static decimal SafeToDecimal(int s)
        {
            return s;
        }

        public static decimal SafeToDecimal(this double s)
        {
            if (double.IsNaN(s) || double.IsPositiveInfinity(s) || s > (double)decimal.MaxValue) // decimal -> double cast is also not precise enough
            {
                Trace.TraceError($"Cast to decimal failed for '{s}'");
                return SafeMaxDecimal;
            }
            if (double.IsNegativeInfinity(s) || s < (double)decimal.MinValue)
            {
                Trace.TraceError($"Cast to decimal failed for '{s}'");
                return -SafeMaxDecimal;
            }
            return (decimal)s;
        }

        public static decimal SafeToDecimal(this object o)
        {
            if (o == null)
            {
                // Null converts to zero, while any unsupported type falls through to the positive
                // sentinel.
                return 0m;
            }
            if (o is float)
            {
                return SafeToDecimal((float)o);
            }
            if (o is double)
            {
                return SafeToDecimal((double)o);
            }
            if (o is int)
            {
                return SafeToDecimal((int)o);
            }
            if (o is decimal)
            {
                return (decimal)o;
            }
            if (o is string)
            {
                return SafeToDecimal((string)o);
            }
            Trace.TraceError($"Cast to decimal failed for '{o}'");
            return SafeMaxDecimal;
        }
    }

    public class Measure : IDisposable
    {
        public Measure(string name)
        {
            _name = name;
            _start = DateTime.Now;
        }

        public void Dispose()
        {
            // Logs the end time and elapsed seconds when disposed, so a using block times exactly
            // its body.
            Trace.WriteLine($"{_name}; E={DateTime.Now}; d={(DateTime.Now - _start).TotalSeconds}");
        }

        private readonly string _name;
        private readonly DateTime _start;
    }
}
