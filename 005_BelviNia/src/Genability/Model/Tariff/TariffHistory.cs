using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// The versions of a master tariff and the variable rate keys it looks up.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffHistory
    {
        [DataMember]
        public int MasterTariffId { get; set; }

        [DataMember]
        public List<TariffHistoryVersion> TariffVersions { get; set; }

        [DataMember]
        public List<string> LookupVariableRates { get; set; }
    }
}
