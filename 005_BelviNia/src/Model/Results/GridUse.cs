/*
 * Wraps one grid-use record from the results XML, turning each of its six figures into a Quantity
 * and labelling it with the month name passed in.
 */
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Grid purchases, sales and charges of one rate over one period (a month, or the year).
    /// </summary>
    public class GridUse
    {
        /// <summary>
        /// Leaves Month and every Quantity null.
        /// </summary>
        public GridUse()
        {
        }

        /// <summary>
        /// A null use does not throw: each ?. hands null to the Quantity constructor, so a missing
        /// month or annual record still yields an object.
        /// </summary>
        public GridUse(simulation_resultsGridUse use, string month)
        {
            Month = month;
            EnergyPurchased = new Quantity(use?.energy_purchased);
            EnergySold = new Quantity(use?.energy_sold);
            NetEnergyPurchased = new Quantity(use?.net_energy_purchased);
            PeakDemand = new Quantity(use?.peak_demand);
            EnergyCharge = new Quantity(use?.energy_charge);
            DemandCharge = new Quantity(use?.demand_charge);
        }

        public string Month { get; set; }

        public Quantity EnergyPurchased { get; set; }

        public Quantity EnergySold { get; set; }

        public Quantity NetEnergyPurchased { get; set; }

        public Quantity PeakDemand { get; set; }

        public Quantity EnergyCharge { get; set; }

        public Quantity DemandCharge { get; set; }

        /// <summary>
        /// Shows the row by its month label, for example in a list or the debugger.
        /// </summary>
        public override string ToString() => Month;
    }
}
