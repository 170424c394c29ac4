/*
 * Holds one interval reading. It is sent in UsageProfileInput.readingData and read back in
 * UsageProfileReadings.list. Members keep the service's lower camel case JSON names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// One interval reading of a usage profile over [fromDateTime, toDateTime).
    /// </summary>
    [DataContract(Namespace = "")]
    public class UsageProfileReadingDataOutput
    {
        [DataMember]
        public string fromDateTime { get; set; }

        [DataMember]
        public string toDateTime { get; set; }

        [DataMember]
        public string quantityUnit { get; set; }

        /// <summary>
        /// Nullable, so a reading sent or received without a value stays null.
        /// </summary>
        [DataMember]
        public double? quantityValue { get; set; }
    }
}
