using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// The cost of a tariff over a period, as a calculation returns it, with its cost items.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalculatedCost
    {
        [DataMember]
        public int MasterTariffId { get; set; }

        [DataMember]
        public string TariffName { get; set; }

        [DataMember]
        public string FromDateTime { get; set; }

        [DataMember]
        public string ToDateTime { get; set; }

        [DataMember]
        public double? TotalCost { get; set; }

        [DataMember]
        public List<CalculatedCostItem> Items { get; set; }
    }
}
