/*
 * Plain data contract for one load serving entity, returned in the Results of LseRequest. Its
 * auto-properties raise no change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model
{
    /// <summary>
    /// A load serving entity (utility) of the tariff service.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Lse
    {
        /// <summary>
        /// The id that Tariff, SeasonGroup and CalendarResult hold in their own LseId members.
        /// </summary>
        [DataMember]
        public int LseId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string WebsiteHome { get; set; }

        [DataMember]
        public string OfferingType { get; set; }

        [DataMember]
        public string Ownership { get; set; }

        [DataMember]
        public string ServiceTypes { get; set; }

        /// <summary>
        /// Nullable, so an answer without a customer count keeps null instead of reading as 0
        /// customers.
        /// </summary>
        [DataMember]
        public int? TotalCustomers { get; set; }
    }
}
