using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.LoadFancy
{
    /// <summary>
    /// Deferrable load: energy that must be served each day of a month (MonthlyLoads, kWh/d) but
    /// may be shifted in time within the limits of its storage tank, with a peak power and a
    /// minimum load ratio. The monthly profile is scaled to the scaled annual average.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Deferrable Load")]
    public class DeferrableClassic : LoadBase
    {
        private bool _isAc;
        private ObservableCollection<float> _monthlyLoads;
        private Variable<decimal> _peakLoadSensitivity;
        private Variable<decimal> _minimumLoadRatioSensitivity;
        private Variable<decimal> _storageCapacitySensitivity;

        public DeferrableClassic()
        {
            IsAc = true;
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            MonthlyLoads = MonthlyLoads ?? new ObservableCollection<float>(Enumerable.Repeat(0f, 12));
            PeakLoadSensitivity = VariableHelper.Initialize(PeakLoadSensitivity, decimal.Zero);
            MinimumLoadRatioSensitivity = VariableHelper.Initialize(MinimumLoadRatioSensitivity, decimal.Zero);
            StorageCapacitySensitivity = VariableHelper.Initialize(StorageCapacitySensitivity, decimal.Zero);
        }

        [DataMember]
        public bool IsAc
        {
            get => _isAc;
            set => Set(ref _isAc, value);
        }

        /// <summary>
        /// Average deferrable energy per day for each of the 12 months, in kWh/d.
        /// </summary>
        [DataMember]
        public ObservableCollection<float> MonthlyLoads
        {
            get => _monthlyLoads;
            set => Set(ref _monthlyLoads, value);
        }

        /// <summary>
        /// The monthly loads scaled so that their mean equals the first scaled-average case. An
        /// all-zero profile stays zero.
        /// </summary>
        [IgnoreDataMember]
        public ObservableCollection<decimal> ScaledMonthlyLoads
        {
            get
            {
                var r = new ObservableCollection<decimal>();
                if (MonthlyLoads == null)
                {
                    return r;
                }

                var average = MonthlyLoads.Count == 0 ? 0 : (decimal)MonthlyLoads.Average();
                var scale = average == 0 ? 0 : ScaledAnnualAverageSensitivity[0] / average;
                foreach (var v in MonthlyLoads)
                {
                    r.Add(scale * (decimal)v);
                }

                return r;
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "PeakLoad", "", "", Unit = "kW")]
        [DataMember]
        public Variable<decimal> PeakLoadSensitivity
        {
            get => _peakLoadSensitivity;
            set => Set(ref _peakLoadSensitivity, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "MinimumLoadRatio", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> MinimumLoadRatioSensitivity
        {
            get => _minimumLoadRatioSensitivity;
            set => Set(ref _minimumLoadRatioSensitivity, value);
        }

        /// <summary>
        /// Energy the deferrable load can store, in kWh.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "StorageCapacity", "", "", Unit = "kWh")]
        [DataMember]
        public Variable<decimal> StorageCapacitySensitivity
        {
            get => _storageCapacitySensitivity;
            set => Set(ref _storageCapacitySensitivity, value);
        }
    }
}
