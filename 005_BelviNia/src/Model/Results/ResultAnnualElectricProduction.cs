/*
 * Builds annual electric production figures from a simulation result. Each per-component Quantity
 * is paired with the component's Name from the SolviVelblem model. Component lists for PV,
 * generic, generator, wind and tidal items start empty and get one entry per input item. The
 * item's 1-based number selects the model component; numbers of 0 or less map to index 0 in every
 * list except generators. Hydro and grid purchases fall back to zero when absent, while the total
 * is read without a null check.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using System.Collections.Generic;

namespace BelviNia.Model.Results
{
    public class ResultAnnualElectricProduction
    {
        /// <summary>
        /// prod and prod.total must be non-null. Every number referenced must fit the matching
        /// brinotia list, or its indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public ResultAnnualElectricProduction(simulation_resultsAnnual_electric_production prod, SolviVelblem brinotia)
        {
            // The lists are created before the null checks, so each is empty rather than null when
            // its section is missing.
            this.Pvs = new List<Quantity>();
            this.WindTurbines = new List<Quantity>();
            this.Generators = new List<Quantity>();
            this.Hydrokinetic = new List<Quantity>();
            this.Customs = new List<Quantity>();

            if (prod.pv != null)
            {
                foreach (homermlQuantity q in prod.pv)
                {
                    // Converts the 1-based number to a list index: number 3 gives index 2. Numbers
                    // 0 or below are clamped to index 0, so they take the first model component's
                    // name.
                    int id = q.number > 0 ? q.number - 1 : 0;
                    this.Pvs.Add(new Quantity(q, brinotia.Pvs[id].Name));
                }
            }

            // Items under generic in the input fill the Customs list and are named from
            // brinotia.Customs.
            if (prod.generic != null)
            {
                foreach (homermlQuantity q in prod.generic)
                {
                    int id = q.number > 0 ? q.number - 1 : 0;
                    this.Customs.Add(new Quantity(q, brinotia.Customs[id].Name));
                }
            }

            if (prod.generator != null)
            {
                foreach (homermlQuantity q in prod.generator)
                {
                    // There is no clamp here, so number must be at least 1. For example, number 0
                    // gives index -1 and the indexer throws.
                    this.Generators.Add(new Quantity(q, brinotia.Generators[q.number - 1].Name));
                }
            }

            if (prod.wind_turbine != null)
            {
                foreach (homermlQuantity q in prod.wind_turbine)
                {
                    int id = q.number > 0 ? q.number - 1 : 0;
                    this.WindTurbines.Add(new Quantity(q, brinotia.WindTurbines[id].Name));
                }
            }

            if (prod.tidal_turbine != null)
            {
                // tidal_turbine items fill the Hydrokinetic list and are named from
                // brinotia.Hydrokinetics.
                foreach (homermlQuantity q in prod.tidal_turbine)
                {
                    int id = q.number > 0 ? q.number - 1 : 0;
                    this.Hydrokinetic.Add(new Quantity(q, brinotia.Hydrokinetics[id].Name));
                }
            }

            if (prod.hydro != null)
            {
                this.Hydro = new Quantity(prod.hydro);
            }
            else
            {
                this.Hydro = new Quantity(0);
            }

            if (prod.grid_purchases != null)
            {
                this.GridPurchases = new Quantity(prod.grid_purchases);
            }
            else
            {
                this.GridPurchases = new Quantity(0);
            }

            // Energy market purchases fall back to zero like hydro and grid purchases. When
            // present, they are labeled "Energy Market Purchases".
            this.EnergyMarketPurchases = prod.energy_market_purchases == null ? new Quantity(0) : new Quantity(prod.energy_market_purchases, "Energy Market Purchases");

            // The total is read without a null check, so a missing prod.total throws.
            this.Total = new Quantity(prod.total.Value, prod.total.units);
        }

        public List<Quantity> Pvs { get; set; }
        public List<Quantity> WindTurbines { get; set; }
        public List<Quantity> Generators { get; set; }
        public List<Quantity> Hydrokinetic { get; set; }
        public List<Quantity> Customs { get; set; }
        public Quantity Hydro { get; set; }
        public Quantity GridPurchases { get; set; }
        public Quantity EnergyMarketPurchases { get; set; }
        public Quantity Total { get; set; }
    }
}
