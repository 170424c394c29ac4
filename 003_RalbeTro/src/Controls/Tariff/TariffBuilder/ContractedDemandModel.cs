/*
 * Turns a contracted-demand tariff entered as editable rows into tariff properties, property keys
 * and rates. ContractedDemandViewModel holds two fixed row lists, three rows for the variable
 * layout and two for the fixed one, and VariableRateBelowContractDemand picks which list the UI
 * edits and which builders run. Change handlers copy each row's UpperLimit into the next row's
 * LowerLimit, so the limits stay chained. GetProperties and GetRates build new objects from the
 * rows on every call and should be called with the same flag value, because the rates name
 * quantity keys that only the matching property set defines. Each ContractedDemandItem is one row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model.Components.Utility;
using JalleTro;

namespace RalbeTro.Controls.Tariff.TariffBuilder
{
    /// <summary>
    /// Create a tariff with a max contract demand.
    /// </summary>
    public class ContractedDemandViewModel : ViewModelBase
    {
        private GenabilityUtilityModel _model;
        private bool _variableRateBelowContractDemand;
        /// <summary>
        /// Rows for the variable layout: fixed charge, variable charge, then an excess row marked
        /// Maximum whose UpperLimit cannot be set.
        /// </summary>
        private readonly List<ContractedDemandItem> _variableRateBelow;
        /// <summary>
        /// Rows for the fixed layout: a minimum charge row, then an excess row marked Maximum.
        /// </summary>
        private readonly List<ContractedDemandItem> _fixedRateBelow;
        private string _baseCostUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContractedDemandViewModel"/> class.
        /// </summary>
        public ContractedDemandViewModel( GenabilityUtilityModel model )
        {
            _model = model;
            _variableRateBelow = new List<ContractedDemandItem>()
                                 {
                                    new ContractedDemandItem()
                                    {
                                        // Minimum switches this row's Units text to a per-day
                                        // cost.
                                        Name = "Fixed Charge below Contract Demand", Minimum = true,
                                        LowerLimit = 0, 
                                        UpperLimit = 0
                                    },
                                    new ContractedDemandItem()
                                    {
                                        Name = "Variable Charge below Contract Demand",
                                        LowerLimit = 0, 
                                        UpperLimit = 0
                                    },
                                    new ContractedDemandItem()
                                    {
                                        Name = "Excess Charge above Contract Demand",
                                        LowerLimit = 0, 
                                        Maximum = true,
                                    },
                                };

            // Chains the limits: a new UpperLimit on row 0 becomes row 1's LowerLimit. For
            // example, setting row 0's UpperLimit to 50 makes row 1's LowerLimit 50. This depends
            // on the UpperLimit setter raising PropertyChanged with its own property name.
            _variableRateBelow[0].PropertyChanged += (sender, args) =>
                                                    {
                                                        if ( args.PropertyName == nameof( ContractedDemandItem.UpperLimit ) )
                                                            _variableRateBelow[1].LowerLimit = _variableRateBelow[0].UpperLimit;
                                                    };

            // The second link: setting row 1's UpperLimit to 100 makes row 2's LowerLimit 100.
            // GetVariableProperties then publishes 100 as contractDemand and 50 as variableLimit.
            _variableRateBelow[1].PropertyChanged += (sender, args) =>
                                                    {
                                                        if ( args.PropertyName == nameof( ContractedDemandItem.UpperLimit ) )
                                                            _variableRateBelow[2].LowerLimit = _variableRateBelow[1].UpperLimit;
                                                    };

            // The two-row fixed layout has no middle variable band.
            _fixedRateBelow = new List<ContractedDemandItem>()
                              {
                                  new ContractedDemandItem()
                                  {
                                      // Only this row's UpperLimit is read, as the contract
                                      // demand.
                                      Name = "Fixed Minimum Charge", Minimum = true,
                                      UpperLimit = 0, 
                                      LowerLimit = 0
                                  },
                                  new ContractedDemandItem()
                                  {
                                      Name = "Excess Charge",
                                      LowerLimit = 0, 
                                      Maximum = true,
                                  },
                              };

            // Keeps the excess row's LowerLimit equal to the minimum row's UpperLimit, in the same
            // way as the variable chain.
            _fixedRateBelow[0].PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(ContractedDemandItem.UpperLimit))
                    _fixedRateBelow[1].LowerLimit = _fixedRateBelow[0].UpperLimit;
            };

            // The unit list is built before BaseCostUnit is assigned, because the default is its
            // first entry, kW.
            BaseCostUnits = new List<string>() { "kW", "kVA", "kVAR" };
            // BaseCostUnit feeds the billingDemand QuantityUnit and the description texts. These
            // are read when the properties are built, so a later change of unit shows up on the
            // next call.
            BaseCostUnit = BaseCostUnits[0];
        }

        /// <summary>
        /// Gets the properties that go with the button.
        /// </summary>
        public IList<TariffProperty> GetProperties()
        {
            // The flag picks the property set. The fixed layout builds three properties and the
            // variable one builds six.
            if (!VariableRateBelowContractDemand)
                return GetFixedProperties();
            return GetVariableProperties();
        }

        public IList<TariffRate> GetRates()
        {
            // Must match the choice in GetProperties. Variable rates refer to isbelowCMD and
            // excessDemand2, which only GetVariableProperties defines.
            if (!VariableRateBelowContractDemand)
                return GetFixedRates();
            return GetVariableRates();
        }

        /// <summary>
        /// Supplies the billingPeriodDays key that every DEMAND_BASED rate built here names as its
        /// VariableFactorKey.
        /// </summary>
        public IList<PropertyKey> GetPropertyKeys()
        {
            return new List<PropertyKey>()
            {
                new PropertyKey()
                {
                    // The FormulaDetail text is handed on unchanged, with its spacing as written.
                    KeyName = "billingPeriodDays", DisplayName = "Billing Period Days", Family = "formula", Description = "Number of days in the billing period",
                    DataType = "FORMULA",
                    FormulaDetail = "(  #billingPeriod.days    ) "
                },
            };
        }

        /// <summary>
        /// Builds three properties: the billing demand measurement, the contract demand taken from
        /// the minimum row's UpperLimit, and excessDemand, a formula over #billingDemand and
        /// #contractDemand.
        /// </summary>
        private IList<TariffProperty> GetFixedProperties()
        {
            // Each call creates new objects, so later edits to the rows do not change lists
            // returned earlier.
            var result = new List<TariffProperty>()
            {
                new TariffProperty()
                {
                    // Both layouts define billingDemand identically. It uses a one-billing-period
                    // lookback with an interval quantity of 30, and its unit follows BaseCostUnit.
                    KeyName = "demand", QuantityKey = "billingDemand", 
                    DisplayName = "Billing Demand", Family = "peakDemand", Keyspace = "electricity",
                    Description = "The peak 30 minute interval during the previous month.",
                    DataType = "DEMAND", PropertyTypes = "RATE_CRITERIA", QuantityUnit = BaseCostUnit,
                    LookbackPeriod = "BILLING_PERIOD",
                    LookbackQuantity = 1,
                    LookbackIntervalQuantity = 30,
                },
                new TariffProperty()
                {
                    KeyName = "contractDemand", QuantityKey = "contractDemand",
                    DisplayName = "Contract Demand", Family = "load", Keyspace = "electricity",
                    Description = "Contracted Demand for a specific period",
                    DataType = "DECIMAL", PropertyTypes = "RATE_CRITERIA", 
                    Operator = "=",
                    PropertyValue = _fixedRateBelow[0].UpperLimit.ToString(),
                    IsDefault = true
                },

                new TariffProperty()
                {
                    KeyName = "demand", QuantityKey = "excessDemand", 
                    DisplayName = "Excess Contract Demand", Family = "peakDemand", Keyspace = "electricity",
                    Description = $"Contract Demand minus {_fixedRateBelow[0].UpperLimit} {BaseCostUnit}",
                    DataType = "DEMAND", PropertyTypes = "RATE_CRITERIA", 
                    FormulaDetail = "(  #billingDemand - #contractDemand ) *  (#fnMinUpperLimit ({#fnMaxUpperLimit ( {  #billingDemand -  #contractDemand, 0  } ), 1}))",
                    QuantityUnit = "kW/day",
                }

            };

            // The contractDemand value is the row's current UpperLimit as text. With the default
            // of 0 it is "0".
            return result;
        }

        /// <summary>
        /// Builds two rates: a daily FIXED_PRICE charge for the minimum row and a monthly
        /// DEMAND_BASED charge for the excess row.
        /// </summary>
        private IList<TariffRate> GetFixedRates()
        {
            // Each TariffRate makes three GetRateId calls, so its three id fields get consecutive,
            // different numbers. This list uses six ids in total.
            var rates = new List<TariffRate>()
            {
                #region Base Rate
                new TariffRate()
                {
                    // The row name fills all four name fields, so renaming a row renames the rate
                    // in every place.
                    RateGroupName = _fixedRateBelow[0].Name,
                    TariffBookRateGroupName = _fixedRateBelow[0].Name,
                    TariffBookRateName = _fixedRateBelow[0].Name,
                    RateName = _fixedRateBelow[0].Name,
                    TariffRateId = GetRateId(),
                    MasterTariffRateId = GetRateId(),
                    TariffId = GetRateId(),
                    ChargeType = "FIXED_PRICE",
                    ChargePeriod = "DAILY",
                    TransactionType = "BUY",
                    RateBands = new System.Collections.ObjectModel.ObservableCollection<TariffRateBand>
                                                          {new TariffRateBand
                                                                        {
                                                                            // The row's decimal Cost becomes the band's double
                                                                            // RateAmount, which can lose digits beyond double
                                                                            // precision.
                                                                            RateAmount = (double)_fixedRateBelow[0].Cost,                                                                        
                                                                            RateUnit = "COST_PER_UNIT",
                                                                        }},
                    TimeOfUse = new TariffTimeOfUse
                                                                {
                                                                    TouName = "On peak",
                                                                    TouType = "ON_PEAK",
                                            Season = new TariffSeason
                                                                           {
                                                                               SeasonFromDay = 1,
                                                                               SeasonFromMonth = 1,
                                                                               SeasonToDay = 31,
                                                                               SeasonToMonth = 12,
                                                                               
                                                                           },
                                                                    TouPeriods = new System.Collections.ObjectModel.ObservableCollection<TariffTimeOfUsePeriod>()
                                                                },
                },
                #endregion
                #region First Sclice
                new TariffRate()
                {
                    RateGroupName = _fixedRateBelow[1].Name,
                    TariffBookRateGroupName = _fixedRateBelow[1].Name,
                    TariffBookRateName = _fixedRateBelow[1].Name,
                    RateName = _fixedRateBelow[1].Name,
                    TariffRateId = GetRateId(),
                    MasterTariffRateId = GetRateId(),
                    TariffId = GetRateId(),
                    ChargeType = "DEMAND_BASED",
                    ChargePeriod = "MONTHLY",
                    TransactionType = "BUY",
                    RateBands = new System.Collections.ObjectModel.ObservableCollection<TariffRateBand>
                                                          {new TariffRateBand
                                                                        {
                                                                            // The excess rate measures the excessDemand property
                                                                            // from GetFixedProperties and is scaled by the
                                                                            // billingPeriodDays key.
                                                                            RateAmount = (double)_fixedRateBelow[1].Cost,                                                                        
                                                                            RateUnit = "COST_PER_UNIT",
                                                                        }},
                    QuantityKey = "excessDemand",
                    VariableFactorKey = "billingPeriodDays",
                },
                #endregion
            };

            // The rate order follows the row order: the base charge first, then the excess charge.
            return rates;
        }
        /// <summary>
        /// Builds six properties. contractDemand is read from row 2's LowerLimit and variableLimit
        /// from row 1's LowerLimit, so the values come through the limit chain rather than straight
        /// from the UpperLimit fields. Three formula properties follow: isbelowCMD, excessDemand
        /// and excessDemand2.
        /// </summary>
        private IList<TariffProperty> GetVariableProperties()
        {
            // The three formula properties share one DisplayName and are told apart only by
            // QuantityKey. Their descriptions quote row 0's UpperLimit.
            var result = new List<TariffProperty>()
                         {
                            new TariffProperty()
                            {
                                // Same billing demand definition as in the fixed layout.
                                KeyName = "demand", QuantityKey = "billingDemand", 
                                DisplayName = "Billing Demand", Family = "peakDemand", Keyspace = "electricity",
                                Description = "The peak 30 minute interval during the previous month.",
                                DataType = "DEMAND", PropertyTypes = "RATE_CRITERIA", QuantityUnit = BaseCostUnit,
                                LookbackPeriod = "BILLING_PERIOD",
                                LookbackQuantity = 1,
                                LookbackIntervalQuantity = 30,
                            },
                            new TariffProperty()
                            {
                                KeyName = "contractDemand", QuantityKey = "contractDemand",
                                DisplayName = "Contract Demand", Family = "load", Keyspace = "electricity",
                                Description = "Contracted Demand for a specific period",
                                DataType = "DECIMAL", PropertyTypes = "RATE_CRITERIA", 
                                Operator = "=",
                                PropertyValue = _variableRateBelow[2].LowerLimit.ToString(),
                                IsDefault = true
                            },
                            new TariffProperty()
                            {
                                KeyName = "variableLimit", QuantityKey = "variableLimit",
                                DisplayName = "Variable Limit Demand", Family = "load", Keyspace = "electricity",
                                Description = "Variable Limit Demand for a specific period",
                                DataType = "DECIMAL", PropertyTypes = "RATE_CRITERIA", 
                                PropertyValue = _variableRateBelow[1].LowerLimit.ToString(),
                                Operator = "=",
                                IsDefault = true
                            },
                            new TariffProperty()
                            {
                                KeyName = "demand", QuantityKey = "isbelowCMD",
                                DisplayName = "Excess Contract Demand", Family = "peakDemand", Keyspace = "electricity",
                                Description = $"Contract Demand minus {_variableRateBelow[0].UpperLimit} {BaseCostUnit}",
                                DataType = "DEMAND", PropertyTypes = "RATE_CRITERIA",
                                FormulaDetail = "(#fnMinUpperLimit ({#fnMaxUpperLimit ( {  #contractDemand -  #billingDemand, 0  } ), 1}))",
                            },
                            new TariffProperty()
                            {
                                KeyName = "demand", QuantityKey = "excessDemand",
                                DisplayName = "Excess Contract Demand", Family = "peakDemand", Keyspace = "electricity",
                                Description = $"Contract Demand minus {_variableRateBelow[0].UpperLimit} {BaseCostUnit}",
                                DataType = "DEMAND", PropertyTypes = "RATE_CRITERIA",
                                FormulaDetail = "(#fnMinUpperLimit ({#fnMaxUpperLimit ( {  #contractDemand -  #billingDemand, 0  } ), 1})) *(#fnMinUpperLimit ({#fnMaxUpperLimit ( {  #billingDemand - #variableLimit , 0  } ), 1})) * (#billingDemand - #variableLimit )",
                                QuantityUnit = "kW/day",
                            },
                            new TariffProperty()
                            {
                                KeyName = "demand", QuantityKey = "excessDemand2", 
                                DisplayName = "Excess Contract Demand", Family = "peakDemand", Keyspace = "electricity",
                                Description = $"Contract Demand minus {_variableRateBelow[0].UpperLimit} {BaseCostUnit}",
                                DataType = "DEMAND", PropertyTypes = "RATE_CRITERIA", 
                                FormulaDetail = "(#fnMinUpperLimit ({#fnMaxUpperLimit ( {  #billingDemand -  #contractDemand, 0  } ), 1})) * #billingDemand",
                                QuantityUnit = "kW/day",
                            }

                                         };

            // The formulas refer to #contractDemand, #variableLimit and #billingDemand, which must
            // stay defined in this list under those quantity keys.
            return result;
        }

        /// <summary>
        /// Builds three rates, one for each variable-layout row, in row order.
        /// </summary>
        private IList<TariffRate> GetVariableRates()
        {
            // Uses nine ids from the shared counter, three for each rate.
            var rates = new List<TariffRate>()
            {
                new TariffRate()
                {
                    // The fixed daily charge is scaled by the isbelowCMD formula property instead
                    // of billingPeriodDays. Unlike the fixed layout, its time of use carries no
                    // season.
                    RateGroupName = _variableRateBelow[0].Name,
                    TariffBookRateGroupName = _variableRateBelow[0].Name,
                    TariffBookRateName = _variableRateBelow[0].Name,
                    RateName = _variableRateBelow[0].Name,
                    TariffRateId = GetRateId(),
                    MasterTariffRateId = GetRateId(),
                    TariffId = GetRateId(),
                    ChargeType = "FIXED_PRICE",
                    ChargePeriod = "DAILY",
                    TransactionType = "BUY",
                    RateBands = new System.Collections.ObjectModel.ObservableCollection<TariffRateBand>
                                                          {new TariffRateBand
                                                                        {
                                                                            // Cost is converted from decimal to double, as in
                                                                            // the fixed rates.
                                                                            RateAmount = (double)_variableRateBelow[0].Cost,                                                                        
                                                                            RateUnit = "COST_PER_UNIT",
                                                                        }},
                    TimeOfUse = new TariffTimeOfUse
                                                                {
                                                                    TouName = "On peak",
                                                                    TouType = "ON_PEAK",
                                                                    TouPeriods = new System.Collections.ObjectModel.ObservableCollection<TariffTimeOfUsePeriod>()
                                                                },
                                        VariableFactorKey = "isbelowCMD",
                },
                new TariffRate()
                {
                    RateGroupName = _variableRateBelow[1].Name,
                    TariffBookRateGroupName = _variableRateBelow[1].Name,
                    TariffBookRateName = _variableRateBelow[1].Name,
                    TariffRateId = GetRateId(),
                    MasterTariffRateId = GetRateId(),
                    TariffId = GetRateId(),
                    RateName = _variableRateBelow[1].Name,
                    ChargeType = "DEMAND_BASED",
                    ChargePeriod = "MONTHLY",
                    TransactionType = "BUY",
                    RateBands = new System.Collections.ObjectModel.ObservableCollection<TariffRateBand>
                                                          {new TariffRateBand
                                                                        {
                                                                            // The variable charge measures excessDemand, which
                                                                            // combines #contractDemand, #billingDemand and
                                                                            // #variableLimit.
                                                                            RateAmount = (double)_variableRateBelow[1].Cost,                                                                        
                                                                            RateUnit = "COST_PER_UNIT",
                                                                        }},
                    QuantityKey = "excessDemand",
                    VariableFactorKey = "billingPeriodDays",
                },
                new TariffRate()
                {
                    RateGroupName = _variableRateBelow[2].Name,
                    RateName = _variableRateBelow[2].Name,
                    TariffBookRateGroupName = _variableRateBelow[2].Name,
                    TariffBookRateName = _variableRateBelow[2].Name,
                    TariffRateId = GetRateId(),
                    MasterTariffRateId = GetRateId(),
                    TariffId = GetRateId(),
                    ChargeType = "DEMAND_BASED",
                    ChargePeriod = "MONTHLY",
                    TransactionType = "BUY",
                    RateBands = new System.Collections.ObjectModel.ObservableCollection<TariffRateBand>
                                                          {new TariffRateBand
                                                                        {
                                                                            // The excess charge measures excessDemand2, which
                                                                            // multiplies #billingDemand by a formula factor over
                                                                            // #billingDemand minus #contractDemand.
                                                                            RateAmount = (double)_variableRateBelow[2].Cost,                                                                        
                                                                            RateUnit = "COST_PER_UNIT",
                                                                        }},
                    QuantityKey = "excessDemand2",
                    VariableFactorKey = "billingPeriodDays"

                }
            };

            // Every call hands out new ids, so building twice gives the same rates with different
            // ids.
            return rates;
        }

        /// <summary>
        /// The counter is static, so all instances share it for the life of the process, and ids
        /// keep rising across windows and calls.
        /// </summary>
        private static int _masterTariffRateId = 1100000000;

        /// <summary>
        /// Post-increment returns the current value and then advances it. The first call in a
        /// process gives 1100000000, and the next gives 1100000001.
        /// </summary>
        private int GetRateId()
        {
            return _masterTariffRateId++;
        }

        /// <summary>
        /// Main banner.
        /// </summary>
        public bool Ready => true;
        /// <summary>
        /// Units drop down list.
        /// </summary>
        public IList<string> BaseCostUnits { get; }
        /// <summary>
        /// Quantity Key.
        /// </summary>
        public string BaseCostUnit
        {
            // Holds the selected entry of BaseCostUnits, which is kW after construction.
            get => _baseCostUnit;
            // Set goes through the base class so that bindings see the new unit.
            set => Set( ref _baseCostUnit, value );
        }
        /// <summary>
        /// Variable or fixed.
        /// </summary>
        public bool VariableRateBelowContractDemand
        {
            // False by default, so a new model edits and builds the fixed layout.
            get => _variableRateBelowContractDemand;
            set
            {
                // The flag is stored before the notification, so a listener that reads
                // ContractedDemand gets the newly selected list.
                Set( ref _variableRateBelowContractDemand, value );
                // ContractedDemand is computed from the flag and has no setter of its own, so its
                // change has to be raised here for the bound row list to swap.
                RaisePropertyChanged( nameof( ContractedDemand ) );
            }
        }
        /// <summary>
        /// Tariff items.
        /// </summary>
        public List<ContractedDemandItem> ContractedDemand => VariableRateBelowContractDemand ? _variableRateBelow : _fixedRateBelow;

    }

    /// <summary>
    /// Just the set up for how to display.
    /// </summary>
    public class ContractedDemandItem : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Nullable, so the Maximum row can have no upper limit at all. Rows built here start their
        /// other limits at 0.
        /// </summary>
        private decimal? _upperLimit;
        /// <summary>
        /// Written by the parent's change handlers to keep the rows chained; it is also editable on
        /// its own.
        /// </summary>
        private decimal? _lowerLimit;
        /// <summary>
        /// Also used by the builders as every rate name for this row.
        /// </summary>
        private string _name;
        /// <summary>
        /// Becomes the rate band's RateAmount. Per-day or per-kW-day meaning follows Minimum, as
        /// shown by Units.
        /// </summary>
        private decimal _cost;
        #endregion
        #region Properties
        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set => Set( ref _name, value );
        }
        /// <summary>
        /// Lower limit.
        /// </summary>
        public decimal? LowerLimit
        {
            get => _lowerLimit;
            set => Set( ref _lowerLimit, value );
        }
        /// <summary>
        /// Higher limit.
        /// </summary>
        public decimal? UpperLimit
        {
            get => _upperLimit;
            set
            {
                // Writes to a Maximum row's UpperLimit are dropped, so the last row stays
                // open-ended. In an object initializer, Maximum has to be assigned before
                // UpperLimit for this guard to apply.
                if ( Maximum )
                    return;
                // Only limits that are not blocked by Maximum reach Set, which in turn drives the
                // chaining handlers.
                Set( ref _upperLimit, value );
            }
        }
        /// <summary>
        /// Cost.
        /// </summary>
        public decimal Cost
        {
            get => _cost;
            set => Set( ref _cost, value );
        }
        /// <summary>
        /// Units of the cost.
        /// </summary>
        public string Units => Minimum ? $"{CurrencySymbol}/day" : $"{CurrencySymbol}/kW/day";
        /// <summary>
        /// True if it is a minimum cost.
        /// </summary>
        public bool Minimum { get; set; }
        /// <summary>
        /// True if it is the maximum.
        /// </summary>
        public bool Maximum { get; set; }

        #endregion

    }
}
