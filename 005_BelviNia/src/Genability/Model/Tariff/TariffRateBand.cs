/*
 * Holds one tier of a rate as a bindable, serializable object, with every member stored through
 * the base class Set and serialized. Each limit is a pair made of a Has flag and a nullable upper
 * limit, and nothing here keeps a flag and its value consistent. The band does no calculation of
 * its own; its amount, unit, factor and credit flag are plain data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One tier of a rate: the amount applies up to the consumption, demand or property limit of the band.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffRateBand : GenabilityObject
    {
        /// <summary>
        /// Holds the owning rate's id by value; it is not kept in step with the TariffRate whose
        /// RateBands contains this band.
        /// </summary>
        private int _tariffRateBandId;
        [DataMember]
        public int TariffRateBandId
        {
            get => _tariffRateBandId;
            set => Set(ref _tariffRateBandId, value);
        }

        private int _tariffRateId;
        [DataMember]
        public int TariffRateId
        {
            get => _tariffRateId;
            set => Set(ref _tariffRateId, value);
        }

        /// <summary>
        /// Stored as given; nothing here orders bands by it or checks for gaps or duplicates.
        /// </summary>
        private int _rateSequenceNumber;
        [DataMember]
        public int RateSequenceNumber
        {
            get => _rateSequenceNumber;
            set => Set(ref _rateSequenceNumber, value);
        }

        private string _name;
        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// A true flag with a null ConsumptionUpperLimit, or a limit with the flag false, is
        /// accepted as is; the same holds for the demand and property pairs below.
        /// </summary>
        private bool _hasConsumptionLimit;
        [DataMember]
        public bool HasConsumptionLimit
        {
            get => _hasConsumptionLimit;
            set => Set(ref _hasConsumptionLimit, value);
        }

        private double? _consumptionUpperLimit;
        [DataMember]
        public double? ConsumptionUpperLimit
        {
            get => _consumptionUpperLimit;
            set => Set(ref _consumptionUpperLimit, value);
        }

        private bool _hasDemandLimit;
        [DataMember]
        public bool HasDemandLimit
        {
            get => _hasDemandLimit;
            set => Set(ref _hasDemandLimit, value);
        }

        private double? _demandUpperLimit;
        [DataMember]
        public double? DemandUpperLimit
        {
            get => _demandUpperLimit;
            set => Set(ref _demandUpperLimit, value);
        }

        private bool _hasPropertyLimit;
        [DataMember]
        public bool HasPropertyLimit
        {
            get => _hasPropertyLimit;
            set => Set(ref _hasPropertyLimit, value);
        }

        private double? _propertyUpperLimit;
        [DataMember]
        public double? PropertyUpperLimit
        {
            get => _propertyUpperLimit;
            set => Set(ref _propertyUpperLimit, value);
        }

        /// <summary>
        /// Nullable and independent of the other limits; nothing here fills it from the band
        /// before.
        /// </summary>
        private double? _prevUpperLimit;
        [DataMember]
        public double? PrevUpperLimit
        {
            get => _prevUpperLimit;
            set => Set(ref _prevUpperLimit, value);
        }

        private string _applicabilityValue;
        [DataMember]
        public string ApplicabilityValue
        {
            get => _applicabilityValue;
            set => Set(ref _applicabilityValue, value);
        }

        private double? _calculationFactor;
        [DataMember]
        public double? CalculationFactor
        {
            get => _calculationFactor;
            set => Set(ref _calculationFactor, value);
        }

        /// <summary>
        /// Nullable, so a band with no amount keeps null rather than 0; nothing here changes the
        /// sign for IsCredit.
        /// </summary>
        private double? _rateAmount;
        [DataMember]
        public double? RateAmount
        {
            get => _rateAmount;
            set => Set(ref _rateAmount, value);
        }

        private string _rateUnit;
        [DataMember]
        public string RateUnit
        {
            get => _rateUnit;
            set => Set(ref _rateUnit, value);
        }

        private bool _isCredit;
        [DataMember]
        public bool IsCredit
        {
            get => _isCredit;
            set => Set(ref _isCredit, value);
        }
    }
}
