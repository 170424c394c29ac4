/*
 * Plain data contract for one account of the tariff service, returned in the Results of
 * AccountRequest. It has auto-properties only, with no change notification, unlike
 * GenabilityObject types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model
{
    /// <summary>
    /// An account of the tariff service; ProviderAccountId is the caller's own id for it.
    /// </summary>
    [DataContract(Namespace = "")]
    public class GenabilityAccount
    {
        [DataMember]
        public string AccountId { get; set; }

        [DataMember]
        public string ProviderAccountId { get; set; }

        [DataMember]
        public string AccountName { get; set; }

        [DataMember]
        public string CustomerOrgId { get; set; }

        [DataMember]
        public string CustomerOrgName { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Type { get; set; }

        /// <summary>
        /// Maps a key to its PropertyData. It stays null when the answer has no such member,
        /// because deserialization creates no empty dictionary.
        /// </summary>
        [DataMember]
        public Dictionary<string, PropertyData> Properties { get; set; }

        /// <summary>
        /// Ids of the tariffs tied to the account. It is null rather than empty when the answer
        /// omits them.
        /// </summary>
        [DataMember]
        public List<int> TariffIds { get; set; }
    }
}
