using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// The currency a problem's money figures are in: the ISO 4217 code and the symbol shown. A
    /// value type, so a problem read from a file without one holds a currency with a null code,
    /// which the problem replaces with the current culture's currency.
    /// </summary>
    [DataContract(Namespace = "")]
    public struct Currency : IEquatable<Currency>
    {
        /// <summary>
        /// One known currency, as listed by the .NET cultures.
        /// </summary>
        public class CurrencyInfo
        {
            public CurrencyInfo(string code, string symbol, string englishName)
            {
                Code = code;
                Symbol = symbol;
                EnglishName = englishName;
            }

            public string Code { get; }
            public string Symbol { get; }
            public string EnglishName { get; }

            public override string ToString() => $"{Code} ({Symbol}) {EnglishName}";
        }

        private static readonly Lazy<IReadOnlyDictionary<string, CurrencyInfo>> LazyCurrencies =
            new Lazy<IReadOnlyDictionary<string, CurrencyInfo>>(BuildCurrencies);

        /// <summary>
        /// A currency by its code, with the symbol the currency list gives it (the code itself for an
        /// unknown code).
        /// </summary>
        public Currency(string code)
            : this(code, code != null && Currencies.TryGetValue(code, out var info) ? info.Symbol : code)
        {
        }

        public Currency(string code, string symbol)
        {
            Code = code;
            Symbol = symbol;
        }

        [DataMember]
        public string Code { get; private set; }

        [DataMember]
        public string Symbol { get; private set; }

        /// <summary>
        /// True when the code is missing or is not the currency of any known culture, for example
        /// when the currency was taken from the invariant culture.
        /// </summary>
        public bool Invalid => string.IsNullOrWhiteSpace(Code) || !Currencies.ContainsKey(Code);

        /// <summary>
        /// Every currency of the specific cultures, by ISO code. The symbol is the one used by the
        /// first culture (by name) that has the currency.
        /// </summary>
        public static IReadOnlyDictionary<string, CurrencyInfo> Currencies => LazyCurrencies.Value;

        /// <summary>
        /// The currency of the current culture's region. A culture without a region (invariant or
        /// neutral) gives a currency with an empty code, which reads as Invalid.
        /// </summary>
        public static Currency FromCurrentCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            var symbol = culture.NumberFormat.CurrencySymbol;
            try
            {
                if (culture.IsNeutralCulture || culture.Equals(CultureInfo.InvariantCulture))
                {
                    return new Currency(string.Empty, symbol);
                }
                var region = new RegionInfo(culture.Name);
                return new Currency(region.ISOCurrencySymbol, symbol);
            }
            catch (ArgumentException)
            {
                return new Currency(string.Empty, symbol);
            }
        }

        /// <summary>
        /// A copy of the current culture whose currency symbol is the given currency's, so money
        /// is formatted in the problem's currency while numbers and dates keep the user's format.
        /// An invalid currency leaves the symbol as it is.
        /// </summary>
        public static CultureInfo GetCurrentUpdateCulture(Currency currency)
        {
            var culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            if (!currency.Invalid && !string.IsNullOrEmpty(currency.Symbol))
            {
                culture.NumberFormat.CurrencySymbol = currency.Symbol;
            }
            return culture;
        }

        private static IReadOnlyDictionary<string, CurrencyInfo> BuildCurrencies()
        {
            var result = new Dictionary<string, CurrencyInfo>();
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.Name, StringComparer.Ordinal))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }
                var code = region.ISOCurrencySymbol;
                if (string.IsNullOrWhiteSpace(code) || result.ContainsKey(code))
                {
                    continue;
                }
                result.Add(code, new CurrencyInfo(code, culture.NumberFormat.CurrencySymbol, region.CurrencyEnglishName));
            }
            return result;
        }

        public bool Equals(Currency other) => Code == other.Code && Symbol == other.Symbol;

        public override bool Equals(object obj) => obj is Currency other && Equals(other);

        public override int GetHashCode() => ((Code ?? "").GetHashCode() * 397) ^ (Symbol ?? "").GetHashCode();

        public static bool operator ==(Currency left, Currency right) => left.Equals(right);

        public static bool operator !=(Currency left, Currency right) => !left.Equals(right);

        public override string ToString() => Code ?? string.Empty;
    }
}
