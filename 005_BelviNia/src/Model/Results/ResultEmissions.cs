/*
 * Holds one set of emission totals, copied from a simulation_resultsEmissions element into six
 * Quantity properties plus an optional Month string. Each pollutant property carries a
 * MultiYearResult label and a kg/yr unit string.
 */
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Emissions of the system for the year, or for one month when Month is set.
    /// </summary>
    public class ResultEmissions
    {
        /// <summary>
        /// The null-conditional reads let this run with a null element: Month then stays null and
        /// every Quantity is built from null rather than from a value.
        /// </summary>
        public ResultEmissions(simulation_resultsEmissions emissions)
        {
            Month = emissions?.month;
            Co2 = new Quantity(emissions?.co2_emissions);
            Co = new Quantity(emissions?.co_emissions);
            Uhc = new Quantity(emissions?.uhc_emissions);
            Pm = new Quantity(emissions?.pm_emissions);
            So2 = new Quantity(emissions?.so2_emissions);
            Nox = new Quantity(emissions?.nox_emissions);
        }

        public string Month { get; set; }

        [MultiYearResult("Carbon Dioxide", "kg/yr")]
        public Quantity Co2 { get; set; }
        [MultiYearResult("Carbon Monoxide", "kg/yr")]
        public Quantity Co { get; set; }
        [MultiYearResult("Unburned Hydrocarbons", "kg/yr")]
        public Quantity Uhc { get; set; }
        [MultiYearResult("Particulate Matter", "kg/yr")]
        public Quantity Pm { get; set; }
        [MultiYearResult("Sulfur Dioxide", "kg/yr")]
        public Quantity So2 { get; set; }
        [MultiYearResult("Nitrogen Oxides", "kg/yr")]
        public Quantity Nox { get; set; }
    }
}
