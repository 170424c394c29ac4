/*
 * Turns one PV array's reported output, penetration, capacity factor, hours, production, levelized
 * cost and clipped energy into Quantity properties tagged for the PV group, plus extension
 * results. RatedCapacity is the exception: it is declared here but filled only after construction.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One PV array's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultPv : ResultNamedObject
    {
        /// <summary>
        /// result must be non-null, since each field is read without a check. RatedCapacity is
        /// skipped, so it is null on the returned object until assigned.
        /// </summary>
        public ResultPv(simulation_resultsPV result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            MeanOutput = new Quantity(result.mean_output);
            DailyMeanOutput = new Quantity(result.daily_mean_output);
            MinOutput = new Quantity(result.min_output);
            MaxOutput = new Quantity(result.max_output);
            // The engine's solar_penetration lands in SolarPenetration, whose attribute label is
            // the plain "Penetration" also used by the hydro classes.
            SolarPenetration = new Quantity(result.solar_penetration);
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            TotalProduction = new Quantity(result.total_production);
            LevelizedCost = new Quantity(result.levelized_cost);
            // Clipped production is copied as its own kWh/yr figure; it is not subtracted from
            // TotalProduction here.
            ClippedProduction = new Quantity(result.clipped_production);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        /// <summary>
        /// The rated capacity is not part of the PV results; ResultModel sets it from the system architecture.
        /// </summary>
        [MultiYearResult("Rated Capacity", "PV", "kW")]
        public Quantity RatedCapacity { get; set; }

        [MultiYearResult("Mean Output", "PV", "kW")]
        public Quantity MeanOutput { get; set; }

        /// <summary>
        /// Daily mean output is energy per day, in kWh/d, unlike the kW figures on either side.
        /// </summary>
        [MultiYearResult("Daily Mean Output", "PV", "kWh/d")]
        public Quantity DailyMeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "PV", "kW")]
        public Quantity MinOutput { get; set; }

        [MultiYearResult("Maximum Output", "PV", "kW")]
        public Quantity MaxOutput { get; set; }

        [MultiYearResult("Penetration", "PV", "%")]
        public Quantity SolarPenetration { get; set; }

        [MultiYearResult("Capacity Factor", "PV", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "PV", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Total Production", "PV", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        [MultiYearResult("Levelized Cost", "PV", "$/kWh")]
        public Quantity LevelizedCost { get; set; }

        [MultiYearResult("Clipped Production", "PV", "kWh/yr")]
        public Quantity ClippedProduction { get; set; }

        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
