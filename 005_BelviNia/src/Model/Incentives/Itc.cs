using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Investment tax credit: a share of the eligible capital cost is returned as a tax credit in
    /// the first year. For storage the credit is scaled by the renewable share of its charging.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Itc")]
    public class Itc : Incentive
    {
        private decimal _itcMaxPercent;
        private decimal _eligiblePercent;

        /// <summary>
        /// Credit, in percent of the eligible cost.
        /// </summary>
        [DataMember]
        public decimal ItcMaxPercent
        {
            get => _itcMaxPercent;
            set => Set(ref _itcMaxPercent, value);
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
