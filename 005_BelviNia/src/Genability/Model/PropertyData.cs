using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model
{
    /// <summary>
    /// A value given for a property key, as input of accounts and calculations (over [FromDateTime, ToDateTime) when timed).
    /// </summary>
    [DataContract(Namespace = "")]
    public class PropertyData
    {
        [DataMember]
        public string KeyName { get; set; }

        [DataMember]
        public string FromDateTime { get; set; }

        [DataMember]
        public string ToDateTime { get; set; }

        [DataMember]
        public string DataValue { get; set; }

        [DataMember]
        public string Unit { get; set; }

        [DataMember]
        public int? Duration { get; set; }

        [DataMember]
        public List<double> DataSeries { get; set; }
    }
}
