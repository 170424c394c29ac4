using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One member of a territory (a ZIP code, city or county), filled when the territory is read with populateItems.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TerritoryItem
    {
        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool? Exclude { get; set; }
    }
}
