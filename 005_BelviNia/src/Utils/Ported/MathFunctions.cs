using System;
using System.Collections.Generic;

namespace BelviNia.Utils.Ported
{
    /// <summary>
    /// Provides some general math functions. These functions are
    /// ported from the BRINOTIA algorithm.
    /// <remarks>
    /// Do not add functions that are used only in one model.
    /// </remarks></summary>
    public static class MathFunctions
    {
        /// <summary>
        /// Round a value to 'decimals' number of decimal places.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="value">Value to round.</param>
        /// <param name="decimals">Number of decimal places to round to.</param>
        /// <returns>Rounded value.</returns>
        public static decimal Round(decimal value, int decimals)
        {
            // Math.Pow works in double before the cast. Zero decimals gives a divisor of 1, and
            // negative decimals round to tens, hundreds and so on. Example: Round(2.345, 2) is
            // 234.5 + 0.5 = 235, truncated, then divided by 100, giving 2.35.
            decimal divisor = (decimal)Math.Pow(10, decimals);
            // Math.Truncate goes toward zero, so the sign is split to round halves away from zero.
            // Example: Round(-2.345, 2) is -234.5 - 0.5 = -235, giving -2.35.
            if (value >= 0.0000m)
            {
                return Math.Truncate(value * divisor + 0.5m) / divisor;
            }
            else
            {
                return Math.Truncate(value * divisor - 0.5m) / divisor;
            }
        }

        /// <summary>
        /// Round a value up to 'decimals' number of decimal places.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="value">Value to round.</param>
        /// <param name="decimals">Number of decimal places to round to.</param>
        /// <returns>Rounded value.</returns>
        public static decimal RoundUp(decimal value, int decimals)
        {
            decimal divisor = (decimal)Math.Pow(10, decimals);
            if (value >= 0.0000m)
            {
                // Adding 0.999999 rather than 1 keeps exact multiples where they are. At 1
                // decimal, 2.3 gives 23 + 0.999999, which truncates to 23. Any excess below
                // 0.000001 of a step is dropped, not rounded up.
                return Math.Truncate(value * divisor + 0.999999m) / divisor;
            }
            else
            {
                // For negative values "up" means away from zero, so -2.31 at 1 decimal becomes
                // -2.4.
                return Math.Truncate(value * divisor - 0.999999m) / divisor;
            }
        }

        /// <summary>
        /// Round a value to the nearest integer.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="value">Value to round.</param>
        /// <returns>Integer value.</returns>
        public static Int32 Integer(decimal value)
        {
            if (value >= 0.0000m)
            {
                // The int cast truncates toward zero, so the offset rounds halves away from zero:
                // 2.5 gives 3 and -2.5 gives -3. Values outside the int range throw
                // OverflowException.
                return (int)(value + 0.5m);
            }
            else
            {
                return (int)(value - 0.5m);
            }
        }

        /// <summary>
        /// Determine if two values are equivalent within a relative tolerance.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="tolerance">Relative tolerance (1 = 100%).</param>
        /// <returns>True if the values are equivalent, false if not.</returns>
        public static bool Equivalent(decimal value1, decimal value2, decimal tolerance = 0.0001m)
        {
            // A relative difference against zero is undefined, so when either value is zero the
            // other is compared absolutely against the tolerance.
            if (value1 == 0.0m)
            {
                return Math.Abs(value2) <= tolerance;
            }
            else if (value2 == 0.0m)
            {
                return Math.Abs(value1) <= tolerance;
            }
            else
            {
                // The difference is relative to value1, so the argument order matters a little:
                // (100, 101) gives 0.01, while (101, 100) gives about 0.0099.
                return Math.Abs((value1 - value2) / value1) <= tolerance;
            }
        }

        /// <summary>
        /// Determine if value is a multiple of factor.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// <para>(5) is a multiple of (0.5) -> TRUE</para>
        /// <para>(5) is a multiple of (0.75) -> FALSE</para>
        /// </remarks>
        /// <param name="value">Dividend.</param>
        /// <param name="factor">Divisor.</param>
        /// <returns>True if the value is a multiple of the factor, false if not.</returns>
        public static bool IsMultiple(decimal value, decimal factor)
        {
            // A zero factor throws DivideByZeroException. Example: 5 / 0.75 = 6.67 rounds to 7,
            // and 7 × 0.75 = 5.25 is 5% away from 5, so the result is false.
            decimal multiple = factor * MathFunctions.Round(value / factor, 0);
            return MathFunctions.Equivalent(value, multiple, 0.000001m);
        }

