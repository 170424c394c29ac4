/*
 * Holds one wind turbine bank's figures as read by DataContract. Only members with ResultVariable
 * get a display label and unit, so the disaggregated O&M cost and the State array are carried but
 * unlabeled.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One wind turbine bank of a design as the engine reports it in results.bin.
    /// </summary>
    [DataContract(Namespace = "")]
    public class WindTurbineSummary
    {
        [DataMember, ResultVariable("Quantity", Format = "N0")]
        public int Quantity { get; set; }

        [DataMember, ResultVariable("Capital Cost", Unit = "$")]
        public float CapitalCost { get; set; }

        [DataMember, ResultVariable("Production", Unit = "kWh/yr")]
        public float TotalProduction { get; set; }

        [DataMember, ResultVariable("O&M Cost", Unit = "$/yr")]
        public float OmCost { get; set; }

        [DataMember]
        public float OmDisaggregatedCost { get; set; }

        [DataMember, ResultVariable("Hours", Unit = "hrs/yr")]
        public float OperatingHours { get; set; }

        /// <summary>
        /// State stays null when its element is absent from the data, since nothing initializes it.
        /// </summary>
        [DataMember]
        public double[] State { get; set; }
    }
}
