/*
 * Wraps one storage's engine results for a storage sized by cell stack power and electrolyte
 * energy. The shared base takes the raw record and the storage, and the constructor then copies
 * four extra figures into Quantity values.
 */
using BelviNia.Model.HOMER2XML;
using Storage = BelviNia.Model.Components.Storage.Storage;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Results of a storage sized by power (cell stacks) and capacity (electrolyte).
    /// </summary>
    public class ResultStoragePowerAndCapacity : ResultStorage
    {
        public ResultStoragePowerAndCapacity(simulation_resultsStorage result, Storage storage)
            : base(result, storage)
        {
            // The base constructor runs first, so anything it sets from the same record is already
            // in place before these four are read.
            CellStackCapacity = new Quantity(result.cell_stack_capacity);
            UsableStorageCapacity = new Quantity(result.useable_storage_capacity);
            ExpectedLifeCellStacks = new Quantity(result.expected_life_cell_stacks);
            ExpectedLifeElectrolyte = new Quantity(result.expected_life_electrolyte);
        }

        [MultiYearResult("Cell Stack Capacity", "Storage", "kW")]
        public Quantity CellStackCapacity { get; set; }

        [MultiYearResult("Usable Storage Capacity", "Storage", "kWh")]
        public Quantity UsableStorageCapacity { get; set; }

        [MultiYearResult("Cell Stack Life", "Storage", "yr")]
        public Quantity ExpectedLifeCellStacks { get; set; }

        [MultiYearResult("Electrolyte Life", "Storage", "yr")]
        public Quantity ExpectedLifeElectrolyte { get; set; }
    }
}
