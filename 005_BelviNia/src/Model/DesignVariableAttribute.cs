using System;
using System.Globalization;
using System.Resources;
using BelviNia.Model.Optimization;

namespace BelviNia.Model
{
    /// <summary>
    /// Marks a Variable property as a sensitivity or optimization input, so the variable scan picks
    /// it up. Name, abbreviation and unit are resource keys or plain text; they are translated when
    /// assigned, and a "$" becomes the current currency symbol.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DesignVariableAttribute : Attribute
    {
        #region Fields

        private static readonly ResourceManager ResourceManager = new ResourceManager("BelviNia.Properties.Resources", typeof(BelviNia.Properties.Resources).Assembly);
        private string _displayName;
        private string _displayAbbreviation;
        private string _unit;

        #endregion
        #region Constructors

        public DesignVariableAttribute(DecisionKind kind, string name, string abbreviation = "", string unit = "")
        {
            Kind = kind;
            DisplayName = name;
            // Without an abbreviation the name is used, as for the multi-year variables.
            DisplayAbbreviation = string.IsNullOrEmpty(abbreviation) ? name : abbreviation;
            Unit = unit;
        }

        #endregion
        #region Properties

        public DecisionKind Kind { get; }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = Translate(value); }
        }

        public string DisplayAbbreviation
        {
            get { return _displayAbbreviation; }
            set { _displayAbbreviation = Translate(value); }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = Translate(value); }
        }

        /// <summary>
        /// A deprecated variable is still scanned, but the editors flag it with the tooltip.
        /// </summary>
        public bool Deprecated { get; set; }

        public string DeprecatedToolTip { get; set; } = "";

        #endregion
        #region Private Methods

        private static string Translate(string s)
        {
            if (string.IsNullOrEmpty(s)) return string.Empty;
            string localized = null;
            try
            {
                localized = ResourceManager.GetString(s, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
            }
            if (string.IsNullOrEmpty(localized)) localized = s;
            return localized.Replace("$", CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
        }

        #endregion
    }
}
