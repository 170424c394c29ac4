/*
 * Describes a storage energy model by capacity ratio, rate constant, maximum capacity, nominal
 * voltage, round-trip efficiency and lifetime throughput, each persisted through the data
 * contract. Maximum capacity and nominal voltage give NominalCapacityKwh, which serves as the
 * discharge power limit unless the base class's discharge-current cap is applied. Each validated
 * setter stores the value first and then records any range problem as a warning, so invalid input
 * is kept and flagged rather than rejected.
 */
using System.Runtime.Serialization;
using BelviNia.Services;
using Newtonsoft.Json;
using BelviNia.Utils;

namespace BelviNia.Model.Components.Storage
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "KineticEnergyModel")]
    public class KineticEnergyModel : EnergyModel
    {
        private decimal _capacityRatio;
        private decimal _maximumCapacity;
        private decimal _nominalVoltage;
        private decimal _rateConstant;
        private decimal _suggestedLifetimeThroughput;
        private decimal _roundTripEfficiency;
        /// <summary>
        /// The data-contract serializer does not run constructors, so the deserialization hook is
        /// also called here; any setup placed in OnDeserialized then applies to both new and loaded
        /// objects.
        /// </summary>
        public KineticEnergyModel()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
        }

        public override decimal? Voltage
        {
            get { return _nominalVoltage * GetStringSize; }
        }

        [DataMember]
        public decimal CapacityRatio
        {
            get { return _capacityRatio; }
            set {
                Set(ref _capacityRatio, value, "CapacityRatio");
                // The ratio is checked with zero and one as its lower and upper bounds.
                SetErrors(ValidationUtils.CheckMinMax(value, decimal.Zero, decimal.One,Properties.Resources.Battery_CapacityRatio_String, ""), "CapacityRatio",
                    ErrorClassification.Warning);
            }
        }

        [DataMember]
        public decimal MaximumCapacity
        {
            get { return _maximumCapacity; }
            set { Set(ref _maximumCapacity, value, "MaximumCapacity");
                SetErrors(ValidationUtils.CheckMin(value, decimal.Zero,Properties.Resources.Battery_MaximumCapacity_String), "MaximumCapacity",
                    ErrorClassification.Warning);
            }
        }

        [DataMember]
        public decimal RateConstant
        {
            get { return _rateConstant; }
            set {
                Set(ref _rateConstant, value, "RateConstant");
                SetErrors(ValidationUtils.CheckMinStrict(value, decimal.Zero,Properties.Resources.Battery_RateConstant_String), "RateConstant",
                    ErrorClassification.Warning);
            }
        }

        [DataMember]
        public decimal NominalVoltage
        {
            get { return _nominalVoltage; }
            set
            {
                // When Set returns false the setter returns before validation, so the recorded
                // errors for NominalVoltage stay as they were.
                if (!Set(ref _nominalVoltage, value, "NominalVoltage"))
                    return;
                SetErrors(
                    ValidationUtils.CheckMinStrict(value, decimal.Zero, Properties.Resources.Battery_NominalVoltage_Nominal_Voltage),
                    "NominalVoltage", ErrorClassification.Warning);
            }
        }

        /// <summary>
        /// Nominal voltage times maximum capacity over 1000, e.g. 24 × 200 / 1000 = 4.8.
        /// </summary>
        public override decimal NominalCapacityKwh => _nominalVoltage * _maximumCapacity / (decimal)1000.0;

        [DataMember]
        public decimal RoundTripEfficiency
        {
            get { return _roundTripEfficiency; }
            set
            {
                Set(ref _roundTripEfficiency, value, "RoundTripEfficiency");
                SetErrors(ValidationUtils.CheckMinStrict(value, decimal.Zero,Properties.Resources.Battery_RoundtripEfficiency_String), "RoundTripEfficiency",
                    ErrorClassification.Warning);
            }
        }

        [DataMember]
        public decimal SuggestedLifetimeThroughput
        {
            get { return _suggestedLifetimeThroughput; }
            set { Set(ref _suggestedLifetimeThroughput, value, "SuggestedLifetimeThroughput"); }
        }

        public override decimal MaximumDischargePower
        {            
            get
            {
                // With the current cap on, e.g. 40 × 24 / 1000 = 0.96; with it off, the 4.8 from
                // NominalCapacityKwh in the example above.
                return !ApplyMaximumDischargeCurrent ? NominalCapacityKwh : MaximumDischargeCurrent * NominalVoltage / (decimal)1000.0;
            }
        }
    }
}
