/*
 * Builds the boiler's result view from its XML record, wrapping each yearly figure in a Quantity
 * and passing the name and abbreviation to ResultNamedObject. CreateExtensionResults turns the
 * record's external dispatch results into a list. MultiYearResult attributes give each figure a
 * label, the Boiler group and a unit, while FuelName and FuelUnits are left null by the
 * constructor.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The boiler's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultBoiler : ResultNamedObject
    {
        /// <summary>
        /// result must not be null; every line reads from it directly without a check.
        /// </summary>
        public ResultBoiler(simulation_resultsBoiler result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            HoursOfProduction = new Quantity(result.hours_of_production);
            TotalProduction = new Quantity(result.total_production);
            MeanOutput = new Quantity(result.mean_output);
            MaxOutput = new Quantity(result.max_output);
            MinOutput = new Quantity(result.min_output);
            FuelConsumption = new Quantity(result.fuel_consumption);
            SpecificFuelConsumption = new Quantity(result.specific_fuel_consumption);
            FuelEnergyInput = new Quantity(result.fuel_energy_input);
            MeanEfficiency = new Quantity(result.mean_efficiency);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Hours of Operation", "Boiler", "hrs/yr")]
        public Quantity HoursOfProduction { get; set; }

        [MultiYearResult("Total Production", "Boiler", "kWh/yr")]
        public Quantity TotalProduction { get; set; }

        [MultiYearResult("Mean Output", "Boiler", "kW")]
        public Quantity MeanOutput { get; set; }

        [MultiYearResult("Maximum Output", "Boiler", "kW")]
        public Quantity MaxOutput { get; set; }

        [MultiYearResult("Minimum Output", "Boiler", "kW")]
        public Quantity MinOutput { get; set; }

        /// <summary>
        /// Fuel consumption and specific fuel consumption carry an empty unit; the fuel's units are
        /// held separately in FuelUnits.
        /// </summary>
        [MultiYearResult("Fuel Consumption", "Boiler", "")]
        public Quantity FuelConsumption { get; set; }

        [MultiYearResult("Specific Fuel Consumption", "Boiler", "")]
        public Quantity SpecificFuelConsumption { get; set; }

        [MultiYearResult("Fuel Energy Input", "Boiler", "kWh/yr")]
        public Quantity FuelEnergyInput { get; set; }

        [MultiYearResult("Mean Efficiency", "Boiler", "%")]
        public Quantity MeanEfficiency { get; set; }

        /// <summary>
        /// Name and units of the fuel burnt, set by ResultModel from the problem's fuel resource.
        /// </summary>
        public string FuelName { get; set; }

        /// <summary>
        /// Null until set after construction, like FuelName.
        /// </summary>
        public string FuelUnits { get; set; }

        /// <summary>
        /// Unlike the single figures, this attribute has an empty group and a third argument, true,
        /// and it sits on a List rather than on one Quantity.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
