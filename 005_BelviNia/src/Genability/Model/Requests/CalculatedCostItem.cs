/*
 * Holds one cost line of a CalculatedCost as a calculation answer returns it. The ids and numbers
 * are nullable, so a line lacking one deserializes as null instead of 0. The period bounds stay as
 * the service's strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Genability.Model.Requests
{
    /// <summary>
    /// One line of a calculated cost: a rate (band) applied to a quantity.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CalculatedCostItem
    {
        [DataMember]
        public int? TariffRateId { get; set; }

        [DataMember]
        public int? TariffRateBandId { get; set; }

        [DataMember]
        public string RateName { get; set; }

        [DataMember]
        public string ChargeType { get; set; }

        [DataMember]
        public string FromDateTime { get; set; }

        [DataMember]
        public string ToDateTime { get; set; }

        [DataMember]
        public double? Quantity { get; set; }

        [DataMember]
        public double? RateAmount { get; set; }

        /// <summary>
        /// Taken as returned: nothing here multiplies Quantity by RateAmount, so Cost need not
        /// equal their product.
        /// </summary>
        [DataMember]
        public double? Cost { get; set; }
    }
}
