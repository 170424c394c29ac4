/*
 * Attribute for tagging result properties for multi-year output with a display name, an id, units
 * and an extension-result flag, plus a separate marker attribute with no data. The id is either
 * the display name alone or the display name joined to a suffix, so two results can share a
 * display name and still have distinct ids.
 */
using System;
using System.Globalization;
using System.Resources;
using BelviNia.Properties;

namespace BelviNia.Model
{
    public class MultiYearResultAttribute : Attribute
    {
        #region Fields

        private static readonly ResourceManager ResourceManager = new ResourceManager("BelviNia.Properties.Resources", typeof(BelviNia.Properties.Resources).Assembly);
        private string _name;
        private string _units;
        private bool _ignore;
        private bool _extensionResult;

        #endregion
        #region Constructors

        /// <summary>
        /// Id equals the display name, so a display name of "Fuel" gives the id "Fuel".
        /// </summary>
        public MultiYearResultAttribute(string displayName, string units = "", bool extensionResult = false)
        {
            _name = displayName;
            Id = displayName;
            _units = units;
            _extensionResult = extensionResult;
        }

        /// <summary>
        /// The suffix keeps ids apart: a display name of "Cost" with the suffix "Grid" gives the id
        /// "Cost/Grid".
        /// </summary>
        public MultiYearResultAttribute(string displayName, string idsuffix, string units, bool extensionResult = false)
        {
            _name = displayName;
            Id = displayName + "/" + idsuffix;
            _units = units;
            _extensionResult = extensionResult;
        }

        /// <summary>
        /// Only the ignore flag is set; Name, Id and Units stay null.
        /// </summary>
        public MultiYearResultAttribute(bool ignore)
        {
            _ignore = ignore;
        }

        #endregion
        #region Properties

        public string Name => _name;

        public string Id { get; }

        public string Units => _units;

        public bool Ignore
        {
            get { return _ignore; }
            set { _ignore = value; }
        }

        public bool ExtensionResult
        {
            get { return _extensionResult; }
            set { _extensionResult = value; }
        }

        #endregion
        #region Private Methods

        private static string Translate(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            string localized = ResourceManager.GetString(s, CultureInfo.CurrentUICulture);
            if (string.IsNullOrEmpty(localized)) return s;
            localized = localized.Replace("$", CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
            return localized;
        }

        #endregion
    }

    /// <summary>
    /// Marker attribute with no members; only whether it is present on a property carries meaning.
    /// </summary>
    public class MultiYearResultIgnoreAttribute : Attribute
    {
        public MultiYearResultIgnoreAttribute()
        {

        }
    }
}
