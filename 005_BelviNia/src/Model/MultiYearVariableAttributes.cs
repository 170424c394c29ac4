/*
 * Attribute that marks a MultiYearVariable property for MultiYearVariableHelper and gives it a
 * display name and abbreviation, both translated through the resources when they are set. A
 * companion marker attribute makes the helper skip a property and everything below it.
 */
using System;
using System.Globalization;
using System.Resources;
using BelviNia.Properties;
using BelviNia.Utils;

namespace BelviNia.Model
{
    using Utils;

    public class MultiYearVariableAttribute : Attribute
    {
        #region Fields

        private static readonly ResourceManager ResourceManager = new ResourceManager("BelviNia.Properties.Resources", typeof(BelviNia.Properties.Resources).Assembly);

        private string _displayName;
        private string _displayAbbreviation;
        #endregion

        #region Constructors

        public MultiYearVariableAttribute(string displayName = "", string displayAbbreviation = "")
        {
            DisplayName = displayName;
            // An empty abbreviation falls back to the untranslated display name, which the setter
            // then translates.
            DisplayAbbreviation = string.IsNullOrEmpty(displayAbbreviation) ? displayName : displayAbbreviation;
        }
        #endregion
        #region Properties

        public string DisplayName
        {
            get { return _displayName; }
            // Translation runs in the setter, so the stored text follows the UI culture active
            // when the attribute instance is built.
            set { _displayName = Translate(value); }
        }

        public string DisplayAbbreviation
        {
            get { return _displayAbbreviation; }
            set { _displayAbbreviation = Translate(value); }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Looks up the text as a resource key under the current UI culture and falls back to the
        /// key itself; only resource text gets "$" replaced by the current culture's currency
        /// symbol.
        /// </summary>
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
    /// MultiYearVariableHelper checks for this marker before anything else, so a marked property
    /// and everything reachable through it are skipped.
    /// </summary>
    public class MultiYearVariableIgnoreAttribute : Attribute
    {
        public MultiYearVariableIgnoreAttribute()
        {

        }
    }

}
