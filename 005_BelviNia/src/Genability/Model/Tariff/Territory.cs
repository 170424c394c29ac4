using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A territory (service area) of a load serving entity; a rate restricted to a territory carries it.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Territory
    {
        [DataMember]
        public int TerritoryId { get; set; }

        [DataMember]
        public string TerritoryName { get; set; }

        [DataMember]
        public int LseId { get; set; }

        [DataMember]
        public string LseName { get; set; }

        [DataMember]
        public string UsageType { get; set; }

        [DataMember]
        public string ItemTypes { get; set; }

        [DataMember]
        public List<TerritoryItem> Items { get; set; }
    }
}
