/*
 * Describes one charge of a tariff as a bindable, serializable object and has no logic of its own.
 * Every member stores into a private field through the base class Set and carries DataMember under
 * a DataContract with an empty namespace. As a result, IsGenerationRate, DemandResponseEvent and
 * the Brinotia members are serialized with the rest. Season, TimeOfUse and Territory are held as
 * object references, and RateBands as an ObservableCollection of TariffRateBand, so the charge,
 * its timing and its tiers travel together as one object graph.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One charge of a tariff: what is charged (ChargeType, ChargeClass), when (Season, TimeOfUse), on which quantity
    /// (QuantityKey, VariableRateKey...) and how much (RateBands).
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffRate : GenabilityObject
    {
        /// <summary>
        /// These are plain int ids; nothing in this class checks them against each other or against
        /// the TariffRateId held by its bands.
        /// </summary>
        private int _tariffRateId;
        [DataMember]
        public int TariffRateId
        {
            get => _tariffRateId;
            set => Set(ref _tariffRateId, value);
        }

        private int _masterTariffRateId;
        [DataMember]
        public int MasterTariffRateId
        {
            get => _masterTariffRateId;
            set => Set(ref _masterTariffRateId, value);
        }

        private int _tariffId;
        [DataMember]
        public int TariffId
        {
            get => _tariffId;
            set => Set(ref _tariffId, value);
        }

        /// <summary>
        /// Nullable, so an absent rider id stays distinct from 0.
        /// </summary>
        private int? _riderId;
        [DataMember]
        public int? RiderId
        {
            get => _riderId;
            set => Set(ref _riderId, value);
        }

        /// <summary>
        /// Stored as given; this class neither sorts rates by it nor checks it for duplicates.
        /// </summary>
        private int _tariffSequenceNumber;
        [DataMember]
        public int TariffSequenceNumber
        {
            get => _tariffSequenceNumber;
            set => Set(ref _tariffSequenceNumber, value);
        }

        private string _rateGroupName;
        [DataMember]
        public string RateGroupName
        {
            get => _rateGroupName;
            set => Set(ref _rateGroupName, value);
        }

        private string _rateName;
        [DataMember]
        public string RateName
        {
            get => _rateName;
            set => Set(ref _rateName, value);
        }

        private string _tariffBookRateName;
        [DataMember]
        public string TariffBookRateName
        {
            get => _tariffBookRateName;
            set => Set(ref _tariffBookRateName, value);
        }

        private string _tariffBookRateGroupName;
        [DataMember]
        public string TariffBookRateGroupName
        {
            get => _tariffBookRateGroupName;
            set => Set(ref _tariffBookRateGroupName, value);
        }

        /// <summary>
        /// The from and to date-times are kept as text exactly as received. Nothing here parses or
        /// compares them, so an end earlier than the start is kept as is.
        /// </summary>
        private string _fromDateTime;
        [DataMember]
        public string FromDateTime
        {
            get => _fromDateTime;
            set => Set(ref _fromDateTime, value);
        }

        private string _toDateTime;
        [DataMember]
        public string ToDateTime
        {
            get => _toDateTime;
            set => Set(ref _toDateTime, value);
        }

        /// <summary>
        /// Charge and transaction descriptors are free strings, not enums, so any value received is
        /// accepted and a misspelling is not caught here.
        /// </summary>
        private string _chargeType;
        [DataMember]
        public string ChargeType
        {
            get => _chargeType;
            set => Set(ref _chargeType, value);
        }

        private string _chargeClass;
        [DataMember]
        public string ChargeClass
        {
            get => _chargeClass;
            set => Set(ref _chargeClass, value);
        }

        private string _chargePeriod;
        [DataMember]
        public string ChargePeriod
        {
            get => _chargePeriod;
            set => Set(ref _chargePeriod, value);
        }

        private string _transactionType;
        [DataMember]
        public string TransactionType
        {
            get => _transactionType;
            set => Set(ref _transactionType, value);
        }

        /// <summary>
        /// The key members name quantities and variables by string; this class does not resolve
        /// them against any TariffProperty.
        /// </summary>
        private string _quantityKey;
        [DataMember]
        public string QuantityKey
        {
            get => _quantityKey;
            set => Set(ref _quantityKey, value);
        }

        private string _applicabilityKey;
        [DataMember]
        public string ApplicabilityKey
        {
            get => _applicabilityKey;
            set => Set(ref _applicabilityKey, value);
        }

        private string _variableLimitKey;
        [DataMember]
        public string VariableLimitKey
        {
            get => _variableLimitKey;
            set => Set(ref _variableLimitKey, value);
        }

        private string _variableRateKey;
        [DataMember]
        public string VariableRateKey
        {
            get => _variableRateKey;
            set => Set(ref _variableRateKey, value);
        }

        private string _variableRateSubKey;
        [DataMember]
        public string VariableRateSubKey
        {
            get => _variableRateSubKey;
            set => Set(ref _variableRateSubKey, value);
        }

        private string _variableFactorKey;
        [DataMember]
        public string VariableFactorKey
        {
            get => _variableFactorKey;
            set => Set(ref _variableFactorKey, value);
        }

        private string _edgePredominance;
        [DataMember]
        public string EdgePredominance
        {
            get => _edgePredominance;
            set => Set(ref _edgePredominance, value);
        }

        /// <summary>
        /// Setting Season, TimeOfUse or Territory replaces the reference; edits inside the
        /// referenced object notify on that object, not on this rate.
        /// </summary>
        private TariffSeason _season;
        [DataMember]
        public TariffSeason Season
        {
            get => _season;
            set => Set(ref _season, value);
        }

        private TariffTimeOfUse _timeOfUse;
        [DataMember]
        public TariffTimeOfUse TimeOfUse
        {
            get => _timeOfUse;
            set => Set(ref _timeOfUse, value);
        }

        private Territory _territory;
        [DataMember]
        public Territory Territory
        {
            get => _territory;
            set => Set(ref _territory, value);
        }

        /// <summary>
        /// Adding or removing a band raises the collection's own change events, and only assigning
        /// a whole new collection goes through Set here. The member stays null until a collection
        /// is assigned or deserialized.
        /// </summary>
        private ObservableCollection<TariffRateBand> _rateBands;
        [DataMember]
        public ObservableCollection<TariffRateBand> RateBands
        {
            get => _rateBands;
            set => Set(ref _rateBands, value);
        }

        /// <summary>
        /// Set on the flat generation charge that CombineTariffsUtils.AddGenerationRate adds.
        /// </summary>
        private bool _isGenerationRate;
        /// <summary>
        /// A DataMember like the rest, so the flag survives serialization and the added generation
        /// charge can still be told apart after a round trip.
        /// </summary>
        [DataMember]
        public bool IsGenerationRate
        {
            get => _isGenerationRate;
            set => Set(ref _isGenerationRate, value);
        }

        /// <summary>
        /// Set on demand response rates built with the tariff builder.
        /// </summary>
        private DemandResponseEvent _demandResponseEvent;
        /// <summary>
        /// Null unless assigned; it is serialized with the rate like any other member.
        /// </summary>
        [DataMember]
        public DemandResponseEvent DemandResponseEvent
        {
            get => _demandResponseEvent;
            set => Set(ref _demandResponseEvent, value);
        }

        /// <summary>
        /// The digits of QuantityKey, used to build the seasonal demand keys of ratchet rates.
        /// </summary>
        private int? _brinotiaQuantityNumbers;
        /// <summary>
        /// Nullable, so a rate with no value set keeps null rather than 0.
        /// </summary>
        [DataMember]
        public int? BrinotiaQuantityNumbers
        {
            get => _brinotiaQuantityNumbers;
            set => Set(ref _brinotiaQuantityNumbers, value);
        }

        /// <summary>
        /// The transaction type as the tariff builder names it (for example "NetPurchase", "Export").
        /// </summary>
        private string _brinotiaTransactionType;
        /// <summary>
        /// Free text held beside TransactionType; this class does not derive one from the other.
        /// </summary>
        [DataMember]
        public string BrinotiaTransactionType
        {
            get => _brinotiaTransactionType;
            set => Set(ref _brinotiaTransactionType, value);
        }
    }
}
