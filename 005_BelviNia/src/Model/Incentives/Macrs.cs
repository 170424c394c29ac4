using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Modified accelerated cost recovery: the eligible capital cost is depreciated over the 5-year
    /// MACRS schedule, each year worth the depreciation times the marginal tax rate.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Macrs")]
    public class Macrs : Incentive
    {
        private decimal _marginalTaxPercent;
        private decimal _eligiblePercent;

        /// <summary>
        /// Marginal tax rate, in percent.
        /// </summary>
        [DataMember]
        public decimal MarginalTaxPercent
        {
            get => _marginalTaxPercent;
            set => Set(ref _marginalTaxPercent, value);
        }

        /// <summary>
        /// Share of the capital cost that is eligible, in percent.
        /// </summary>
        [DataMember]
        public decimal EligiblePercent
        {
            get => _eligiblePercent;
            set => Set(ref _eligiblePercent, value);
        }
    }
}
