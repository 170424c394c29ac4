/*
 * Holds the system converter's capacity and its inverter and rectifier mean outputs as
 * data-contract members in an empty namespace, each labelled through ResultVariable with a kW
 * unit.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The system converter of a design.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ConverterSummary
    {
        /// <summary>
        /// Size is a double, while both mean outputs are floats.
        /// </summary>
        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public double Size { get; set; }

        [DataMember, ResultVariable("Inverter Mean Output", Unit = "kW")]
        public float InverterMeanOutput { get; set; }

        [DataMember, ResultVariable("Rectifier Mean Output", Unit = "kW")]
        public float RectifierMeanOutput { get; set; }
    }
}
