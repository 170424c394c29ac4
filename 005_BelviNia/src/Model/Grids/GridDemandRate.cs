using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Grids
{
    /// <summary>
    /// One demand rate of a scheduled grid tariff: a charge per kW of monthly peak demand during
    /// the hours the demand schedule gives this rate's Id. MaintainSoc keeps the battery at
    /// SocSensitivity percent while the rate applies.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Grid Demand Rate")]
    public class GridDemandRate : ModelBase, IObjectName
    {
        private uint _id;
        private string _name;
        private Variable<decimal> _independentDemandRateSensitivity;
        private bool _maintainSoc;
        private Variable<decimal> _socSensitivity;

        public GridDemandRate()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? string.Empty;
            IndependentDemandRateSensitivity = VariableHelper.Initialize(IndependentDemandRateSensitivity, decimal.Zero);
            SocSensitivity = VariableHelper.Initialize(SocSensitivity, 100M);
        }

        [DataMember]
        public uint Id
        {
            get => _id;
            set => Set(ref _id, value);
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        /// <summary>
        /// Demand charge, in $/kW/month.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Demand Rate", "", "", Unit = "dollars_kW_month")]
        [DataMember]
        public Variable<decimal> IndependentDemandRateSensitivity
        {
            get => _independentDemandRateSensitivity;
            set => Set(ref _independentDemandRateSensitivity, value);
        }

        [DataMember]
        public bool MaintainSoc
        {
            get => _maintainSoc;
            set => Set(ref _maintainSoc, value);
        }

        /// <summary>
        /// Battery state of charge to keep while the rate applies, in percent.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Demand Rate SOC", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> SocSensitivity
        {
            get => _socSensitivity;
            set => Set(ref _socSensitivity, value);
        }
    }
}