        /// <summary>
        /// Determine the clever extrema for a given min-max range, linear or
        /// logarithmic.
        /// </summary>
        /// <param name="min">Lowest value.</param>
        /// <param name="max">Highest value.</param>
        /// <param name="cleverMin">Clever minimum.</param>
        /// <param name="cleverMax">Clever maximum.</param>
        /// <param name="logarithmic">
        /// <para>True for a logarithmic (log10) scale.</para>
        /// <para>False for linear (default).</para>
        /// </param>
        /// <param name="divisions">
        /// Number of divisions (gridlines) that the clever extrema should fall on (-1).
        /// <para>This parameter is ignored if logarithmic is true.</para>
        /// </param>
        /// <remarks>See also: DetermineCleverExtremaLinear, DetermineCleverExtremaLogarithmic.</remarks>
        public static void DetermineCleverExtrema(decimal min, decimal max, out decimal cleverMin, out decimal cleverMax, bool logarithmic = false, int divisions = -1)
        {
            if (logarithmic)
            {
                MathFunctions.DetermineCleverExtremaLogarithmic(min, max, out cleverMin, out cleverMax);
            }
            else
            {
                MathFunctions.DetermineCleverExtremaLinear(min, max, out cleverMin, out cleverMax, divisions);
            }
        }

        /// <summary>
        /// Determine the clever extrema for a given min-max range, on a linear
        /// scale.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="min">Lowest value.</param>
        /// <param name="max">Highest value.</param>
        /// <param name="cleverMin">Clever minimum.</param>
        /// <param name="cleverMax">Clever maximum.</param>
        /// <param name="divisions">
        /// Number of divisions (gridlines) that the clever extrema should fall on (-1).
        /// </param>
        /// <remarks>This function is used for the DetermineCleverExtrema function.</remarks>
        public static void DetermineCleverExtremaLinear(decimal min, decimal max, out decimal cleverMin, out decimal cleverMax, int divisions = -1)
        {
            // A zero-width range gets widened so that later divisions are non-zero. Example: min =
            // max = 4 becomes 2..6, and -4 becomes -6..-2.
            if (MathFunctions.Equivalent(min, max, 0.0001m))
            {
                if (MathFunctions.Equivalent(min, 0.0m, 0.0001m))
                {
                    // A range at zero becomes min..1, with min kept at its near-zero value.
                    max = 1.0m;
                }
                else if (min > 0.0m)
                {
                    max = 1.5m * min;
                    min = min / 2.0m;
                }
                else
                {
                    min = 1.5m * min;
                    max = max / 2.0m;
                }
            }
            decimal majorDivision;
            MathFunctions.DetermineDivisions(min, max, out majorDivision, out _, divisions);
            decimal extremaMin, extremaMax;
            if (min >= 0.0m)
            {
                // For min ≥ 0 the cast floors min to a multiple of the division: 13 with a
                // division of 5 gives 10.
                extremaMin = majorDivision * (int)(min / majorDivision);
            }
            else
            {
                // For negative min this always steps one division further down, even when min is
                // already a multiple: -10 with a division of 5 gives -15.
                extremaMin = majorDivision * -((int)(-min / majorDivision) + 1);
            }
            if (MathFunctions.IsMultiple(max, majorDivision))
            {
                extremaMax = max;
            }
            else
            {
                // A max that is not a multiple moves to the next multiple up: 13 with a division
                // of 5 gives 15.
                extremaMax = majorDivision * (1 + (int)(max / majorDivision));
            }
            // The widened range can yield a different major division, so both ends are snapped
            // again to the new grid.
            MathFunctions.DetermineDivisions(extremaMin, extremaMax, out majorDivision, out _, divisions);
            if (MathFunctions.IsMultiple(extremaMin, majorDivision))
            {
                cleverMin = extremaMin;
            }
            else
            {
                if (extremaMin >= 0.0m)
                {
                    cleverMin = majorDivision * (int)(extremaMin / majorDivision);
                }
                else
                {
                    // Integer division truncates toward zero, so the -1 moves a negative value to
                    // the next lower multiple.
                    cleverMin = majorDivision * ((int)(extremaMin / majorDivision) - 1);
                }
            }
            if (MathFunctions.IsMultiple(extremaMax, majorDivision))
            {
                cleverMax = extremaMax;
            }
            else
            {
                cleverMax = majorDivision * (1 + (int)(extremaMax / majorDivision));
            }
        }

