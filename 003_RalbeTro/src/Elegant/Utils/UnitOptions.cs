/*
 * Supplies the cost-unit choices offered for capital, operating and replacement costs, as three
 * factory presets. Each option pairs a display label, built from the given currency symbol, with a
 * CostUnit value. In every preset the first capital and replacement option is CostUnit.Cost and
 * the first operating option is CostUnit.CostPerYear. Since new cost rows take the first unit,
 * these are the starting units for new items.
 */
using System.Collections.Generic;
using BelviNia.Model.Optimization;

namespace RalbeTro.Elegant.Utils
{
    public class UnitOptions
    {
        /// <summary>
        /// The setters are private, and the factories below are the only code here that assigns
        /// them. A UnitOptions made with new has all three lists null.
        /// </summary>
        public IEnumerable<UnitOption> CapitalCostUnits { get; private set; }
        public IEnumerable<UnitOption> OperatingCostUnits { get; private set; }
        public IEnumerable<UnitOption> ReplacementCostUnits { get; private set; }

        /// <summary>
        /// Offers exactly one unit per category. With "$", the labels are "$", "$/yr" and "$".
        /// </summary>
        public static UnitOptions Default(string currency)
        {
            var options = new UnitOptions();
            options.CapitalCostUnits = new[]
            {
                new UnitOption($"{currency}"     , CostUnit.Cost),
            };
            options.OperatingCostUnits = new[]
            {
                new UnitOption($"{currency}/yr", CostUnit.CostPerYear)
            };
            options.ReplacementCostUnits = new[]
            {
                new UnitOption($"{currency}"     , CostUnit.Cost)
            };
            return options;
        }

        /// <summary>
        /// Offers three capital, five operating and three replacement units. The percent options
        /// are labelled without the currency symbol.
        /// </summary>
        public static UnitOptions Pv(string currency)
        {
            var options = new UnitOptions();
            options.CapitalCostUnits = new []
            {
                new UnitOption($"{currency}", CostUnit.Cost),
                new UnitOption("% direct", CostUnit.PercentOfDirectCapital),
                new UnitOption($"{currency}/Wdc", CostUnit.CostPerWattDc)
            };
            options.OperatingCostUnits = new[] 
            {
                new UnitOption($"{currency}/yr", CostUnit.CostPerYear),
                new UnitOption("% direct/yr", CostUnit.PercentOfDirectCapitalPerYear),
                new UnitOption($"{currency}/kWdc-yr", CostUnit.CostPerKwDcYear),
                new UnitOption($"{currency}/MWh-ac", CostUnit.CostPerMwhAc),
                new UnitOption($"{currency}/kWh-ac", CostUnit.CostPerKwhAc),
            };
            options.ReplacementCostUnits = new[]
            {
                new UnitOption($"{currency}", CostUnit.Cost), 
                new UnitOption($"{currency}/Wdc", CostUnit.CostPerWattDc), 
                new UnitOption("% direct", CostUnit.PercentOfDirectCapital)
            };
            return options;
        }

        /// <summary>
        /// Offers five capital, six operating and two replacement units, including options based on
        /// power, energy and throughput.
        /// </summary>
        public static UnitOptions Storage(string currency)
        {
            var options = new UnitOptions();
            options.CapitalCostUnits = new[] 
            {
                new UnitOption($"{currency}", CostUnit.Cost),
                new UnitOption("% direct", CostUnit.PercentOfDirectCapital),
                new UnitOption($"{currency}/kW", CostUnit.CostPerKw),
                new UnitOption($"{currency}/kWh", CostUnit.CostPerKwh),
                new UnitOption($"{currency}/unit", CostUnit.CostPerUnit),
            };
            options.OperatingCostUnits = new[]
            {
                new UnitOption($"{currency}/yr", CostUnit.CostPerYear),
                new UnitOption("% direct/yr", CostUnit.PercentOfDirectCapitalPerYear),
                new UnitOption($"{currency}/kW capacity-yr", CostUnit.CostPerKwYear),
                new UnitOption($"{currency}/MWh throughput", CostUnit.CostPerMwhThroughput),
                new UnitOption($"{currency}/kWh throughput", CostUnit.CostPerKwhThroughput),
                new UnitOption($"{currency}/kWh capacity-yr", CostUnit.CostPerKwhYear),
            };
            options.ReplacementCostUnits = new[]
            {
                new UnitOption($"{currency}", CostUnit.Cost), 
                new UnitOption($"{currency}/kWh", CostUnit.CostPerKwh)
            };
            return options;
        }
    }

    /// <summary>
    /// Is an immutable label and unit pair. Label is the text shown for the choice, and Value is
    /// the CostUnit given to new cost items.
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
