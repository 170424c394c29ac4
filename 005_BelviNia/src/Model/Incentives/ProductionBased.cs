using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Production based incentive: a credit per kWh produced, capped per year, paid for
    /// IncentiveDuration years when UseIncentiveDuration is set and for the whole project
    /// otherwise.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "ProductionBased")]
    public class ProductionBased : Incentive
    {
        private decimal _creditPerKwh;
        private decimal _maxCredit;
        private decimal _incentiveDuration;
        private bool _useIncentiveDuration;
        private bool _creditIsTaxable;
        private decimal _creditTaxPercentage;

        /// <summary>
        /// Credit per kWh produced, in $/kWh.
        /// </summary>
        [DataMember]
        public decimal CreditPerKwh
        {
            get => _creditPerKwh;
            set => Set(ref _creditPerKwh, value);
        }

        /// <summary>
        /// Largest credit per year, in $.
        /// </summary>
        [DataMember]
        public decimal MaxCredit
        {
            get => _maxCredit;
            set => Set(ref _maxCredit, value);
        }

        /// <summary>
        /// Years the credit is paid; a fraction pays that share of the last year.
        /// </summary>
        [DataMember]
        public decimal IncentiveDuration
        {
            get => _incentiveDuration;
            set => Set(ref _incentiveDuration, value);
        }

        /// <summary>
        /// Whether the credit stops after IncentiveDuration years.
        /// </summary>
        [DataMember]
        public bool UseIncentiveDuration
        {
            get => _useIncentiveDuration;
            set => Set(ref _useIncentiveDuration, value);
        }

        /// <summary>
        /// Whether the credit is taxed.
        /// </summary>
        [DataMember]
        public bool CreditIsTaxable
        {
            get => _creditIsTaxable;
            set => Set(ref _creditIsTaxable, value);
        }

        /// <summary>
        /// Tax on the credit, in percent.
        /// </summary>
        [DataMember]
        public decimal CreditTaxPercentage
        {
            get => _creditTaxPercentage;
            set => Set(ref _creditTaxPercentage, value);
        }
    }
}
