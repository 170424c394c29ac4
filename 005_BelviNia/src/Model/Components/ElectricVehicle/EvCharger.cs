/*
 * Base EV charger component. It holds the plug count, the per-plug power, the vehicle population
 * and the design variables for daily charges and charging price. Subclasses override
 * GetChargingSessions, and this class supplies the shared weighted DrawVehicle and a zero-load
 * check. Defaults are applied in OnDeserialized, which the constructor also calls, so built and
 * deserialized instances end up with the same defaults.
 */
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Parameters;
using BelviNia.Model.TimeSeries;
using SolsaTia.Model.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;
using BelviNia.Utils;

namespace BelviNia.Model.Components.ElectricVehicle
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "EV Charger")]
    [KnownType(typeof(FastCharger))]
    [KnownType(typeof(DeferrableCharger))]
    public class EvCharger : Component
    {
        public EvCharger()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            // The null-coalescing assignments keep values read from saved data and only fill in
            // missing ones.
            Name = Name ?? "EV Charger";
            Abbreviation = Abbreviation ?? "EV";

            DailyChargesFactorMultiYear = DailyChargesFactorMultiYear ?? new MultiYearVariable();
            // The direction is forced to Increasing on every construction and deserialization,
            // even for loaded objects.
            DailyChargesFactorMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;

            // The default variable holds the single value 0.
            ScaledAverageDailyCharges = ScaledAverageDailyCharges ?? new Variable<decimal> { 0m };
            ChargingPrice = ChargingPrice ?? new Variable<decimal> { 0m };
            ChargingPriceFactorMultiYear = ChargingPriceFactorMultiYear ?? new MultiYearVariable();
            ChargingPriceFactorMultiYear.Direction = MultiYearVariable.DirectionKind.Increasing;

            ElectricVehiclePopulation = ElectricVehiclePopulation ?? new ObservableCollection<ElectricVehicleProperties>();
            // IsAc is set to true unconditionally, after every load as well.
            IsAc = true;
        }

        #region Variables

        private int _plugQuantity;

        private decimal _maxPowerPerPlug;

        private MultiYearVariable _dailyChargesFactorMultiYear;

        private Variable<decimal> _scaledAverageDailyCharges;

        private ObservableCollection<ElectricVehicleProperties> _electricVehiclePopulation;

        private Variable<decimal> _chargingPrice;

        private MultiYearVariable _chargingPriceFactorMultiYear;

        #endregion

        #region Properties

        /// <summary>
        /// Number of sessions that can run at once. Subclasses drop, or optionally queue, arrivals
        /// beyond this.
        /// </summary>
        [DataMember]
        public int PlugQuantity
        {
            get => _plugQuantity;
            set => Set(ref _plugQuantity, value);
        }

        /// <summary>
        /// Per-plug power cap. A session's MaxPower is the lower of this value and the vehicle's
        /// MaxPower.
        /// </summary>
        [DataMember]
        public decimal MaxPowerPerPlug
        {
            get => _maxPowerPerPlug;
            set => Set(ref _maxPowerPerPlug, value);
        }

        [DataMember]
        public MultiYearVariable DailyChargesFactorMultiYear
        {
            get => _dailyChargesFactorMultiYear;
            set => Set(ref _dailyChargesFactorMultiYear, value);
        }

        [DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", Unit = "1/day")]
        [DataMember]
        public Variable<decimal> ScaledAverageDailyCharges
        {
            get => _scaledAverageDailyCharges;
            set
            {
                // Only when Set reports a change does the new variable get a checker. That checker
                // flags values above MaxDailyChargeSessions with error severity.
                if (Set(ref _scaledAverageDailyCharges, value))
                {
                    _scaledAverageDailyCharges.SetValueChecker(arg =>
                        ValidationUtils.CheckMax(arg, MaxDailyChargeSessions, "Average daily charge sessions"));
                    _scaledAverageDailyCharges.ErrorClassification = ErrorClassification.Error;
                }
            }
        }

        [DesignVariable(DecisionKind.Sensitivity, "Charging Price", Unit = "dollars_kWh")]
        [DataMember]
        public Variable<decimal> ChargingPrice
        {
            get => _chargingPrice;
            set => Set(ref _chargingPrice, value);
        }

        [MultiYearVariable("Charging Price Multiplier", "")]
        [DataMember]
        public MultiYearVariable ChargingPriceFactorMultiYear
        {
            get => _chargingPriceFactorMultiYear;
            set => Set(ref _chargingPriceFactorMultiYear, value);
        }

        [DataMember]
        public ObservableCollection<ElectricVehicleProperties> ElectricVehiclePopulation
        {
            get => _electricVehiclePopulation;
            set => Set(ref _electricVehiclePopulation, value);
        }

        #endregion


        /// <summary>
        /// Upper bound on daily charge sessions. GetChargingArrivals returns no arrivals at all
        /// when the requested average exceeds it.
        /// </summary>
        public static readonly decimal MaxDailyChargeSessions = 1000;

        public virtual List<EvChargingSession> GetChargingSessions(
            decimal scaledAverageDailyCharges,
            int year,
            int randomSeed)
        {
            // Only the subclasses generate sessions; calling this on the base type throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Weighted pick by Frequency using cumulative sums. Frequencies 1 and 3 give [1, 4], and
        /// the draw lies in [0, 4); a draw of 2.5 picks index 1, the first cumulative value above
        /// it. A zero total falls back to a uniform pick. The population must be non-empty, because
        /// Last throws on an empty sequence.
        /// </summary>
        protected ElectricVehicleProperties DrawVehicle(Random random)
        {
            List<decimal> vehicleCumulativeProbabilities = ElectricVehiclePopulation.Select(x => x.Frequency).CumulativeSum().ToList();
            if (vehicleCumulativeProbabilities.Last() == 0)
            {
                return ElectricVehiclePopulation[random.Next(ElectricVehiclePopulation.Count)];
            }

            decimal draw = (decimal)random.NextDouble() * vehicleCumulativeProbabilities.Last();
            int vehicleIndex = vehicleCumulativeProbabilities.FindIndex(x => draw < x);
            return ElectricVehiclePopulation[vehicleIndex];
        }

        public decimal PeakPower => MaxPowerPerPlug * PlugQuantity;

        /// <summary>
        /// True when the plugs can deliver no power, or when every vehicle has zero MaxPower, since
        /// session power is the minimum of the two caps.
        /// </summary>
        public virtual bool IsZeroLoad
        {
            get
            {
                if (PeakPower == 0)
                {
                    return true;
                }

                if (ElectricVehiclePopulation.All(ev => ev.MaxPower == 0))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
