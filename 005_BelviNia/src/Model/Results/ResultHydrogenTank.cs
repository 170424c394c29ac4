/*
 * Converts the hydrogen tank's capacity, autonomy and start- and end-of-year content into Quantity
 * properties tagged for the Hydrogen Tank group, plus the extension results. The tank's capacity
 * appears twice: as mass in kg and as energy in kWh.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// The hydrogen tank's simulation results, read from results.xml. A quantity missing from the file reads as zero with no unit.
    /// </summary>
    public class ResultHydrogenTank : ResultNamedObject
    {
        /// <summary>
        /// result must be non-null, since each field is read without a check; name and abbreviation
        /// pass through to the base class unchanged.
        /// </summary>
        public ResultHydrogenTank(simulation_resultsHydrogenTank result, string name, string abbreviation)
            : base(name, abbreviation)
        {
            HydrogenStorageCapacity = new Quantity(result.hydrogen_storage_capacity);
            EnergyStorageCapacity = new Quantity(result.energy_storage_capacity);
            TankAutonomy = new Quantity(result.tank_autonomy);
            ContentAtBeginningOfYear = new Quantity(result.content_at_beginning_of_year);
            ContentAtEndOfYear = new Quantity(result.content_at_end_of_year);
            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Hydrogen Storage Capacity", "Hydrogen Tank", "kg")]
        public Quantity HydrogenStorageCapacity { get; set; }

        [MultiYearResult("Energy Storage Capacity", "Hydrogen Tank", "kWh")]
        public Quantity EnergyStorageCapacity { get; set; }

        [MultiYearResult("Tank Autonomy", "Hydrogen Tank", "hr")]
        public Quantity TankAutonomy { get; set; }

        /// <summary>
        /// The difference between the two content figures is the tank's net change in kg over the
        /// year; no such value is computed here.
        /// </summary>
        [MultiYearResult("Content at Beginning of Year", "Hydrogen Tank", "kg")]
        public Quantity ContentAtBeginningOfYear { get; set; }

        [MultiYearResult("Content at End of Year", "Hydrogen Tank", "kg")]
        public Quantity ContentAtEndOfYear { get; set; }

        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
