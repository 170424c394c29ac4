using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BelviNia.Model.Calculation;
using BelviNia.Model.Optimization;
using BelviNia.Utils;
using MathNet.Numerics.Statistics;

namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    /// Custom energy model defined by a list of parameters.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Custom Energy Model")]
    public class CustomEnergyModel : EnergyModel
    {
        #region private members
        Variable<decimal> _customSensitivity;
        decimal _nominalVoltage;
        string _name;
        #endregion

        #region c'tor
        public CustomEnergyModel() : base()
        {
            OnDeserialized();
        }


        /// <summary>
        /// Sets deafults.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // This ensures the sensitivity is never null after construction or loading.
            CustomSensitivity = CustomSensitivity ?? new Variable<decimal>();
        }
        #endregion

        #region getters/setters
        [DataMember]
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }
        /// <summary>
        /// The nominal cell voltage.
        /// </summary>
        /// <value>The nominal cell voltage.</value>
        [DataMember]
        public decimal NominalVoltage
        {
            get => _nominalVoltage;
            set => Set(ref _nominalVoltage, value);
        }

        /// <summary>
        /// The list of parameters.
        /// </summary>
        [DataMember]
        public List<Extensions.Parameter> Parameters { get; set; }


        /// <summary>
        /// A custom model reports zero nominal capacity and zero discharge power.
        /// </summary>
        public override decimal NominalCapacityKwh { get; } = 0;
        /// <summary>
        /// The string voltage, or null when the string size is not used.
        /// </summary>
        /// <value>The voltage.</value>
        public override decimal? Voltage
        {
            get
            {
                // Null means no string voltage, which is different from a voltage of 0.
                if (!UseStringSize)
                    return null;

                // For example, a string size of 6 at 2 V nominal gives 12 V.
                return StringSize * NominalVoltage;
            }
        }

        public override decimal MaximumDischargePower => 0;

        /// <summary>
        /// Gets or sets the custom sensitivity values.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Custom Energy Model Sensitivity", "", "", Unit = "")]
        [DataMember]
        public Variable<decimal> CustomSensitivity
        {
            get => _customSensitivity;
            set => Set(ref _customSensitivity, value);
        }
        #endregion
    }
}
