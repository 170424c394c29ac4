/*
 * Maps the electrolyzer's record from the results XML into two sides of Quantity figures:
 * electrical input in kW and kWh/yr, and hydrogen output in kg/hr and kg/yr. It adds capacity
 * factor, hours, specific consumption and the extension results list. Every figure is labelled for
 * multi-year display in the Electrolyzer group, and RatedCapacity is skipped by the constructor
 * and stays null until it is assigned.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The electrolyzer's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultElectrolyzer : ResultNamedObject
    {
        /// <summary>
        /// result must not be null, since each line reads it without a check; name and abbreviation
        /// go to ResultNamedObject.
        /// </summary>
        public ResultElectrolyzer(simulation_resultsElectrolyzer result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            MeanInput = new Quantity(result.mean_input);
            MinimumInput = new Quantity(result.minimum_input);
            MaximumInput = new Quantity(result.maximum_input);
            TotalInputEnergy = new Quantity(result.total_input_energy);
            CapacityFactor = new Quantity(result.capacity_factor);
            HoursOfOperation = new Quantity(result.hours_of_operation);
            MeanOutput = new Quantity(result.mean_output);
            MinimumOutput = new Quantity(result.minimum_output);
            MaximumOutput = new Quantity(result.maximum_output);
            TotalProduction = new Quantity(result.total_production);
            SpecificConsumption = new Quantity(result.specific_consumption);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        /// <summary>
        /// Set by ResultModel from the electrolyzer optimisation variable.
        /// </summary>
        [MultiYearResult("Rated Capacity", "Electrolyzer", "kW")]
        public Quantity RatedCapacity { get; set; }

        /// <summary>
        /// Input figures are electrical power in kW, while the matching output figures further down
        /// are hydrogen in kg/hr.
        /// </summary>
        [MultiYearResult("Mean Input", "Electrolyzer", "kW")]
        public Quantity MeanInput { get; set; }

        [MultiYearResult("Minimum Input", "Electrolyzer", "kW")]
        public Quantity MinimumInput { get; set; }

        [MultiYearResult("Maximum Input", "Electrolyzer", "kW")]
        public Quantity MaximumInput { get; set; }

        [MultiYearResult("Total Input Energy", "Electrolyzer", "kWh/yr")]
        public Quantity TotalInputEnergy { get; set; }

        [MultiYearResult("Capacity Factor", "Electrolyzer", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hours of Operation", "Electrolyzer", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Mean Output", "Electrolyzer", "kg/hr")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Minimum Output", "Electrolyzer", "kg/hr")]
        public Quantity MinimumOutput { get; set; }

        [MultiYearResult("Maximum Output", "Electrolyzer", "kg/hr")]
        public Quantity MaximumOutput { get; set; }

        [MultiYearResult("Total Production", "Electrolyzer", "kg/yr")]
        public Quantity TotalProduction { get; set; }

        /// <summary>
        /// Specific consumption is given in kWh per kg of hydrogen, for example 50 kWh/kg; it is
        /// read from the file, not computed here from TotalInputEnergy and TotalProduction.
        /// </summary>
        [MultiYearResult("Specific Consumption", "Electrolyzer", "kWh/kg")]
        public Quantity SpecificConsumption { get; set; }

        /// <summary>
        /// Unlike the single figures, this is a list with an empty group and a third attribute
        /// argument of true.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
