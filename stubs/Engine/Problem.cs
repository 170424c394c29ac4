// Stand-in for the calculation engine program brinotia.exe: the part of the problem
// (the "homerml" JSON graph written by 005_BelviNia SolviVelblem.Save) that this stand-in uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EngineStandIn
{
    internal class CostRow
    {
        public double Size, Capital, Replacement, Om;
    }

    /// <summary>A sized component: a generator or a PV array.</summary>
    internal class Component
    {
        public string Name;
        public double[] Sizes;
        public List<CostRow> Costs = new List<CostRow>();
        public double CapitalMultiplier = 1, ReplacementMultiplier = 1, OmMultiplier = 1;
        public double Lifetime;
        public bool LifetimeInHours;

        // generators
        public double Intercept, Slope, MinLoadRatio;
        public double FuelPrice, FuelDensity, FuelCarbon;
        public double CoFactor, UhcFactor, PmFactor, NoxFactor;

        // PV
        public double Derating = 1;

        /// <summary>
        /// The cost row of a size: the row of that size, else the nearest row scaled by size.
        /// </summary>
        public CostRow CostFor(double size)
        {
            if (size <= 0 || Costs.Count == 0) return new CostRow { Size = size };
            var exact = Costs.FirstOrDefault(c => Math.Abs(c.Size - size) < 1e-9);
            if (exact != null) return exact;
            var near = Costs.Where(c => c.Size > 0).OrderBy(c => Math.Abs(c.Size - size)).FirstOrDefault();
            if (near == null) return new CostRow { Size = size };
            var f = size / near.Size;
            return new CostRow { Size = size, Capital = near.Capital * f, Replacement = near.Replacement * f, Om = near.Om * f };
        }
    }

    /// <summary>
    /// One buying rate of the utility's tariff (the genability model's tariff.rates): its charge
    /// type, amount (the first rate band), charge period, and the season and time-of-use periods
    /// it applies in (none given: all year, all hours).
    /// </summary>
    internal class TariffCharge
    {
        public string Name, Group, ChargeType, ChargePeriod, ChargeClass;
        public double Amount;
        public int FromMonth = 1, FromDay = 1, ToMonth = 12, ToDay = 31;
        public List<(int FromDay, int FromMinute, int ToDay, int ToMinute)> Periods = new List<(int, int, int, int)>();

        /// <summary>Whether the rate applies at a time: inside its season and one of its periods.</summary>
        public bool AppliesAt(DateTime t)
        {
            int Key(int month, int day) => month * 100 + day;
            var now = Key(t.Month, t.Day);
            var from = Key(FromMonth, FromDay);
            var to = Key(ToMonth, ToDay);
            var inSeason = from <= to ? now >= from && now <= to : now >= from || now <= to;
            if (!inSeason) return false;
            if (Periods.Count == 0) return true;
            var day = ((int)t.DayOfWeek + 6) % 7; // 0 = Monday
            var minute = t.Hour * 60 + t.Minute;
            return Periods.Any(period =>
            {
                var onDay = period.FromDay <= period.ToDay ? day >= period.FromDay && day <= period.ToDay : day >= period.FromDay || day <= period.ToDay;
                var end = period.ToMinute == 0 ? 24 * 60 : period.ToMinute;
                var inHours = period.FromMinute < end ? minute >= period.FromMinute && minute < end : minute >= period.FromMinute || minute < end;
                return onDay && inHours;
            });
        }
    }

    /// <summary>
    /// The utility grid (the problem's utility element) with its tariff's buying rates, or the
    /// simple grid (its grid element) with its power price, demand rate and sellback rate, and its
    /// purchase capacities with their costs.
    /// </summary>
    internal class UtilityGrid
    {
        public string Name = "", TariffName = "", MasterTariffId = "";
        public bool Simple;
        public Component Capacity;
        public double Limit = double.PositiveInfinity, SaleCapacity, SellPrice;
        public double Co2Factor, CoFactor, UhcFactor, PmFactor, So2Factor, NoxFactor;
        public List<TariffCharge> Charges = new List<TariffCharge>();
        public IEnumerable<TariffCharge> Of(string chargeType) => Charges.Where(c => c.ChargeType == chargeType);
    }

    /// <summary>One design: the size of each generator and each PV array, and the grid's purchase capacity.</summary>
    internal class DesignCase
    {
        public double[] Generators;
        public double[] Pvs;
        public double Grid;
        public string Name;
    }

    internal class Problem
    {
        public int StepMinutes = 60;
        public int Year = 2007;
        public double[] Load = new double[0];
        public double[] Solar = new double[0];
        public double InterestRate, ProjectLifetime = 25, FixedCapital, FixedOm, ShortagePenalty;
        public double MaxCapacityShortage;
        public string ControllerName = "";
        public bool DispatchLog;
        public List<Component> Generators = new List<Component>();
        public List<Component> Pvs = new List<Component>();
        public UtilityGrid Utility;
        public List<string> Warnings = new List<string>();

        public double StepHours => StepMinutes / 60.0;

        public static Problem Parse(TextReader text)
        {
            var root = JObject.Load(new JsonTextReader(text));
            var p = new Problem();
            var control = root["control"];
            p.StepMinutes = (int)D(control, "simulation_time_step", 60);
            p.Year = (int)D(control, "start_year", 2007);
            var steps = (int)Math.Round(8760 * 60.0 / p.StepMinutes);

            var economics = root["economics"];
            p.InterestRate = D(economics, "annual_real_interest_rate", 0) / 100;
            p.ProjectLifetime = Math.Max(1, D(economics, "project_lifetime", 25));
            p.FixedCapital = D(economics, "system_fixed_capital_cost", 0);
            p.FixedOm = D(economics, "system_fixed_om_cost", 0);
            p.ShortagePenalty = D(economics, "capacity_shortage_penalty", 0);
            p.MaxCapacityShortage = D(root["constraints"], "maximum_annual_capacity_shortage", 0) / 100;

            var controller = root["controller"];
            p.ControllerName = (string)controller?["name"] ?? "";
            p.DispatchLog = (bool?)controller?["generate_dispatch_log"] ?? false;

            // Primary loads, summed; each scaled to its scaled annual average (kWh/day).
            p.Load = new double[steps];
            foreach (var load in root["primary_load"] ?? new JArray())
            {
                var series = Series(load["data"], steps, p.StepMinutes);
                var dailyAverage = series.Sum() * p.StepHours / (steps * p.StepHours / 24);
                var scaled = D(load, "scaled_annual_average", 0);
                var factor = scaled > 0 && dailyAverage > 0 ? scaled / dailyAverage : 1;
                for (var i = 0; i < steps; i++) p.Load[i] += series[i] * factor;
            }
            if (p.Load.All(x => x == 0)) p.Warnings.Add("The model has no electric load.");

            p.Solar = SolarSeries(root["solar_resource"], steps, p.StepMinutes);
            // An autosized generator covers the peak load and the operating reserve on it.
            var constraints = root["constraints"];
            var autosize = p.Load.Max() * (1 + (D(constraints, "operating_reserve_hourly_load", 0) + D(constraints, "operating_reserve_peak_load", 0)) / 100);

            var fuels = (root["fuel"] ?? new JArray()).ToDictionary(f => (string)f["fuel_properties"]?["description"] ?? "", f => f);
            foreach (var g in root["generator"] ?? new JArray())
            {
                var c = ReadComponent(g, autosize);
                c.Intercept = D(g, "fuel_curve_intercept_coefficient", 0);
                c.Slope = D(g, "fuel_curve_slope", 0);
                c.MinLoadRatio = D(g, "min_load_ratio", 0) / 100;
                c.CoFactor = D(g, "co_emissions_factor", 0);
                c.UhcFactor = D(g, "uhc_emissions_factor", 0);
                c.PmFactor = D(g, "pm_emissions_factor", 0);
                c.NoxFactor = D(g, "nox_emissions_factor", 0);
                if (fuels.TryGetValue((string)g["fuel"] ?? "", out var fuel))
                {
                    c.FuelPrice = D(fuel, "price", 0);
                    c.FuelDensity = D(fuel["fuel_properties"], "density", 0);
                    c.FuelCarbon = D(fuel["fuel_properties"], "carbon_content", 0) / 100;
                }
                p.Generators.Add(c);
            }
            foreach (var pv in root["pv"] ?? new JArray())
            {
                var c = ReadComponent(pv, 0);
                c.Derating = D(pv, "derating_factor", 100) / 100;
                p.Pvs.Add(c);
            }
            p.Utility = ReadUtility(root["utility"], root["utility_settings"]) ?? ReadGrid(root["grid"]);
            return p;
        }

        /// <summary>
        /// The simple grid: its power price and demand rate all year, bought up to its purchase
        /// capacity (each of its search space, else its purchase capacity, costed from its cost
        /// table); excess electricity is sold up to its sale capacity at its sellback rate.
        /// </summary>
        private static UtilityGrid ReadGrid(JToken grid)
        {
            var u = ReadUtility(grid, null);
            if (u == null) return null;
            u.Simple = true;
            u.Capacity = ReadComponent(grid, D(grid, "purchase_capacity", double.PositiveInfinity));
            u.SaleCapacity = D(grid, "sale_capacity", 0);
            u.SellPrice = D(grid, "sellback_rate", 0);
            u.Charges.Add(new TariffCharge { Name = "Power price", ChargeType = "CONSUMPTION_BASED", Amount = D(grid, "power_price", 0) });
            u.Charges.Add(new TariffCharge { Name = "Demand rate", ChargeType = "DEMAND_BASED", Amount = D(grid, "demand_rate", 0) });
            return u;
        }

        /// <summary>
        /// The utility and the buying rates of its tariff (transaction type BUY, or none given).
        /// Each rate's own season wins over its time of use's season.
        /// </summary>
        private static UtilityGrid ReadUtility(JToken utility, JToken settings)
        {
            if (utility == null || utility.Type == JTokenType.Null) return null;
            var u = new UtilityGrid
            {
                Name = (string)utility["description"] ?? "",
                Co2Factor = D(utility, "co2_emissions_factor", 0),
                CoFactor = D(utility, "co_emissions_factor", 0),
                UhcFactor = D(utility, "uhc_emissions_factor", 0),
                PmFactor = D(utility, "pm_emissions_factor", 0),
                So2Factor = D(utility, "so2_emissions_factor", 0),
                NoxFactor = D(utility, "nox_emissions_factor", 0),
            };
            var tariff = utility["model"]?["tariff"];
            u.TariffName = (string)tariff?["tariffName"] ?? "";
            u.MasterTariffId = (string)tariff?["masterTariffId"] ?? "";
            if ((bool?)settings?["has_interconnection_limit"] == true) u.Limit = D(settings, "interconnection_limit", 0);
            foreach (var rate in tariff?["rates"] ?? new JArray())
            {
                var transaction = (string)rate["transactionType"];
                if (transaction != null && transaction != "BUY") continue;
                var band = rate["rateBands"]?.FirstOrDefault();
                var tou = rate["timeOfUse"];
                var season = rate["season"] is JObject s ? s : tou?["season"] as JObject;
                var charge = new TariffCharge
                {
                    Name = (string)rate["rateName"] ?? "",
                    Group = (string)rate["rateGroupName"] ?? "",
                    ChargeClass = (string)rate["chargeClass"],
                    ChargeType = (string)rate["chargeType"] ?? "",
                    ChargePeriod = (string)rate["chargePeriod"] ?? "MONTHLY",
                    Amount = D(band, "rateAmount", 0) * ((bool?)band?["isCredit"] == true ? -1 : 1),
                };
                if (season != null)
                {
                    charge.FromMonth = (int)D(season, "seasonFromMonth", 1);
                    charge.FromDay = (int)D(season, "seasonFromDay", 1);
                    charge.ToMonth = (int)D(season, "seasonToMonth", 12);
                    charge.ToDay = (int)D(season, "seasonToDay", 31);
                }
                foreach (var period in tou?["touPeriods"] ?? new JArray())
                    charge.Periods.Add(((int)D(period, "fromDayOfWeek", 0), (int)(D(period, "fromHour", 0) * 60 + D(period, "fromMinute", 0)),
                        (int)D(period, "toDayOfWeek", 6), (int)(D(period, "toHour", 0) * 60 + D(period, "toMinute", 0))));
                u.Charges.Add(charge);
            }
            return u;
        }

        /// <summary>Every combination of the components' sizes and the grid's purchase capacities.</summary>
        public IEnumerable<DesignCase> Cases()
        {
            IEnumerable<double[]> Product(List<Component> components) =>
                components.Aggregate(new[] { new double[0] }.AsEnumerable(),
                    (acc, c) => acc.SelectMany(a => c.Sizes.Select(s => a.Concat(new[] { s }).ToArray())));

            foreach (var g in Product(Generators))
                foreach (var pv in Product(Pvs))
                    foreach (var grid in Utility?.Capacity?.Sizes ?? new[] { Utility?.Limit ?? 0 })
                    {
                        var name = string.Join(" ", Generators.Select((c, i) => $"{c.Name}={g[i].ToString(CultureInfo.InvariantCulture)}")
                            .Concat(Pvs.Select((c, i) => $"{c.Name}={pv[i].ToString(CultureInfo.InvariantCulture)}"))
                            .Concat(Utility?.Capacity == null ? new string[0] : new[] { $"{Utility.Capacity.Name}={grid.ToString(CultureInfo.InvariantCulture)}" }));
                        yield return new DesignCase { Generators = g, Pvs = pv, Grid = grid, Name = name };
                    }
        }

        /// <summary>
        /// A component and its sizes: with an optimizer five sizes evenly from its lower to its upper
        /// bound, else its size list, else (an autosized component's empty list) the given size.
        /// </summary>
        private static Component ReadComponent(JToken token, double autosize)
        {
            var c = new Component { Name = (string)token["description"] ?? "" };
            var optimization = token["optimization"];
            var values = optimization?["optimization_table"]?["value"] as JArray;
            var optimizer = optimization?["optimizer"];
            double lower = D(optimizer, "lower_bound", 0), upper = D(optimizer, "upper_bound", 0);
            c.Sizes = optimizer != null ? Enumerable.Range(0, 5).Select(k => lower + (upper - lower) * k / 4).Distinct().ToArray()
                : values != null && values.Count > 0 ? values.Select(v => (double)v).Distinct().ToArray() : new[] { autosize };
            var table = optimization?["cost_table"];
            foreach (var row in table?["costs"] ?? new JArray())
                c.Costs.Add(new CostRow { Size = D(row, "size", 1), Capital = D(row, "capital_cost", 0), Replacement = D(row, "replacement_cost", 0), Om = D(row, "om_cost", 0) });
            c.CapitalMultiplier = D(table, "capital_cost_multiplier", 1);
            c.ReplacementMultiplier = D(table, "replacement_cost_multiplier", 1);
            c.OmMultiplier = D(table, "om_cost_multiplier", 1);
            var lifetime = table?["lifetimes"]?.FirstOrDefault();
            c.Lifetime = D(lifetime, "value", 25);
            c.LifetimeInHours = (string)lifetime?["units"] == "hours";
            return c;
        }

        /// <summary>
        /// A load series: inline values, a time series the model shared (a file, or named shared
        /// memory where the platform has it), else the monthly 24-hour weekday/weekend profiles.
        /// </summary>
        private static double[] Series(JToken data, int steps, int stepMinutes)
        {
            var result = new double[steps];
            var inline = data?["timeseries"]?["data"] as JArray;
            float[] values = inline?.Select(v => (float)v).ToArray() ?? ReadShared((string)data?["filename"]);
            if (values != null && values.Length > 0)
            {
                for (var i = 0; i < steps; i++) result[i] = values[(int)((long)i * values.Length / steps)];
                return result;
            }
            var weekdays = (data?["monthly"]?["weekdays"] as JArray)?.Select(v => (double)v).ToArray();
            var weekends = (data?["monthly"]?["weekends"] as JArray)?.Select(v => (double)v).ToArray() ?? weekdays;
            if (weekdays == null || weekdays.Length < 288) return result;
            var start = new DateTime(2007, 1, 1);
            for (var i = 0; i < steps; i++)
            {
                var t = start.AddMinutes((double)i * stepMinutes);
                var profile = t.DayOfWeek == DayOfWeek.Saturday || t.DayOfWeek == DayOfWeek.Sunday ? weekends : weekdays;
                result[i] = profile[(t.Month - 1) * 24 + t.Hour];
            }
            return result;
        }

        /// <summary>The model's sharing format: int32 version, int32 step minutes, int32 count, floats.</summary>
        private static float[] ReadShared(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Stream stream = null;
            MemoryMappedFile map = null;
            try
            {
                if (File.Exists(name)) stream = File.OpenRead(name);
                else
                {
                    map = MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.Read);
                    stream = map.CreateViewStream(0, 0, MemoryMappedFileAccess.Read);
                }
                using (var reader = new BinaryReader(stream))
                {
                    reader.ReadInt32();
                    reader.ReadInt32();
                    var count = reader.ReadInt32();
                    var values = new float[count];
                    for (var i = 0; i < count; i++) values[i] = reader.ReadSingle();
                    return values;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                stream?.Dispose();
                map?.Dispose();
            }
        }

        /// <summary>
        /// Global horizontal radiation in kW/m² per step: each month's average daily radiation
        /// (kWh/m²/day) spread over a half-sine from 6:00 to 18:00.
        /// </summary>
        private static double[] SolarSeries(JToken solar, int steps, int stepMinutes)
        {
            var result = new double[steps];
            var monthly = (solar?["monthly"] as JArray)?.Select(v => (double)v).ToArray();
            if (monthly == null || monthly.Length < 12) return result;
            var start = new DateTime(2007, 1, 1);
            for (var i = 0; i < steps; i++)
            {
                var t = start.AddMinutes((double)i * stepMinutes);
                var hour = t.Hour + t.Minute / 60.0 + stepMinutes / 120.0;
                if (hour < 6 || hour > 18) continue;
                result[i] = monthly[t.Month - 1] * Math.PI / 24 * Math.Sin(Math.PI * (hour - 6) / 12);
            }
            return result;
        }

        private static double D(JToken token, string key, double fallback)
        {
            var v = token?[key];
            return v == null || v.Type == JTokenType.Null ? fallback : (double)v;
        }
    }
}
