using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The old-style flywheel of a design (a separate component in older files).
    /// </summary>
    [DataContract(Namespace = "")]
    public class FlywheelSummary
    {
        [DataMember]
        public int Quantity { get; set; }
    }
}
