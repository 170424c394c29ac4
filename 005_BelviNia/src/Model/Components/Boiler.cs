using System.Runtime.Serialization;
using BelviNia.Utils;
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// Serves the thermal load that the other components leave unmet, burning its fuel at the
    /// given efficiency. It is not sized: it always covers the remainder.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Boiler")]
    public class Boiler : Component, IFuelComponent
    {
        private Variable<decimal> _efficiency;
        private decimal _emissionsFactorCo;
        private decimal _emissionsFactorUhc;
        private decimal _emissionsFactorPm;
        private decimal _emissionsSulfurPmRatio;
        private decimal _emissionsFactorNOx;
        private Fuel _fuelResource;
        private string _resourceName;

        public Boiler()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Keeps a loaded name; otherwise takes the fuel's name.
            ResourceName = ResourceName ?? FuelResource?.Name;
            EfficiencySensitivity = VariableHelper.Initialize(EfficiencySensitivity, 85);
        }

        /// <summary>
        /// Thermal efficiency, in percent.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Efficiency", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> EfficiencySensitivity
        {
            get => _efficiency;
            set
            {
                if (Set(ref _efficiency, value) && _efficiency != null)
                {
                    _efficiency.ErrorClassification = ErrorClassification.Error;
                    _efficiency.ValueChecker = x => ValidationUtils.CheckMinMax(x, 0, 100, "Efficiency");
                }
            }
        }

        /// <summary>
        /// Emission factors in g per L (or m3, kg) of fuel.
        /// </summary>
        [DataMember]
        public decimal EmissionsFactorCo
        {
            get => _emissionsFactorCo;
            set => Set(ref _emissionsFactorCo, value);
        }

        [DataMember]
        public decimal EmissionsFactorUhc
        {
            get => _emissionsFactorUhc;
            set => Set(ref _emissionsFactorUhc, value);
        }

        [DataMember]
        public decimal EmissionsFactorPm
        {
            get => _emissionsFactorPm;
            set => Set(ref _emissionsFactorPm, value);
        }

        /// <summary>
        /// Share of the fuel's sulfur emitted as particulate matter, in percent.
        /// </summary>
        [DataMember]
        public decimal EmissionsSulfurPmRatio
        {
            get => _emissionsSulfurPmRatio;
            set => Set(ref _emissionsSulfurPmRatio, value);
        }

        [DataMember]
        public decimal EmissionsFactorNOx
        {
            get => _emissionsFactorNOx;
            set => Set(ref _emissionsFactorNOx, value);
        }

        [DesignVariableIgnore]
        [MultiYearVariableIgnore]
        [DataMember(IsRequired = false)]
        public Fuel FuelResource
        {
            get => _fuelResource;
            set => Set(ref _fuelResource, value);
        }

        [DataMember]
        public string ResourceName
        {
            get => _resourceName;
            set => Set(ref _resourceName, value);
        }
    }
}
