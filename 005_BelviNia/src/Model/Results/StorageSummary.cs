using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One storage of a design as the engine reports it in results.bin. Quantity counts the
    /// batteries (strings times string size; flywheels report their count); a flow battery is
    /// sized by CellStacks and Electrolyte instead. CostSummary holds one block per optimized
    /// quantity.
    /// </summary>
    [DataContract(Namespace = "")]
    public class StorageSummary : IDedicatedConverterResultSummary
    {
        [DataMember, ResultVariable("Quantity", Format = "N0")]
        public int Quantity { get; set; }

        [DataMember, ResultVariable("Cell Stacks", Unit = "kW")]
        public float CellStacks { get; set; }

        [DataMember, ResultVariable("Electrolyte", Unit = "kWh")]
        public float Electrolyte { get; set; }

        [DataMember]
        public bool FlowBattery { get; set; }

        [DataMember]
        public bool Flywheel { get; set; }

        [DataMember]
        public bool DedicatedConverter { get; set; }

        [DataMember, ResultVariable("Dedicated Converter Capacity")]
        public float DedicatedConverterSize { get; set; }

        [DataMember]
        public float DedicatedConverterLifetime { get; set; }

        [DataMember, ResultVariable("Autonomy", Unit = "hr")]
        public float Autonomy { get; set; }

        [DataMember, ResultVariable("Annual Throughput", Unit = "kWh/yr")]
        public float AnnualThroughput { get; set; }

        [DataMember, ResultVariable("Nominal Capacity", Unit = "kWh")]
        public float NominalCapacity { get; set; }

        [DataMember, ResultVariable("Usable Nominal Capacity", Unit = "kWh")]
        public float UsableNominalCapacity { get; set; }

        /// <summary>
        /// Share of the energy charged into the storage that came from renewable sources (%).
        /// </summary>
        [DataMember]
        public double RenewablePercent { get; set; }

        [DataMember]
        public double OperatingHours { get; set; }

        [DataMember]
        public StorageCostSummary[] CostSummary { get; set; }

        [DataMember]
        public double[] State { get; set; }
    }
}
