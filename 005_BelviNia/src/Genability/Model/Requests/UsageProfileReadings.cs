using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// A page of readings of a usage profile.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UsageProfileReadings
    {
        [DataMember]
        public int count { get; set; }

        [DataMember]
        public List<UsageProfileReadingDataOutput> list { get; set; }
    }
}
