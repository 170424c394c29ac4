/*
 * Turns a simulation result's cost breakdown into ResultCost entries for each component. Monthly
 * thermal figures from a separate thermal section are attached where available. PV, wind turbine,
 * generator, storage, custom and EV charger costs go into lists that are empty when absent. Single
 * components such as grid or boiler stay null when their section is missing. ResultCost copies the
 * capital, annualized, replacement, O&M, fuel and maintenance costs of one record. OperatingCost
 * is then derived from the total as annualized cost minus annualized capital cost.
 */
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    using System.Collections.Generic;

    public class ResultCostBreakdown
    {
        /// <summary>
        /// cost and cost.total must be non-null. thermal may be null, in which case no monthly
        /// thermal lists are attached. brinotia is read only for the grid and boiler names.
        /// </summary>
        public ResultCostBreakdown( simulation_resultsCost_breakdown cost, 
                                    simulation_resultsMonthlyThermalProduction thermal,
                                    SolviVelblem brinotia)
        {
            this.Pvs = new List<ResultCost>();
            this.WindTurbines = new List<ResultCost>();
            this.Generators = new List<ResultCost>();
            this.Storage = new List<ResultCost>();
            this.Customs = new List<ResultCost>();
            this.EvCharger = new List<ResultCost>();

            if (cost.generator != null)
            {
                // An index loop is used so that generator i pairs with thermal entry i by
                // position.
                for (int i = 0; i < cost.generator.Length; i++)
                {
                    ResultCost gen = new ResultCost(cost.generator[i]);
                    this.Generators.Add(gen);
                    // The thermal generator array must be at least as long as cost.generator
                    // whenever it exists, since index i is read for every generator. A null entry
                    // only skips that one generator.
                    if (thermal != null && 
                        thermal.generator_monthly_average_thermal_production != null &&
                        thermal.generator_monthly_average_thermal_production[i] != null)
                    {
                        gen.MonthlyAverageThermalProduction =
                            new List<float>(thermal.generator_monthly_average_thermal_production[i].monthly_averages);
                    }
                }
            }

            if (cost.pv != null)
            {
                foreach (simulation_resultsCost_breakdownInfo pv in cost.pv)
                {
                    this.Pvs.Add(new ResultCost(pv));
                }
            }

            if (cost.custom_component != null)
            {
                foreach (simulation_resultsCost_breakdownInfo c in cost.custom_component)
                {
                    Customs.Add(new ResultCost(c));
                }
            }

            if (cost.wind_turbine != null)
            {
                foreach (simulation_resultsCost_breakdownInfo wt in cost.wind_turbine)
                {
                    WindTurbines.Add(new ResultCost(wt));
                }
            }

            if (cost.storage != null)
            {
                // Storage is a list but receives at most this single entry.
                this.Storage.Add(new ResultCost(cost.storage));
            }

            if (cost.utility != null)
            {
                // Utility always gets the fixed name and abbreviation "Utility", replacing
                // whatever the input record holds.
                this.Utility = new ResultCost(cost.utility) { Name = "Utility", Abbreviation = "Utility" };
            }

            if (cost.converter != null)
            {
                this.SystemConverter = new ResultCost(cost.converter);
            }

            if (cost.grid != null)
            {
                // The model's grid name and abbreviation replace the description and abbreviation
                // read from the cost record.
                this.Grid = new ResultCost(cost.grid)
                {
                    Name = brinotia.Grid.Name,
                    Abbreviation = brinotia.Grid.Abbreviation
                };
            }

            if (cost.hydro != null)
            {
                this.Hydro = new ResultCost(cost.hydro);
            }

            if (cost.tidal_turbine != null)
            {
                this.Hydrokinetic = new ResultCost(cost.tidal_turbine);
            }

            if (cost.electrolyzer != null)
            {
                this.Electrolyzer = new ResultCost(cost.electrolyzer);
            }

            if (cost.reformer != null)
            {
                this.Reformer = new ResultCost(cost.reformer);
            }

            if (cost.hydrogen_tank != null)
            {
                this.HydrogenTank = new ResultCost(cost.hydrogen_tank);
            }

            if (cost.ev_charger != null)
            {
                foreach (simulation_resultsCost_breakdownInfo ev in cost.ev_charger)
                {
                    this.EvCharger.Add(new ResultCost(ev));
                }
            }

            if (cost.boiler != null)
            {
                // The boiler, like the grid, takes its name from the model. The object initializer
                // runs after the ResultCost constructor, so these values win.
                this.Boiler = new ResultCost(cost.boiler)
                {
                    Name = brinotia.Boiler.Name,
                    Abbreviation = brinotia.Boiler.Abbreviation
                };

                if (thermal != null && thermal.boiler_monthly_average_thermal_production != null)
                {
                    // The boiler's monthly thermal production is a single array, not indexed by
                    // position like the generators' arrays.
                    this.Boiler.MonthlyAverageThermalProduction =
                        new List<float>(thermal.boiler_monthly_average_thermal_production);
                }
            }

            if (cost.other != null)
            {
                this.Other = new ResultCost(cost.other);
            }

            if (cost.thermal_load_controller != null)
            {
                this.ThermalLoadController = new ResultCost(cost.thermal_load_controller);
                if (thermal != null && thermal.monthly_excess_electricity != null)
                {
                    // For the thermal load controller, MonthlyAverageThermalProduction is filled
                    // from monthly_excess_electricity.
                    this.ThermalLoadController.MonthlyAverageThermalProduction =
                        new List<float>(thermal.monthly_excess_electricity);
                }
            }

            this.Total = new ResultCost(cost.total);
            // For example, an annualized total of 12,000 and an annualized capital total of 5,000
            // give an OperatingCost of 7,000 "$/yr". cost.total must exist, since a null record
            // leaves AnnualizedCost null and this line would throw.
            this.OperatingCost = new Quantity(this.Total.AnnualizedCost.Value - this.Total.AnnualizedCapitalCost.Value, "$/yr");
        }

        public List<ResultCost> Pvs { get; set; }
        public List<ResultCost> WindTurbines { get; set; }
        public List<ResultCost> Generators { get; set; }
        public List<ResultCost> Storage { get; set; }
        public List<ResultCost> Customs { get; set; }
        public List<ResultCost> EvCharger { get; set; }
        public ResultCost Utility { get; set; }
        public ResultCost SystemConverter { get; set; }
        public ResultCost Grid { get; set; }
        public ResultCost Hydro { get; set; }
        public ResultCost Hydrokinetic { get; set; }
        public ResultCost Boiler { get; set; }
        public ResultCost ThermalLoadController { get; set; }
        public ResultCost Electrolyzer { get; set; }
        public ResultCost Reformer { get; set; }
        public ResultCost HydrogenTank { get; set; }
        public ResultCost Other { get; set; }
        public ResultCost Total { get; set; }
        public Quantity OperatingCost { get; set; }
    }

    public class ResultCost
    {
        /// <summary>
        /// A null record returns immediately, leaving every property null, including both monthly
        /// lists.
        /// </summary>
        public ResultCost(simulation_resultsCost_breakdownInfo arg)
        {
            if (arg == null)
            {
                return;
            }

            this.Name = arg.description;
            this.Abbreviation = arg.abbreviation;
            this.CapitalCost = new Quantity(arg.capital_cost);
            this.AnnualizedCapitalCost = new Quantity(arg.annualized_capital_cost);
            this.AnnualizedReplacementCost = new Quantity(arg.annualized_replacement_cost);
            this.OmCost = new Quantity(arg.om_cost);
            this.FuelCost = new Quantity(arg.fuel_cost);
            this.AnnualizedCost = new Quantity(arg.annualized_cost);
            this.MaintenanceOmCost = new Quantity(arg.maintenance_om_cost);
            // Monthly electric production is copied into a new list and stays null, not empty,
            // when absent.
            if (arg.monthly_average_electric_production != null)
            {
                MonthlyAverageElectricalProduction = new List<float>(arg.monthly_average_electric_production);
            }
        }

        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public Quantity CapitalCost { get; set; }
        public Quantity AnnualizedCapitalCost { get; set; }
        public Quantity AnnualizedReplacementCost { get; set; }
        public Quantity OmCost { get; set; }
        public Quantity FuelCost { get; set; }
        public Quantity AnnualizedCost { get; set; }
        public Quantity MaintenanceOmCost { get; set; }
        public List<float> MonthlyAverageElectricalProduction { get; set; }
        /// <summary>
        /// This constructor never sets this property; ResultCostBreakdown fills it for generators,
        /// the boiler and the thermal load controller.
        /// </summary>
        public List<float> MonthlyAverageThermalProduction { get; set; }
    }
}
