using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The hydro turbine of a design.
    /// </summary>
    [DataContract(Namespace = "")]
    public class HydroSummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public float Size { get; set; }

        [DataMember, ResultVariable("Mean Output", Unit = "kW")]
        public float MeanOutput { get; set; }
    }
}
