/*
 * Abstract base model whose Name is "legacy". It describes a grid connection through net-metering
 * settings, connection and demand rate collections with their schedules, and a set of dispatch
 * limits. Each limit pairs a boolean Use flag with a Variable<decimal> that is marked as a
 * sensitivity design variable and carries a unit. Every property is kept in a backing field and
 * assigned through the base Set helper.
 */
using BelviNia.Model.Optimization;
using BelviNia.Model.Grids;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace BelviNia.Model.Components.Utility
{
    // Responsible for Interaction with the Electrical Grid
    public abstract class LegacyUtilityModel : UtilityModel
    {
        #region Constructor

        /// <summary>
        /// Running the empty deserialization hook here gives new instances and
        /// data-contract-deserialized ones the same setup path, since deserialization bypasses this
        /// constructor.
        /// </summary>
        public LegacyUtilityModel()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
        }

        #endregion

        public override string Name { get { return "legacy"; } }

        #region Model Properties

        private bool _netMetering;
        [DataMember]
        public bool NetMetering
        {
            get { return _netMetering; }
            set { Set(ref _netMetering, value); }
        }

        /// <summary>
        /// NetMeteringPeriod is stored independently of NetMetering, so it keeps its value when net
        /// metering is switched off.
        /// </summary>
        private MeteringPeriod _netMeteringPeriod;
        [DataMember]
        public MeteringPeriod NetMeteringPeriod
        {
            get { return _netMeteringPeriod; }
            set { Set(ref _netMeteringPeriod, value); }
        }

        /// <summary>
        /// ConnectionRates and Schedule, like DemandRates and DemandSchedule below, are separate
        /// properties; nothing here checks that a schedule matches its rate list.
        /// </summary>
        private ObservableCollection<GridConnectionRate> _connectionRates;
        [DataMember]
        public ObservableCollection<GridConnectionRate> ConnectionRates
        {
            get { return _connectionRates; }
            set { Set(ref _connectionRates, value); }
        }

        private List<int[]> _schedule;
        [DataMember]
        public List<int[]> Schedule
        {
            get { return _schedule; }
            set { Set(ref _schedule, value); }
        }

        /// <summary>
        /// Demand rates, like connection rates, are held in an ObservableCollection, while both
        /// schedules are plain lists of int arrays.
        /// </summary>
        private ObservableCollection<GridDemandRate> _demandRates;
        [DataMember]
        public ObservableCollection<GridDemandRate> DemandRates
        {
            get { return _demandRates; }
            set { Set(ref _demandRates, value); }
        }
        private List<int[]> _demandSchedule;
        [DataMember]
        public List<int[]> DemandSchedule
        {
            get { return _demandSchedule; }
            set { Set(ref _demandSchedule, value); }
        }

        /// <summary>
        /// The name is used as it stands. Because DataMember defaults to member names, renaming
        /// this or any other property changes the serialized contract.
        /// </summary>
        private bool _useMaxNetGridPurchaases;

        [DataMember]
        public bool UseMaxNetGridPurchaases
        {
            get { return _useMaxNetGridPurchaases; }
            set { Set(ref _useMaxNetGridPurchaases, value); }
        }

        /// <summary>
        /// Backs MaxNetGridPurchasesSensitivity; the DesignVariable unit gives kWh per year.
        /// </summary>
        private Variable<decimal> _maxNetGridPurchases;

        /// <summary>
        /// kWeh/yr
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, "Max Net Grid Purchases", "" , "" , Unit = "kWh_yr")]
        [DataMember]
        public Variable<decimal> MaxNetGridPurchasesSensitivity
        {
            get { return _maxNetGridPurchases; }
            set { Set(ref _maxNetGridPurchases, value); }
        }

        /// <summary>
        /// The battery and sale limits that follow each pair a Use flag with a price in dollars per
        /// kWh. The flag and the value are stored separately, so a value may be set while its flag
        /// is off.
        /// </summary>
        private bool _useProhibitGridFromChargingBatteryAbovePrice;
        /// <summary>
        /// EquipmentDispatch Interface Property
        /// </summary>
        [DataMember]
        public bool UseProhibitGridFromChargingBatteryAbovePrice
        {
            get { return _useProhibitGridFromChargingBatteryAbovePrice; }
            set { Set(ref _useProhibitGridFromChargingBatteryAbovePrice, value); }
        }

        /// <summary>
        /// Price above which the grid may not charge the battery, labelled "Grid Charge Battery
        /// Above".
        /// </summary>
        private Variable<decimal> _prohibitGridFromChargingBatteryAbovePrice;
        [DesignVariable(DecisionKind.Sensitivity, "Grid Charge Battery Above", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitGridFromChargingBatteryAbovePriceSensitivity
        {
            get { return _prohibitGridFromChargingBatteryAbovePrice; }
            set { Set(ref _prohibitGridFromChargingBatteryAbovePrice, value); }
        }

        private bool _useProhibitBatteryChargingAbovePrice;
        /// <summary>
        /// EquipmentDispatch Interface Property
        /// </summary>
        [DataMember]
        public bool UseProhibitBatteryChargingAbovePrice
        {
            get { return _useProhibitBatteryChargingAbovePrice; }
            set { Set(ref _useProhibitBatteryChargingAbovePrice, value); }
        }

        /// <summary>
        /// Upper price bound on battery charging in general, whereas the limit above covers
        /// charging from the grid only.
        /// </summary>
        private Variable<decimal> _prohibitBatteryChargingAbovePrice;
        [DesignVariable(DecisionKind.Sensitivity, "Battery Charge Above", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitBatteryChargingAbovePriceSensitivity
        {
            get { return _prohibitBatteryChargingAbovePrice; }
            set { Set(ref _prohibitBatteryChargingAbovePrice, value); }
        }

        private bool _useProhibitBatteryDischargingBelowPrice;
        /// <summary>
        /// EquipmentDispatch Interface Property
        /// </summary>
        [DataMember]
        public bool UseProhibitBatteryDischargingBelowPrice
        {
            get { return _useProhibitBatteryDischargingBelowPrice; }
            set { Set(ref _useProhibitBatteryDischargingBelowPrice, value); }
        }

        /// <summary>
        /// Unlike the two charging limits above, this one bounds discharging from below.
        /// </summary>
        private Variable<decimal> _prohibitBatteryDischargingBelowPrice;
        [DesignVariable(DecisionKind.Sensitivity, "Battery Discharge Below", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitBatteryDischargingBelowPriceSensitivity
        {
            get { return _prohibitBatteryDischargingBelowPrice; }
            set { Set(ref _prohibitBatteryDischargingBelowPrice, value); }
        }


        private bool _useProhibitGridSalesFromBatteryBelowSellbackRate;
        [DataMember]
        public bool UseProhibitGridSalesFromBatteryBelowSellbackRate
        {
            get { return _useProhibitGridSalesFromBatteryBelowSellbackRate; }
            set { Set(ref _useProhibitGridSalesFromBatteryBelowSellbackRate, value); }
        }

        /// <summary>
        /// Sellback-rate limit for sales that come from the battery; the next pair applies to grid
        /// sales without that qualifier.
        /// </summary>
        private Variable<decimal> _prohibitGridSalesFromBatteryBelowSellbackRate;
        [DesignVariable(DecisionKind.Sensitivity, "Grid Sale Battery Below", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitGridSalesFromBatteryBelowSellbackRateSensitivity
        {
            get { return _prohibitGridSalesFromBatteryBelowSellbackRate; }
            set { Set(ref _prohibitGridSalesFromBatteryBelowSellbackRate, value); }
        }

        private bool _useProhibitGridSalesBelowSellbackRate;
        /// <summary>
        /// EquipmentDispatch Interface Property
        /// </summary>
        [DataMember]
        public bool UseProhibitGridSalesBelowSellbackRate
        {
            get { return _useProhibitGridSalesBelowSellbackRate; }
            set { Set(ref _useProhibitGridSalesBelowSellbackRate, value); }
        }

        /// <summary>
        /// Labelled "Grid Sale Below"; its Use flag above carries the EquipmentDispatch summary
        /// that the battery-sale flag lacks.
        /// </summary>
        private Variable<decimal> _prohibitGridSalesBelowSellbackRate;
        [DesignVariable(DecisionKind.Sensitivity, "Grid Sale Below", "", "", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitGridSalesBelowSellbackRateSensitivity
        {
            get { return _prohibitGridSalesBelowSellbackRate; }
            set { Set(ref _prohibitGridSalesBelowSellbackRate, value); }
        }
        #endregion
    }
}
