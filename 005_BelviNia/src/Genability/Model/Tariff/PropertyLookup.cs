/*
 * Holds one value of a variable property, listed in the Results of LookupRequest. Unlike most
 * tariff types here, its period bounds are typed DateTime?, so the serializer parses them when
 * reading. Every member is nullable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One value of a variable property over [FromDateTime, ToDateTime) (ToDateTime exclusive); BestValue is the value used.
    /// </summary>
    [DataContract(Namespace = "")]
    public class PropertyLookup
    {
        [DataMember]
        public long? LookupId { get; set; }

        [DataMember]
        public string PropertyKey { get; set; }

        [DataMember]
        public string SubPropertyKey { get; set; }

        [DataMember]
        public DateTime? FromDateTime { get; set; }

        /// <summary>
        /// An exclusive end, so a lookup from 00:00 to 01:00 covers 00:59 but not 01:00, which
        /// belongs to the next lookup.
        /// </summary>
        [DataMember]
        public DateTime? ToDateTime { get; set; }

        /// <summary>
        /// ActualValue, ForecastValue and LseForecastValue are kept beside this value and may each
        /// be null independently of it.
        /// </summary>
        [DataMember]
        public double? BestValue { get; set; }

        [DataMember]
        public double? BestAccuracy { get; set; }

        [DataMember]
        public double? ActualValue { get; set; }

        [DataMember]
        public double? LseForecastValue { get; set; }

        [DataMember]
        public double? LseForecastAccuracy { get; set; }

        [DataMember]
        public double? ForecastValue { get; set; }
    }
}
