using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// The seasons of a load serving entity that belong together (for example summer and winter).
    /// </summary>
    [DataContract(Namespace = "")]
    public class SeasonGroup
    {
        [DataMember]
        public int SeasonGroupId { get; set; }

        [DataMember]
        public int LseId { get; set; }

        [DataMember]
        public List<TariffSeason> Seasons { get; set; }
    }
}
