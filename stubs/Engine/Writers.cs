// Stand-in for the calculation engine program brinotia.exe: the output files in the layouts the
// model reads (results.bin: ResultSummaryReader + EngineBinaryReader; warnings.xml:
// SolutionReport.Read; results.xml: ResultModel.Create; timeseries.bin: TimeSeriesData;
// cashflow.xml: CashFlow.Create(file); timeseries.log: DispatchLog); the utility grid's bill as
// results.xml's complexGridResult, read by ResultComplexRateGrid, a simple grid's as its grid
// results, read by ResultGrid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.Results;
using Newtonsoft.Json;
using Res = BelviNia.Properties.Resources;

namespace EngineStandIn
{
    internal static class Writers
    {
        private const uint Magic = 0xFACEFACE;
        private const uint Marker = 0xEFBEADDE;
        private const uint Schema = 6;
        private const string Version = "3.10.00";

        private static void WriteString(BinaryWriter w, string s)
        {
            var bytes = Encoding.BigEndianUnicode.GetBytes(s ?? "");
            w.Write((uint)bytes.Length);
            w.Write(bytes);
        }

        private static void F(BinaryWriter w, double v) => w.Write((float)v);

        public static void WriteResultsBin(Stream stream, Problem p, List<Outcome> outcomes)
        {
            using (var w = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                w.Write(Magic);
                w.Write(Schema);
                foreach (var o in outcomes)
                {
                    w.Write(Marker);
                    w.Write(o.Feasible ? 0u : 1u);
                    w.Write(o.Errors.Count);
                    o.Errors.ForEach(e => WriteString(w, e));
                    w.Write(0); // warnings
                    w.Write(0); // no economics against a base case
                    WriteString(w, o.Case.Name);
                    WriteString(w, p.ControllerName);
                    F(w, 0); F(w, 0); // controller capital, O&M
                    w.Write(0u); // demand limits
                    w.Write(0u); // efficiency loads
                    F(w, o.Shortage);
                    F(w, o.ShortageHours);
                    F(w, 0); // unmet hydrogen
                    F(w, o.Co2); F(w, o.Co); F(w, o.Uhc); F(w, o.Pm); F(w, o.So2); F(w, o.Nox);
                    F(w, o.Npc); F(w, o.Coe); F(w, o.RenewableFraction);
                    F(w, o.Capital); F(w, o.Fuel); F(w, o.Om); F(w, o.Operating);
                    F(w, o.Production); F(w, o.Served);
                    F(w, o.MaxRenewablePenetration);
                    w.Write(0u); // thermal
                    F(w, o.Excess); F(w, o.Unmet);
                    w.Write((uint)o.Generators.Count);
                    foreach (var g in o.Generators)
                    {
                        F(w, g.Size); F(w, g.Hours); F(w, g.Fuel); F(w, g.Production); F(w, g.Om); F(w, g.Om); F(w, g.FuelCost);
                        w.Write(0u); // state
                    }
                    w.Write((uint)o.Pvs.Count);
                    foreach (var pv in o.Pvs)
                    {
                        w.Write(pv.Size); w.Write(0u); F(w, 0); F(w, pv.Capital); F(w, pv.Production);
                    }
                    w.Write(0u); // wind turbines
                    w.Write(0u); // converter count (ignored)
                    w.Write(0u); // storage
                    if (o.Utility == null) w.Write(0u); // utility / grid
                    else
                    {
                        w.Write(1u);
                        w.Write(p.Utility.Simple ? 0u : 1u); // the simple grid's monthly capacity flag, or this run's one utility
                        F(w, UtilitySize(p, o));
                        F(w, o.Utility.DemandCost);
                        F(w, o.Utility.EnergyCost + o.Utility.FixedCost);
                        F(w, o.Utility.SalesIncome);
                        F(w, o.Utility.Purchased);
                        F(w, o.Utility.Sold);
                    }
                    w.Write(0u); // thermal load controller
                    w.Write(0u); // converter
                    w.Write(0u); // boiler
                    w.Write(0u); // hydro
                    w.Write(0u); // electrolyzer
                    w.Write(0u); // reformer
                    w.Write(0u); // hydrogen tank
                    w.Write(0u); // hydrokinetic
                    w.Write(0u); // flywheel
                    w.Write(0u); // customs
                    w.Write(0); // EV chargers
                    w.Write(0); // energy markets
                    w.Write(0); // capacity markets
                    w.Write(0); // solar + storage PPAs
                    w.Write(0); // time of delivery
                    w.Write(0); // regulation markets
                }
            }
        }

