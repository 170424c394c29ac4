/*
 * Formats numbers and Quantity values through SignificantDigits. The first letter of the format
 * string sets the style and the rest sets the digit count, and quantities get their unit text
 * appended.
 */
using System;
using BelviNia.Model.Results;

namespace BelviNia.Utils
{
    public class HomerNumberFormatter : IFormatProvider, ICustomFormatter
    {
        public static readonly double ZeroThreshold = 0.000001;

        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }

            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Only calls that pass this same instance as provider are formatted; Equals is not
            // overridden, so this compares references. Returning null makes string formatting fall
            // back to its default handling.
            if (!Equals(formatProvider))
            {
                return null;
            }

            if (arg == null)
            {
                return string.Empty;
            }

            if (arg is string)
            {
                return arg.ToString();
            }

            if (string.IsNullOrEmpty(format))
            {
                format = "N3";
            }

            double value;
            if (arg is Quantity units)
            {
                value = Convert.ToDouble(units.Value);
            }
            else
            {
                try
                {
                    value = Convert.ToDouble(arg);
                }
                catch
                {
                    return arg.ToString();
                }
            }

            var formatWithoutModifier = format.Substring(0, 1).ToUpper();
            // Example: "f2" gives style "F" with 2 digits, "N" alone gives 3, "N0" is raised to 1
            // below, and "Nx" throws.
            if (!int.TryParse(format.Length > 1 ? format.Substring(1, format.Length - 1) : "3", out var significantDigits))
            {
                throw new FormatException("Could not parse format string.");
            }

            if (significantDigits < 1)
            {
                significantDigits = 1;
            }

            return arg is Quantity
                ? SignificantDigits.ToString(value, significantDigits, formatWithoutModifier) + " " + ((Quantity)arg).Units
                : SignificantDigits.ToString(value, significantDigits, formatWithoutModifier);
        }
    }
}
