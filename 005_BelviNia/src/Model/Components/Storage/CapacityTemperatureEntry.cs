using System.Runtime.Serialization;

namespace BelviNia.Model.Components.Storage
{
    /// <summary>
    /// Determines the effective battery storage capacity as a function of the battery temperature.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityTemperatureEntry : ModelBase
    {
        #region private members
        /// <summary>
        /// One point of the capacity-versus-temperature curve; the units are not fixed here.
        /// </summary>
        decimal _capacity;
        decimal _temperature;
        #endregion

        #region properties
        [DataMember]
        public decimal Capacity { get => _capacity; set => Set(ref _capacity, value); }
        [DataMember]
        public decimal Temperature { get => _temperature; set => Set(ref _temperature, value); }
        #endregion

        #region c'tor
        public CapacityTemperatureEntry() : base()
        {

        }
        #endregion
    }
}