        /// <summary>
        /// Determine the clever extrema for a given min-max range, on a usually
        /// base-10 logarithmic scale.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="min">Lowest value.</param>
        /// <param name="max">Highest value.</param>
        /// <param name="cleverMin">Clever minimum.</param>
        /// <param name="cleverMax">Clever maximum.</param>
        /// <remarks>This function is used for the DetermineCleverExtrema function.</remarks>
        public static void DetermineCleverExtremaLogarithmic(decimal min, decimal max, out decimal cleverMin, out decimal cleverMax)
        {
            int logFactorMin;
            int logFactorMax;
            // The logarithm is undefined for min ≤ 0, so that case uses decade 0 (cleverMin 1).
            // For min between 0 and 10 one decade below is taken: 5 gives log 0.69, then 0 - 1 =
            // -1, so cleverMin is 0.1.
            if (min > 10.0m)
            {
                logFactorMin = (int)Math.Log10((double)min);
            }
            else if (min > 0.0m)
            {
                logFactorMin = (int)Math.Log10((double)min) - 1;
            }
            else
            {
                logFactorMin = 0;
            }
            if (max > 10.0m)
            {
                logFactorMax = (int)Math.Log10((double)max);
                // A max above 10 moves up to the next power of ten unless it already is one: 250
                // gives 1000, and 1000 stays 1000.
                if (!Equivalent((decimal)(System.Math.Pow(10, (int)Math.Log10((double)max))), max, 0.0001m))
                {
                    logFactorMax++;
                }
            }
            else
            {
                logFactorMax = (int)Math.Log10((double)max);
                if (max > 1.0m && !Equivalent((decimal)(System.Math.Pow(10, logFactorMax)), max, 0.0001m))
                {
                    logFactorMax++;
                }
            }
            // This ensures cleverMax is at least one decade above cleverMin, so the axis is never
            // empty.
            if (logFactorMax <= logFactorMin)
            {
                logFactorMax = logFactorMin + 1;
            }
            cleverMin = (decimal)System.Math.Pow(10, logFactorMin);
            cleverMax = (decimal)System.Math.Pow(10, logFactorMax);
        }

        /// <summary>
        /// Determine the number of bins for drawing a PDF, within a min-max range, where the
        /// number of bins must be between minimumBins and maximumBins.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="min">Lowest value.</param>
        /// <param name="max">Highest value.</param>
        /// <param name="minimumBins">Minimum number of bins.</param>
        /// <param name="maximumBins">Maximum number of bins.</param>
        /// <returns>The "clever" number of bins.</returns>
        public static int DetermineBins(decimal min, decimal max, int minimumBins, int maximumBins)
        {
            // Determine major division (equal to gridline divisions). 
            decimal majorDivision, minorDivision;
            // The bin count comes from the minor division. Example: 0..100 gives a major division
            // of 20 and a minor division of 10, so 10 bins.
            MathFunctions.DetermineDivisions(min, max, out majorDivision, out minorDivision);
            int numberOfBins = (int)MathFunctions.Round((max - min) / minorDivision, 0);
            if (numberOfBins < 1)
            {
                // A count of zero is replaced by 4, which keeps the doubling loop below from
                // spinning on zero.
                numberOfBins = 4;
            }

            // If the number of bins is less than the minimum required move to a 
            // power of two (desirable for steady-state optimization algorithm)
            if (numberOfBins < minimumBins)
            {
                // Doubling or halving keeps the count a power-of-two multiple of the base. Halving
                // can drop below the minimum, so the range is checked again afterwards.
                while (numberOfBins < minimumBins)
                {
                    numberOfBins = numberOfBins * 2;
                }
            }
            else if (numberOfBins > maximumBins)
            {
                while (numberOfBins > maximumBins)
                {
                    numberOfBins = numberOfBins / 2;
                }
            }
            if (minimumBins <= numberOfBins && numberOfBins <= maximumBins)
            {
                return numberOfBins;
            }
            else
            {
                //The function above using minor division failed, use an alternative algorithm to determine the number of bins
                numberOfBins = (int)MathFunctions.Round((max - min) / majorDivision, 0);
                if (numberOfBins < minimumBins)
                {
                    while (numberOfBins > 0 && numberOfBins < minimumBins)
                    {
                        numberOfBins = numberOfBins * 2;
                    }
                }
                else if (numberOfBins > maximumBins)
                {
                    while (numberOfBins > maximumBins)
                    {
                        numberOfBins = numberOfBins / 2;
                    }
                }
                if (minimumBins <= numberOfBins && numberOfBins <= maximumBins)
                {
                    return numberOfBins;
                }
                else
                {
                    //Unable to determine an optimal number of bins, simply use the minimum
                    numberOfBins = minimumBins;
                    return numberOfBins;
                }
            }
        }

