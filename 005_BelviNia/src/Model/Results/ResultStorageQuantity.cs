/*
 * Holds one battery-bank storage's engine results. After the shared base reads the record, the
 * constructor copies the bank layout counts as plain integers, the bus voltage as a decimal, and
 * four capacity and life figures as Quantity values. Only the four Quantity properties carry
 * MultiYearResult labels, so the layout counts and the voltage are not among the labeled
 * multi-year figures.
 */
using BelviNia.Model.HOMER2XML;
using Storage = BelviNia.Model.Components.Storage.Storage;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Results of a storage counted in batteries: the bank layout and its capacities.
    /// </summary>
    public class ResultStorageQuantity : ResultStorage
    {
        public ResultStorageQuantity(simulation_resultsStorage result, Storage storage)
            : base(result, storage)
        {
            Batteries = result.batteries;
            StringSize = result.string_size;
            StringsInParallel = result.strings_in_parallel;
            // A record without a bus voltage element yields 0 V rather than null.
            BusVoltage = result.bus_voltage?.Value ?? 0m;
            NominalCapacity = new Quantity(result.nominal_capacity);
            UsableNominalCapacity = new Quantity(result.usable_nominal_capacity);
            LifetimeThroughput = new Quantity(result.lifetime_throughput);
            ExpectedLife = new Quantity(result.expected_life);
        }

        public int Batteries { get; set; }

        public int StringSize { get; set; }

        public int StringsInParallel { get; set; }

        /// <summary>
        /// Bus voltage in V.
        /// </summary>
        public decimal BusVoltage { get; set; }

        [MultiYearResult("Nominal Capacity", "Storage", "kWh")]
        public Quantity NominalCapacity { get; set; }

        [MultiYearResult("Usable Nominal Capacity", "Storage", "kWh")]
        public Quantity UsableNominalCapacity { get; set; }

        [MultiYearResult("Lifetime Throughput", "Storage", "kWh")]
        public Quantity LifetimeThroughput { get; set; }

        [MultiYearResult("Expected Life", "Storage", "yr")]
        public Quantity ExpectedLife { get; set; }
    }
}
