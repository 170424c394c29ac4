/*
 * Turns the thermal load controller's result record into labeled Quantity properties, one per
 * output figure, plus a list of extension results built from the record's external dispatch
 * results. The named base keeps the display name and abbreviation passed in by the caller, which
 * the constructor does not take from the record.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The thermal load controller's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultTlc : ResultNamedObject
    {
        public ResultTlc(simulation_resultsTlc result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            MeanOutput = new Quantity(result.mean_output);
            MaxOutput = new Quantity(result.max_output);
            MinOutput = new Quantity(result.min_output);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            TotalProduction = new Quantity(result.total_production);
            // The extension list is built last, from external_dispatch_results, by
            // CreateExtensionResults. Its MultiYearResult has an empty group and a true flag,
            // unlike the single-figure properties above.
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Mean Output", "Thermal Load Controller", "kW")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Maximum Output", "Thermal Load Controller", "kW")]
        public Quantity MaxOutput { get; set; }

        [MultiYearResult("Minimum Output", "Thermal Load Controller", "kW")]
        public Quantity MinOutput { get; set; }

        [MultiYearResult("Hours of Operation", "Thermal Load Controller", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Total Production", "Thermal Load Controller", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
