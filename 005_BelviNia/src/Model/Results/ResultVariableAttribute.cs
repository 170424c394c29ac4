/*
 * Marks summary properties as result variables and carries their display metadata. Name, Unit and
 * Group are translated in their setters, at construction or named-argument assignment, through the
 * assembly's resources for the current UI culture.
 */
using System;
using System.Globalization;
using System.Resources;
using BelviNia.Properties;

namespace BelviNia.Model.Results
{
    public class ResultVariableAttribute : Attribute
    {
        public ResultVariableAttribute(string name)
        {
            Name = name;
            Unit = "";
            Group = "";
            Format = "N3";
            IsVisible = true;
            IsBaseCaseRequired = false;
        }

        private string _name;
        public string Name
        {
            get => _name;
            set => _name = Translate(value);
        }

        private string _unit;
        public string Unit
        {
            get => _unit;
            set => _unit = Translate(value);
        }

        private string _group;
        public string Group
        {
            get => _group;
            set => _group = Translate(value);
        }

        public string Format { get; set; }
        public bool IsBaseCaseRequired { get; set; }
        public string RequiredModule { get; set; }
        public string ExcludedInModule { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// Blank input becomes empty. Otherwise the string is a resource key that falls back to
        /// itself when no resource exists, and each "$" then becomes the current culture's currency
        /// symbol, so "$/kWh" reads "€/kWh" under a euro culture.
        /// </summary>
        private static string Translate(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return string.Empty;

            var value = ResourceManager.GetString(str, CultureInfo.CurrentUICulture);
            return (string.IsNullOrWhiteSpace(value) ? str : value).Replace("$", CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
        }

        private static ResourceManager ResourceManager { get; } = new ResourceManager("BelviNia.Properties.Resources", typeof(Properties.Resources).Assembly);
    }
}
