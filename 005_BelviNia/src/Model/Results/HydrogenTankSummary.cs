using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The hydrogen tank of a design.
    /// </summary>
    [DataContract(Namespace = "")]
    public class HydrogenTankSummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kg")]
        public float Size { get; set; }
    }
}
