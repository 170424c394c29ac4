/*
 * Wraps the thermal production, thermal consumption and hydrogen sections of a simulation result
 * in result classes. Each constructor returns immediately when its input section is null, leaving
 * every property null, including the lists. Thermal production takes the boiler and generator
 * names from the SolviVelblem model, indexing generators by their 1-based number. The hydrogen
 * result copies totals, each hydrogen-fueled generator's consumption and the monthly production
 * arrays. Its lists are empty rather than null whenever the section itself exists.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using System.Collections.Generic;

namespace BelviNia.Model.Results
{
    public class ResultAnnualThermalProduction
    {
        /// <summary>
        /// When thermal is present, thermal.total and brinotia.Boiler must be usable. Each
        /// generator number must be between 1 and brinotia.Generators.Count, because number - 1
        /// indexes that list.
        /// </summary>
        public ResultAnnualThermalProduction(simulation_resultsAnnualThermalProduction thermal, SolviVelblem brinotia)
        {
            if (thermal == null)
            {
                // The early return skips list creation, so Generators is null, not empty, when
                // thermal is null.
                return;
            }

            this.Total = new Quantity(thermal.total);
            this.Boiler = new Quantity(thermal.boiler, brinotia.Boiler.Name);
            // Generators is created before the null check on thermal.generator, so it is empty
            // when the section has no generators.
            this.Generators = new List<Quantity>();
            if (thermal.generator != null)
            {
                foreach (homermlQuantity q in thermal.generator)
                {
                    // Generator number 2 takes the name of brinotia.Generators[1]. Number 0 would
                    // index -1 and throw.
                    Generators.Add(new Quantity(q, brinotia.Generators[q.number - 1].Name));
                }
            }
        }

        public Quantity Total { get; set; }
        public Quantity Boiler { get; set; }
        public List<Quantity> Generators { get; set; }
    }

    public class ResultAnnualThermalConsumption
    {
        /// <summary>
        /// A null thermal leaves both properties null. Otherwise each value is wrapped with
        /// "kWh/yr" passed as the second Quantity argument.
        /// </summary>
        public ResultAnnualThermalConsumption(simulation_resultsAnnualThermalConsumption thermal)
        {
            if (thermal == null)
            {
                return;
            }

            this.ThermalLoadServed = new Quantity(thermal.thermal_load_served, "kWh/yr");
            this.ExcessThermalEnergy = new Quantity(thermal.excess_thermal_energy, "kWh/yr");
        }

        [MultiYearResult("Thermal load served", "kWh/year", false)]
        public Quantity ThermalLoadServed { get; set; }
        [MultiYearResult("Excess thermal energy", "kWh/year", false)]
        public Quantity ExcessThermalEnergy { get; set; }
    }



    public class ResultAnnualHydrogenProduction
    {
        /// <summary>
        /// A null hydrogen leaves all totals and lists null. Otherwise each scalar field of the
        /// section is wrapped in a Quantity.
        /// </summary>
        public ResultAnnualHydrogenProduction(simulation_resultsAnnualHydrogenProduction hydrogen)
        {
            if (hydrogen == null)
            {
                return;
            }

            this.TotalElectrolyzerProduction = new Quantity(hydrogen.total_electrolyzer_production);
            // Reformer production is not read from the input. It is set to a zero Quantity with an
            // empty second argument.
            this.TotalReformerProduction = new Quantity(0, "");
            this.HydrogenLoad = new Quantity(hydrogen.hydrogen_load_consumption);
            this.ExcessHydrogen = new Quantity(hydrogen.excess_hydrogen);
            this.UnmetHydrogenLoad = new Quantity(hydrogen.unmet_hydrogen_load);
            this.TotalHydrogenProduction = new Quantity(hydrogen.total_hydrogen_production);
            this.TotalHydrogenConsumption = new Quantity(hydrogen.total_hydrogen_consumption);
            this.LevelizedCostOfHydrogen = new Quantity(hydrogen.levelized_COH);

            // Each hydrogen-fueled generator becomes a pair of component name and hydrogen
            // consumption. The list stays empty when the input has none.
            this.Generators = new List<ResultHydrogenFueledGenerator>();
            if (hydrogen.hydrogen_fueled_generator != null)
            {
                foreach (var generator in hydrogen.hydrogen_fueled_generator)
                {
                    Generators.Add(new ResultHydrogenFueledGenerator()
                    {
                        Name = generator.component_name,
                        Consumption = new Quantity(generator.hydrogen_consumption)
                    });
                }
            }

            // The monthly arrays are copied element by element into new lists, so changing the
            // lists later does not alter the input arrays.
            this.MonthlyElectrolyzerProduction = new List<decimal>();
            if (hydrogen.electrolyzer_monthly_average_hydrogen_production != null)
            {
                MonthlyElectrolyzerProduction.AddRange(hydrogen.electrolyzer_monthly_average_hydrogen_production);
            }
            this.MonthlyReformerProduction = new List<decimal>();
            if (hydrogen.reformer_monthly_average_hydrogen_production != null)
            {
                MonthlyReformerProduction.AddRange(hydrogen.reformer_monthly_average_hydrogen_production);
            }
        }

        public Quantity TotalElectrolyzerProduction { get; set; }
        public Quantity TotalReformerProduction { get; set; }
        public Quantity TotalHydrogenProduction { get; set; }
        public Quantity TotalHydrogenConsumption { get; set; }
        public Quantity LevelizedCostOfHydrogen { get; set; }
        public Quantity HydrogenLoad { get; set; }
        public Quantity ExcessHydrogen { get; set; }
        public Quantity UnmetHydrogenLoad { get; set; }

        public List<ResultHydrogenFueledGenerator> Generators { get; set; }
        public List<decimal> MonthlyElectrolyzerProduction { get; set; }
        public List<decimal> MonthlyReformerProduction { get; set; }
    }

    /// <summary>
    /// Holds one generator's name and hydrogen consumption, filled by
    /// ResultAnnualHydrogenProduction.
    /// </summary>
    public class ResultHydrogenFueledGenerator
    {
        public string Name { get; set; }
        public Quantity Consumption { get; set; }
    }
}
