using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// Common part of every design component: identity and catalogue data, the legacy cost table
    /// with its multipliers and multi-year projections, and the component-level optimizer.
    /// Derived classes run their own OnDeserialized after this one, so they can override the
    /// defaults set here.
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class Component : ModelBase, IObjectName
    {
        private Guid _id;
        private DateTime _modified;
        private string _name;
        private string _abbreviation;
        private bool _isAc;
        private Optimizer _optimizer;
        private ObservableCollection<Cost> _costMatrix;
        private bool _costMultiYearEnabled;
        private Variable<decimal> _capitalCostMultiplierSensitivity;
        private Variable<decimal> _replacementCostMultiplierSensitivity;
        private Variable<decimal> _omCostMultiplierSensitivity;
        private MultiYearVariable _replacementCostMultiYear;
        private MultiYearVariable _omCostMultiYear;
        private string _manufacturer;
        private string _brand;
        private string _notes;
        private byte[] _productImage;
        private string _url;
        private string _website;
        private bool _requiresOneMinuteTimestep;

        /// <summary>
        /// New components and deserialized ones get the same defaults through OnDeserialized.
        /// </summary>
        protected Component()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? string.Empty;
            Abbreviation = Abbreviation ?? string.Empty;
            if (Id == Guid.Empty)
            {
                Id = Guid.NewGuid();
            }

            Optimizer = Optimizer ?? new Optimizer();
            CostMatrix = CostMatrix ?? new ObservableCollection<Cost>();

            // A multiplier of 1 leaves the cost table as entered.
            CapitalCostMultiplierSensitivity = VariableHelper.Initialize(CapitalCostMultiplierSensitivity, 1M);
            ReplacementCostMultiplierSensitivity = VariableHelper.Initialize(ReplacementCostMultiplierSensitivity, 1M);
            OmCostMultiplierSensitivity = VariableHelper.Initialize(OmCostMultiplierSensitivity, 1M);

            // Costs only grow over the years.
            ReplacementCostMultiYear = ReplacementCostMultiYear ?? new MultiYearVariable();
            ReplacementCostMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;
            OmCostMultiYear = OmCostMultiYear ?? new MultiYearVariable();
            OmCostMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;
            UpdateCostMultiYearDisabled();
        }

        /// <summary>
        /// Identifies the component across library copies; a copy gets a new one.
        /// </summary>
        [DataMember]
        public Guid Id
        {
            get => _id;
            set => Set(ref _id, value);
        }

        /// <summary>
        /// Time of the last edit in the library.
        /// </summary>
        [DataMember]
        public DateTime Modified
        {
            get => _modified;
            set => Set(ref _modified, value);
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

        /// <summary>
        /// True when the component sits on the AC bus, false for the DC bus.
        /// </summary>
        [DataMember]
        public bool IsAc
        {
            get => _isAc;
            set => Set(ref _isAc, value);
        }

        /// <summary>
        /// Search settings of the component's own size variable. Components that size through
        /// optimization variables set it to null or to a neutral optimizer.
        /// </summary>
        [DataMember]
        public Optimizer Optimizer
        {
            get => _optimizer;
            set => Set(ref _optimizer, value);
        }

        /// <summary>
        /// Cost table: one row per size or quantity with capital, replacement and O&amp;M cost.
        /// </summary>
        [DataMember]
        public ObservableCollection<Cost> CostMatrix
        {
            get => _costMatrix;
            set => Set(ref _costMatrix, value);
        }

        /// <summary>
        /// Whether the multi-year replacement and O&amp;M projections of the cost table apply;
        /// the projections are disabled otherwise.
        /// </summary>
        [DataMember]
        public bool CostMultiYearEnabled
        {
            get => _costMultiYearEnabled;
            set
            {
                if (Set(ref _costMultiYearEnabled, value))
                {
                    UpdateCostMultiYearDisabled();
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Capital Cost Multiplier", "", "", Unit = "")]
        [DataMember]
        public Variable<decimal> CapitalCostMultiplierSensitivity
        {
            get => _capitalCostMultiplierSensitivity;
            set => Set(ref _capitalCostMultiplierSensitivity, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "Replacement Cost Multiplier", "", "", Unit = "")]
        [DataMember]
        public Variable<decimal> ReplacementCostMultiplierSensitivity
        {
            get => _replacementCostMultiplierSensitivity;
            set => Set(ref _replacementCostMultiplierSensitivity, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "O&M Cost Multiplier", "", "", Unit = "")]
        [DataMember]
        public Variable<decimal> OmCostMultiplierSensitivity
        {
            get => _omCostMultiplierSensitivity;
            set => Set(ref _omCostMultiplierSensitivity, value);
        }

        [MultiYearVariable("Replacement Cost", "")]
        [DataMember]
        public MultiYearVariable ReplacementCostMultiYear
        {
            get => _replacementCostMultiYear;
            set => Set(ref _replacementCostMultiYear, value);
        }

        [MultiYearVariable("O&M Cost", "")]
        [DataMember]
        public MultiYearVariable OmCostMultiYear
        {
            get => _omCostMultiYear;
            set => Set(ref _omCostMultiYear, value);
        }

        [DataMember]
        public string Manufacturer
        {
            get => _manufacturer;
            set => Set(ref _manufacturer, value);
        }

        /// <summary>
        /// Brand name shown in reports; converted legacy components take the manufacturer.
        /// </summary>
        [DataMember]
        public string Brand
        {
            get => _brand;
            set => Set(ref _brand, value);
        }

        [DataMember]
        public string Notes
        {
            get => _notes;
            set => Set(ref _notes, value);
        }

        /// <summary>
        /// Encoded image (PNG or JPEG bytes) shown in the library; null or empty when none.
        /// </summary>
        [DataMember]
        public byte[] ProductImage
        {
            get => _productImage;
            set => Set(ref _productImage, value);
        }

        /// <summary>
        /// Address of the product page.
        /// </summary>
        [DataMember]
        public string Url
        {
            get => _url;
            set => Set(ref _url, value);
        }

        /// <summary>
        /// Address of the manufacturer's site.
        /// </summary>
        [DataMember]
        public string Website
        {
            get => _website;
            set => Set(ref _website, value);
        }

        /// <summary>
        /// Components whose dynamics need a one-minute simulation timestep; the problem check
        /// reports them when the timestep is longer.
        /// </summary>
        [DataMember]
        public bool RequiresOneMinuteTimestep
        {
            get => _requiresOneMinuteTimestep;
            set => Set(ref _requiresOneMinuteTimestep, value);
        }

        /// <summary>
        /// The licence flags of the running program.
        /// </summary>
        [IgnoreDataMember]
        public ModuleManager ModuleManager => StaticBrinotiaBase.ModuleManager;

        private void UpdateCostMultiYearDisabled()
        {
            if (ReplacementCostMultiYear != null)
            {
                ReplacementCostMultiYear.Disabled = !CostMultiYearEnabled;
            }

            if (OmCostMultiYear != null)
            {
                OmCostMultiYear.Disabled = !CostMultiYearEnabled;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
