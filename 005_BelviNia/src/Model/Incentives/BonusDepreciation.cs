using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Bonus depreciation: a share of the eligible capital cost is depreciated in the first year,
    /// worth that amount times the marginal tax rate.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "BonusDepreciation")]
    public class BonusDepreciation : Incentive
    {
        private decimal _bonusPercent;
        private decimal _marginalTaxPercent;
        private decimal _eligiblePercent;

        /// <summary>
        /// Share of the eligible cost depreciated in the first year, in percent.
        /// </summary>
        [DataMember]
        public decimal BonusPercent
        {
            get => _bonusPercent;
            set => Set(ref _bonusPercent, value);
        }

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