        /// <summary>The utility's size: the case's purchase capacity or interconnection limit, else the peak bought.</summary>
        private static double UtilitySize(Problem p, Outcome o) =>
            double.IsPositiveInfinity(o.Case.Grid) ? o.Utility.Peak : o.Case.Grid;

        /// <summary>
        /// results.json beside results.xml (ResultModel.Create reads it as ResultUtility): the
        /// tariff's summary and one line item per rate for the year.
        /// </summary>
        public static void WriteUtilityJson(string path, Problem p, Outcome o)
        {
            var u = o.Utility;
            ResultUtility.Item Item(ChargeResult r, ResultUtility.Item.ChargeTypes type, double quantity) => new ResultUtility.Item
            {
                RateGroupName = r.Charge.Group,
                RateName = r.Charge.Name,
                ItemQuantity = (decimal)quantity,
                RateAmount = (decimal)r.Charge.Amount,
                Cost = (decimal)r.Cost.Sum(),
                ChargeType = type,
                ChargeClass = Enum.TryParse<ResultUtility.Item.ChargeClasses>(r.Charge.ChargeClass?.Split(',')[0].Trim(), out var c) ? c : ResultUtility.Item.ChargeClasses.NONE,
            };
            var result = new ResultUtility
            {
                Results = new List<ResultUtility.Result>
                {
                    new ResultUtility.Result
                    {
                        MasterTariffId = p.Utility.MasterTariffId,
                        TariffName = p.Utility.TariffName,
                        Summary = new ResultUtility.Summary
                        {
                            TotalConsumptionCharge = (decimal)u.EnergyCost,
                            TotalDemandCharge = (decimal)u.DemandCost,
                            TotalFixedRate = (decimal)u.FixedCost,
                            TotalCost = (decimal)u.Bill,
                        },
                        Items = u.Energy.Select(r => Item(r, ResultUtility.Item.ChargeTypes.CONSUMPTION_BASED, r.Quantity.Sum()))
                            .Concat(u.Demand.Select(r => Item(r, ResultUtility.Item.ChargeTypes.DEMAND_BASED, r.Quantity.Sum())))
                            .Concat(u.Fixed.Select(r => Item(r, ResultUtility.Item.ChargeTypes.FIXED_PRICE, r.Quantity.Count(q => q > 0))))
                            .ToList(),
                    },
                },
            };
            File.WriteAllText(path, JsonConvert.SerializeObject(result, Formatting.Indented));
        }

        public static void WriteWarnings(string path, Problem p, List<Outcome> outcomes)
        {
            var report = new homerml_results
            {
                version = Version,
                SolutionReport = new SolutionReport
                {
                    EngineVersion = Version,
                    Warnings = p.Warnings.ToList(),
                    Errors = outcomes.Count > 0 && outcomes.All(o => !o.Feasible) ? new List<string> { "There are no feasible solutions." } : new List<string>(),
                },
                optimization_report = new homermloptimization_report
                {
                    number_attempted = outcomes.Count,
                    number_simulated = outcomes.Count,
                    number_feasible = outcomes.Count(o => o.Feasible),
                    infeasible_max_capacity_shortage = outcomes.Count(o => !o.Feasible),
                },
            };
            Serialize(path, report);
        }

