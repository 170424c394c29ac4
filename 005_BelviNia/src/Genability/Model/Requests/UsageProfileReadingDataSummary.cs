using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Summary of the readings of one quantity of a usage profile.
    /// </summary>
    [DataContract(Namespace = "")]
    public class UsageProfileReadingDataSummary
    {
        [DataMember]
        public string quantityUnit { get; set; }

        [DataMember]
        public string startDate { get; set; }

        [DataMember]
        public string endDate { get; set; }

        [DataMember]
        public int numberOfReadings { get; set; }
    }
}
