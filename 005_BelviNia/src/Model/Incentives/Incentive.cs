using System;
using System.Runtime.Serialization;

namespace BelviNia.Model.Incentives
{
    /// <summary>
    /// Base of the financial incentives (tax credits, depreciation schemes, capital and
    /// production based incentives). The applies-to flags choose the components whose costs or
    /// production the incentive counts. The problem keeps its incentives sorted by name.
    /// </summary>
    [KnownType(typeof(Itc))]
    [KnownType(typeof(Macrs))]
    [KnownType(typeof(BonusDepreciation))]
    [KnownType(typeof(Depreciation))]
    [KnownType(typeof(CapitalBased))]
    [KnownType(typeof(ProductionBased))]
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Incentive")]
    public abstract class Incentive : ModelBase, IObjectName, IComparable
    {
        private string _name;
        private string _abbreviation;
        private bool _appliesToPv;
        private bool _appliesToWindTurbine;
        private bool _appliesToStorage;
        private bool _appliesToCustom;

        protected Incentive()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? string.Empty;
            Abbreviation = Abbreviation ?? string.Empty;
        }

        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        [DataMember]
        public string Abbreviation
        {
            get => _abbreviation;
            set => Set(ref _abbreviation, value);
        }

        [DataMember]
        public bool AppliesToPv
        {
            get => _appliesToPv;
            set => Set(ref _appliesToPv, value);
        }

        [DataMember]
        public bool AppliesToWindTurbine
        {
            get => _appliesToWindTurbine;
            set => Set(ref _appliesToWindTurbine, value);
        }

        [DataMember]
        public bool AppliesToStorage
        {
            get => _appliesToStorage;
            set => Set(ref _appliesToStorage, value);
        }

        [DataMember]
        public bool AppliesToCustom
        {
            get => _appliesToCustom;
            set => Set(ref _appliesToCustom, value);
        }

        /// <summary>
        /// Orders by name, ignoring case; incentives without a name come first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is Incentive other))
            {
                return 1;
            }

            return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
