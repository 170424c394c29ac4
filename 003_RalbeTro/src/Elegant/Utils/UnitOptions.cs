using System.Collections.Generic;
using BelviNia.Model.Optimization;

namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Sets of unit choices for each cost table, labelled with the given currency symbol. The first
    /// entry in each list is the unit new items start with.
    /// </summary>
    public class UnitOptions
    {
        public IEnumerable<UnitOption> CapitalCostUnits { get; private set; }
        public IEnumerable<UnitOption> OperatingCostUnits { get; private set; }
        public IEnumerable<UnitOption> ReplacementCostUnits { get; private set; }

        /// <summary>
        /// Each table gets one choice: a flat amount, or an amount per year for operating costs.
        /// </summary>
        public static UnitOptions Default(string currency)
        {
            var options = new UnitOptions();
            options.CapitalCostUnits = new[]
            {
                new UnitOption($"{currency}"     , CostUnit.Dollars),
            };
            options.OperatingCostUnits = new[]
            {
                new UnitOption($"{currency}/yr", CostUnit.DollarsPerYear)
            };
            options.ReplacementCostUnits = new[]
            {
                new UnitOption($"{currency}"     , CostUnit.Dollars)
            };
            return options;
        }

        /// <summary>
        /// Unit choices for PV, which adds percent-of-direct and per-watt or per-energy units.
        /// </summary>
        public static UnitOptions Pv(string currency)
        {
            var options = new UnitOptions();
            // Plain currency stays first so new capital items start as a flat amount.
            options.CapitalCostUnits = new []
            {
                new UnitOption($"{currency}", CostUnit.Dollars),
                new UnitOption("% direct", CostUnit.PercentDirect),
                new UnitOption($"{currency}/Wdc", CostUnit.DollarsPerWdc)
            };
            options.OperatingCostUnits = new[] 
            {
                new UnitOption($"{currency}/yr", CostUnit.DollarsPerYear),
                new UnitOption("% direct/yr", CostUnit.PercentOfDirectPerYear),
                new UnitOption($"{currency}/kWdc-yr", CostUnit.DollarsPerKWdcYear),
                new UnitOption($"{currency}/MWh-ac", CostUnit.DollarsPerMWhAc),
                new UnitOption($"{currency}/kWh-ac", CostUnit.DollarsPerKWhAc),
            };
            options.ReplacementCostUnits = new[]
            {
                new UnitOption($"{currency}", CostUnit.Dollars), 
                new UnitOption($"{currency}/Wdc", CostUnit.DollarsPerWdc), 
                new UnitOption("% direct", CostUnit.PercentDirect)
            };
            return options;
        }

        /// <summary>
        /// Unit choices for storage, which adds per-power, per-energy, per-unit and throughput
        /// units.
        /// </summary>
        public static UnitOptions Storage(string currency)
        {
            var options = new UnitOptions();
            options.CapitalCostUnits = new[] 
            {
                new UnitOption($"{currency}", CostUnit.Dollars),
                new UnitOption("% direct", CostUnit.PercentDirect),
                new UnitOption($"{currency}/kW", CostUnit.DollarsPerKiloWatt),
                new UnitOption($"{currency}/kWh", CostUnit.DollarsPerKiloWattHour),
                new UnitOption($"{currency}/unit", CostUnit.DollarsPerUnit),
            };
            options.OperatingCostUnits = new[]
            {
                new UnitOption($"{currency}/yr", CostUnit.DollarsPerYear),
                new UnitOption("% direct/yr", CostUnit.PercentOfDirectPerYear),
                new UnitOption($"{currency}/kW capacity-yr", CostUnit.DollarsPerKiloWattCapacityOffPerYear),
                new UnitOption($"{currency}/MWh throughput", CostUnit.DollarsPerMegaWattHourThroughput),
                new UnitOption($"{currency}/kWh throughput", CostUnit.DollarsPerKiloWattHourThroughput),
                new UnitOption($"{currency}/kWh capacity-yr", CostUnit.DollarsPerKiloWattHourCapacityPerYear),
            };
            // Storage replacement allows only a flat amount or a per-kWh amount.
            options.ReplacementCostUnits = new[]
            {
                new UnitOption($"{currency}", CostUnit.Dollars), 
                new UnitOption($"{currency}/kWh", CostUnit.DollarsPerKiloWattHour)
            };
            return options;
        }
    }

    /// <summary>
    /// Pairs a display label with the cost unit stored on the item.
    /// </summary>
    public class UnitOption
    {
        public string Label { get; }

        public CostUnit Value { get; }

        public UnitOption(string label, CostUnit value)
        {
            Label = label;
            Value = value;
        }
    }
}
