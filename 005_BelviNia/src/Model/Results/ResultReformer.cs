/*
 * Wraps the reformer's capacity factor, hours, output range and yearly production as Quantity
 * properties tagged for the Reformer group. Its outputs are mass rates in kg/hr and kg/yr, not
 * power, and RatedCapacity is assigned only after construction.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The reformer's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultReformer : ResultNamedObject
    {
        /// <summary>
        /// result must be non-null. The engine's minimum_output and maximum_output, spelled out in
        /// full unlike the min_ and max_ fields of other components, feed MinimumOutput and
        /// MaximumOutput; RatedCapacity is left null here.
        /// </summary>
        public ResultReformer(simulation_resultsReformer result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            MeanOutput = new Quantity(result.mean_output);
            MinimumOutput = new Quantity(result.minimum_output);
            MaximumOutput = new Quantity(result.maximum_output);
            TotalProduction = new Quantity(result.total_production);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        /// <summary>
        /// Set by ResultModel from the reformer's capacity search space.
        /// </summary>
        [MultiYearResult("Rated Capacity", "Reformer", "kg/hr")]
        public Quantity RatedCapacity { get; set; }

        [MultiYearResult("Capacity Factor", "Reformer", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "Reformer", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Mean Output", "Reformer", "kg/hr")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "Reformer", "kg/hr")]
        public Quantity MinimumOutput { get; set; }

        [MultiYearResult("Maximum Output", "Reformer", "kg/hr")]
        public Quantity MaximumOutput { get; set; }

        /// <summary>
        /// Total production is a yearly mass in kg/yr, while the output fields above are hourly
        /// rates in kg/hr.
        /// </summary>
        [MultiYearResult("Total Production", "Reformer", "kg/yr")]
        public Quantity TotalProduction { get; set; }

        /// <summary>
        /// One entry per non-null extension result.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
