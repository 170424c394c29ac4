using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// The bid of a demand response rate: a required reduction (kW) and/or a hard demand limit (kW).
    /// </summary>
    [DataContract(Namespace = "")]
    public class DemandResponseEvent
    {
        [DataMember]
        public bool HasRequiredReduction { get; set; }

        [DataMember]
        public decimal RequiredReductionKw { get; set; }

        [DataMember]
        public bool HasHardLimit { get; set; }

        [DataMember]
        public decimal HardLimitKw { get; set; }
    }
}
