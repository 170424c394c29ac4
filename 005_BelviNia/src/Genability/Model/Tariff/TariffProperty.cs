/*
 * Holds one tariff property as a bindable, serializable object and checks its answer as it
 * changes. Every stored member writes through the base class Set. When the base class reports a
 * change to PropertyValue, DataType or Choices, OnValueChanged reruns ValidatePropertyValue, which
 * builds a fresh error list and hands it to SetErrors. SetErrors keeps the shared _errors
 * dictionary and raises ErrorsChanged and a HasErrors change, and GetErrors reads the same
 * dictionary back for bindings. NotUsed and MultipleChoice are screen-only flags excluded from
 * both DataContract and Json serialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BelviNia.Genability.Model;
using Newtonsoft.Json;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A property of a tariff: a question whose answer (PropertyValue) selects rates (RATE_CRITERIA), or a quantity used
    /// by rates (QuantityKey), possibly calculated (FormulaDetail) or looked back over earlier periods (Lookback*).
    /// Invalid answers are reported through INotifyDataErrorInfo.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffProperty : GenabilityObject, INotifyDataErrorInfo
    {
        /// <summary>
        /// Each member below pairs a private backing field with a DataMember property whose setter
        /// goes through the base class Set.
        /// </summary>
        private string _keyName;
        [DataMember]
        public string KeyName
        {
            get => _keyName;
            set => Set(ref _keyName, value);
        }

        private string _quantityKey;
        [DataMember]
        public string QuantityKey
        {
            get => _quantityKey;
            set => Set(ref _quantityKey, value);
        }

        private string _displayName;
        [DataMember]
        public string DisplayName
        {
            get => _displayName;
            set => Set(ref _displayName, value);
        }

        private string _family;
        [DataMember]
        public string Family
        {
            get => _family;
            set => Set(ref _family, value);
        }

        private string _keyspace;
        [DataMember]
        public string Keyspace
        {
            get => _keyspace;
            set => Set(ref _keyspace, value);
        }

        private string _description;
        [DataMember]
        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }

        private string _dataType;
        [DataMember]
        public string DataType
        {
            get => _dataType;
            set => Set(ref _dataType, value);
        }

        private string _propertyTypes;
        [DataMember]
        public string PropertyTypes
        {
            get => _propertyTypes;
            set => Set(ref _propertyTypes, value);
        }

        private string _operator;
        [DataMember]
        public string Operator
        {
            get => _operator;
            set => Set(ref _operator, value);
        }

        /// <summary>
        /// Held as text whatever DataType says; ValidatePropertyValue only flags a bad value and
        /// never rejects or reverts it.
        /// </summary>
        private string _propertyValue;
        [DataMember]
        public string PropertyValue
        {
            get => _propertyValue;
            set => Set(ref _propertyValue, value);
        }

        /// <summary>
        /// Kept as text; the validation in this class reads only PropertyValue, DataType and
        /// Choices, so these bounds are not applied to the value here.
        /// </summary>
        private string _minValue;
        [DataMember]
        public string MinValue
        {
            get => _minValue;
            set => Set(ref _minValue, value);
        }

        private string _maxValue;
        [DataMember]
        public string MaxValue
        {
            get => _maxValue;
            set => Set(ref _maxValue, value);
        }

        /// <summary>
        /// Validation reruns when a new list is assigned. Adding to or removing from the existing
        /// List&lt;T&gt; raises nothing, so the value is not rechecked until a watched member is
        /// set again.
        /// </summary>
        private List<TariffChoice> _choices;
        [DataMember]
        public List<TariffChoice> Choices
        {
            get => _choices;
            set => Set(ref _choices, value);
        }

        /// <summary>
        /// False when the question must be answered; null or true when a default applies.
        /// </summary>
        private bool? _isDefault;
        [DataMember]
        public bool? IsDefault
        {
            get => _isDefault;
            set => Set(ref _isDefault, value);
        }

        private string _formulaDetail;
        [DataMember]
        public string FormulaDetail
        {
            get => _formulaDetail;
            set => Set(ref _formulaDetail, value);
        }

        private string _quantityUnit;
        [DataMember]
        public string QuantityUnit
        {
            get => _quantityUnit;
            set => Set(ref _quantityUnit, value);
        }

        private string _period;
        [DataMember]
        public string Period
        {
            get => _period;
            set => Set(ref _period, value);
        }

        private int? _lookbackQuantity;
        [DataMember]
        public int? LookbackQuantity
        {
            get => _lookbackQuantity;
            set => Set(ref _lookbackQuantity, value);
        }

        private string _lookbackPeriod;
        [DataMember]
        public string LookbackPeriod
        {
            get => _lookbackPeriod;
            set => Set(ref _lookbackPeriod, value);
        }

        private int? _lookbackIntervalQuantity;
        [DataMember]
        public int? LookbackIntervalQuantity
        {
            get => _lookbackIntervalQuantity;
            set => Set(ref _lookbackIntervalQuantity, value);
        }

        private int? _lookbackSeasonId;
        [DataMember]
        public int? LookbackSeasonId
        {
            get => _lookbackSeasonId;
            set => Set(ref _lookbackSeasonId, value);
        }

        private int? _lookbackTimeOfUseId;
        [DataMember]
        public int? LookbackTimeOfUseId
        {
            get => _lookbackTimeOfUseId;
            set => Set(ref _lookbackTimeOfUseId, value);
        }

        /// <summary>
        /// Set by the property screens on a property they do not show; it is not stored.
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public bool NotUsed { get; set; }

        /// <summary>
        /// Set by the property screens when the property takes several choices (comma separated); it is not stored.
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public bool MultipleChoice { get; set; }

        #region INotifyDataErrorInfo

        /// <summary>
        /// Maps a member name to its current messages. It is created on the first error and holds
        /// only non-empty lists, because SetErrors removes a key instead of storing an empty one.
        /// </summary>
        private Dictionary<string, List<string>> _errors;

        /// <summary>
        /// Raised by SetErrors whenever messages are stored for a member or a member's messages are
        /// cleared, but not when a member with no errors stays clean.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// True only while some member has messages; a dictionary that was created and later
        /// emptied counts as no errors.
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public bool HasErrors => _errors != null && _errors.Count > 0;

        /// <summary>
        /// The errors of one member, or of the whole object when <paramref name="propertyName"/> is null or empty.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            // No error has ever been recorded; an empty list is returned instead of null so
            // callers can enumerate without a check.
            if (_errors == null)
            {
                return new List<string>();
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                return _errors.Values.SelectMany(x => x).ToList();
            }
            // For a known member the stored list itself is returned, not a copy.
            return _errors.TryGetValue(propertyName, out var errors) ? errors : new List<string>();
        }

        protected override void OnValueChanged(string propertyName)
        {
            // All three inputs decide validity, so a change to any of them rechecks: "1.5" is fine
            // while DataType is DECIMAL but becomes an error once DataType is set to INTEGER.
            if (propertyName == nameof(PropertyValue) || propertyName == nameof(DataType) || propertyName == nameof(Choices))
            {
                ValidatePropertyValue();
            }
        }

        /// <summary>
        /// A value must fit the data type: a number for DECIMAL and DEMAND, a whole number for INTEGER,
        /// and for CHOICE one of the choices (each of them when several are given, comma separated).
        /// An empty value is not an error.
        /// </summary>
        private void ValidatePropertyValue()
        {
            var errors = new List<string>();
            // Trimming first means surrounding spaces never cause an error, and a value of only
            // spaces counts as empty and clears earlier errors.
            var value = PropertyValue?.Trim();
            if (!string.IsNullOrEmpty(value))
            {
                // Any other DataType, null included, matches no case and leaves the list empty,
                // which clears earlier errors.
                switch (DataType)
                {
                    case "DECIMAL":
                    case "DEMAND":
                        // Invariant culture fixes the decimal separator as '.' whatever the user's
                        // culture: "2.5" and "1e3" pass, while "2,5" fails because Float allows no
                        // thousands separators.
                        if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                        {
                            errors.Add($"\"{value}\" is not a number");
                        }
                        break;
                    case "INTEGER":
                        // Needs a whole number that fits in a long: "-12" passes, while "12.0"
                        // fails, and so does a twenty-digit value beyond the long range.
                        if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                        {
                            errors.Add($"\"{value}\" is not a whole number");
                        }
                        break;
                    case "CHOICE":
                        // With no choices to compare against, any CHOICE value is accepted.
                        if (Choices != null && Choices.Count > 0)
                        {
                            // Splits on commas and drops blank pieces, so "A, b,," is checked as
                            // "A" and "b". Each piece not found adds its own message, so a
                            // repeated bad piece is reported twice.
                            foreach (var item in value.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
                            {
                                // Compares against the trimmed DataValue and ignores case, so
                                // "yes" matches a choice stored as " YES"; DisplayValue is never
                                // compared.
                                if (!Choices.Any(c => string.Equals(c.DataValue?.Trim(), item, StringComparison.OrdinalIgnoreCase)))
                                {
                                    errors.Add($"\"{item}\" is not one of the choices");
                                }
                            }
                        }
                        break;
                }
            }
            // Called even with an empty list, so that a value which became valid clears the
            // messages left by an earlier check.
            SetErrors(nameof(PropertyValue), errors);
        }

        /// <summary>
        /// Stores a non-empty list under the member name, or removes the key for an empty one, then
        /// notifies; a member that was and stays error-free produces no events.
        /// </summary>
        private void SetErrors(string propertyName, List<string> errors)
        {
            var had = _errors != null && _errors.ContainsKey(propertyName);
            if (errors.Count == 0)
            {
                // This early return also covers _errors still being null, so the Remove below only
                // runs on an existing dictionary.
                if (!had) return;
                _errors.Remove(propertyName);
            }
            else
            {
                if (_errors == null) _errors = new Dictionary<string, List<string>>();
                // Replaces the whole list rather than adding to it, so the messages always reflect
                // the latest check only.
                _errors[propertyName] = errors;
            }
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            // HasErrors is computed, so its change has to be announced by hand for bindings to
            // read it again.
            RaisePropertyChanged(nameof(HasErrors));
        }

        #endregion
    }
}
