using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One PV array of a design as the engine reports it in results.bin.
    /// </summary>
    [DataContract(Namespace = "")]
    public class PvSummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public double Size { get; set; }

        [DataMember]
        public bool DcUse { get; set; }

        [DataMember, ResultVariable("Dedicated Converter Capacity")]
        public float DcSize { get; set; }

        [DataMember, ResultVariable("Capital Cost", Unit = "$")]
        public float CapitalCost { get; set; }

        [DataMember, ResultVariable("Production", Unit = "kWh/yr")]
        public float TotalProduction { get; set; }
    }
}
