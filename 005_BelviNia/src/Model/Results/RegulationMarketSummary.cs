using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One regulation market of a design: its yearly revenues for regulation up and down.
    /// </summary>
    [DataContract(Namespace = "")]
    public class RegulationMarketSummary
    {
        [DataMember]
        public float RegUpCapacityRevenue { get; set; }

        [DataMember]
        public float RegUpEnergyRevenue { get; set; }

        [DataMember]
        public float RegDownCapacityRevenue { get; set; }

        [DataMember]
        public float RegDownEnergyRevenue { get; set; }
    }
}
