using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A variable limit key of a rate together with its property definition.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VariableLimitKey
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public PropertyKey Property { get; set; }
    }
}
