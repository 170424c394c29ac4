using System;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// Names one stored version of a tariff: its master tariff id and the date the version takes
    /// effect. The library services send lists of these as JSON to read several tariffs at once.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffId
    {
        [DataMember]
        public long MasterTariffId { get; set; }

        [DataMember]
        public DateTime EffectiveDate { get; set; }
    }
}
