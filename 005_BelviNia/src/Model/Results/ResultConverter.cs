/*
 * Maps the converter record of the results XML into two parallel sets of Quantity figures, one for
 * the inverter and one for the rectifier, each with mean, minimum and maximum output, capacity
 * factor, hours, energy in and out, and losses, plus the extension results list. The constructor
 * fills all of these except InverterCapacity and RectifierCapacity, which stay null; the derived
 * ResultDedicatedConverter fills those from its own record. Every figure carries a MultiYearResult
 * label in the Converter group with its unit.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The system converter's simulation results, for the inverter and the rectifier. The two
    /// capacities are not part of the converter results; ResultModel sets them from the system
    /// architecture.
    /// </summary>
    public class ResultConverter : ResultNamedObject
    {
        /// <summary>
        /// result must not be null, because every assignment reads from it directly.
        /// ResultDedicatedConverter calls this constructor first, so its two capacity assignments
        /// run only after all the figures below are set.
        /// </summary>
        public ResultConverter(simulation_resultsConverter result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            InverterMeanOutput = new Quantity(result.inverter_mean_output);
            InverterMinOutput = new Quantity(result.inverter_min_output);
            InverterMaxOutput = new Quantity(result.inverter_max_output);
            InverterCapacityFactor = new Quantity(result.inverter_capacity_factor);
            InverterHoursOfOperation = new Quantity(result.inverter_hours_of_operation);
            InverterEnergyIn = new Quantity(result.inverter_energy_in);
            InverterEnergyOut = new Quantity(result.inverter_energy_out);
            InverterLosses = new Quantity(result.inverter_losses);

            // The rectifier block mirrors the inverter block field for field, reading the
            // rectifier_ members of the same record.
            RectifierMeanOutput = new Quantity(result.rectifier_mean_output);
            RectifierMinOutput = new Quantity(result.rectifier_min_output);
            RectifierMaxOutput = new Quantity(result.rectifier_max_output);
            RectifierCapacityFactor = new Quantity(result.rectifier_capacity_factor);
            RectifierHoursOfOperation = new Quantity(result.rectifier_hours_of_operation);
            RectifierEnergyIn = new Quantity(result.rectifier_energy_in);
            RectifierEnergyOut = new Quantity(result.rectifier_energy_out);
            RectifierLosses = new Quantity(result.rectifier_losses);

            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        /// <summary>
        /// Not assigned in this class's constructor, so it is null until it is set from outside or
        /// by ResultDedicatedConverter.
        /// </summary>
        [MultiYearResult("Inverter Capacity", "Converter", "kW")]
        public Quantity InverterCapacity { get; set; }
        [MultiYearResult("Inverter Mean Output", "Converter", "kW")]
        public Quantity InverterMeanOutput { get; set; }
        [MultiYearResult("Inverter Minimum Output", "Converter", "kW")]
        public Quantity InverterMinOutput { get; set; }
        [MultiYearResult("Inverter Maximum Output", "Converter", "kW")]
        public Quantity InverterMaxOutput { get; set; }
        [MultiYearResult("Inverter Capacity Factor", "Converter", "%")]
        public Quantity InverterCapacityFactor { get; set; }
        [MultiYearResult("Inverter Hours of Operation", "Converter", "hrs/yr")]
        public Quantity InverterHoursOfOperation { get; set; }
        [MultiYearResult("Inverter Energy In", "Converter", "kWh/yr")]
        public Quantity InverterEnergyIn { get; set; }
        [MultiYearResult("Inverter Energy Out", "Converter", "kWh/yr")]
        public Quantity InverterEnergyOut { get; set; }
        /// <summary>
        /// Losses are listed as their own kWh/yr figure beside energy in and out; they are read
        /// from the file rather than worked out here as energy in minus energy out.
        /// </summary>
        [MultiYearResult("Inverter Losses", "Converter", "kWh/yr")]
        public Quantity InverterLosses { get; set; }

        /// <summary>
        /// Null after this constructor, like InverterCapacity.
        /// </summary>
        [MultiYearResult("Rectifier Capacity", "Converter", "kW")]
        public Quantity RectifierCapacity { get; set; }
        [MultiYearResult("Rectifier Mean Output", "Converter", "kW")]
        public Quantity RectifierMeanOutput { get; set; }
        [MultiYearResult("Rectifier Minimum Output", "Converter", "kW")]
        public Quantity RectifierMinOutput { get; set; }
        [MultiYearResult("Rectifier Maximum Output", "Converter", "kW")]
        public Quantity RectifierMaxOutput { get; set; }
        [MultiYearResult("Rectifier Capacity Factor", "Converter", "%")]
        public Quantity RectifierCapacityFactor { get; set; }
        [MultiYearResult("Rectifier Hours of Operation", "Converter", "hrs/yr")]
        public Quantity RectifierHoursOfOperation { get; set; }
        [MultiYearResult("Rectifier Energy In", "Converter", "kWh/yr")]
        public Quantity RectifierEnergyIn { get; set; }
        [MultiYearResult("Rectifier Energy Out", "Converter", "kWh/yr")]
        public Quantity RectifierEnergyOut { get; set; }
        [MultiYearResult("Rectifier Losses", "Converter", "kWh/yr")]
        public Quantity RectifierLosses { get; set; }

        /// <summary>
        /// Uses the same list attribute as the other result classes: an empty group and a third
        /// argument of true.
        /// </summary>
        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
