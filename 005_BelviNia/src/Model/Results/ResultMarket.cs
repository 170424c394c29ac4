/*
 * Collects one market's results: ten scalar figures as Quantity objects, and four per-source
 * arrays converted to decimal lists. Only the scalar figures carry MultiYearResult attributes; the
 * PV and wind lists have none.
 */
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    /// <summary>
    /// Results of one energy market, capacity market, solar+storage PPA or time-of-delivery
    /// stream. The PV and wind figures have one value per PV array or wind turbine.
    /// </summary>
    public class ResultMarket : ResultNamedObject
    {
        /// <summary>
        /// market must be non-null. Scalars are wrapped first, then each float array goes through
        /// ToList, so every list property is non-null after construction even when the engine sent
        /// no array.
        /// </summary>
        public ResultMarket(simulation_resultsMarket market, string name, string abbreviation)
            : base(name, abbreviation)
        {
            CapacityRevenue = new Quantity(market.capacity_revenue);
            CapacityBid = new Quantity(market.capacity_bid);
            EnergyRevenue = new Quantity(market.energy_revenue);
            EnergyPurchased = new Quantity(market.energy_purchased);
            EnergySold = new Quantity(market.energy_sold);
            AveragePurchasePrice = new Quantity(market.average_purchase_price);
            AverageSalePrice = new Quantity(market.average_sale_price);
            StorageEnergySold = new Quantity(market.storage_energy_sold);
            StorageRevenue = new Quantity(market.storage_revenue);
            StorageEnergyPurchased = new Quantity(market.storage_energy_purchased);
            PvEnergySold = ToList(market.pv_energy_sold);
            WindEnergySold = ToList(market.wind_energy_sold);
            PvRevenue = ToList(market.pv_revenue);
            WindRevenue = ToList(market.wind_revenue);
        }

        /// <summary>
        /// Converts each float to decimal with an explicit cast and keeps the order; a null array
        /// yields an empty list. The float-to-decimal conversion rounds to at most seven
        /// significant digits, so 0.1f becomes exactly 0.1m rather than the float's longer binary
        /// expansion, and a NaN or infinite value throws OverflowException.
        /// </summary>
        private static List<decimal> ToList(float[] values)
        {
            return values?.Select(v => (decimal)v).ToList() ?? new List<decimal>();
        }

        [MultiYearResult("Capacity Revenue", "Market", "$/yr")]
        public Quantity CapacityRevenue { get; set; }

        [MultiYearResult("Capacity Bid", "Market", "kW")]
        public Quantity CapacityBid { get; set; }

        [MultiYearResult("Energy Revenue", "Market", "$/yr")]
        public Quantity EnergyRevenue { get; set; }

        [MultiYearResult("Energy Purchased", "Market", "kWh/yr")]
        public Quantity EnergyPurchased { get; set; }

        [MultiYearResult("Energy Sold", "Market", "kWh/yr")]
        public Quantity EnergySold { get; set; }

        [MultiYearResult("Average Purchase Price", "Market", "$/kWh")]
        public Quantity AveragePurchasePrice { get; set; }

        [MultiYearResult("Average Sale Price", "Market", "$/kWh")]
        public Quantity AverageSalePrice { get; set; }

        [MultiYearResult("Storage Energy Sold", "Market", "kWh/yr")]
        public Quantity StorageEnergySold { get; set; }

        [MultiYearResult("Storage Revenue", "Market", "$/yr")]
        public Quantity StorageRevenue { get; set; }

        [MultiYearResult("Storage Energy Purchased", "Market", "kWh/yr")]
        public Quantity StorageEnergyPurchased { get; set; }

        /// <summary>
        /// One entry per PV array, in the order the engine wrote them; empty, not null, when the
        /// engine sent none.
        /// </summary>
        public List<decimal> PvEnergySold { get; set; }

        public List<decimal> WindEnergySold { get; set; }

        public List<decimal> PvRevenue { get; set; }

        public List<decimal> WindRevenue { get; set; }
    }
}
