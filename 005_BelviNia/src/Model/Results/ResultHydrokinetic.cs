/*
 * Maps the hydrokinetic turbines' figures onto Quantity properties tagged for the Hydrokinetic
 * group, using the same property names as the hydro and PV results. Unlike ResultHydro, the rated
 * capacity comes from the results themselves, as TotalRatedCapacity, so no property waits to be
 * set after construction.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The hydrokinetic turbines' simulation results, read from the tidal_turbine element of results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultHydrokinetic : ResultNamedObject
    {
        /// <summary>
        /// Expects a non-null tidal turbine element. Two source names differ from their properties:
        /// tidal_penetration feeds Penetration and operation_hours feeds HoursOfOperation, so a
        /// renamed schema field has to be matched here.
        /// </summary>
        public ResultHydrokinetic(simulation_resultsTidalTurbine result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            TotalRatedCapacity = new Quantity(result.total_rated_capacity);
            MeanOutput = new Quantity(result.mean_output);
            MinimumOutput = new Quantity(result.min_output);
            MaximumOutput = new Quantity(result.max_output);
            Penetration = new Quantity(result.tidal_penetration);
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.operation_hours);
            TotalProduction = new Quantity(result.total_production);
            LevelizedCost = new Quantity(result.levelized_cost);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Total Rated Capacity", "Hydrokinetic", "kW")]
        public Quantity TotalRatedCapacity { get; set; }

        [MultiYearResult("Mean Output", "Hydrokinetic", "kW")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "Hydrokinetic", "kW")]
        public Quantity MinimumOutput { get; set; }

        [MultiYearResult("Maximum Output", "Hydrokinetic", "kW")]
        public Quantity MaximumOutput { get; set; }

        [MultiYearResult("Penetration", "Hydrokinetic", "%")]
        public Quantity Penetration { get; set; }

        [MultiYearResult("Capacity Factor", "Hydrokinetic", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "Hydrokinetic", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Total Production", "Hydrokinetic", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        /// <summary>
        /// Levelized cost is in dollars per kWh, the same unit the other renewable result classes
        /// use.
        /// </summary>
        [MultiYearResult("Levelized Cost", "Hydrokinetic", "$/kWh")]
        public Quantity LevelizedCost { get; set; }

        /// <summary>
        /// One Quantity per non-null extension result, kept in the engine's order.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
