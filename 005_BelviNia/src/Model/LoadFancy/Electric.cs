using System.Runtime.Serialization;
using BelviNia.Model.LoadFancy;

namespace BelviNia.Model.LoadFancy
{
    /// <summary>
    /// Electric load. The primary load is the first one; NonCritical marks the second, which may
    /// go unserved during outages. The efficiency option lets the optimizer weigh an efficiency
    /// investment (capital cost, lifetime) that scales the load by EfficiencyMultiplier.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Electric Load")]
    public class Electric : TimeSeriesLoad
    {
        private bool _nonCritical;
        private bool _isAc;
        private bool _considerEfficiency;
        private decimal _efficiencyMultiplier;
        private decimal _efficiencyCapitalCost;
        private int _efficiencyLifetime;

        public Electric() : base(null)
        {
            IsAc = true;
        }

        /// <summary>
        /// Seeds the first scaled-average case with the data's own daily average, so the initial
        /// scale factor is 1. A new load is on the AC bus.
        /// </summary>
        public Electric(ITimeSeriesLoadData data) : base(data)
        {
            ScaledAnnualAverageSensitivity[0] = data.DailyAverage;
            IsAc = true;
        }

        [DataMember]
        public bool NonCritical
        {
            get => _nonCritical;
            set => Set(ref _nonCritical, value);
        }

        [DataMember]
        public bool IsAc
        {
            get => _isAc;
            set => Set(ref _isAc, value);
        }

        [DataMember]
        public bool ConsiderEfficiency
        {
            get => _considerEfficiency;
            set => Set(ref _considerEfficiency, value);
        }

        /// <summary>
        /// Factor applied to the load when the efficiency investment is made, e.g. 0.8 for a 20%
        /// reduction.
        /// </summary>
        [DataMember]
        public decimal EfficiencyMultiplier
        {
            get => _efficiencyMultiplier;
            set => Set(ref _efficiencyMultiplier, value);
        }

        [DataMember]
        public decimal EfficiencyCapitalCost
        {
            get => _efficiencyCapitalCost;
            set => Set(ref _efficiencyCapitalCost, value);
        }

        /// <summary>
        /// Lifetime of the efficiency investment, in years.
        /// </summary>
        [DataMember]
        public int EfficiencyLifetime
        {
            get => _efficiencyLifetime;
            set => Set(ref _efficiencyLifetime, value);
        }

        [IgnoreDataMember]
        public override string TimeSeriesFileName => NonCritical ? "Electric2" : "Electric1";
    }
}
