using System.Runtime.Serialization;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The boiler of a design: its yearly fuel use, in the fuel's own units.
    /// </summary>
    [DataContract(Namespace = "")]
    public class BoilerSummary
    {
        [DataMember, ResultVariable("Fuel")]
        public float FuelConsumption { get; set; }

        [DataMember]
        public string FuelUnits { get; set; }
    }
}
