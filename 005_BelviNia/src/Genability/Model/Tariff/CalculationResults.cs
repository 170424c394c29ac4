using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One calculated value for a tariff, kept as a baseline to validate later calculations of the
    /// same tariff against.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalculationResults
    {
        [DataMember]
        public long MasterTariffId { get; set; }

        [DataMember]
        public string TariffName { get; set; }

        [DataMember]
        public double ValidationValue { get; set; }
    }
}
