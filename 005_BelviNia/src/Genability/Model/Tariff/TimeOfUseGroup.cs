using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// The time-of-use periods of a load serving entity that belong together.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TimeOfUseGroup
    {
        [DataMember]
        public int TouGroupId { get; set; }

        [DataMember]
        public int LseId { get; set; }

        [DataMember]
        public List<TariffTimeOfUse> TimeOfUses { get; set; }
    }
}
