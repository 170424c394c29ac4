/*
 * Collects the inputs for a simple flat tariff as bindable properties and turns them into a
 * Genability-model Utility on request. The inputs are three names, optional fixed, demand and
 * sellback charges, a required energy charge and a net-metering switch. The constructor follows
 * every other property notification with one for Valid, so anything bound to Valid re-reads it as
 * the user edits. The Utility getter reads the current values and builds a new rate list, property
 * list, model and utility on every call, so later edits do not change a utility already returned.
 */
using System.Collections.ObjectModel;
using ObvoMex.Model;
using BelviNia.Genability.Model.Tariff;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using Utility = BelviNia.Model.Components.Utility.Utility;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    public class CreateTariffViewModel : TariffViewModel
    {
        private bool _netMetering;
        private decimal? _energyCharge;
        private bool _inWizard;
        private decimal? _fixedCharge;
        private decimal? _demandCharge;
        private decimal? _sellbackRate;
        /// <summary>
        /// These defaults fill the three names that Valid checks, so a fresh instance is invalid
        /// only because EnergyCharge starts null.
        /// </summary>
        private string _utilityName = "Utility";
        private string _tariffCode = "Simple";
        private string _tariffName = "Simple Tariff";

        public string UtilityName
        {
            get => _utilityName;
            set => Set(ref _utilityName, value);
        }

        public string TariffCode
        {
            get => _tariffCode;
            set => Set(ref _tariffCode, value);
        }

        public string TariffName
        {
            get => _tariffName;
            set => Set(ref _tariffName, value);
        }

        public bool NetMetering
        {
            get => _netMetering;
            set
            {
                // When true, Utility emits a single NET energy rate and ignores SellbackRate. When
                // false, energy splits into a BUY_IMPORT rate plus an optional SELL_EXPORT credit.
                Set(ref _netMetering, value);    
            } 
        }

        /// <summary>
        /// Optional: null leaves the monthly fixed-price rate out of the tariff altogether instead
        /// of adding a zero charge.
        /// </summary>
        public decimal? FixedCharge { get => _fixedCharge; set => Set(ref _fixedCharge, value); }

        public decimal? DemandCharge
        {
            get => _demandCharge;
            // Optional: a value adds both a demand rate and the billing-demand property that the
            // rate's QuantityKey points to.
            set => Set(ref _demandCharge, value);
        }

        public decimal? EnergyCharge
        {
            get => _energyCharge;
            set => Set(ref _energyCharge, value);
        }

        public decimal? SellbackRate
        {
            // Read only when EnergyCharge has a value and NetMetering is false; otherwise it has
            // no effect on the built tariff.
            get => _sellbackRate;
            set => Set(ref _sellbackRate, value);
        }

        public bool InWizard
        {
            get => _inWizard;
            set => Set(ref _inWizard, value);
        }

        public CreateTariffViewModel() : base() {
            // Every PropertyChanged for a property other than Valid is followed by one for Valid.
            // The name check stops the handler from reacting to its own notification and
            // recursing.
            PropertyChanged += (s, a) => {
                if (a.PropertyName != nameof(Valid)) RaisePropertyChanged(nameof(Valid));
            };
        }

        /// <summary>
        /// Only the names and the energy charge are required; fixed, demand and sellback charges
        /// may stay null. Whitespace-only names count as missing.
        /// </summary>
        public override bool Valid => !string.IsNullOrWhiteSpace(UtilityName) && !string.IsNullOrWhiteSpace(TariffCode) && !string.IsNullOrWhiteSpace(TariffName) && EnergyCharge.HasValue;

        public override Utility Utility {
            get
            {
                // Example: fixed 10, energy 0.12, no demand, net metering off and sellback 0.05
                // yield three rates in this order: FIXED_PRICE 10, BUY_IMPORT 0.12 and SELL_EXPORT
                // 0.05 marked as a credit, with an empty property list.
                var rates = new ObservableCollection<TariffRate>();
                var properties = new ObservableCollection<TariffProperty>();
                if (FixedCharge.HasValue)
                {
                    rates.Add(new TariffRate()
                    {
                        RateGroupName = "Fixed Charge",
                        RateName = "Fixed Charge",
                        ChargeType = "FIXED_PRICE",
                        ChargePeriod = "MONTHLY",
                        TransactionType = "BUY",
                        RateBands = new ObservableCollection<TariffRateBand>()
                        {
                            new TariffRateBand()
                            {
                                // Each rate has a single band numbered 1, so the charge is flat
                                // with no tiers. The decimal input is converted to double for the
                                // band amount.
                                RateSequenceNumber = 1,
                                RateAmount = (double) FixedCharge.Value,
                                RateUnit = "COST_PER_UNIT",
                            }
                        },
                        MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId,
                    });
                }

                if (DemandCharge.HasValue)
                {
                    // The QuantityKey and number here must match the QuantityKey of the property
                    // added below, which supplies the demand quantity this rate is charged on.
                    rates.Add(new TariffRate()
                    {
                        RateGroupName = "Demand Charge",
                        RateName = "Demand Charge",
                        ChargeType = "DEMAND_BASED",
                        ChargePeriod = "MONTHLY",
                        TransactionType = "BUY",
                        QuantityKey = "billingDemand734",
                        BrinotiaQuantityNumbers = 734,
                        RateBands = new ObservableCollection<TariffRateBand>()
                        {
                            new TariffRateBand()
                            {
                                RateSequenceNumber = 1,
                                RateAmount = (double) DemandCharge.Value,
                                RateUnit = "COST_PER_UNIT",
                            }
                        },
                        MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId,
                    });
                    // Defines billing demand as the peak 15-minute interval over one billing
                    // period, in kW. It is added only together with the demand rate that uses it.
                    properties.Add(new TariffProperty()
                    {
                        KeyName = "demand",
                        QuantityKey = "billingDemand734",
                        DisplayName = "Billing Demand",
                        Family = "peakDemand",
                        Keyspace = "electricity",
                        Description = "The peak 15 minute interval during the previous month",
                        DataType = "DEMAND",
                        PropertyTypes = "RATE_CRITERIA",
                        QuantityUnit = "kW",
                        IsDefault = false,
                        LookbackQuantity = 1,
                        LookbackPeriod = "BILLING_PERIOD",
                        LookbackIntervalQuantity = 15
                    });
                }

                // Without an energy charge no energy rate is built, even though Valid would report
                // false in that case.
                if (EnergyCharge.HasValue)
                {
                    if (NetMetering)
                    {
                        rates.Add(new TariffRate()
                        {
                            RateGroupName = "Energy Charge",
                            RateName = "Energy Charge",
                            ChargeType = "CONSUMPTION_BASED",
                            ChargePeriod = "MONTHLY",
                            TransactionType = "NET",
                            RateBands = new ObservableCollection<TariffRateBand>()
                            {
                                new TariffRateBand()
                                {
                                    RateSequenceNumber = 1,
                                    RateAmount = (double)EnergyCharge.Value,
                                    RateUnit = "COST_PER_UNIT",
                                }
                            },
                            MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId
                        });                        
                    } else
                    {
                        rates.Add(new TariffRate()
                        {
                            RateGroupName = "Energy Charge",
                            RateName = "Energy Charge",
                            ChargeType = "CONSUMPTION_BASED",
                            ChargePeriod = "MONTHLY",
                            TransactionType = "BUY_IMPORT",
                            RateBands = new ObservableCollection<TariffRateBand>()
                            {
                                new TariffRateBand()
                                {
                                    RateSequenceNumber = 1,
                                    RateAmount = (double)EnergyCharge.Value,
                                    RateUnit = "COST_PER_UNIT",
                                }
                            },
                            MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId
                        });
                        // A sellback rate is added only on the non-net-metered path, as a separate
                        // export rate next to the import rate.
                        if (SellbackRate.HasValue) {
                            rates.Add(new TariffRate()
                            {
                                RateGroupName = "Energy Charge",
                                RateName = "Energy Charge",
                                ChargeType = "CONSUMPTION_BASED",
                                ChargePeriod = "MONTHLY",
                                TransactionType = "SELL_EXPORT",
                                RateBands = new ObservableCollection<TariffRateBand>()
                                {
                                    new TariffRateBand()
                                    {
                                        // IsCredit marks this band as money paid to the customer,
                                        // so the entered sellback amount stays positive.
                                        RateSequenceNumber = 1,
                                        RateAmount = (double)SellbackRate.Value,
                                        RateUnit = "COST_PER_UNIT",
                                        IsCredit = true
                                    }
                                },
                                MasterTariffRateId = BrinotiaTariffVersion.TariffBuilderRateId
                            });
                        }
                    }

                }

                // Time zone and currency come from the current problem when it is reachable; if
                // the null-conditional chain yields null, the time zone stays null and the
                // currency falls back to USD.
                var model = new GenabilityUtilityModel
                {
                    Tariff = new BelviNia.Genability.Model.Tariff.Tariff()
                    {
                        TimeZone = ControlsViewModel.Brinotia?.Problem?.Locale?.TimeZoneId,
                        LseName = UtilityName,
                        TariffName = TariffName,
                        TariffCode = TariffCode,
                        Rates = rates,
                        Properties = properties,
                        Currency = ControlsViewModel.Brinotia?.Problem?.Currency.Code ?? "USD",
                        MasterTariffId = BrinotiaTariffVersion.TariffBuilderMasterTariffId
                    }
                };

                // The model is attached to a utility created by name from the library. Its display
                // name and abbreviation are copied from the tariff name and code.
                var utility = LibraryService.Instance.CreateByName<Utility>("Genability");
                utility.Model = model;
                utility.Name = TariffName;
                utility.Abbreviation = TariffCode;

                return utility;
            }
        }
    }
}
