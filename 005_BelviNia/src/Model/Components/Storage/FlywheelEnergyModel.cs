using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    /// Flywheel energy model with a parasitic load and an operating reserve.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Flywheel Energy Model")]
    public class FlywheelEnergyModel : EnergyModel
    {
        #region member variables
        Variable<decimal> _parasiticLoad;
        Variable<decimal> _operatingReserve;
        #endregion

        #region c'tor
        public FlywheelEnergyModel() : base()
        {
            OnDeserialized();
        }
        /// <summary>
        /// Sets inital values from the spreadsheet.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Both variables may come back null after loading, so they are set to empty variables.
            ParasiticLoad = ParasiticLoad ?? new Variable<decimal>();
            OperatingReserve = OperatingReserve ?? new Variable<decimal>();
        }
        #endregion

        #region properties
        /// <summary>
        /// A flywheel reports no nominal capacity or voltage.
        /// </summary>
        public override decimal NominalCapacityKwh => 0;

        public override decimal? Voltage => null;

        /// <summary>
        /// Gets or sets the the variable parasitic load in percent as a fraction
        ///  of the total bank capacity
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Parasitic Load", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> ParasiticLoad
        {
            get => _parasiticLoad;
            set => Set(ref _parasiticLoad, value);
        }

        /// <summary>
        /// Gets or sets the storage operating reserve in  percent
        /// </summary>
        [DesignVariable(Optimization.DecisionKind.Sensitivity, "Operating Reserve", "", "", Unit = "%")]
        [DataMember]
        public Variable<decimal> OperatingReserve
        {
            get => _operatingReserve;
            set => Set(ref _operatingReserve, value);
        }
        /// <summary>
        /// Only the first operating reserve value is used; an empty variable gives 0.
        /// </summary>
        public override decimal MaximumDischargePower => OperatingReserve.FirstOrDefault();
        #endregion
    }
}
