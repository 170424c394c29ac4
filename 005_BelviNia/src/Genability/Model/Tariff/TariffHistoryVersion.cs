/*
 * Holds one entry of TariffHistory.TariffVersions: a tariff id and its effective, end and
 * last-modified dates, kept as strings exactly as deserialized, with no parsing or checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One version of a tariff in its history.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffHistoryVersion
    {
        [DataMember]
        public int TariffId { get; set; }

        [DataMember]
        public string EffectiveDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }

        [DataMember]
        public string LastModifiedDate { get; set; }
    }
}
