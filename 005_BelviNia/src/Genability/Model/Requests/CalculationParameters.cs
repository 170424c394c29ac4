/*
 * Holds the body of a tariff calculation request and is the base that CalculationParametersSolar
 * extends. Every value member is nullable or a reference, so a caller can leave any one of them
 * unset, and the date bounds are plain strings in the service's format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Genability.Model;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Input of an on-demand tariff calculation: the tariff, the period and the property inputs (usage etc.).
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalculationParameters
    {
        [DataMember]
        public int? MasterTariffId { get; set; }

        [DataMember]
        public string FromDateTime { get; set; }

        [DataMember]
        public string ToDateTime { get; set; }

        [DataMember]
        public string DetailLevel { get; set; }

        [DataMember]
        public string GroupBy { get; set; }

        [DataMember]
        public bool? BillingPeriod { get; set; }

        [DataMember]
        public bool? Minimums { get; set; }

        /// <summary>
        /// The calculation inputs, one PropertyData each. Each names its key by KeyName and may
        /// cover a period or carry a DataSeries.
        /// </summary>
        [DataMember]
        public List<PropertyData> PropertyInputs { get; set; }
    }
}
