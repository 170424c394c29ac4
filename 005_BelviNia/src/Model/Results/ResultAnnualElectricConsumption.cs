/*
 * Converts the annual electric consumption section of a simulation result into one Quantity per
 * consumption or sales category. Any category that is null in the input becomes a zero Quantity,
 * so every category property is non-null after construction. Total is the exception: it is read
 * directly, with no fallback. Each property carries a MultiYearResult attribute with a label, the
 * unit string "kWh/year" and a false flag. GridSales also sets Ignore = true.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    public class ResultAnnualElectricConsumption
    {
        /// <summary>
        /// c is dereferenced without a check, so it must be non-null. c.total must also be present.
        /// </summary>
        public ResultAnnualElectricConsumption(simulation_resultsAnnual_electric_consumption c)
        {
            // The first three categories copy Value and units separately into Quantity instead of
            // passing the source object.
            if (c.ac_primary_load_served != null)
            {
                this.AcPrimaryLoadServed = new Quantity(c.ac_primary_load_served.Value, c.ac_primary_load_served.units);
            }
            else
            {
                // A missing category becomes a zero Quantity rather than null, so callers can read
                // the property without checking for null.
                this.AcPrimaryLoadServed = new Quantity(0);
            }

            if (c.dc_primary_load_served != null)
            {
                this.DcPrimaryLoadServed = new Quantity(c.dc_primary_load_served.Value, c.dc_primary_load_served.units);
            }
            else
            {
                this.DcPrimaryLoadServed = new Quantity(0);
            }

            if (c.deferrable_load_served != null)
            {
                this.DeferrableLoadServed = new Quantity(c.deferrable_load_served.Value, c.deferrable_load_served.units);
            }
            else
            {
                this.DeferrableLoadServed = new Quantity(0);
            }

            // The remaining categories apply the same null-to-zero rule in conditional form. They
            // pass the whole source object to Quantity, and all except GridSales add a fixed label
            // string as the second argument.
            this.GridSales = c.grid_sales != null ? new Quantity(c.grid_sales) : new Quantity(0);
            
            this.EvChargerServed = c.ev_charger_served == null ? new Quantity(0) : new Quantity(c.ev_charger_served, "EV Charger Served");
            
            this.EnergyMarketSales = c.energy_market_sales == null ? new Quantity(0) : new Quantity(c.energy_market_sales, "Energy Market Sales");

            this.ResourceAdequacySales = c.resource_adequacy_sales == null ? new Quantity(0) : new Quantity(c.resource_adequacy_sales, "Resource Adequacy Sales");

            this.TimeOfDeliverySales = c.time_of_delivery_sales == null ? new Quantity(0) : new Quantity(c.time_of_delivery_sales, "TOD with Obligations");

            this.SolarStoragePpaSales = c.solar_storage_ppa_sales == null ? new Quantity(0) : new Quantity(c.solar_storage_ppa_sales, "TOD without Obligations");

            // Total has no zero fallback. A null c.total throws NullReferenceException here and
            // aborts construction.
            this.Total = new Quantity(c.total.Value, c.total.units);
        }

        [MultiYearResult("AC Primary Load Served", "kWh/year", false)]
        public Quantity AcPrimaryLoadServed { get; set; }
        [MultiYearResult("DC Primary Load Served", "kWh/year", false)]
        public Quantity DcPrimaryLoadServed { get; set; }
        [MultiYearResult("Deferrable Load Served", "kWh/year", false)]
        public Quantity DeferrableLoadServed { get; set; }
        /// <summary>
        /// Among the properties here, only this one sets Ignore = true on its attribute.
        /// </summary>
        [MultiYearResult("Grid Sales", "kWh/year", false, Ignore = true)]
        public Quantity GridSales { get; set; }
        [MultiYearResult("EV Charger Served", "kWh/year", false)]
        public Quantity EvChargerServed { get; set; }
        [MultiYearResult("Energy Martket Sales", "kWh/year", false)]
        public Quantity EnergyMarketSales { get; set; }
        [MultiYearResult("Resource Adequacy Served", "kWh/year", false)]
        public Quantity ResourceAdequacySales { get; set; }
        [MultiYearResult("TOD with Obligations", "kWh/year", false)]
        public Quantity TimeOfDeliverySales { get; set; }
        [MultiYearResult("TOD without Obligations", "kWh/year", false)]
        public Quantity SolarStoragePpaSales { get; set; }
        [MultiYearResult("Total Consumption/Sales", "kWh/year", false)]
        public Quantity Total { get; set; }
    }
}
