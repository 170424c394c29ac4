using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Capital based incentive: a tax deduction (percent of the eligible cost, capped) and a credit
    /// (percent of the eligible cost plus an amount per kW, capped), both in the first year.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "CapitalBased")]
    public class CapitalBased : Incentive
    {
        private decimal _eligiblePercent;
        private decimal _marginalTaxPercent;
        private decimal _percentDeduction;
        private decimal _maxDeduction;
        private decimal _percentCredit;
        private decimal _creditPerKw;
        private decimal _maxCredit;
        private bool _creditIsTaxable;
        private bool _reducesTaxBasis;

        /// <summary>
        /// Share of the capital cost that is eligible, in percent.
        /// </summary>
        [DataMember]
        public decimal EligiblePercent
        {
            get => _eligiblePercent;
            set => Set(ref _eligiblePercent, value);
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
        /// Deduction, in percent of the eligible cost.
        /// </summary>
        [DataMember]
        public decimal PercentDeduction
        {
            get => _percentDeduction;
            set => Set(ref _percentDeduction, value);
        }

        /// <summary>
        /// Largest deduction, in $.
        /// </summary>
        [DataMember]
        public decimal MaxDeduction
        {
            get => _maxDeduction;
            set => Set(ref _maxDeduction, value);
        }

        /// <summary>
        /// Credit, in percent of the eligible cost.
        /// </summary>
        [DataMember]
        public decimal PercentCredit
        {
            get => _percentCredit;
            set => Set(ref _percentCredit, value);
        }

        /// <summary>
        /// Credit per kW of capacity, in $/kW.
        /// </summary>
        [DataMember]
        public decimal CreditPerKw
        {
            get => _creditPerKw;
            set => Set(ref _creditPerKw, value);
        }

        /// <summary>
        /// Largest credit, in $.
        /// </summary>
        [DataMember]
        public decimal MaxCredit
        {
            get => _maxCredit;
            set => Set(ref _maxCredit, value);
        }

        /// <summary>
        /// Whether the credit is taxed at the marginal rate.
        /// </summary>
        [DataMember]
        public bool CreditIsTaxable
        {
            get => _creditIsTaxable;
            set => Set(ref _creditIsTaxable, value);
        }

        /// <summary>
        /// Whether the credit lowers the cost basis of depreciation.
        /// </summary>
        [DataMember]
        public bool ReducesTaxBasis
        {
            get => _reducesTaxBasis;
            set => Set(ref _reducesTaxBasis, value);
        }
    }
}
