/*
 * Copies the hydro turbine's reported output, penetration, capacity factor, hours, production and
 * levelized cost into Quantity properties, each tagged with a MultiYearResult label, the Hydro
 * group and a unit. NominalCapacity is the one figure not drawn from these results.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The hydro turbine's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultHydro : ResultNamedObject
    {
        /// <summary>
        /// Reads every field off result directly, so result must be non-null. NominalCapacity is
        /// not assigned here and stays null until ResultModel sets it; code reading a freshly built
        /// ResultHydro must allow for that.
        /// </summary>
        public ResultHydro(simulation_resultsHydro result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            MeanOutput = new Quantity(result.mean_output);
            MinimumOutput = new Quantity(result.min_output);
            MaximumOutput = new Quantity(result.max_output);
            // The engine names this field hydro_penetration; it lands in the generic Penetration
            // property, a name shared with the other renewable results.
            Penetration = new Quantity(result.hydro_penetration);
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            TotalProduction = new Quantity(result.total_production);
            LevelizedCost = new Quantity(result.levelized_cost);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        /// <summary>
        /// Set by ResultModel from the hydro optimisation variable.
        /// </summary>
        [MultiYearResult("Nominal Capacity", "Hydro", "kW")]
        public Quantity NominalCapacity { get; set; }

        [MultiYearResult("Mean Output", "Hydro", "kW")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "Hydro", "kW")]
        public Quantity MinimumOutput { get; set; }

        [MultiYearResult("Maximum Output", "Hydro", "kW")]
        public Quantity MaximumOutput { get; set; }

        [MultiYearResult("Penetration", "Hydro", "%")]
        public Quantity Penetration { get; set; }

        [MultiYearResult("Capacity Factor", "Hydro", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "Hydro", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Total Production", "Hydro", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        [MultiYearResult("Levelized Cost", "Hydro", "$/kWh")]
        public Quantity LevelizedCost { get; set; }

        /// <summary>
        /// One Quantity per non-null extension result, in the engine's order.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