        private static homermlQuantity Q(double value, string units, int number = 0) =>
            new homermlQuantity { ValueString = value.ToString("R", CultureInfo.InvariantCulture), units = units, number = number };

        private static simulation_result_optimizationQuantity OQ(double value, string units, int number) =>
            new simulation_result_optimizationQuantity { ValueString = value.ToString("R", CultureInfo.InvariantCulture), units = units, number = number };

        public static void WriteResultsXml(string path, Problem p, Outcome o)
        {
            var crf = o.Crf;
            var all = o.Generators.Concat(o.Pvs).ToList();
            // The simple grid's results go where the model reads a grid's, a utility's where it reads a utility's.
            var grid = p.Utility?.Simple == true ? o.Utility : null;
            var utility = grid == null ? o.Utility : null;
            simulation_resultsCost_breakdownInfo Bill(UtilityResult u) => u == null ? null : new simulation_resultsCost_breakdownInfo
            {
                description = u.Name,
                capital_cost = Q(0, "$"),
                om_cost = Q(u.Bill, "$/yr"),
                annualized_cost = Q(u.Bill, "$/yr"),
            };
            simulation_resultsCost_breakdownInfo Breakdown(ComponentResult c) => new simulation_resultsCost_breakdownInfo
            {
                description = c.Name,
                capital_cost = Q(c.Capital, "$"),
                annualized_capital_cost = Q(c.NpcCapital * crf, "$/yr"),
                annualized_replacement_cost = Q((c.NpcReplacement - c.NpcSalvage) * crf, "$/yr"),
                om_cost = Q(c.Om, "$/yr"),
                fuel_cost = Q(c.FuelCost, "$/yr"),
                annualized_cost = Q(c.NpcTotal * crf, "$/yr"),
                maintenance_om_cost = Q(0, "$/yr"),
                monthly_average_electric_production = Monthly(c.Output, p),
            };
            var results = new homerml_results
            {
                version = Version,
                simulation_results = new simulation_results
                {
                    Errors = o.Errors.ToList(),
                    Warnings = p.Warnings.ToList(),
                    component_costs = all.Select(c => new simulation_resultsComponent
                    {
                        description = c.Name,
                        net_present_capital_cost = Q(c.NpcCapital, "$"),
                        net_present_replacement_cost = Q(c.NpcReplacement, "$"),
                        net_present_operating_cost = Q(c.NpcOperating, "$"),
                        net_present_fuel_cost = Q(c.NpcFuel, "$"),
                        net_present_salvage_cost = Q(c.NpcSalvage, "$"),
                        net_present_total_cost = Q(c.NpcTotal, "$"),
                        annualized_capital_cost = Q(c.NpcCapital * crf, "$/yr"),
                        annualized_replacement_cost = Q(c.NpcReplacement * crf, "$/yr"),
                        annualized_operating_cost = Q(c.NpcOperating * crf, "$/yr"),
                        annualized_fuel_cost = Q(c.NpcFuel * crf, "$/yr"),
                        annualized_salvage_cost = Q(c.NpcSalvage * crf, "$/yr"),
                        annualized_total_cost = Q(c.NpcTotal * crf, "$/yr"),
                    }).ToArray(),
                    optimization_variables = new simulation_resultsoptimization_variables
                    {
                        generator = o.Generators.Select((g, i) => OQ(g.Size, "kW", i + 1)).ToArray(),
                        pv = o.Pvs.Select((g, i) => OQ(g.Size, "kW", i + 1)).ToArray(),
                        wind_turbine = new simulation_result_optimizationQuantity[0],
                        custom_component = new simulation_result_optimizationQuantity[0],
                        pv_dc = new simulation_result_optimizationQuantity[0],
                        grid = grid == null ? new simulation_result_optimizationQuantity[0] : new[] { OQ(UtilitySize(p, o), "kW", 1) },
                        utility = utility == null ? null : OQ(UtilitySize(p, o), "kW", 1),
                        dispatch_strategy = p.ControllerName,
                    },
                    cost_summary = new simulation_resultsCost_summary
                    {
                        total_net_present_cost = Q(o.Npc, "$"),
                        levelized_coe = Q(o.Coe, "$/kWh"),
                    },
                    cost_breakdown = new simulation_resultsCost_breakdown
                    {
                        generator = o.Generators.Select(Breakdown).ToArray(),
                        pv = o.Pvs.Select(Breakdown).ToArray(),
                        other = new simulation_resultsCost_breakdownInfo
                        {
                            description = "Other",
                            capital_cost = Q(p.FixedCapital, "$"),
                            om_cost = Q(p.FixedOm, "$/yr"),
                        },
                        utility = Bill(utility),
                        grid = Bill(grid),
                        total = new simulation_resultsCost_breakdownInfo
                        {
                            description = "Total",
                            capital_cost = Q(o.Capital, "$"),
                            om_cost = Q(o.Om, "$/yr"),
                            fuel_cost = Q(o.Fuel, "$/yr"),
                            annualized_cost = Q(o.Npc * crf, "$/yr"),
                        },
                    },
                    annual_electric_production = new simulation_resultsAnnual_electric_production
                    {
                        generator = o.Generators.Select((g, i) => Q(g.Production, "kWh/yr", i + 1)).ToArray(),
                        pv = o.Pvs.Select((g, i) => Q(g.Production, "kWh/yr", i + 1)).ToArray(),
                        grid_purchases = o.Utility == null ? null : Q(o.Utility.Purchased, "kWh/yr"),
                        total = Q(o.Production, "kWh/yr"),
                    },
                    annual_electric_consumption = new simulation_resultsAnnual_electric_consumption
                    {
                        ac_primary_load_served = Q(o.Served, "kWh/yr"),
                        grid_sales = o.Utility == null ? null : Q(o.Utility.Sold, "kWh/yr"),
                        total = Q(o.Served + (o.Utility?.Sold ?? 0), "kWh/yr"),
                    },
                    annual_statistics = new simulation_resultsAnnual_statistics
                    {
                        renewable_fraction = (decimal)(o.RenewableFraction * 100),
                        excess_electricity = Q(o.Excess, "kWh/yr"),
                        excess_electricity_fraction = o.Production > 0 ? (decimal)(o.Excess / o.Production * 100) : 0,
                        unmet_load = Q(o.Unmet, "kWh/yr"),
                        unmet_load_fraction = o.Load > 0 ? (decimal)(o.Unmet / o.Load * 100) : 0,
                        capacity_shortage = Q(o.Shortage, "kWh/yr"),
                        capacity_shortage_fraction = o.Load > 0 ? (decimal)(o.Shortage / o.Load * 100) : 0,
                        capacity_shortage_hours = (decimal)o.ShortageHours,
                        maximum_renewable_penetration = Q(o.MaxRenewablePenetration, "%"),
                    },
                    emissions = Emissions(o.Co2, o.Co, o.Uhc, o.Pm, o.So2, o.Nox),
                    monthly_emissions = Enumerable.Range(0, 12).Select(m => Emissions(o.Co2 / 12, o.Co / 12, o.Uhc / 12, o.Pm / 12, o.So2 / 12, o.Nox / 12)).ToArray(),
                    generator = o.Generators.Select((g, i) => new simulation_resultsGenerator
                    {
                        number = i + 1,
                        hours_of_operation = Q(g.Hours, "hrs/yr"),
                        electrical_production = Q(g.Production, "kWh/yr"),
                        mean_electrical_output = Q(g.Hours > 0 ? g.Production / g.Hours : 0, "kW"),
                        min_electrical_output = Q(g.Output.Where(x => x > 0).DefaultIfEmpty(0).Min(), "kW"),
                        max_electrical_output = Q(g.Output.Max(), "kW"),
                        fuel_consumption = Q(g.Fuel, "L/yr"),
                        specific_fuel_consumption = Q(g.Production > 0 ? g.Fuel / g.Production : 0, "L/kWh"),
                        capacity_factor = Q(g.Size > 0 ? g.Production / (g.Size * 8760) * 100 : 0, "%"),
                        lifetime = Q(p.Generators[i].Lifetime, p.Generators[i].LifetimeInHours ? "hrs" : "yr"),
                    }).ToArray(),
                    pv = o.Pvs.Select((g, i) => new simulation_resultsPV
                    {
                        number = i + 1,
                        total_production = Q(g.Production, "kWh/yr"),
                        mean_output = Q(g.Production / 8760, "kW"),
                        daily_mean_output = Q(g.Production / 365, "kWh/d"),
                        max_output = Q(g.Output.Max(), "kW"),
                        min_output = Q(0, "kW"),
                        hours_of_operation = Q(g.Hours, "hrs/yr"),
                        capacity_factor = Q(g.Size > 0 ? g.Production / (g.Size * 8760) * 100 : 0, "%"),
                        solar_penetration = Q(o.Load > 0 ? g.Production / o.Load * 100 : 0, "%"),
                    }).ToArray(),
                    utility = Utility(utility),
                    grid = grid == null ? null : new simulation_resultsGrid
                    {
                        all_rates = new simulation_resultsGridRate
                        {
                            annual = new simulation_resultsGridUse
                            {
                                energy_purchased = Q(grid.Purchased, "kWh"),
                                energy_sold = Q(grid.Sold, "kWh"),
                                net_energy_purchased = Q(grid.Purchased - grid.Sold, "kWh"),
                                peak_demand = Q(grid.Peak, "kW"),
                                energy_charge = Q(grid.EnergyCost - grid.SalesIncome, "$"),
                                demand_charge = Q(grid.DemandCost, "$"),
                            },
                        },
                    },
                },
            };
            Serialize(path, results);
        }

