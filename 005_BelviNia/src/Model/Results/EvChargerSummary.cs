using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One EV charger of a design: its yearly charging revenue.
    /// </summary>
    [DataContract(Namespace = "")]
    public class EvChargerSummary
    {
        [DataMember]
        public float Revenue { get; set; }
    }
}
