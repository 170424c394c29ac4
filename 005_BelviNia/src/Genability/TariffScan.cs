using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Genability.Model.Tariff;

namespace BelviNia.Genability
{
    /// <summary>
    /// Helpers that look through a tariff's rates and properties for the property screens.
    /// </summary>
    public static class TariffScan
    {
        /// <summary>
        /// Parts of property key names that are never asked as questions: the usage quantities
        /// (energy and demand) come from the simulation, not from the user. A property whose key
        /// contains one of them is marked NotUsed by the property screens.
        /// </summary>
        public static IReadOnlyList<string> KeyNameIgnore { get; } = new[] { "consumption", "demand" };

        /// <summary>
        /// Expands an "Any" answer of an applicability property into the values the rates filter on:
        /// the distinct ApplicabilityValue of the bands of every rate whose ApplicabilityKey is
        /// <paramref name="keyName"/>, joined with commas (the multiple-choice form of PropertyValue).
        /// Returns null, meaning "leave the value as it is", when the value is not "Any" or no rate
        /// band gives a value.
        /// </summary>
        public static string GetApplicabilityValues(IEnumerable<TariffRate> rates, string keyName, string propertyValue)
        {
            if (rates == null || string.IsNullOrEmpty(keyName) ||
                !string.Equals(propertyValue?.Trim(), "Any", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var values = rates
                .Where(rate => rate.ApplicabilityKey == keyName && rate.RateBands != null)
                .SelectMany(rate => rate.RateBands)
                .Select(band => band.ApplicabilityValue)
                .Where(value => !string.IsNullOrEmpty(value))
                .Distinct()
                .ToList();

            return values.Count == 0 ? null : string.Join(",", values);
        }
    }
}