        /// <summary>
        /// The utility's bill: one labelled year per tariff rate, month by month with the year's
        /// sum as the annual entry, and the annual totals.
        /// </summary>
        private static complexGridResult Utility(UtilityResult u)
        {
            if (u == null) return null;
            complexResultByMonth Year(ChargeResult r, Func<int, complexRateResult> month)
            {
                var months = Enumerable.Range(0, 13).Select(month).ToArray();
                return new complexResultByMonth
                {
                    label = r.Charge.Name,
                    jan = months[0], feb = months[1], mar = months[2], apr = months[3], may = months[4], jun = months[5],
                    jul = months[6], aug = months[7], sep = months[8], oct = months[9], nov = months[10], dec = months[11],
                    annual = months[12],
                };
            }
            double Of(double[] values, int m, bool peak = false) => m < 12 ? values[m] : peak ? values.Max() : values.Sum();
            return new complexGridResult
            {
                annual = new complexGridResultAnnual
                {
                    total_cost = Q(u.Bill, "$"),
                    total_grid_purchases = Q(u.Purchased, "kWh"),
                    total_grid_sales = Q(0, "kWh"),
                    total_net_grid_purchases = Q(u.Purchased, "kWh"),
                    energy_charge = Q(u.EnergyCost, "$"),
                    demand_charge = Q(u.DemandCost, "$"),
                    demand_response_charge = Q(0, "$"),
                    minimum_charge = Q(0, "$"),
                    fixed_charge = Q(u.FixedCost, "$"),
                },
                energy_rate = u.Energy.Select(r => Year(r, m => new complexRateResultEnergy
                {
                    energy_purchased = Q(Of(r.Quantity, m), "kWh"),
                    energy_sold = Q(0, "kWh"),
                    net_energy_purchased = Q(Of(r.Quantity, m), "kWh"),
                    energy_charge = Q(Of(r.Cost, m), "$"),
                })).ToArray(),
                demand_rate = u.Demand.Select(r => Year(r, m => new complexRateResultDemand
                {
                    peak_demand = Q(Of(r.Quantity, m, true), "kW"),
                    demand_charge = Q(Of(r.Cost, m), "$"),
                })).ToArray(),
                fixed_rate = u.Fixed.Select(r => Year(r, m => new complexRateResultFixed
                {
                    fixed_charge = Q(Of(r.Cost, m), "$"),
                })).ToArray(),
            };
        }

