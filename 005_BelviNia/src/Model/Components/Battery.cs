using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// Kept with its data contract so projects and library items saved with the old battery
    /// component still deserialize; Storage.Create(Battery) converts it to a storage component.
    /// Members carry no defaults or validators and are only read from older files.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Battery")]
    [Obsolete("Use storage component instead.")]
    public class Battery : Component
    {
        // Sizing and lifetime
        [DataMember]
        public Variable<int> NumStringsOptimization { get; set; }
        [DataMember]
        public int StringSize { get; set; }
        /// <summary>
        /// 0: float life only, 1: lifetime throughput only, 2: both.
        /// </summary>
        [DataMember]
        public int LifetimeModel { get; set; }
        [DataMember]
        public decimal FloatLife { get; set; }
        [DataMember]
        public Variable<decimal> ManufacturerLifetimeThroughputSensitivity { get; set; }
        [DataMember]
        public bool EnforceMinBatteryLife { get; set; }
        [DataMember]
        public Variable<decimal> MinBatteryLifeSensitivity { get; set; }
        [DataMember]
        public bool UseLifetimeCurve { get; set; }
        [DataMember]
        public ObservableCollection<LifetimeCurveEntry> LifetimeCurve { get; set; }

        // Electrical model
        [DataMember]
        public decimal NominalVoltage { get; set; }
        /// <summary>
        /// Nominal capacity, in Ah.
        /// </summary>
        [DataMember]
        public decimal NominalCapacity { get; set; }
        [DataMember]
        public decimal RoundtripEfficiency { get; set; }
        [DataMember]
        public Variable<decimal> InitialFractionOfCapacitySensitivity { get; set; }
        [DataMember]
        public Variable<decimal> MinFractionOfCapacitySensitivity { get; set; }
        [DataMember]
        public bool ApplyMaxChargeRate { get; set; }
        [DataMember]
        public decimal MaxChargeRate { get; set; }
        [DataMember]
        public bool ApplyMaxChargeCurrent { get; set; }
        [DataMember]
        public decimal MaxChargeCurrent { get; set; }
        [DataMember]
        public bool ApplyMaximumDischargeCurrent { get; set; }
        [DataMember]
        public decimal MaxDischargeCurrent { get; set; }

        // Kinetic battery model
        [DataMember]
        public bool UseCapacityCurve { get; set; }
        [DataMember]
        public ObservableCollection<CapacityCurveEntry> CapacityCurve { get; set; }
        [DataMember]
        public decimal MaximumCapacity { get; set; }
        [DataMember]
        public decimal CapacityRatio { get; set; }
        [DataMember]
        public decimal RateConstant { get; set; }

        // Chemistry
        [DataMember]
        public bool Vanadium { get; set; }
        [DataMember]
        public bool Zinc { get; set; }

        // Flow battery: cell stacks (power) and electrolyte (energy) are sized separately.
        [DataMember]
        public Variable<decimal> VrbPowerOptimization { get; set; }
        [DataMember]
        public Variable<decimal> VrbStorageOptimization { get; set; }
        [DataMember]
        public ObservableCollection<Cost> VrbStorageCostMatrix { get; set; }
        [DataMember]
        public Variable<decimal> VrbStorageCapitalCostMultiplierSensitivity { get; set; }
        [DataMember]
        public Variable<decimal> VrbStorageReplacementCostMultiplierSensitivity { get; set; }
        [DataMember]
        public Variable<decimal> VrbVariableOmCostMultiplierSensitivity { get; set; }
        [DataMember]
        public decimal CellStackLifetime { get; set; }
        [DataMember]
        public decimal ElectrolyteLifetime { get; set; }
        /// <summary>
        /// Cell stack replacement cost as a percentage of the replacement cost (Zinc batteries).
        /// </summary>
        [DataMember]
        public Variable<decimal> CellStackReplacementCostSensitivity { get; set; }
    }
}
