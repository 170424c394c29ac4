using System;
using System.Globalization;

namespace BelviNia.Utils
{
    /// <summary>
    /// Number formatting to a count of significant digits rather than of decimals.
    /// </summary>
    public static class SignificantDigits
    {
        /// <summary>
        /// Rounds the value to the given number of significant digits and formats it in the style
        /// named by the one-letter format: "N" (grouped) and "F" show just the decimals those
        /// digits need, so 1234.5 with 3 digits gives "1,230" and 0.012345 gives "0.0123"; "E"
        /// gives scientific notation with that many digits, "G" the general format, "P" a
        /// percentage, "C" currency. Values within HomerNumberFormatter.ZeroThreshold of zero are
        /// shown as zero.
        /// </summary>
        public static string ToString(double value, int significantDigits, string format)
        {
            var culture = CultureInfo.CurrentCulture;
            if (significantDigits < 1) significantDigits = 1;
            var style = string.IsNullOrEmpty(format) ? "N" : format.Substring(0, 1).ToUpperInvariant();

            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return value.ToString(culture);
            }

            switch (style)
            {
                case "E":
                    return value.ToString("E" + (significantDigits - 1), culture);
                case "G":
                    return value.ToString("G" + significantDigits, culture);
                case "P":
                    return Format(value * 100, significantDigits, "N", culture) + culture.NumberFormat.PercentSymbol;
                case "C":
                case "N":
                case "F":
                    return Format(value, significantDigits, style, culture);
                default:
                    return Format(value, significantDigits, "N", culture);
            }
        }

        private static string Format(double value, int significantDigits, string style, CultureInfo culture)
        {
            if (Math.Abs(value) < HomerNumberFormatter.ZeroThreshold)
            {
                return 0.0.ToString(style + "0", culture);
            }

            var magnitude = (int)Math.Floor(Math.Log10(Math.Abs(value)));
            var decimals = significantDigits - 1 - magnitude;
            double rounded;
            if (decimals >= 0)
            {
                rounded = Math.Round(value, Math.Min(decimals, 15), MidpointRounding.AwayFromZero);
            }
            else
            {
                var scale = Math.Pow(10, -decimals);
                rounded = Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale;
            }

            // Rounding can add a digit (9.99 to 10.0), which needs one decimal less.
            if (rounded != 0)
            {
                var newMagnitude = (int)Math.Floor(Math.Log10(Math.Abs(rounded)));
                if (newMagnitude > magnitude)
                {
                    decimals--;
                }
            }

            return rounded.ToString(style + Math.Max(0, Math.Min(decimals, 15)), culture);
        }
    }
}
