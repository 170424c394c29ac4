/*
 * Holds a tariff as the tariff service returns it, with its properties, rates and document links,
 * and tells screens about edits. Each member is a data contract property backed by a private field
 * and written through GenabilityObject.Set. Set compares the old and new value with the default
 * equality comparer and stores only on a change. It then calls OnValueChanged and raises
 * PropertyChanged with the property's name. Tariff does not override OnValueChanged, so an edit
 * only raises the event. Dates and codes stay as the service's strings and are never parsed here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A tariff as the tariff service returns it (JSON in camel case), with its rates and properties.
    /// The same object is stored in project files and passed to the engine.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Tariff : GenabilityObject
    {
        /// <summary>
        /// The setters compare against these private fields; assigning a field directly changes the
        /// value without raising PropertyChanged.
        /// </summary>
        private int _tariffId;
        [DataMember]
        public int TariffId
        {
            get => _tariffId;
            // Assigning the current id again makes Set return false and raise nothing. A new id
            // raises PropertyChanged with "TariffId", which CallerMemberName supplies.
            set => Set(ref _tariffId, value);
        }

        private int _masterTariffId;
        [DataMember]
        public int MasterTariffId
        {
            get => _masterTariffId;
            set => Set(ref _masterTariffId, value);
        }

        private string _tariffCode;
        [DataMember]
        public string TariffCode
        {
            get => _tariffCode;
            set => Set(ref _tariffCode, value);
        }

        private string _tariffName;
        [DataMember]
        public string TariffName
        {
            get => _tariffName;
            set => Set(ref _tariffName, value);
        }

        private int _lseId;
        /// <summary>
        /// The same id as Lse.LseId. LseName is a separate member, and nothing here keeps the two
        /// in step.
        /// </summary>
        [DataMember]
        public int LseId
        {
            get => _lseId;
            set => Set(ref _lseId, value);
        }

        private string _lseName;
        [DataMember]
        public string LseName
        {
            get => _lseName;
            set => Set(ref _lseName, value);
        }

        private string _serviceType;
        [DataMember]
        public string ServiceType
        {
            get => _serviceType;
            set => Set(ref _serviceType, value);
        }

        private string _tariffType;
        [DataMember]
        public string TariffType
        {
            get => _tariffType;
            set => Set(ref _tariffType, value);
        }

        private string _customerClass;
        [DataMember]
        public string CustomerClass
        {
            get => _customerClass;
            set => Set(ref _customerClass, value);
        }

        /// <summary>
        /// Non-nullable, so an answer without a count reads back 0 and cannot be told apart from a
        /// count of zero.
        /// </summary>
        private int _customerCount;
        [DataMember]
        public int CustomerCount
        {
            get => _customerCount;
            set => Set(ref _customerCount, value);
        }

        private double? _customerLikelihood;
        /// <summary>
        /// Nullable like TerritoryId and the monthly limits. A missing value stays null, and
        /// setting null over null counts as no change.
        /// </summary>
        [DataMember]
        public double? CustomerLikelihood
        {
            get => _customerLikelihood;
            set => Set(ref _customerLikelihood, value);
        }

        private int? _territoryId;
        [DataMember]
        public int? TerritoryId
        {
            get => _territoryId;
            set => Set(ref _territoryId, value);
        }

        /// <summary>
        /// Compared as an ordinal string, so two spellings of the same date, such as with and
        /// without a time part, count as a change and raise PropertyChanged.
        /// </summary>
        private string _effectiveDate;
        [DataMember]
        public string EffectiveDate
        {
            get => _effectiveDate;
            set => Set(ref _effectiveDate, value);
        }

        private string _endDate;
        [DataMember]
        public string EndDate
        {
            get => _endDate;
            set => Set(ref _endDate, value);
        }

        /// <summary>
        /// Held as text only; nothing here converts EffectiveDate or EndDate by this zone.
        /// </summary>
        private string _timeZone;
        [DataMember]
        public string TimeZone
        {
            get => _timeZone;
            set => Set(ref _timeZone, value);
        }

        private string _billingPeriod;
        [DataMember]
        public string BillingPeriod
        {
            get => _billingPeriod;
            set => Set(ref _billingPeriod, value);
        }

        private string _currency;
        [DataMember]
        public string Currency
        {
            get => _currency;
            set => Set(ref _currency, value);
        }

        private string _chargeTypes;
        [DataMember]
        public string ChargeTypes
        {
            get => _chargeTypes;
            set => Set(ref _chargeTypes, value);
        }

        private string _chargePeriod;
        [DataMember]
        public string ChargePeriod
        {
            get => _chargePeriod;
            set => Set(ref _chargePeriod, value);
        }

        /// <summary>
        /// Decimal equality is numeric, so setting 100.00 over 100.0 is no change and raises
        /// nothing. It stays null when the service gives no value.
        /// </summary>
        private decimal? _minMonthlyConsumption;
        [DataMember]
        public decimal? MinMonthlyConsumption
        {
            get => _minMonthlyConsumption;
            set => Set(ref _minMonthlyConsumption, value);
        }

        private decimal? _maxMonthlyConsumption;
        [DataMember]
        public decimal? MaxMonthlyConsumption
        {
            get => _maxMonthlyConsumption;
            set => Set(ref _maxMonthlyConsumption, value);
        }

        private decimal? _minMonthlyDemand;
        [DataMember]
        public decimal? MinMonthlyDemand
        {
            get => _minMonthlyDemand;
            set => Set(ref _minMonthlyDemand, value);
        }

        private decimal? _maxMonthlyDemand;
        [DataMember]
        public decimal? MaxMonthlyDemand
        {
            get => _maxMonthlyDemand;
            set => Set(ref _maxMonthlyDemand, value);
        }

        /// <summary>
        /// These flags are stored as the service reports them; nothing here checks them against the
        /// contents of Rates.
        /// </summary>
        private bool _hasTimeOfUseRates;
        [DataMember]
        public bool HasTimeOfUseRates
        {
            get => _hasTimeOfUseRates;
            set => Set(ref _hasTimeOfUseRates, value);
        }

        private bool _hasTieredRates;
        [DataMember]
        public bool HasTieredRates
        {
            get => _hasTieredRates;
            set => Set(ref _hasTieredRates, value);
        }

        /// <summary>
        /// True when some rate has no published amount and must be supplied by the user (contracted rates).
        /// </summary>
        private bool _hasContractedRates;
        [DataMember]
        public bool HasContractedRates
        {
            get => _hasContractedRates;
            set => Set(ref _hasContractedRates, value);
        }

        private bool _hasTariffApplicability;
        [DataMember]
        public bool HasTariffApplicability
        {
            get => _hasTariffApplicability;
            set => Set(ref _hasTariffApplicability, value);
        }

        private bool _hasRateApplicability;
        [DataMember]
        public bool HasRateApplicability
        {
            get => _hasRateApplicability;
            set => Set(ref _hasRateApplicability, value);
        }

        private bool _hasNetMetering;
        [DataMember]
        public bool HasNetMetering
        {
            get => _hasNetMetering;
            set => Set(ref _hasNetMetering, value);
        }

        /// <summary>
        /// An ObservableCollection compares by reference in Set, so adding, removing or editing
        /// items raises no PropertyChanged for Properties. Only assigning another collection does,
        /// and listeners must watch CollectionChanged for the rest. It is null when the answer has
        /// no properties.
        /// </summary>
        private ObservableCollection<TariffProperty> _properties;
        [DataMember]
        public ObservableCollection<TariffProperty> Properties
        {
            get => _properties;
            set => Set(ref _properties, value);
        }

        /// <summary>
        /// Follows the same reference-only rule as Properties: changes inside the collection reach
        /// listeners only through its CollectionChanged event.
        /// </summary>
        private ObservableCollection<TariffRate> _rates;
        [DataMember]
        public ObservableCollection<TariffRate> Rates
        {
            get => _rates;
            set => Set(ref _rates, value);
        }

        /// <summary>
        /// A plain List raises no event at all when items are added or removed. Only assigning a
        /// new list raises PropertyChanged.
        /// </summary>
        private List<DocumentHeader> _documents;
        [DataMember]
        public List<DocumentHeader> Documents
        {
            get => _documents;
            set => Set(ref _documents, value);
        }

        /// <summary>
        /// Version of the fixes applied to a built tariff (BrinotiaTariffVersion); null for tariffs saved before versioning.
        /// </summary>
        private int? _brinotiaVersion;
        /// <summary>
        /// Null and 0 are different values for Set, so moving from null to 0 raises
        /// PropertyChanged.
        /// </summary>
        [DataMember]
        public int? BrinotiaVersion
        {
            get => _brinotiaVersion;
            set => Set(ref _brinotiaVersion, value);
        }
    }
}
