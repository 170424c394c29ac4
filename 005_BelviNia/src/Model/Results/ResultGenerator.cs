/*
 * Wraps one generator's entry from the engine's results in Quantity properties, one per reported
 * figure, and takes the component's name and abbreviation through the base class. The constructor
 * is the only place data enters: every field is converted once, and the object is then plain
 * settable state. Each Quantity property carries a MultiYearResult label, the Generator group and
 * a unit string. FuelName and FuelUnits are left unset here and are filled afterwards.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// One generator's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultGenerator : ResultNamedObject
    {
        /// <summary>
        /// Every field is read straight off result, so a null result throws NullReferenceException
        /// before any property is set. Name and abbreviation go to ResultNamedObject unchanged, and
        /// external_dispatch_results becomes ExtensionResults through the shared helper, which
        /// drops null entries.
        /// </summary>
        public ResultGenerator(simulation_resultsGenerator result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            HoursOfOperation = new Quantity(result.hours_of_operation);
            Starts = new Quantity(result.starts);
            Lifetime = new Quantity(result.lifetime);
            FixedGenerationCost = new Quantity(result.fixed_generation_cost);
            MarginalGenerationCost = new Quantity(result.marginal_generation_cost);
            ElectricalProduction = new Quantity(result.electrical_production);
            MeanElectricalOutput = new Quantity(result.mean_electrical_output);
            MinElectricalOutput = new Quantity(result.min_electrical_output);
            MaxElectricalOutput = new Quantity(result.max_electrical_output);
            ThermalProduction = new Quantity(result.thermal_production);
            MeanThermalOutput = new Quantity(result.mean_thermal_output);
            MinThermalOutput = new Quantity(result.min_thermal_output);
            MaxThermalOutput = new Quantity(result.max_thermal_output);
            FuelConsumption = new Quantity(result.fuel_consumption);
            SpecificFuelConsumption = new Quantity(result.specific_fuel_consumption);
            BiomassFeedstockConsumption = new Quantity(result.biomass_feedstock_consumption);
            FuelEnergyInput = new Quantity(result.fuel_energy_input);
            MeanElectricalEfficiency = new Quantity(result.mean_electrical_efficiency);
            MeanTotalEfficiency = new Quantity(result.mean_total_efficiency);
            // Capacity factor and the two efficiencies are tagged "%" but are copied as reported,
            // with no scaling here.
            CapacityFactor = new Quantity(result.capacity_factor);
            HydrogenConsumption = new Quantity(result.hydrogen_consumption);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Hours of Operation", "Generator", "hrs/yr")]
        public Quantity HoursOfOperation { get; set; }

        [MultiYearResult("Number of Starts", "Generator", "starts/yr")]
        public Quantity Starts { get; set; }

        [MultiYearResult("Operational Life", "Generator", "yr")]
        public Quantity Lifetime { get; set; }

        [MultiYearResult("Fixed Generation Cost", "Generator", "$/hr")]
        public Quantity FixedGenerationCost { get; set; }

        [MultiYearResult("Marginal Generation Cost", "Generator", "$/kWh")]
        public Quantity MarginalGenerationCost { get; set; }

        [MultiYearResult("Electrical Production", "Generator", "kWh/yr")]
        public Quantity ElectricalProduction { get; set; }

        [MultiYearResult("Mean Electrical Output", "Generator", "kW")]
        public Quantity MeanElectricalOutput { get; set; }

        [MultiYearResult("Minimum Electrical Output", "Generator", "kW")]
        public Quantity MinElectricalOutput { get; set; }

        [MultiYearResult("Maximum Electrical Output", "Generator", "kW")]
        public Quantity MaxElectricalOutput { get; set; }

        [MultiYearResult("Thermal Production", "Generator", "kWh/yr")]
        public Quantity ThermalProduction { get; set; }

        [MultiYearResult("Mean Thermal Output", "Generator", "kW")]
        public Quantity MeanThermalOutput { get; set; }

        [MultiYearResult("Minimum Thermal Output", "Generator", "kW")]
        public Quantity MinThermalOutput { get; set; }

        [MultiYearResult("Maximum Thermal Output", "Generator", "kW")]
        public Quantity MaxThermalOutput { get; set; }

        /// <summary>
        /// Both fuel fields carry an empty unit string in their attribute, unlike the kWh and kW
        /// figures around them; the fuel's own units are held apart in FuelUnits.
        /// </summary>
        [MultiYearResult("Fuel Consumption", "Generator", "")]
        public Quantity FuelConsumption { get; set; }

        /// <summary>
        /// Shares the empty unit string of FuelConsumption.
        /// </summary>
        [MultiYearResult("Specific Fuel Consumption", "Generator", "")]
        public Quantity SpecificFuelConsumption { get; set; }

        [MultiYearResult("Biomass Feedstock Consumption", "Generator", "t/yr")]
        public Quantity BiomassFeedstockConsumption { get; set; }

        [MultiYearResult("Fuel Energy Input", "Generator", "kWh/yr")]
        public Quantity FuelEnergyInput { get; set; }

        [MultiYearResult("Mean Electrical Efficiency", "Generator", "%")]
        public Quantity MeanElectricalEfficiency { get; set; }

        [MultiYearResult("Mean Total Efficiency", "Generator", "%")]
        public Quantity MeanTotalEfficiency { get; set; }

        [MultiYearResult("Capacity Factor", "Generator", "%")]
        public Quantity CapacityFactor { get; set; }

        [MultiYearResult("Hydrogen Consumption", "Generator", "kg/yr")]
        public Quantity HydrogenConsumption { get; set; }

        /// <summary>
        /// Name and units of the fuel burnt, set by ResultModel from the problem's fuel resource.
        /// </summary>
        public string FuelName { get; set; }

        /// <summary>
        /// Like FuelName, stays null until assigned after construction; the constructor never
        /// touches either.
        /// </summary>
        public string FuelUnits { get; set; }

        /// <summary>
        /// Tagged with an empty group and a true flag, unlike the single-Quantity fields; holds one
        /// Quantity per non-null extension result, in the order the engine listed them.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
