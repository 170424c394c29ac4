/*
 * Maps one custom component's record from the results XML into Quantity figures for output,
 * capacity factor, hours, production and levelized cost, plus the extension results list, each
 * labelled for multi-year display in the Custom group. RatedCapacity is not set by the constructor
 * and stays null until it is assigned.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One custom component's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultCustom : ResultNamedObject
    {
        /// <summary>
        /// result must not be null; the body reads each of its members without a check.
        /// </summary>
        public ResultCustom(simulation_resultsCustom result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            MeanOutput = new Quantity(result.mean_output);
            DailyMeanOutput = new Quantity(result.daily_mean_output);
            MinOutput = new Quantity(result.min_output);
            MaxOutput = new Quantity(result.max_output);
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            TotalProduction = new Quantity(result.total_production);
            LevelizedCost = new Quantity(result.levelized_cost);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        /// <summary>
        /// The rated capacity is not part of the custom results; ResultModel sets it from the system architecture.
        /// </summary>
        [MultiYearResult("Rated Capacity", "Custom", "kW")]
        public Quantity RatedCapacity { get; set; }

        [MultiYearResult("Mean Output", "Custom", "kW")]
        public Quantity MeanOutput { get; set; }

        /// <summary>
        /// Daily mean output is energy per day (kWh/d), not power like the mean output above it.
        /// </summary>
        [MultiYearResult("Daily Mean Output", "Custom", "kWh/d")]
        public Quantity DailyMeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "Custom", "kW")]
        public Quantity MinOutput { get; set; }

        [MultiYearResult("Maximum Output", "Custom", "kW")]
        public Quantity MaxOutput { get; set; }

        [MultiYearResult("Capacity Factor", "Custom", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "Custom", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Total Production", "Custom", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        /// <summary>
        /// Levelized cost is read from the file as a cost per kWh; it is not worked out here from
        /// production and costs.
        /// </summary>
        [MultiYearResult("Levelized Cost", "Custom", "$/kWh")]
        public Quantity LevelizedCost { get; set; }

        /// <summary>
        /// Extension results use the list form of the attribute: an empty group and a third
        /// argument of true.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