        private static simulation_resultsEmissions Emissions(double co2, double co, double uhc, double pm, double so2, double nox) =>
            new simulation_resultsEmissions
            {
                co2_emissions = Q(co2, "kg/yr"),
                co_emissions = Q(co, "kg/yr"),
                uhc_emissions = Q(uhc, "kg/yr"),
                pm_emissions = Q(pm, "kg/yr"),
                so2_emissions = Q(so2, "kg/yr"),
                nox_emissions = Q(nox, "kg/yr"),
            };

        private static float[] Monthly(double[] series, Problem p)
        {
            var sums = new double[12];
            var counts = new int[12];
            var start = new DateTime(2007, 1, 1);
            for (var t = 0; t < (series?.Length ?? 0); t++)
            {
                var m = start.AddMinutes((double)t * p.StepMinutes).Month - 1;
                sums[m] += series[t];
                counts[m]++;
            }
            return sums.Select((s, m) => counts[m] > 0 ? (float)(s / counts[m]) : 0f).ToArray();
        }

        /// <summary>
        /// Magic, version 1, year, step minutes, steps, columns, (name, units) per column, then
        /// each column's values as one block of floats. Column names are the model's engine labels.
        /// </summary>
        public static void WriteTimeSeries(string path, Problem p, Outcome o)
        {
            var columns = new List<(string Name, string Units, double[] Values)>
            {
                (Res.uitext126, "kW", o.LoadSeries),
                (Res.uitext149, "kW", o.ServedSeries),
                (Res.uitext153, "kW", o.UnmetSeries),
            };
            foreach (var g in o.Generators)
            {
                columns.Add((Res.uitext144.Replace("{0}", g.Name), "kW", g.Output));
                columns.Add((Res.uitext146.Replace("{0}", g.Name), "L/hr", g.FuelUse));
            }
            if (o.Pvs.Count > 0) columns.Add((Res.uitext098, "kW/m2", o.Solar));
            foreach (var pv in o.Pvs)
                columns.Add((Res.uitext106.Replace("{0}", pv.Name), "kW", pv.Output));
            if (o.Utility != null) columns.Add((Res.uitext135, "kW", o.Utility.Purchases));
            var renewable = o.LoadSeries.Select((l, t) => l > 0 ? o.Pvs.Sum(pv => pv.Output[t]) / l * 100 : 0).ToArray();
            columns.Add((Res.uitext150, "%", renewable));

            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Magic);
                w.Write(1);
                w.Write(p.Year);
                w.Write(p.StepMinutes);
                w.Write(p.Load.Length);
                w.Write(columns.Count);
                foreach (var c in columns)
                {
                    WriteString(w, c.Name);
                    WriteString(w, c.Units);
                }
                foreach (var c in columns)
                    foreach (var v in c.Values)
                        w.Write((float)v);
            }
        }

        /// <summary>The nominal and discounted cash flows of each component, year 0 to N.</summary>
        public static void WriteCashFlow(string path, Problem p, Outcome o)
        {
            var n = (int)Math.Round(p.ProjectLifetime);
            var years = Enumerable.Range(0, n + 1).ToArray();
            decimal Factor(int y) => (decimal)(1 / Math.Pow(1 + p.InterestRate, y));
            var nominal = new List<homermlCash_flowNominal_cash_flows>();
            var discounted = new List<homermlCash_flowDiscounted_cash_flows>();
            foreach (var c in o.Generators.Concat(o.Pvs).Where(c => c.Size > 0))
            {
                var capital = years.Select(y => y == 0 ? (decimal)c.Capital : 0).ToArray();
                var replacement = years.Select(y => (decimal)c.NominalReplacement[y]).ToArray();
                var operating = years.Select(y => y == 0 ? 0 : (decimal)c.Om).ToArray();
                var fuel = years.Select(y => y == 0 ? 0 : (decimal)c.FuelCost).ToArray();
                var salvage = years.Select(y => y == n ? (decimal)c.NominalSalvage : 0).ToArray();
                nominal.Add(new homermlCash_flowNominal_cash_flows
                {
                    component_name = c.Name,
                    nominal_capital_cost = capital,
                    nominal_replacement_cost = replacement,
                    nominal_operating_cost = operating,
                    nominal_fuel_cost = fuel,
                    nominal_salvage_value = salvage,
                });
                discounted.Add(new homermlCash_flowDiscounted_cash_flows
                {
                    component_name = c.Name,
                    discounted_capital_cost = capital.Select((v, y) => v * Factor(y)).ToArray(),
                    discounted_replacement_cost = replacement.Select((v, y) => v * Factor(y)).ToArray(),
                    discounted_operating_cost = operating.Select((v, y) => v * Factor(y)).ToArray(),
                    discounted_fuel_cost = fuel.Select((v, y) => v * Factor(y)).ToArray(),
                    discounted_salvage_value = salvage.Select((v, y) => v * Factor(y)).ToArray(),
                });
            }
            if (o.Utility != null)
            {
                var operating = years.Select(y => y == 0 ? 0 : (decimal)o.Utility.Bill).ToArray();
                var none = years.Select(_ => 0m).ToArray();
                nominal.Add(new homermlCash_flowNominal_cash_flows
                {
                    component_name = o.Utility.Name,
                    nominal_capital_cost = none,
                    nominal_replacement_cost = none,
                    nominal_operating_cost = operating,
                    nominal_fuel_cost = none,
                    nominal_salvage_value = none,
                });
                discounted.Add(new homermlCash_flowDiscounted_cash_flows
                {
                    component_name = o.Utility.Name,
                    discounted_capital_cost = none,
                    discounted_replacement_cost = none,
                    discounted_operating_cost = operating.Select((v, y) => v * Factor(y)).ToArray(),
                    discounted_fuel_cost = none,
                    discounted_salvage_value = none,
                });
            }
            var doc = new CashFlow.homerml
            {
                version = Version,
                cash_flow = new homermlCash_flow
                {
                    discount_factor = new homermlCash_flowDiscount_factor
                    {
                        moment = years.Select(y => new homermlCash_flowMoment { number = y, value = Factor(y) }).ToArray(),
                    },
                    nominal_cash_flows = nominal.ToArray(),
                    discounted_cash_flows = discounted.ToArray(),
                },
            };
            Serialize(path, doc);
        }

        /// <summary>One text block per time step, blocks separated by a line of underscores.</summary>
        public static void WriteDispatchLog(string path, Problem p, Outcome o)
        {
            using (var w = new StreamWriter(path))
            {
                for (var t = 0; t < p.Load.Length; t++)
                {
                    w.WriteLine(FormattableString.Invariant($"Time step {t}: load {o.LoadSeries[t]:0.###} kW, served {o.ServedSeries[t]:0.###} kW, unmet {o.UnmetSeries[t]:0.###} kW"));
                    foreach (var g in o.Generators)
                        w.WriteLine(FormattableString.Invariant($"{g.Name}: {g.Output[t]:0.###} kW"));
                    foreach (var pv in o.Pvs)
                        w.WriteLine(FormattableString.Invariant($"{pv.Name}: {pv.Output[t]:0.###} kW"));
                    w.WriteLine("________________________________");
                }
            }
        }

        private static void Serialize<T>(string path, T value)
        {
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
                new XmlSerializer(typeof(T)).Serialize(writer, value);
        }
    }
}
