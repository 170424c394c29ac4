using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Tariff
{
    /// <summary>
    /// One allowed value of a choice property: the value stored in PropertyValue (DataValue) and its label.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TariffChoice
    {
        [DataMember]
        public string DisplayValue { get; set; }

        [DataMember]
        public string DataValue { get; set; }

        [DataMember]
        public double? Likelihood { get; set; }
    }
}
