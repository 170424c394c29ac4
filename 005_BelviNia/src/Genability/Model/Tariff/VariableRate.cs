using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// The lookups of one variable rate key for the year of the tariff.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VariableRate
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<PropertyLookup> Lookups { get; set; }
    }
}
