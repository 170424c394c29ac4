/*
 * Carries the hydrokinetic turbines' count, mean output and yearly hours as labelled data-contract
 * members in an empty namespace.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The hydrokinetic turbines of a design.
    /// </summary>
    [DataContract(Namespace = "")]
    public class HydrokineticSummary
    {
        /// <summary>
        /// Format N0, the standard .NET whole-number pattern, is given for the integer count.
        /// </summary>
        [DataMember, ResultVariable("Quantity", Format = "N0")]
        public int Quantity { get; set; }

        [DataMember, ResultVariable("Mean Output", Unit = "kW")]
        public float MeanOutput { get; set; }

        [DataMember, ResultVariable("Hours", Unit = "hrs/yr")]
        public float HoursOfOperation { get; set; }
    }
}
