/*
 * Carries one generator's yearly summary figures as data-contract members in an empty namespace;
 * members marked with ResultVariable get a label and, for most, a unit, while the rest are
 * serialized without one.
 */
using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One generator of a design as the engine reports it in results.bin. Sizes are kW, energy kWh/yr, costs $/yr.
    /// </summary>
    [DataContract(Namespace = "")]
    public class GeneratorSummary
    {
        [DataMember, ResultVariable("Capacity", Unit = "kW")]
        public float Size { get; set; }

        [DataMember, ResultVariable("Hours", Unit = "hrs/yr")]
        public float HoursOfOperation { get; set; }

        /// <summary>
        /// The Fuel label has no fixed Unit; a separate FuelUnits string member is serialized
        /// alongside it.
        /// </summary>
        [DataMember, ResultVariable("Fuel")]
        public float FuelConsumption { get; set; }

        [DataMember, ResultVariable("Production", Unit = "kWh/yr")]
        public float ElectricalProduction { get; set; }

        [DataMember, ResultVariable("O&M Cost", Unit = "$/yr")]
        public float OmCost { get; set; }

        [DataMember]
        public float OmDisaggregatedCost { get; set; }

        [DataMember, ResultVariable("Fuel Cost", Unit = "$/yr")]
        public float FuelCost { get; set; }

        [DataMember]
        public string FuelUnits { get; set; }

        [DataMember]
        public double[] State { get; set; }
    }
}
