using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The electrolyzer of a design.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ElectrolyzerSummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public float Size { get; set; }
    }
}
