using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Grids
{
    /// <summary>
    /// One rate of a scheduled grid tariff: the power price, the sellback rate and (in projects
    /// before separate demand rates) a demand charge, plus the grid and battery restrictions that
    /// apply while the rate is in force. Id is the schedule entry and the colour of the rate.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Grid Rate")]
    public class GridConnectionRate : ModelBase, IObjectName
    {
        private uint _id;
        private string _name;
        private Variable<decimal> _gridPowerPriceSensitivity;
        private Variable<decimal> _sellbackRateSensitivity;
        private Variable<decimal> _demandRateSensitivity;
        private bool _offRate;
        private bool _prohibitAnyBatteryCharging;
        private bool _prohibitAnyGridSales;
        private bool _prohibitBatteryFromDischarging;
        private bool _prohibitGridFromChargingBattery;
        private bool _prohibitGridSalesFromBattery;

        public GridConnectionRate()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Name = Name ?? string.Empty;
            GridPowerPriceSensitivity = GridPowerPriceSensitivity ?? new Variable<decimal>();
            SellbackRateSensitivity = SellbackRateSensitivity ?? new Variable<decimal>();
            DemandRateSensitivity = DemandRateSensitivity ?? new Variable<decimal>();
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
        /// Price of grid power, in $/kWh.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Power Price", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> GridPowerPriceSensitivity
        {
            get => _gridPowerPriceSensitivity;
            set => Set(ref _gridPowerPriceSensitivity, value);
        }

        /// <summary>
        /// Price paid for power sold to the grid, in $/kWh.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Sellback Rate", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> SellbackRateSensitivity
        {
            get => _sellbackRateSensitivity;
            set => Set(ref _sellbackRateSensitivity, value);
        }

        /// <summary>
        /// Demand charge, in $/kW/month. Older projects kept it here; the grid moves non-zero
        /// charges to demand rates when it loads them.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Demand Rate", "", "", Unit = "dollars_kW_month")]
        [DataMember]
        public Variable<decimal> DemandRateSensitivity
        {
            get => _demandRateSensitivity;
            set => Set(ref _demandRateSensitivity, value);
        }

        /// <summary>
        /// No grid purchases or sales while this rate applies.
        /// </summary>
        [DataMember]
        public bool OffRate
        {
            get => _offRate;
            set => Set(ref _offRate, value);
        }

        [DataMember]
        public bool ProhibitAnyBatteryCharging
        {
            get => _prohibitAnyBatteryCharging;
            set => Set(ref _prohibitAnyBatteryCharging, value);
        }

        [DataMember]
        public bool ProhibitAnyGridSales
        {
            get => _prohibitAnyGridSales;
            set => Set(ref _prohibitAnyGridSales, value);
        }

        [DataMember]
        public bool ProhibitBatteryFromDischarging
        {
            get => _prohibitBatteryFromDischarging;
            set => Set(ref _prohibitBatteryFromDischarging, value);
        }

        [DataMember]
        public bool ProhibitGridFromChargingBattery
        {
            get => _prohibitGridFromChargingBattery;
            set => Set(ref _prohibitGridFromChargingBattery, value);
        }

        [DataMember]
        public bool ProhibitGridSalesFromBattery
        {
            get => _prohibitGridSalesFromBattery;
            set => Set(ref _prohibitGridSalesFromBattery, value);
        }
    }
}
