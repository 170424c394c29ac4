/*
 * Maps one wind turbine bank's result record onto labeled Quantity properties: capacity, output
 * statistics, penetration, capacity factor, hours, production and levelized cost. Each is wrapped
 * straight from the matching record element. External dispatch results become a list through
 * CreateExtensionResults. The name and abbreviation come from the caller, not from the record.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One wind turbine bank's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultWindTurbine : ResultNamedObject
    {
        public ResultWindTurbine(simulation_resultsWind_turbine result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            TotalCapacity = new Quantity(result.total_capacity);
            MeanOutput = new Quantity(result.mean_output);
            MinOutput = new Quantity(result.min_output);
            MaxOutput = new Quantity(result.max_output);
            // Penetration and capacity factor carry a percent unit in their labels. The
            // constructor does no scaling, so the record must already hold percentages for the
            // labels to fit.
            WindPenetration = new Quantity(result.wind_penetration);
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            TotalProduction = new Quantity(result.total_production);
            // Levelized cost is labeled in $/kWh and, like the other figures, is taken from the
            // record as is.
            LevelizedCost = new Quantity(result.levelized_cost);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Total Rated Capacity", "Wind Turbine", "kW")]
        public Quantity TotalCapacity { get; set; }

        [MultiYearResult("Mean Output", "Wind Turbine", "kW")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "Wind Turbine", "kW")]
        public Quantity MinOutput { get; set; }

        [MultiYearResult("Maximum Output", "Wind Turbine", "kW")]
        public Quantity MaxOutput { get; set; }

        [MultiYearResult("Penetration", "Wind Turbine", "%")]
        public Quantity WindPenetration { get; set; }

        [MultiYearResult("Capacity Factor", "Wind Turbine", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "Wind Turbine", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Total Production", "Wind Turbine", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        [MultiYearResult("Levelized Cost", "Wind Turbine", "$/kWh")]
        public Quantity LevelizedCost { get; set; }

        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
