/*
 * Holds the storage results common to every kind of storage. The class is abstract, and its
 * protected constructor runs from the derived classes. The name and abbreviation come from the
 * Storage component, not from the results, and so does the dedicated converter's identity.
 * Fourteen figures always become Quantity objects, while the renewable fraction and the dedicated
 * converter are created only when the engine reports them.
 */
using System.Collections.Generic;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using Storage = BelviNia.Model.Components.Storage.Storage;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// <summary>
    /// The storage results shared by both kinds of storage. ResultModel creates a
    /// ResultStorageQuantity for a storage counted in batteries and strings, and a
    /// ResultStoragePowerAndCapacity for one sized by power and capacity (flow batteries).
    /// </summary>
    public abstract class ResultStorage : ResultNamedObject
    {
        /// <summary>
        /// Both result and storage must be non-null: storage.Name is read in the base call, and
        /// result's fields are read without a check. Scalars come first, then the two optional
        /// parts, then extension results.
        /// </summary>
        protected ResultStorage(simulation_resultsStorage result, Storage storage)
            : base(storage.Name, storage.Abbreviation)
        {
            Autonomy = new Quantity(result.autonomy);
            BatteryWearCost = new Quantity(result.battery_wear_cost);
            AverageEnergyCost = new Quantity(result.average_energy_cost);
            EnergyIn = new Quantity(result.energy_in);
            EnergyOut = new Quantity(result.energy_out);
            StorageDepletion = new Quantity(result.storage_depletion);
            Losses = new Quantity(result.losses);
            AnnualThroughput = new Quantity(result.annual_throughput);
            AnnualEfcs = new Quantity(result.annual_efcs);
            DailyEfcs = new Quantity(result.daily_efcs);
            TotalHoursFromGrid = new Quantity(result.total_hours_from_grid);
            TotalHoursToGrid = new Quantity(result.total_hours_to_grid);
            TotalHoursIdle = new Quantity(result.total_hours_idle);
            UtilizationRate = new Quantity(result.utilization_rate);

            // The renewable fraction stays null when the engine does not report it, so callers
            // can leave it out.
            if (result.battery_renewable_fraction != null)
            {
                BatteryRenewableFraction = new Quantity(result.battery_renewable_fraction);
            }

            // A storage without a dedicated converter in the results has a null DedicatedConverter.
            if (result.dedicated_converter != null)
            {
                // The converter's name and abbreviation come from storage.DedicatedConverter
                // through null-conditional reads. If the results include a converter but the
                // component has none, the converter is still built, with a null name and
                // abbreviation.
                DedicatedConverter = new ResultDedicatedConverter(result.dedicated_converter,
                    storage.DedicatedConverter?.Name, storage.DedicatedConverter?.Abbreviation);
            }

            ExtensionResults = CreateExtensionResults(result.external_dispatch_results);
        }

        [MultiYearResult("Autonomy", "Storage", "hr")]
        public Quantity Autonomy { get; set; }

        /// <summary>
        /// The property is BatteryWearCost but its label reads Storage Wear Cost; it is filled from
        /// the engine's battery_wear_cost field.
        /// </summary>
        [MultiYearResult("Storage Wear Cost", "Storage", "$/kWh")]
        public Quantity BatteryWearCost { get; set; }

        [MultiYearResult("Average Energy Cost", "Storage", "$/kWh")]
        public Quantity AverageEnergyCost { get; set; }

        [MultiYearResult("Energy In", "Storage", "kWh/yr")]
        public Quantity EnergyIn { get; set; }

        [MultiYearResult("Energy Out", "Storage", "kWh/yr")]
        public Quantity EnergyOut { get; set; }

        [MultiYearResult("Storage Depletion", "Storage", "kWh/yr")]
        public Quantity StorageDepletion { get; set; }

        [MultiYearResult("Losses", "Storage", "kWh/yr")]
        public Quantity Losses { get; set; }

        [MultiYearResult("Annual Throughput", "Storage", "kWh/yr")]
        public Quantity AnnualThroughput { get; set; }

        /// <summary>
        /// Equivalent full cycles carry an empty unit string. The annual and average daily counts
        /// both come from the engine and are not derived from each other here.
        /// </summary>
        [MultiYearResult("Annual EFCs", "Storage", "")]
        public Quantity AnnualEfcs { get; set; }

        [MultiYearResult("Average Daily EFCs", "Storage", "")]
        public Quantity DailyEfcs { get; set; }

        /// <summary>
        /// Null whenever the engine omitted it, so readers must check before use, unlike the other
        /// Quantity properties, which the constructor always sets.
        /// </summary>
        [MultiYearResult("Renewable Fraction", "Storage", "%")]
        public Quantity BatteryRenewableFraction { get; set; }

        [MultiYearResult("Hours Charging from Grid", "Storage", "hrs/yr")]
        public Quantity TotalHoursFromGrid { get; set; }

        [MultiYearResult("Hours Discharging to Grid", "Storage", "hrs/yr")]
        public Quantity TotalHoursToGrid { get; set; }

        [MultiYearResult("Hours Idle", "Storage", "hrs/yr")]
        public Quantity TotalHoursIdle { get; set; }

        [MultiYearResult("Utilization Rate", "Storage", "%")]
        public Quantity UtilizationRate { get; set; }

        /// <summary>
        /// Carries no MultiYearResult attribute and is null when no converter was reported.
        /// </summary>
        public ResultDedicatedConverter DedicatedConverter { get; set; }

        [MultiYearResult("Extension Result", "", true)]
        public List<Quantity> ExtensionResults { get; set; }
    }
}
