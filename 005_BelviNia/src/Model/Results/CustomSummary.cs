/*
 * Carries one custom component's yearly summary figures as data-contract members in an empty
 * namespace, with ResultVariable labels and units on the ones meant to be listed. Its three
 * dedicated-converter members satisfy IDedicatedConverterResultSummary, so other code can read
 * them through that interface.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One custom component of a design as the engine reports it in results.bin.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CustomSummary : IDedicatedConverterResultSummary
    {
        /// <summary>
        /// Unlike the other labelled members, Capacity is given no Unit.
        /// </summary>
        [DataMember, ResultVariable("Capacity")]
        public float Size { get; set; }

        [DataMember, ResultVariable("Capital Cost", Unit = "$")]
        public float CapitalCost { get; set; }

        [DataMember, ResultVariable("Production", Unit = "kWh/yr")]
        public float TotalProduction { get; set; }

        /// <summary>
        /// Members without ResultVariable, like this one, are serialized but carry no result label.
        /// </summary>
        [DataMember]
        public float PeakPowerProduction { get; set; }

        [DataMember, ResultVariable("O&M Cost", Unit = "$/yr")]
        public float OmCost { get; set; }

        [DataMember, ResultVariable("Hours", Unit = "hrs/yr")]
        public float OperatingHours { get; set; }

        [DataMember]
        public float OmDisaggregatedCost { get; set; }

        [DataMember]
        public float OperatingEventCost { get; set; }

        [DataMember]
        public bool DedicatedConverter { get; set; }

        [DataMember]
        public float DedicatedConverterSize { get; set; }

        [DataMember]
        public float DedicatedConverterLifetime { get; set; }

        [DataMember]
        public double[] State { get; set; }
    }
}
