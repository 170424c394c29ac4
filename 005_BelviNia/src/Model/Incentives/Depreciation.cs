using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Depreciation on a custom curve: DepreciationCurve gives the percent of the eligible cost
    /// depreciated in each year from the first, each year worth that amount times the marginal tax
    /// rate.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Depreciation")]
    public class Depreciation : Incentive
    {
        private ObservableCollection<decimal> _depreciationCurve;
        private decimal _eligiblePercent;
        private decimal _marginalTaxPercent;

        public Depreciation()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            DepreciationCurve = DepreciationCurve ?? new ObservableCollection<decimal>();
        }

        /// <summary>
        /// Percent of the eligible cost depreciated in each year, from year 1.
        /// </summary>
        [DataMember]
        public ObservableCollection<decimal> DepreciationCurve
        {
            get => _depreciationCurve;
            set => Set(ref _depreciationCurve, value);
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

        /// <summary>
        /// Marginal tax rate, in percent.
        /// </summary>
        [DataMember]
        public decimal MarginalTaxPercent
        {
            get => _marginalTaxPercent;
            set => Set(ref _marginalTaxPercent, value);
        }
    }
}
