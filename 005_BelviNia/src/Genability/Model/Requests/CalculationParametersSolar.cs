using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// Input of a solar calculation against an account; the same as CalculationParameters, with baselining of the usage.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalculationParametersSolar : CalculationParameters
    {
        [DataMember]
        public bool? UseIntelligentBaselining { get; set; }
    }
}
