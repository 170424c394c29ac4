/*
 * Holds the yearly cost and energy figures of the purchased utility, filled by DataContract
 * deserialization with an empty namespace. Because the DataMember attributes give no names, the
 * element names are the property names.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The one utility (tariff) bought in a design, as the engine reports it in results.bin.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UtilitySummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public float Size { get; set; }

        [DataMember, ResultVariable("Demand Cost", Unit = "$/yr")]
        public float DemandCost { get; set; }

        /// <summary>
        /// The serialized name is PowerCost while the displayed label is Energy Cost. Renaming the
        /// property changes the element the reader expects.
        /// </summary>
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
