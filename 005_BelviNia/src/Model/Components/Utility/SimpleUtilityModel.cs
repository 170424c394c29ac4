/*
 * Holds a flat-rate grid tariff: a power price and a sellback price as sensitivity variables, plus
 * a net-metering flag and its period. Each setter goes through the inherited Set, which stores the
 * value and raises change notification. The constructor runs the same deserialization hook that
 * the serializer calls.
 */
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components.Utility
{
    public class SimpleUtilityModel : UtilityModel
    {
        #region privates
        
        Variable<decimal> _powerPrice;
        Variable<decimal> _sellbackPrice;
        bool _netMetering;
        MeteringPeriod _netMeteringPeriod;
        #endregion


        #region c'tors

        /// <summary>
        /// Calls OnDeserialized so that new objects and deserialized objects share one setup path.
        /// </summary>
        public SimpleUtilityModel() : base()
        {
            OnDeserialized();
        }


        /// <summary>
        /// Sets defaults.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
        }

        #endregion

        /// <summary>
        /// A fixed identifier with no DataMember attribute, so it is not written out when the
        /// object is serialized.
        /// </summary>
        public override string Name => "legacy-simple";

        #region Properties

        /// <summary>
        /// Marked as a design variable so that each price value in the variable can be swept as a
        /// sensitivity case.
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "PowerPrice", "", "",  Unit="$/kWh")]
        [DataMember]
        public Variable<decimal> PowerPriceSensitivity
        {
            get => _powerPrice;
            set => Set(ref _powerPrice, value);
        }
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "SellbackPrice", "", "", Unit = "$/kWh")]
        [DataMember]
        public Variable<decimal> SellbackPriceSensitivity
        {
            get => _sellbackPrice;
            set => Set(ref _sellbackPrice, value);
        }

        [DataMember]
        public bool NetMetering
        {
            get => _netMetering;
            set => Set(ref _netMetering, value);
        }
        [DataMember]
        public MeteringPeriod NetMeteringPeriod
        {
            get => _netMeteringPeriod;
            set => Set(ref _netMeteringPeriod, value);
        }

        #endregion
    }
}
