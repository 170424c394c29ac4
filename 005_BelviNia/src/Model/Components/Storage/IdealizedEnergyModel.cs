/*
 * Describes a storage energy model by fixed nominal figures: capacity, voltage, round-trip
 * efficiency and lifetime throughput, all persisted through the data contract. Capacity and
 * voltage feed the derived NominalCapacityKwh, which is the discharge power limit unless the base
 * class's discharge-current cap applies. Validated setters store the value first and only then
 * record problems as warnings, so an out-of-range entry is kept and flagged rather than rejected.
 */
using System.Runtime.Serialization;
using BelviNia.Services;
using Newtonsoft.Json;
using BelviNia.Utils;

namespace BelviNia.Model.Components.Storage
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "KineticEnergyModel")]
    public class IdealizedEnergyModel : EnergyModel
    {
        private decimal _nominalCapacity;
        private decimal _nominalVoltage;
        private decimal _suggestedLifetimeThroughput;
        private decimal _roundTripEfficiency;
        private bool _applyNominalCapacity;
        public IdealizedEnergyModel()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
        }

        public override decimal? Voltage
        {
            // Voltage of the whole string is the nominal voltage times GetStringSize, e.g. 12 × 4
            // = 48.
            get { return _nominalVoltage * GetStringSize; }
        }

        [DataMember]
        public bool ApplyNominalCapacity
        {
            get { return _applyNominalCapacity; }
            set { Set(ref _applyNominalCapacity, value, "ApplyNominalCapacity"); }
        }

        [DataMember]
        public decimal NominalCapacity
        {
            get { return _nominalCapacity; }
            set
            {
                Set(ref _nominalCapacity, value, "NominalCapacity");
                SetErrors(ValidationUtils.CheckMin(value, decimal.Zero, "nominal capacity"), "NominalCapacity",
                    ErrorClassification.Warning);
                // NominalCapacityKwh is derived from this field, so its change is raised here;
                // without it, views bound to the kWh figure would keep showing the old value.
                RaisePropertyChanged("NominalCapacityKwh");
            }
        }

        [DataMember]
        public decimal NominalVoltage
        {
            get { return _nominalVoltage; }
            set
            {
                Set(ref _nominalVoltage, value, "NominalVoltage");
                SetErrors(
                    ValidationUtils.CheckMinStrict(value, decimal.Zero, Properties.Resources.Battery_NominalVoltage_Nominal_Voltage),
                    "NominalVoltage", ErrorClassification.Warning);
                RaisePropertyChanged("NominalCapacityKwh");
            }
        }

        [DataMember]
        public decimal RoundTripEfficiency
        {
            get { return _roundTripEfficiency; }
            set {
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

        /// <summary>
        /// Voltage times capacity divided by 1000, e.g. 12 × 100 / 1000 = 1.2; it uses the nominal
        /// voltage of one unit, not Voltage with its string multiplier.
        /// </summary>
        public override decimal NominalCapacityKwh => _nominalVoltage * _nominalCapacity / (decimal)1000.0;
        public override decimal MaximumDischargePower
        {
            get
            {
                // Without the current cap the power equals NominalCapacityKwh; with it, it is
                // current × nominal voltage / 1000, e.g. 50 × 12 / 1000 = 0.6.
                return !ApplyMaximumDischargeCurrent ? NominalCapacityKwh : MaximumDischargeCurrent * NominalVoltage / 1000;
            }
        }
    }
}