        /// <summary>
        /// Determine the major and minor divisions for a min-max range.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="min">Lowest value.</param>
        /// <param name="max">Highest value.</param>
        /// <param name="majorDivision">Amount of major division (grid lines).</param>
        /// <param name="minorDivision">Amount of minor division (grid lines).</param>
        /// <param name="divisions">Number of divsisions (grid lines).</param>
        /// <remarks>This function is used for the DetermineCleverExtremaLinear function.</remarks>
        public static void DetermineDivisions(decimal min, decimal max, out decimal majorDivision, out decimal minorDivision, int divisions = -1)
        {
            // A zero-width range is widened by 10 so that the order and the divisions are defined.
            if (min == 0 && max == 0)
            {
                max = 10;
            }
            else if (max == min)
            {
                max = min + 10;
            }
            decimal totalDist = max - min;
            // divisionDist is the decade of the span: a span of 250 gives 100.
            decimal divisionDist = (decimal)Math.Pow(10, DetermineOrder(totalDist));
            if (divisions > 0)
            {
                // With a fixed division count, the step is span / decade / divisions rounded up to
                // a tenth of a decade. Example: a span of 100 with 3 divisions gives 0.333,
                // rounded up to 0.4, so the major division is 40.
                majorDivision = divisionDist * RoundUp(totalDist / divisionDist / divisions, 1); ;
                minorDivision = majorDivision;
                return;
            }
            // A range of about 0..3600 gets fixed gridlines every 300 with minor ones every 100.
            if (0 <= min && min <= 10 && 3590 <= max && max <= 3600)
            {
                majorDivision = 300M;
                minorDivision = 100M;
                return;
            }
            // This is the span as a percentage of its decade: a span of 100 in decade 100 gives
            // 100, so majorDiv1 (five divisions) is 20 and majorDiv2 (four divisions) is 25.
            decimal adjMinorDiv = 100M * totalDist / divisionDist;
            decimal majorDiv1 = adjMinorDiv / 5.0M;
            decimal majorDiv2 = adjMinorDiv / 4.0M;
            decimal majorDiv3;
            decimal minorDiv3;
            // When both ends are multiples of 40, a majorDiv2 of exactly 30, 40, 60 or 80 percent
            // is used as is.
            if ((IsMultiple(min, 40.0M)) && (IsMultiple(max, 40.0M)))
            {
                if (majorDiv2 == 30 || majorDiv2 == 40 || majorDiv2 == 60 || majorDiv2 == 80)
                {
                    majorDiv3 = majorDiv2;
                    minorDiv3 = 10.0M;
                }
                else if (majorDiv1 < 30.0M)
                {
                    majorDiv3 = 20.0M;
                    minorDiv3 = 10.0M;
                }
                else if (majorDiv1 == 30.0M)
                {
                    majorDiv3 = 50.0M;
                    minorDiv3 = 10.0M;
                }
                else if (majorDiv1 < 40.0M)
                {
                    majorDiv3 = 40.0M;
                    minorDiv3 = 10.0M;
                }
                else if (majorDiv1 < 75.0M)
                {
                    majorDiv3 = 50.0M;
                    minorDiv3 = 10.0M;
                }
                else if (majorDiv1 < 150.0M)
                {
                    majorDiv3 = 100.0M;
                    minorDiv3 = 50.0M;
                }
                else
                {
                    majorDiv3 = 200.0M;
                    minorDiv3 = 50.0M;
                }
            }
            else if (majorDiv1 < 30.0M)
            {
                majorDiv3 = 20.0M;
                minorDiv3 = 10.0M;
            }
            else if (majorDiv1 == 30.0M)
            {
                majorDiv3 = 50.0M;
                minorDiv3 = 10.0M;
            }
            else if (majorDiv1 < 40.0M)
            {
                majorDiv3 = 40.0M;
                minorDiv3 = 10.0M;
            }
            else if (majorDiv1 < 75.0M)
            {
                majorDiv3 = 50.0M;
                minorDiv3 = 10.0M;
            }
            else if (majorDiv1 < 150.0M)
            {
                majorDiv3 = 100.0M;
                minorDiv3 = 50.0M;
            }
            else
            {
                majorDiv3 = 200.0M;
                minorDiv3 = 50.0M;
            }
            // This converts the percentage back to value units: 20% of a 100 decade is 20.
            majorDivision = majorDiv3 * divisionDist / 100;
            minorDivision = minorDiv3 * divisionDist / 100;
        }


