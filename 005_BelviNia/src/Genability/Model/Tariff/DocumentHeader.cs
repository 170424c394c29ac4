using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// Link from a tariff to one of its source documents.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DocumentHeader
    {
        [DataMember]
        public int? DocumentId { get; set; }

        [DataMember]
        public int? DocumentSectionId { get; set; }

        [DataMember]
        public TariffDocument Document { get; set; }
    }
}
