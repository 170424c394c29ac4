/*
 * Grid models a grid connection for the calculation: its rate mode, realtime, structured and
 * demand rates, purchase and sale limits, battery dispatch thresholds, emissions factors, outage
 * inputs and grid extension costs. The constructor and the deserialization callback run the same
 * routine, which fills in missing variables and schedules, moves demand charges stored on
 * connection rates into their own DemandRates list, syncs which capacity variables are disabled,
 * and repairs the rate-mode flags. ImportRates loads a two-column file into the realtime price and
 * sellback lists. RecalculateGridFailures must be called with the step count before GridFailures
 * is read; it builds a per-step outage list from imported values, random outages plus scheduled
 * ones, or all false. PrepareForCalculate gives every connection and demand rate a unique name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Calculation;
using BelviNia.Utils;
using BelviNia.Model.Optimization;

// ReSharper disable ExplicitCallerInfoArgument

namespace BelviNia.Model.Grids
{
    /// <summary>
    /// Only members marked DataMember are persisted; RealtimeTimeSizeInMinutes, UseUnreliableGrid,
    /// GridFailures and the two notification flags are derived at runtime and are not saved.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Grid")]
    public class Grid : ModelBase, IObjectName, IPrepareForCalculate
    {
        /// <summary>
        /// SimpleRates is set before OnDeserialized so that FixGrid finds exactly one mode flag set
        /// and leaves the new grid alone. Without it no flag would be set, and FixGrid would still
        /// pick SimpleRates but would also raise NeedGridDefinitionFixedUserNotification. The
        /// explicit call is needed because DataContractSerializer does not run constructors, so
        /// loaded and newly created grids each reach this routine by a different path.
        /// </summary>
        public Grid()
        {
            SimpleRates = true;
            OnDeserialized();
        }

        /// <summary>
        /// The order of steps matters. Every Variable must exist before DisableUnusedProperties
        /// dereferences it. Demand rates are migrated before ConnectionRates gets its default, so
        /// migration only sees rates that came from the file. FixGrid runs after ConnectionRates
        /// and the realtime lists are non-null, because it reads their counts.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            // migration from old projects
            ExtensionCapitalCostSensitivity = VariableHelper.Initialize(
                ExtensionCapitalCostSensitivity, 0);
            ExtensionOmCostSensitivity = VariableHelper.Initialize(
                ExtensionOmCostSensitivity, 0);
            ExtensionPowerPriceSensitivity = VariableHelper.Initialize(
                ExtensionPowerPriceSensitivity, 0);
            MaxNetGridPurchasesSensitivity = VariableHelper.Initialize(
                MaxNetGridPurchasesSensitivity, 0);
            ProhibitGridFromChargingBatteryAbovePriceSensitivity = VariableHelper.Initialize(
                ProhibitGridFromChargingBatteryAbovePriceSensitivity, 0);
            ProhibitBatteryDischargingBelowPriceSensitivity = VariableHelper.Initialize(
                ProhibitBatteryDischargingBelowPriceSensitivity, 0);
            ProhibitGridSalesFromBatteryBelowSellbackRateSensitivity = VariableHelper.Initialize(
                ProhibitGridSalesFromBatteryBelowSellbackRateSensitivity, 0);
            ProhibitBatteryChargingAbovePriceSensitivity = VariableHelper.Initialize(
                ProhibitBatteryChargingAbovePriceSensitivity, 0);
            ProhibitGridSalesBelowSellbackRateSensitivity = VariableHelper.Initialize(
                ProhibitGridSalesBelowSellbackRateSensitivity, 0);
            InterconnectionChargeSensitivity = VariableHelper.Initialize(
                InterconnectionChargeSensitivity, 0);
            StandbyChargeSensitivity = VariableHelper.Initialize(
                StandbyChargeSensitivity, 0);
            GridCapitalCostSensitivity = VariableHelper.Initialize(
                GridCapitalCostSensitivity, 0);
            GridExtensionDistanceSensitivity = VariableHelper.Initialize(
                GridExtensionDistanceSensitivity, 0);
            // Sale and purchase capacity default to 999999 rather than 0, unlike the other
            // sensitivities here.
            SaleCapacitySensitivity = VariableHelper.Initialize(
                SaleCapacitySensitivity, 999999);
            PurchaseCapacityOptimization = VariableHelper.Initialize(
                PurchaseCapacityOptimization, 999999);
            EmissionsFactorSo2Sensitivity = VariableHelper.Initialize(
                EmissionsFactorSo2Sensitivity, 0);
            EmissionsFactorCo2Sensitivity = VariableHelper.Initialize(
                EmissionsFactorCo2Sensitivity, 0);
            EmissionsFactorCoSensitivity = VariableHelper.Initialize(
                EmissionsFactorCoSensitivity, 0);
            EmissionsFactorNOxSensitivity = VariableHelper.Initialize(
                EmissionsFactorNOxSensitivity, 0);
            EmissionsFactorPmSensitivity = VariableHelper.Initialize(
                EmissionsFactorPmSensitivity, 0);
            EmissionsFactorUhcSensitivity = VariableHelper.Initialize(
                EmissionsFactorUhcSensitivity, 0);
            // Empty realtime lists make RealtimeTimeSizeInMinutes return 0, and FixGrid does not
            // treat the grid as realtime.
            if (RealtimePowerPrice == null)
            {
                RealtimePowerPrice = new List<decimal>();
            }
            if (RealtimeSellbackRate == null)
            {
                RealtimeSellbackRate = new List<decimal>();
            }
            MeanFailureFrequencySensitivity = VariableHelper.Initialize(
                MeanFailureFrequencySensitivity, 0);
            MeanRepairTimeSensitivity = VariableHelper.Initialize(
                MeanRepairTimeSensitivity, 0);
            VariationInRepairTimeSensitivity = VariableHelper.Initialize(
                VariationInRepairTimeSensitivity, 0);
            // AddScheduledFailures indexes this schedule as row month*2 plus a weekend flag,
            // column hour of day. It therefore reads rows 0 to 23 and columns 0 to 23.
            if (ScheduledFailures == null)
            {
                ScheduledFailures = ScheduleUtils.CreateEmptySchedule();
            }

            // The twelve monthly capacity variables must be non-null here, because
            // DisableUnusedProperties writes to each of them without a null check.
            if (JanuaryCapacityOptimization == null)
            {
                JanuaryCapacityOptimization = new Variable<decimal>();
            }
            if (FebruaryCapacityOptimization == null)
            {
                FebruaryCapacityOptimization = new Variable<decimal>();
            }
            if (MarchCapacityOptimization == null)
            {
                MarchCapacityOptimization = new Variable<decimal>();
            }
            if (AprilCapacityOptimization == null)
            {
                AprilCapacityOptimization = new Variable<decimal>();
            }
            if (MayCapacityOptimization == null)
            {
                MayCapacityOptimization = new Variable<decimal>();
            }
            if (JuneCapacityOptimization == null)
            {
                JuneCapacityOptimization = new Variable<decimal>();
            }
            if (JulyCapacityOptimization == null)
            {
                JulyCapacityOptimization = new Variable<decimal>();
            }
            if (AugustCapacityOptimization == null)
            {
                AugustCapacityOptimization = new Variable<decimal>();
            }
            if (SeptemberCapacityOptimization == null)
            {
                SeptemberCapacityOptimization = new Variable<decimal>();
            }
            if (OctoberCapacityOptimization == null)
            {
                OctoberCapacityOptimization = new Variable<decimal>();
            }
            if (NovemberCapacityOptimization == null)
            {
                NovemberCapacityOptimization = new Variable<decimal>();
            }
            if (DecemberCapacityOptimization == null)
            {
                DecemberCapacityOptimization = new Variable<decimal>();
            }

            // A missing or empty DemandRates list is rebuilt in one of two ways. If any connection
            // rate still carries a nonzero demand sensitivity, those charges are migrated.
            // Otherwise one default demand rate is created with a fresh empty DemandSchedule.
            // ConnectionRates can still be null at this point, which is why it is null-checked.
            bool createNewDemandRates = DemandRates == null || DemandRates.Count == 0;
            if (createNewDemandRates)
            {
                DemandRates = new ObservableCollection<GridDemandRate>();
                if (ConnectionRates != null && ConnectionRates.Any(x => x.DemandRateSensitivity.Any(y => y != 0)))
                {
                    // migration from old projects
                    MigrateNewDemandRatesFromConnectionRates();
                }
                else
                {
                    DemandRates.Add(new GridDemandRate { Name = "Demand 1" });
                    DemandSchedule = ScheduleUtils.CreateEmptySchedule();
                }
            }
            // This covers files that had demand rates but no DemandSchedule.
            if (DemandSchedule == null)
            {
                DemandSchedule = ScheduleUtils.CreateEmptySchedule();
            }

            // At least one connection rate always exists after loading, so PrepareForCalculate and
            // FixGrid can iterate and count it.
            if (ConnectionRates == null ||
                ConnectionRates.Count == 0)
            {
                ConnectionRates = new ObservableCollection<GridConnectionRate>
                {
                    new GridConnectionRate
                    {
                        Name = "Rate 1",
                    }
                };
            }
            if (Schedule == null)
            {
                Schedule = ScheduleUtils.CreateEmptySchedule();
            }

            DisableUnusedProperties();

            FixGrid();
            this.CallAllValueTypePropertySetters();

            // The field initializer does not run for deserialized objects, and a stored null would
            // overwrite it, so PriceMultiYear is checked again here.
            if (PriceMultiYear == null)
                PriceMultiYear = new MultiYearVariable();
        }

        /// <summary>
        /// The single purchase capacity and the twelve monthly capacities are mutually exclusive.
        /// When monthly capacity is off, only PurchaseCapacityOptimization is enabled; when it is
        /// on, only the monthly ones are. This runs on load and whenever UseMonthlyPurchaseCapacity
        /// actually changes.
        /// </summary>
        private void DisableUnusedProperties()
        {
            PurchaseCapacityOptimization.Disabled = _useMonthlyPurchaseCapacity;
            JanuaryCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            FebruaryCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            MarchCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            AprilCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            MayCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            JuneCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            JulyCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            AugustCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            SeptemberCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            OctoberCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            NovemberCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
            DecemberCapacityOptimization.Disabled = !_useMonthlyPurchaseCapacity;
        }

        /// <summary>
        /// Each connection rate becomes a demand rate with the same Id, its name plus " Demand",
        /// and a clone of its demand sensitivity. The original sensitivity is then zeroed, so the
        /// nonzero test that triggered migration no longer matches that rate. The demand rates keep
        /// the connection rates' order, and DemandSchedule starts as a copy of Schedule.
        /// </summary>
        private void MigrateNewDemandRatesFromConnectionRates()
        {
            foreach (var connectionRate in ConnectionRates)
            {
                DemandRates.Add(new GridDemandRate
                {
                    Id = connectionRate.Id,
                    Name = connectionRate.Name + " Demand",
                    IndependentDemandRateSensitivity = connectionRate.DemandRateSensitivity.Clone(),
                });
                connectionRate.DemandRateSensitivity.SetValue(decimal.Zero);
            }
            DemandSchedule = Schedule.Clone();

            // This flag is raised so that whatever opens the project can tell the user their
            // demand charges were moved.
            NeedDemandScheduleMigratedUserNotification = true;
        }

        private bool _needDemandScheduleMigratedUserNotification;
        /// <summary>
        /// This flag is set only during migration and is not persisted; nothing in this class
        /// clears it.
        /// </summary>
        public bool NeedDemandScheduleMigratedUserNotification
        {
            get { return _needDemandScheduleMigratedUserNotification; }
            set { Set(ref _needDemandScheduleMigratedUserNotification, value); }
        }

        private bool _needGridDefinitionFixedUserNotification;
        /// <summary>
        /// FixGrid sets this flag when the loaded rate-mode flags were inconsistent and it had to
        /// choose a mode. It is not persisted, and this class never resets it.
        /// </summary>
        public bool NeedGridDefinitionFixedUserNotification
        {
            get { return _needGridDefinitionFixedUserNotification; }
            set { Set(ref _needGridDefinitionFixedUserNotification, value); }
        }

        /// <summary>
        /// The grid is valid when exactly one of the four mode flags is set. Otherwise every flag
        /// is cleared and one is chosen by precedence: realtime if realtime prices were loaded,
        /// structured if there is more than one connection rate, else simple. For example, a file
        /// with both SimpleRates and RealtimeRates true and 8760 prices ends with only
        /// RealtimeRates true. GridExtension is never chosen by this repair.
        /// </summary>
        private void FixGrid()
        {
            int numItems = 0;
            if (SimpleRates)
                numItems++;
            if (RealtimeRates)
                numItems++;
            if (StructuredRates)
                numItems++;
            if (GridExtension)
                numItems++;
            if (numItems == 1)
                return;

            // define SimpleRates. otherwise both SimpleRates and RealtimeRates will be false, and
            // it won't be possible to open the project from the GUI (it will throw an exception when attempting
            // to open the GridView)

            NeedGridDefinitionFixedUserNotification = true;

            // All four flags are cleared first, so the precedence branches below leave exactly one
            // set.
            SimpleRates = false;
            RealtimeRates = false;
            StructuredRates = false;
            GridExtension = false;
            if (RealtimePowerPrice != null && RealtimePowerPrice.Count > 0)
            {
                RealtimeRates = true;
                return;
            }
            if (ConnectionRates != null && ConnectionRates.Count > 1)
            {
                StructuredRates = true;
                return;
            }
            SimpleRates = true;
        }

        #region Common

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value); }
        }

        [DataMember]
        public string Abbreviation
        {
            get { return _abbreviation; }
            set { Set(ref _abbreviation, value); }
        }

        #endregion

        #region Rates

        /// <summary>
        /// SimpleRates, RealtimeRates, StructuredRates and GridExtension act as one choice of mode.
        /// FixGrid enforces on load that exactly one is true, but these setters do not enforce it.
        /// </summary>
        [DataMember]
        public bool SimpleRates
        {
            get { return _simpleRates; }
            set { Set(ref _simpleRates, value); }
        }

        [DataMember]
        public bool RealtimeRates
        {
            get { return _realtimeRates; }
            set { Set(ref _realtimeRates, value); }
        }

        [DataMember]
        public bool StructuredRates
        {
            get { return _structuredRates; }
            set { Set(ref _structuredRates, value); }
        }

        [DataMember]
        public bool GridExtension
        {
            get { return _gridExtension; }
            set { Set(ref _gridExtension, value); }
        }

        [DataMember]
        public bool ConsiderSystemsWithoutGrid
        {
            get { return _considerSystemsWithoutGrid; }
            set { Set(ref _considerSystemsWithoutGrid, value); }
        }

        /// <summary>
        /// PriceMultiYear is never left null after construction or loading.
        /// </summary>
        [MultiYearVariable("GridPrice", "")]
        [DataMember]
        public MultiYearVariable PriceMultiYear
        {
            get { return _priceMultiYear; }
            set { Set(ref _priceMultiYear, value); }
        }

        [DataMember]
        public string RealtimeFilename
        {
            get { return _realtimeFilename; }
            set { Set(ref _realtimeFilename, value); }
        }

        /// <summary>
        /// This list and RealtimeSellbackRate are filled together by ImportRates, one entry per
        /// line, so their counts match after a successful import. They are plain auto-properties
        /// and raise no change notification by themselves.
        /// </summary>
        [DataMember]
        public List<decimal> RealtimePowerPrice { get; set; }

        [DataMember]
        public List<decimal> RealtimeSellbackRate { get; set; }

        /// <summary>
        /// This gives the step length of the imported price series, spreading a 365-day year over
        /// the entries. For example, 8760 entries give 525600 / 8760 = 60 minutes, and 35040 give
        /// 15. It is 0 when no prices are loaded.
        /// </summary>
        public decimal RealtimeTimeSizeInMinutes => RealtimePowerPrice == null || RealtimePowerPrice.Count <= 0
            ? 0
            : 60 * 24 * 365m / RealtimePowerPrice.Count;

        /// <summary>
        /// Both lists are replaced before reading. If a line fails, the exception propagates with
        /// the lists holding only the rows read so far, and RealtimeFilename still names the
        /// previous file. The RealtimeRates flag is not changed here.
        /// </summary>
        public void ImportRates(string filename)
        {
            RealtimePowerPrice = new List<decimal>();
            RealtimeSellbackRate = new List<decimal>();
            using (StreamReader reader = new StreamReader(filename))
            {
                string line;
                int count = 1;
                while ((line = reader.ReadLine()) != null)
                {
                    // Tab, space and comma all separate fields, and empty pieces are dropped, so
                    // "0.12, 0.05" and "0.12\t\t0.05" both yield two fields. A blank line yields
                    // none and is rejected like any other line that does not have exactly two
                    // fields.
                    List<string> parts = line.Split(new[] { '\t', ' ', ',' }).ToList();
                    parts.RemoveAll(string.IsNullOrWhiteSpace);
                    if (parts.Count != 2)
                    {
                        throw new ArgumentException("File must have two columns, the first with the power price the second with the sellback rate");
                    }
                    try
                    {
                        // Invariant culture means the decimal separator is a dot. A comma cannot
                        // be used as a thousands separator, because it has already split the line
                        // into fields.
                        RealtimePowerPrice.Add(decimal.Parse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture));
                        RealtimeSellbackRate.Add(decimal.Parse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture));
                    }
                    catch (FormatException e)
                    {
                        // The count is 1-based and matches the file line, because it is
                        // incremented only after a line parses.
                        throw new FormatException("Invalid format on line " + count + "\n" + e.Message, e);
                    }
                    count++;
                }
            }

            RealtimeFilename = filename;
            // Notifications for the two lists are raised by hand because their auto-property
            // setters do not call Set.
            RaisePropertyChanged(nameof(RealtimePowerPrice));
            RaisePropertyChanged(nameof(RealtimeSellbackRate));
        }

        [DataMember]
        public ObservableCollection<GridConnectionRate> ConnectionRates
        {
            get { return _connectionRates; }
            set { Set(ref _connectionRates, value); }
        }

        /// <summary>
        /// Schedule is the time-of-use table for the connection rates; DemandSchedule plays the
        /// same role for DemandRates.
        /// </summary>
        [DataMember]
        public List<int[]> Schedule
        {
            get { return _schedule; }
            set { Set(ref _schedule, value); }
        }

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

        [DataMember]
        public bool NetMetering
        {
            get { return _netMetering; }
            set { Set(ref _netMetering, value); }
        }

        [DataMember]
        public MeteringPeriod NetMeteringPeriod
        {
            get { return _netMeteringPeriod; }
            set { Set(ref _netMeteringPeriod, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "SaleCapacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> SaleCapacitySensitivity
        {
            get { return _saleCapacity; }
            set { Set(ref _saleCapacity, value); }
        }

        [DesignVariable(DecisionKind.Optimization, name: "PurchaseCapacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> PurchaseCapacityOptimization
        {
            get { return _purchaseCapacity; }
            set
            {
                // Set's result is used as a changed test. When a new Variable is assigned, it gets
                // the disabled state matching the current monthly setting; a null assignment is
                // ignored by the null-conditional.
                if (Set(ref _purchaseCapacity, value))
                {
                    _purchaseCapacity?.SetDisabled(UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "InterconnectionCharge", Unit = "$")]
        [DataMember]
        public Variable<decimal> InterconnectionChargeSensitivity
        {
            get { return _interconnectionCharge; }
            set { Set(ref _interconnectionCharge, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "StandbyCharge", Unit = "dollars_yr")]
        [DataMember]
        public Variable<decimal> StandbyChargeSensitivity
        {
            get { return _standbyCharge; }
            set { Set(ref _standbyCharge, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "GridCapitalCost", Unit = "$/km")]
        [DataMember]
        public Variable<decimal> GridCapitalCostSensitivity
        {
            get { return _gridCapitalCost; }
            set { Set(ref _gridCapitalCost, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "GridExtensionDistance", Unit = "km")]
        [DataMember]
        public Variable<decimal> GridExtensionDistanceSensitivity
        {
            get { return _gridExtensionDistance; }
            set { Set(ref _gridExtensionDistance, value); }
        }

        [DataMember]
        public bool UseMonthlyPurchaseCapacity
        {
            get { return _useMonthlyPurchaseCapacity; }
            set
            {
                // DisableUnusedProperties runs only when the value really changes, updating all
                // thirteen capacity variables at once.
                if (Set(ref _useMonthlyPurchaseCapacity, value))
                {
                    DisableUnusedProperties();
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "January Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> JanuaryCapacityOptimization
        {
            get { return _januaryCapacity; }
            // Each monthly setter uses the opposite test from PurchaseCapacityOptimization: a
            // newly assigned month variable is disabled unless monthly purchase capacity is on.
            set { if (Set(ref _januaryCapacity, value))
            {
                    _januaryCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "February Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> FebruaryCapacityOptimization
        {
            get { return _februaryCapacity; }
            set
            {
                if (Set(ref _februaryCapacity, value))
                {
                    _februaryCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "March Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> MarchCapacityOptimization
        {
            get { return _marchCapacity; }
            set
            {
                if (Set(ref _marchCapacity, value))
                {
                    _marchCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "April Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> AprilCapacityOptimization
        {
            get { return _aprilCapacity; }
            set
            {
                if (Set(ref _aprilCapacity, value))
                {
                    _aprilCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "May Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> MayCapacityOptimization
        {
            get { return _mayCapacity; }
            set
            {
                if (Set(ref _mayCapacity, value))
                {
                    _mayCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "June Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> JuneCapacityOptimization
        {
            get { return _juneCapacity; }
            set
            {
                if (Set(ref _juneCapacity, value))
                {
                    _juneCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "July Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> JulyCapacityOptimization
        {
            get { return _julyCapacity; }
            set
            {
                if (Set(ref _julyCapacity, value))
                {
                    _julyCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "August Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> AugustCapacityOptimization
        {
            get { return _augustCapacity; }
            set
            {
                if (Set(ref _augustCapacity, value))
                {
                    _augustCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "September Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> SeptemberCapacityOptimization
        {
            get { return _septemberCapacity; }
            set
            {
                if (Set(ref _septemberCapacity, value))
                {
                    _septemberCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "October Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> OctoberCapacityOptimization
        {
            get { return _octoberCapacity; }
            set
            {
                if (Set(ref _octoberCapacity, value))
                {
                    _octoberCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "November Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> NovemberCapacityOptimization
        {
            get { return _novemberCapacity; }
            set
            {
                if (Set(ref _novemberCapacity, value))
                {
                    _novemberCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        [DesignVariable(DecisionKind.Optimization, name: "December Capacity", Unit = "kW")]
        [DataMember]
        public Variable<decimal> DecemberCapacityOptimization
        {
            get { return _decemberCapacity; }
            set
            {
                if (Set(ref _decemberCapacity, value))
                {
                    _decemberCapacity?.SetDisabled(!UseMonthlyPurchaseCapacity);
                }
            }
        }

        /// <summary>
        /// Each Use… flag here pairs with the sensitivity variable that follows it and holds the
        /// threshold or limit for that rule.
        /// </summary>
        [DataMember]
        public bool UseMaxNetGridPurchaases
        {
            get { return _useMaxNetGridPurchaases; }
            set { Set(ref _useMaxNetGridPurchaases, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Max Net Grid Purchases", Unit = "kWh_yr")]
        [DataMember]
        public Variable<decimal> MaxNetGridPurchasesSensitivity
        {
            get { return _maxNetGridPurchases; }
            set { Set(ref _maxNetGridPurchases, value); }
        }

        [DataMember]
        public bool UseProhibitGridFromChargingBatteryAbovePrice
        {
            get { return _useProhibitGridFromChargingBatteryAbovePrice; }
            set { Set(ref _useProhibitGridFromChargingBatteryAbovePrice, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid Charge Battery Above", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitGridFromChargingBatteryAbovePriceSensitivity
        {
            get { return _prohibitGridFromChargingBatteryAbovePrice; }
            set { Set(ref _prohibitGridFromChargingBatteryAbovePrice, value); }
        }

        [DataMember]
        public bool UseProhibitBatteryChargingAbovePrice
        {
            get { return _useProhibitBatteryChargingAbovePrice; }
            set { Set(ref _useProhibitBatteryChargingAbovePrice, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Battery Charge Above", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitBatteryChargingAbovePriceSensitivity
        {
            get { return _prohibitBatteryChargingAbovePrice; }
            set { Set(ref _prohibitBatteryChargingAbovePrice, value); }
        }

        [DataMember]
        public bool UseProhibitBatteryDischargingBelowPrice
        {
            get { return _useProhibitBatteryDischargingBelowPrice; }
            set { Set(ref _useProhibitBatteryDischargingBelowPrice, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Battery Discharge Below", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitBatteryDischargingBelowPriceSensitivity
        {
            get { return _prohibitBatteryDischargingBelowPrice; }
            set { Set(ref _prohibitBatteryDischargingBelowPrice, value); }
        }

        [DataMember]
        public bool UseProhibitGridSalesFromBatteryBelowSellbackRate
        {
            get { return _useProhibitGridSalesFromBatteryBelowSellbackRate; }
            set { Set(ref _useProhibitGridSalesFromBatteryBelowSellbackRate, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid Sale Battery Below", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitGridSalesFromBatteryBelowSellbackRateSensitivity
        {
            get { return _prohibitGridSalesFromBatteryBelowSellbackRate; }
            set { Set(ref _prohibitGridSalesFromBatteryBelowSellbackRate, value); }
        }

        [DataMember]
        public bool UseProhibitGridSalesBelowSellbackRate
        {
            get { return _useProhibitGridSalesBelowSellbackRate; }
            set { Set(ref _useProhibitGridSalesBelowSellbackRate, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid Sale Below", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ProhibitGridSalesBelowSellbackRateSensitivity
        {
            get { return _prohibitGridSalesBelowSellbackRate; }
            set { Set(ref _prohibitGridSalesBelowSellbackRate, value); }
        }

        #endregion

        #region Emissions

        /// <summary>
        /// Each emissions factor is a sensitivity variable that defaults to 0 on load when missing.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, name: "Grid CO2")]
        [DataMember]
        public Variable<decimal> EmissionsFactorCo2Sensitivity
        {
            get { return _emissionsFactorCo2; }
            set { Set(ref _emissionsFactorCo2, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid CO")]
        [DataMember]
        public Variable<decimal> EmissionsFactorCoSensitivity
        {
            get { return _emissionsFactorCo; }
            set { Set(ref _emissionsFactorCo, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid NOx")]
        [DataMember]
        public Variable<decimal> EmissionsFactorNOxSensitivity
        {
            get { return _emissionsFactorNOx; }
            set { Set(ref _emissionsFactorNOx, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid Pm")]
        [DataMember]
        public Variable<decimal> EmissionsFactorPmSensitivity
        {
            get { return _emissionsFactorPm; }
            set { Set(ref _emissionsFactorPm, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid UHC")]
        [DataMember]
        public Variable<decimal> EmissionsFactorUhcSensitivity
        {
            get { return _emissionsFactorUhc; }
            set { Set(ref _emissionsFactorUhc, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Grid Sulfur Pm")]
        [DataMember]
        public Variable<decimal> EmissionsFactorSo2Sensitivity
        {
            get { return _emissionsFactorSo2; }
            set { Set(ref _emissionsFactorSo2, value); }
        }

        #endregion

        #region Failures

        /// <summary>
        /// The grid counts as unreliable in three cases: both failure frequency and repair time
        /// have a nonzero value, any scheduled-failure cell is nonzero, or imported failures are in
        /// use. Repair time variation does not affect this test. ScheduledFailures is assumed
        /// non-null, which loading guarantees.
        /// </summary>
        public bool UseUnreliableGrid
        {
            get
            {
                if (MeanFailureFrequencySensitivity.Any(o => o != decimal.Zero) &&
                    MeanRepairTimeSensitivity.Any(o => o != decimal.Zero))
                {
                    return true;
                }

                if (ScheduledFailures.Any(x => x.Any(y => y != 0)))
                {
                    return true;
                }

                if (UseImportedFailures)
                {
                    return true;
                }

                return false;
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Failure Frequency", Unit = "one_yr")]
        [DataMember]
        public Variable<decimal> MeanFailureFrequencySensitivity
        {
            get { return _meanFailureFrequency; }
            set { Set(ref _meanFailureFrequency, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Mean Repair Time", Unit = "h")]
        [DataMember]
        public Variable<decimal> MeanRepairTimeSensitivity
        {
            get { return _meanRepairTime; }
            set { Set(ref _meanRepairTime, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "Variation Repair Time", Unit = "h")]
        [DataMember]
        public Variable<decimal> VariationInRepairTimeSensitivity
        {
            get { return _variationInRepairTime; }
            set { Set(ref _variationInRepairTime, value); }
        }

        /// <summary>
        /// This stays null until RecalculateGridFailures runs with a nonzero step count. It holds
        /// true for each step on which the grid is down.
        /// </summary>
        public List<bool> GridFailures => _gridFailures;

        [DataMember]
        public List<int[]> ScheduledFailures
        {
            get { return _scheduledFailures; }
            set { Set(ref _scheduledFailures, value); }
        }

        /// <summary>
        /// The seed is passed to the random outage generator, so changing it changes the generated
        /// outage series.
        /// </summary>
        [DataMember]
        public int RandomFailuresSeed
        {
            get { return _randomFailuresSeed; }
            set { Set(ref _randomFailuresSeed, value); }
        }

        [DataMember]
        public bool UseImportedFailures
        {
            get { return _useImportedFailures; }
            set { Set(ref _useImportedFailures, value); }
        }

        [DataMember]
        public List<decimal> ImportedFailures
        {
            get { return _importedFailures; }
            set { Set(ref _importedFailures, value); }
        }

        [DataMember]
        public string ImportedFailuresFilename
        {
            get { return _importedFailuresFilename; }
            set { Set(ref _importedFailuresFilename, value); }
        }

        [DataMember]
        public bool LoadTwoNonCrticial
        {
            get { return _loadTwoNonCrticial; }
            set { Set(ref _loadTwoNonCrticial, value); }
        }

        /// <summary>
        /// A step count of zero returns early and leaves the previous GridFailures untouched.
        /// Imported failures take priority over both random and scheduled failures. Without
        /// imported data, a grid that is not unreliable gets an all-false list of nsteps entries.
        /// </summary>
        public void RecalculateGridFailures(int nsteps, int year)
        {
            if (nsteps == 0)
            {
                return;
            }
            if (UseImportedFailures)
            {
                // The decimal built here is zero (lo, mid and hi are 0, scale 1), and decimal
                // equality ignores scale. A step is therefore marked failed exactly when its
                // imported value is 0. The result's length follows the imported list, not nsteps.
                _gridFailures = _importedFailures == null
                    ? EmptyGridFailures(nsteps)
                    : new List<bool>(_importedFailures.Select(x => x == new decimal(0, 0, 0, false, 1)));
            }
            else
            {
                if (UseUnreliableGrid)
                {
                    _gridFailures = ComputeGridFailures(nsteps, year);
                }
                else
                {
                    _gridFailures = EmptyGridFailures(nsteps);
                }
            }
        }

        /// <summary>
        /// This produces nsteps entries of false, meaning no outage on any step.
        /// </summary>
        private List<bool> EmptyGridFailures(int nsteps)
        {
            List<bool> result = new List<bool>(nsteps);
            for (int i = 0; i < nsteps; i++)
            {
                result.Add(false);
            }
            return result;
        }

        /// <summary>
        /// If any of the three outage variables reports empty, the result is all false, and that
        /// early return also skips scheduled failures. Otherwise only the first value of each
        /// variable feeds the random generator, and scheduled outages are then added on top.
        /// </summary>
        private List<bool> ComputeGridFailures(int nsteps, int year)
        {
            if (_meanFailureFrequency.IsEmpty() ||
                _meanRepairTime.IsEmpty() |
                _variationInRepairTime.IsEmpty())
            {
                return Enumerable.Repeat(false, nsteps).ToList();
            }
            List<bool> failures = RandomOutageUtils.GenerateOutageSeries(_meanFailureFrequency[0], _meanRepairTime[0], _variationInRepairTime[0],
                RandomFailuresSeed, nsteps);
            AddScheduledFailures(nsteps, failures, year);
            return failures;
        }

        /// <summary>
        /// The early return applies only when every schedule row has zero length. Rows that exist
        /// but are all zero still go through the loop, which then marks nothing. Scheduled outages
        /// only set steps to true and never clear random ones.
        /// </summary>
        private void AddScheduledFailures(int nsteps, List<bool> failures, int year)
        {
            if (!ScheduledFailures.Any(x => x.Any()))
            {
                return;
            }
            // The step length is 8760 hours spread over nsteps. For example, 8760 steps give 1
            // hour and 35040 give 0.25 hours, and the walk starts at midnight on 1 January of the
            // given year.
            double hoursPerStep = 8760.0 / nsteps;
            DateTime step = new DateTime(year, 1, 1);

            for (int i = 0; i < nsteps; i++)
            {
                // This holds the zero-based month, despite its name. It is combined with a weekend
                // flag, so a Saturday in March gives row 2*2+1 = 5 and a Monday in January gives
                // row 0. The column is the hour of the step's clock time, and only a cell equal to
                // 1 marks an outage.
                int weekIndex = step.Month - 1;
                int dayIndex = (step.DayOfWeek == DayOfWeek.Saturday || step.DayOfWeek == DayOfWeek.Sunday) ? 1 : 0;

                int index = weekIndex * 2 + dayIndex;
                if (ScheduledFailures[index][step.Hour] == 1)
                {
                    failures[i] = true;
                }

                step = step.AddHours(hoursPerStep);
            }
        }

        #endregion

        #region Grid Extension

        /// <summary>
        /// The grid extension capital cost, O&amp;M cost and power price all default to 0 on load
        /// when missing.
        /// </summary>
        [DesignVariable(DecisionKind.Sensitivity, name: "CapitalCost", Unit = "dollars_km")]
        [DataMember]
        public Variable<decimal> ExtensionCapitalCostSensitivity
        {
            get { return _extensionCapitalCost; }
            set { Set(ref _extensionCapitalCost, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "OmCost", Unit = "dollars_yr_km")]
        [DataMember]
        public Variable<decimal> ExtensionOmCostSensitivity
        {
            get { return _extensionOmCost; }
            set { Set(ref _extensionOmCost, value); }
        }

        [DesignVariable(DecisionKind.Sensitivity, name: "PowerPrice", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ExtensionPowerPriceSensitivity
        {
            get { return _extensionPowerPrice; }
            set { Set(ref _extensionPowerPrice, value); }
        }

        #endregion

        #region PrepareForCalculate

        /// <summary>
        /// One set is shared across both loops, so names are made unique across connection and
        /// demand rates together, not within each list alone. Connection rates are processed first,
        /// so a clash is settled in favour of the connection rate's name, as far as GetUniqueName
        /// keeps the first name it sees.
        /// </summary>
        public void PrepareForCalculate(SolviVelblem p)
        {
            HashSet<string> uniqueNames = new HashSet<string>();
            foreach (var rate in ConnectionRates)
            {
                rate.Name = rate.Name.GetUniqueName(uniqueNames);
            }
            foreach (var rate in DemandRates)
            {
                rate.Name = rate.Name.GetUniqueName(uniqueNames);
            }
        }

        #endregion

        private string _name;
        private string _abbreviation;
        private Variable<decimal> _emissionsFactorSo2;
        private Variable<decimal> _emissionsFactorCo2;
        private Variable<decimal> _emissionsFactorCo;
        private Variable<decimal> _emissionsFactorNOx;
        private Variable<decimal> _emissionsFactorPm;
        private Variable<decimal> _emissionsFactorUhc;
        private Variable<decimal> _meanFailureFrequency;
        private Variable<decimal> _meanRepairTime;
        private Variable<decimal> _variationInRepairTime;
        private List<int[]> _scheduledFailures;
        private List<bool> _gridFailures;
        private List<decimal> _importedFailures;
        private int _randomFailuresSeed;
        private bool _useImportedFailures;
        private string _importedFailuresFilename;
        private bool _considerSystemsWithoutGrid;
        /// <summary>
        /// This initializer covers grids built with the constructor; loaded grids rely on the null
        /// check at the end of OnDeserialized.
        /// </summary>
        private MultiYearVariable _priceMultiYear = new MultiYearVariable();
        private bool _gridExtension;
        private bool _simpleRates;
        private bool _realtimeRates;
        private bool _structuredRates;
        private ObservableCollection<GridConnectionRate> _connectionRates;
        private List<int[]> _schedule;
        private bool _netMetering;
        private MeteringPeriod _netMeteringPeriod;
        private Variable<decimal> _interconnectionCharge;
        private Variable<decimal> _standbyCharge;
        private Variable<decimal> _gridCapitalCost;
        private Variable<decimal> _gridExtensionDistance;
        private Variable<decimal> _saleCapacity;
        private Variable<decimal> _purchaseCapacity;
        private Variable<decimal> _extensionCapitalCost;
        private Variable<decimal> _extensionOmCost;
        private Variable<decimal> _extensionPowerPrice;
        private bool _useMonthlyPurchaseCapacity;
        private Variable<decimal> _januaryCapacity;
        private Variable<decimal> _februaryCapacity;
        private Variable<decimal> _marchCapacity;
        private Variable<decimal> _aprilCapacity;
        private Variable<decimal> _mayCapacity;
        private Variable<decimal> _juneCapacity;
        private Variable<decimal> _julyCapacity;
        private Variable<decimal> _augustCapacity;
        private Variable<decimal> _septemberCapacity;
        private Variable<decimal> _octoberCapacity;
        private Variable<decimal> _novemberCapacity;
        private Variable<decimal> _decemberCapacity;
        private bool _useMaxNetGridPurchaases;
        private Variable<decimal> _maxNetGridPurchases;
        private bool _useProhibitGridFromChargingBatteryAbovePrice;
        private Variable<decimal> _prohibitGridFromChargingBatteryAbovePrice;
        private bool _useProhibitBatteryDischargingBelowPrice;
        private Variable<decimal> _prohibitBatteryDischargingBelowPrice;
        private bool _useProhibitGridSalesFromBatteryBelowSellbackRate;
        private Variable<decimal> _prohibitGridSalesFromBatteryBelowSellbackRate;
        private bool _useProhibitBatteryChargingAbovePrice;
        private Variable<decimal> _prohibitBatteryChargingAbovePrice;
        private bool _useProhibitGridSalesBelowSellbackRate;
        private Variable<decimal> _prohibitGridSalesBelowSellbackRate;
        private string _realtimeFilename;
        private bool _loadTwoNonCrticial;
    }
}
