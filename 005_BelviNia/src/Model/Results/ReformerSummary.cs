using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The reformer of a design; Production is its yearly hydrogen output.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ReformerSummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kg/hr")]
        public float Size { get; set; }

        [DataMember, ResultVariable("Production", Unit = "kg/yr")]
        public float Production { get; set; }
    }
}
