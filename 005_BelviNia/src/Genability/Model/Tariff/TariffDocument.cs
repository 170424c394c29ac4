using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// A source document (rate book page) of a tariff; ArchiveUrl is the archived copy.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffDocument
    {
        [DataMember]
        public int? DocumentId { get; set; }

        [DataMember]
        public string DocumentTitle { get; set; }

        [DataMember]
        public string ArchiveUrl { get; set; }

        [DataMember]
        public string SourceUrl { get; set; }

        [DataMember]
        public string SourceContentType { get; set; }

        [DataMember]
        public int? LseId { get; set; }
    }
}
