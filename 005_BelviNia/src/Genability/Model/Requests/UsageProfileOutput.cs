using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// A usage profile as the service returns it: summaries of its readings, and the readings when asked for.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UsageProfileOutput
    {
        [DataMember]
        public string profileId { get; set; }

        [DataMember]
        public string providerProfileId { get; set; }

        [DataMember]
        public string accountId { get; set; }

        [DataMember]
        public string providerAccountId { get; set; }

        [DataMember]
        public string profileName { get; set; }

        [DataMember]
        public string serviceTypes { get; set; }

        [DataMember]
        public string sourceId { get; set; }

        [DataMember]
        public List<UsageProfileReadingDataSummary> readingDataSummaries { get; set; }

        [DataMember]
        public UsageProfileReadings readings { get; set; }
    }
}
