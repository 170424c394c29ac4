using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model
{
    /// <summary>
    /// The envelope of every answer of the tariff service: status, paging and the list of results.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Response<T>
    {
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public int? PageStart { get; set; }

        [DataMember]
        public int? PageCount { get; set; }

        [DataMember]
        public List<T> Results { get; set; }
    }
}