        /// <summary>
        /// Determine the scientific-notation power which corresponds to a particular
        /// floating-point number.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// <para>Example: 230.5 -> order is 2, since 230.5 is 2.305e2</para>
        /// <para>Example: 0.000128 -> order is -4, since 0.000128 is 1.280e-4</para>
        /// </remarks>
        /// <param name="value">Number.</param>
        /// <param name="ignoreLeadingOne">If true, numbers of the form 1.xxx return order--1.</param>
        /// <returns>Order of number (scientific notation power).</returns>
        public static int DetermineOrder(decimal value, bool ignoreLeadingOne = false)
        {
            decimal magnitude = Math.Abs(value);
            // Zero returns order 0, and magnitudes below 1e-15 are clamped to -15 before Log10
            // would be needed.
            if (value == 0.0m)
            {
                return 0;
            }
            else if (magnitude < 1e-15m)
            {
                return -15;
            }
            else
            {
                decimal logFactor = (decimal)Math.Log10((double)magnitude);
                int order = (int)Math.Truncate(logFactor);
                // Truncation goes toward zero, so a negative non-integer log needs one less. For
                // 0.000128 the log is -3.89, which truncates to -3 and is then corrected to -4.
                if (logFactor < 0 && logFactor < order)
                {
                    order--;
                }
                if (!ignoreLeadingOne)
                {
                    return order;
                }
                else
                {
                    // Example: 150 has order 2 and leading digit 1, so it returns 1.
                    int leadingDigit = (int)Math.Truncate((double)System.Math.Abs(value) / System.Math.Pow(10, order));
                    if (leadingDigit == 1)
                    {
                        return order - 1;
                    }
                    else
                    {
                        return order;
                    }
                }
            }
        }

        /// <summary>
        /// Interpolate a y-value from an x value, given a list of (x,y)-values.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="xs">List of x-values.</param>
        /// <param name="ys">List of y-values (corresponding to the x-values).</param>
        /// <param name="x">Actual x value which will be used to interpolate a y value.</param>
        /// <returns>y which corresponds to x value along the (xs,ys)-data.</returns>
        public static decimal Interpolate(IList<decimal> xs, IList<decimal> ys, decimal x)
        {
            int n = xs.Count;
            decimal epsi = 0.00001m;
            if (n > 1)
            {
                int jj, j2;
                ArrayFunctions.Search(xs, x, out jj, out j2);
                // Nearly equal x values would divide by a tiny gap, so their y values are averaged
                // instead.
                if (xs[j2] - xs[jj] < epsi)
                {
                    return (ys[j2] + ys[jj]) / 2;
                }
                else
                {
                    // This is linear between xs[jj] and xs[j2]. With xs 0, 10 and ys 0, 100, x =
                    // 2.5 gives a factor of 0.25 and a result of 25.
                    decimal interFactor = (x - xs[jj]) / (xs[j2] - xs[jj]);
                    return (Decimal.One - interFactor) * ys[jj] + interFactor * ys[j2];
                }
            }
            else if (n == 1)
            {
                // With one point, the line runs through the origin: xs 2 and ys 10 at x = 3 gives
                // 15. If either coordinate is zero, ys[0] is returned as a constant.
                if (xs[0] * ys[0] == 0)
                {
                    return ys[0];
                }
                else
                {
                    return x / xs[0] * ys[0];
                }
            }
            else
            {
                // An empty list returns -10, not an exception.
                return -10;
            }
        }

        /// <summary>
        /// Interpolate a y-value from an x value, given a list of (x,y)-values.
        /// </summary>
        /// <remarks>
        /// Algorithm originally from BRINOTIA.
        /// </remarks>
        /// <param name="xs">List of x-values.</param>
        /// <param name="ys">List of y-values (corresponding to the x-values).</param>
        /// <param name="x">Actual x value which will be used to interpolate a y value.</param>
        /// <returns>y which corresponds to x value along the (xs,ys)-data.</returns>
        public static decimal Interpolate(IList<int> xs, IList<decimal> ys, int x)
        {
            int n = xs.Count;
            decimal epsi = 0.00001m;
            if (n > 1)
            {
                int jj, j2;
                ArrayFunctions.Search(xs, x, out jj, out j2);
                // Integer x values closer than epsi are equal, so this branch applies only when
                // the two bracket x values coincide.
                if (xs[j2] - xs[jj] < epsi)
                {
                    return (ys[j2] + ys[jj]) / 2;
                }
                else
                {
                    decimal interFactor = (decimal)(x - xs[jj]) / (xs[j2] - xs[jj]);
                    return (Decimal.One - interFactor) * ys[jj] + interFactor * ys[j2];
                }
            }
            else if (n == 1)
            {
                if (xs[0] * ys[0] == 0)
                {
                    return ys[0];
                }
                else
                {
                    return (decimal)x / xs[0] * ys[0];
                }
            }
            else
            {
                return -10;
            }
        }
    }
}
