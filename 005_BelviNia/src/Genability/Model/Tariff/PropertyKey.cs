using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// Definition of a property key (a named quantity or criterion); FormulaDetail holds the formula of calculated keys,
    /// which refers to other keys as "#keyName".
    /// </summary>
    [DataContract(Namespace = "")]
    public class PropertyKey
    {
        [DataMember]
        public string KeyName { get; set; }

        [DataMember]
        public string SubKeyName { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string Family { get; set; }

        [DataMember]
        public string Keyspace { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string DataType { get; set; }

        [DataMember]
        public string PropertyTypes { get; set; }

        [DataMember]
        public string QuantityUnit { get; set; }

        [DataMember]
        public string FormulaDetail { get; set; }

        [DataMember]
        public string MinValue { get; set; }

        [DataMember]
        public string MaxValue { get; set; }

        [DataMember]
        public List<TariffChoice> Choices { get; set; }
    }
}
