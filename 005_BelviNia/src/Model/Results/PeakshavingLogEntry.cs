/*
 * Holds one month of peak-shaving results: the demand limits and ten cost components, plus a
 * derived total and one flag per component showing whether that cost is positive.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Model.Results
{
    public class PeakshavingLogEntry
    {
        public int Month { get; set; }

        public decimal DemandLimit1 { get; set; }

        public decimal? DemandLimit2 { get; set; }

        public List<decimal> DemandResponseLimits { get; set; }

        /// <summary>
        /// Builds a new list on every call: limit 1, then limit 2 (which may be null), then the
        /// response limits. For example, 100, null and [80] give [100, null, 80]. Entries built by
        /// PeakshavingLog always set DemandResponseLimits, which the Cast needs.
        /// </summary>
        public List<decimal?> AllDemandLimits => new List<decimal?>()
        {
            DemandLimit1,
            DemandLimit2
        }.Concat(DemandResponseLimits.Cast<decimal?>()).ToList();

        public decimal BatteryCosts { get; set; }

        public decimal BoilerCosts { get; set; }

        public decimal GeneratorCosts { get; set; }

        public decimal DemandCharge { get; set; }

        public decimal ConsumptionCharge { get; set; }

        public decimal FixedCharge { get; set; }

        public decimal MinimumRate { get; set; }

        public decimal Taxes { get; set; }

        public decimal EmissionsPenalty { get; set; }

        public decimal CapacityShortagePenalty { get; set; }

        /// <summary>
        /// Adds all ten components as they are, so a negative component lowers the total.
        /// </summary>
        public decimal Sum => BatteryCosts + BoilerCosts + GeneratorCosts + DemandCharge + ConsumptionCharge +
                              FixedCharge + MinimumRate + Taxes + EmissionsPenalty + CapacityShortagePenalty;

        /// <summary>
        /// These flags are true only for strictly positive amounts. Zero and negative values both
        /// give false.
        /// </summary>
        public bool HasBatteryCosts => BatteryCosts > 0;
        public bool HasBoilerCosts => BoilerCosts > 0;
        public bool HasGeneratorCosts => GeneratorCosts > 0;
        public bool HasDemandCharge => DemandCharge > 0;
        public bool HasConsumptionCharge => ConsumptionCharge > 0;
        public bool HasFixedCharge => FixedCharge > 0;
        public bool HasMinimumRate => MinimumRate > 0;
        public bool HasTaxes => Taxes > 0;
        public bool HasEmissionsPenalty => EmissionsPenalty > 0;
        public bool HasCapacityShortagePenalty => CapacityShortagePenalty > 0;
    }
}
