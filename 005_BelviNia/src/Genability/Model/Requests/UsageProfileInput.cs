using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// A usage profile to create or update, with its interval readings. Members use the service's JSON names.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UsageProfileInput
    {
        [DataMember]
        public string providerAccountId { get; set; }

        [DataMember]
        public string providerProfileId { get; set; }

        [DataMember]
        public string profileName { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public string serviceTypes { get; set; }

        [DataMember]
        public string sourceId { get; set; }

        [DataMember]
        public bool? isDefault { get; set; }

        [DataMember]
        public List<UsageProfileReadingDataOutput> readingData { get; set; }
    }
}
