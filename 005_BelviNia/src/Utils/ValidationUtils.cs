/*
 * Validation helpers that fit the ValueChecker shape used by Variable. Each returns an empty list
 * when the value passes. Otherwise it returns a one-item list holding a message built from a
 * resource format string, with name and the limits filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Properties;

namespace BelviNia.Utils
{
    public static class ValidationUtils
    {
        /// <summary>
        /// Inclusive bound: value equal to min passes.
        /// </summary>
        public static List<string> CheckMin(decimal value, decimal min, string name = "")
        {
            if (value >= min) return new List<string>();
            return new List<string>() { string.Format(Resources.ValidationUtils_CheckMin_Error, name, min) };
        }

        public static List<string> CheckMax(decimal value, decimal max, string name = "")
        {
            if (value <= max) return new List<string>();
            return new List<string>() { string.Format(Resources.ValidationUtils_CheckMax_Error, name, max) };
        }

        /// <summary>
        /// An extension method on decimal. Inclusive at both ends: with min 0 and max 10, 10 passes
        /// and 10.1 fails.
        /// </summary>
        public static List<string> CheckMinMax(this decimal value, decimal min, decimal max, string name = "", string additionalMessage = "")
        {
            var errorMessage = new List<string>() { string.Format(Resources.ValidationUtils_CheckMinMax_Error, name, min, max) };
            if (additionalMessage.Any())
            {
                // Example: additionalMessage "See help" turns the message into "<message>. See
                // help".
                errorMessage[0] += ". " + additionalMessage;
            }

            if (value >= min && value <= max) return new List<string>();
            return errorMessage;
        }

        /// <summary>
        /// The strict checks reject equality too: CheckMinStrict(0, 0) fails.
        /// </summary>
        public static List<string> CheckMinStrict(decimal value, decimal min, string name = "") => value > min ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckMinStrict_Error, name, min) };

        public static List<string> CheckMaxStrict(decimal value, decimal max, string name = "") => value < max ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckMaxStrict_Error, name, max) };

        public static List<string> CheckMinMaxStrict(decimal value, decimal min, decimal max, string name = "") => value > min && value < max ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckMinMaxStrict_Error, name, min, max) };

        public static List<string> CheckNotEqual(decimal value, decimal neq, string name = "") => value != neq ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckNotEqual_Error, name, neq) };

        /// <summary>
        /// On failure, the allowed values are listed in the message, separated by ", ".
        /// </summary>
        public static List<string> CheckEqualAny(decimal value, List<decimal> possibleValues, string name = "") => possibleValues.Any(v => value == v) ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckEqualAny_Error, name, string.Join(", ", possibleValues)) };

        /// <summary>
        /// Compares with Math.Floor, so -3 passes and -2.5 fails, since its floor is -3.
        /// </summary>
        public static List<string> CheckWholeNumber(decimal value, string name = "") => value == Math.Floor(value) ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckWholeNumber_Error, name) };

        /// <summary>
        /// An empty sequence passes, because All is true when there is nothing to check.
        /// </summary>
        public static List<string> CheckWholeNumber(IEnumerable<decimal> value, string name = "") => value.All(x => x == Math.Floor(x)) ? new List<string>() : new List<string>() { string.Format(Resources.ValidationUtils_CheckWholeNumber_Error, name) };

        /// <summary>
        /// This message is a fixed English format string, not a resource.
        /// </summary>
        public static List<string> CheckNullOrWhitespace(string value, string name = "")
            => string.IsNullOrWhiteSpace(value) ? new List<string>() { string.Format("The {0} must be completed", name) } : new List<string>();
    }
}
