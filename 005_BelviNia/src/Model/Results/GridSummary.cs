using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The old-style grid of a design as the engine reports it in results.bin. The purchase
    /// capacity is either one Size or, with UseMonthlyCapacity, twelve MonthlySize values (January
    /// first). Costs are $/yr, energy kWh/yr.
    /// </summary>
    [DataContract(Namespace = "")]
    public class GridSummary
    {
        [DataMember]
        public bool UseMonthlyCapacity { get; set; }

        [DataMember]
        public float[] MonthlySize { get; set; }

        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public float Size { get; set; }

        [DataMember, ResultVariable("Demand Cost", Unit = "$/yr")]
        public float DemandCost { get; set; }

        [DataMember, ResultVariable("Energy Cost", Unit = "$/yr")]
        public float PowerCost { get; set; }

        [DataMember, ResultVariable("Sales Income", Unit = "$/yr")]
        public float SalesIncome { get; set; }

        [DataMember, ResultVariable("Energy Purchased", Unit = "kWh/yr")]
        public float TotalAnnualEnergyPurchased { get; set; }

        [DataMember, ResultVariable("Energy Sold", Unit = "kWh/yr")]
        public float TotalAnnualEnergySold { get; set; }
    }
}
