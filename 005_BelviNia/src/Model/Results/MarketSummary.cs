using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One energy market, capacity market, solar+storage PPA or time-of-delivery stream of a design: its yearly revenues.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MarketSummary
    {
        [DataMember]
        public float EnergyRevenue { get; set; }

        [DataMember]
        public float CapacityRevenue { get; set; }
    }
}
