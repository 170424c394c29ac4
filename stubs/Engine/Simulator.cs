// Stand-in for the calculation engine program brinotia.exe: a simple hour-by-hour energy balance
// (PV first, generators in order, then the utility grid up to its limit, the remainder unmet; a
// generator whose fuel costs more a kWh than the grid's energy runs after the grid; excess sold to
// a simple grid up to its sale capacity), the utility bill under the tariff's rates month by month,
// and the life-cycle costs of one design case over the project lifetime.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EngineStandIn
{
    internal class ComponentResult
    {
        public string Name;
        public double Size, Production, Hours, Fuel, FuelCost, Om, Capital;
        public double NpcCapital, NpcReplacement, NpcOperating, NpcFuel, NpcSalvage;
        public double[] Output;
        public double[] FuelUse;
        public double[] NominalReplacement; // by year, 0..N
        public double NominalSalvage;
        public double NpcTotal => NpcCapital + NpcReplacement + NpcOperating + NpcFuel - NpcSalvage;
    }

    /// <summary>One tariff rate's quantity (kWh, peak kW or days) and charge in each month.</summary>
    internal class ChargeResult
    {
        public TariffCharge Charge;
        public double[] Quantity = new double[12];
        public double[] Cost = new double[12];
    }

    /// <summary>The utility grid's purchases, sales and its bill.</summary>
    internal class UtilityResult
    {
        public string Name;
        public double Purchased, Peak, Sold, SalesIncome;
        public double[] Purchases;
        public double[] MonthlyPurchased = new double[12];
        public List<ChargeResult> Energy = new List<ChargeResult>(), Demand = new List<ChargeResult>(), Fixed = new List<ChargeResult>();
        public double EnergyCost => Energy.Sum(r => r.Cost.Sum());
        public double DemandCost => Demand.Sum(r => r.Cost.Sum());
        public double FixedCost => Fixed.Sum(r => r.Cost.Sum());
        public double Bill => EnergyCost + DemandCost + FixedCost - SalesIncome;
    }

    internal class Outcome
    {
        public DesignCase Case;
        public bool Feasible;
        public List<string> Errors = new List<string>();
        public List<ComponentResult> Generators = new List<ComponentResult>();
        public List<ComponentResult> Pvs = new List<ComponentResult>();
        public UtilityResult Utility;
        public double Load, Served, Unmet, Excess, Shortage, ShortageHours, Production, RenewableProduction;
        public double MaxRenewablePenetration;
        public double Capital, Fuel, Om, Operating, Npc, Coe, Crf;
        public double Co2, Co, Uhc, Pm, So2, Nox;
        public double[] LoadSeries, ServedSeries, UnmetSeries, Solar;
        public double RenewableFraction => Production > 0 ? RenewableProduction / Production : 0;
    }

    internal static class Simulator
    {
        public static Outcome Simulate(Problem p, DesignCase c, bool keepSeries)
        {
            var steps = p.Load.Length;
            var h = p.StepHours;
            var o = new Outcome { Case = c, LoadSeries = p.Load, Solar = p.Solar };
            var gens = p.Generators.Select((g, i) => new ComponentResult { Name = g.Name, Size = c.Generators[i], Output = new double[steps], FuelUse = new double[steps] }).ToList();
            var pvs = p.Pvs.Select((g, i) => new ComponentResult { Name = g.Name, Size = c.Pvs[i], Output = new double[steps] }).ToList();
            o.ServedSeries = new double[steps];
            o.UnmetSeries = new double[steps];
            if (p.Utility != null) o.Utility = new UtilityResult { Name = p.Utility.Name, Purchases = new double[steps] };
            var start = new DateTime(p.Year, 1, 1);

            for (var t = 0; t < steps; t++)
            {
                var load = p.Load[t];
                double renewable = 0;
                for (var i = 0; i < pvs.Count; i++)
                {
                    pvs[i].Output[t] = pvs[i].Size * p.Pvs[i].Derating * p.Solar[t];
                    renewable += pvs[i].Output[t];
                }
                var need = Math.Max(0, load - renewable);
                var excess = Math.Max(0, renewable - load);
                // The grid's energy price now: a generator whose fuel costs more a kWh runs after the grid.
                var price = o.Utility == null ? double.PositiveInfinity : p.Utility.Of("CONSUMPTION_BASED").Where(r => r.AppliesAt(start.AddMinutes((double)t * p.StepMinutes))).Sum(r => r.Amount);
                for (var pass = 0; pass < 2; pass++)
                {
                    for (var i = 0; i < gens.Count && need > 0; i++)
                    {
                        var g = gens[i];
                        if (g.Size <= 0 || (p.Generators[i].Slope * p.Generators[i].FuelPrice < price) != (pass == 0)) continue;
                        var output = Math.Max(Math.Min(need, g.Size), p.Generators[i].MinLoadRatio * g.Size);
                        excess += Math.Max(0, output - need);
                        need = Math.Max(0, need - output);
                        g.Output[t] = output;
                        g.Hours += h;
                        g.FuelUse[t] = p.Generators[i].Intercept * g.Size + p.Generators[i].Slope * output; // L/hr
                        g.Fuel += g.FuelUse[t] * h;
                    }
                    if (pass == 0 && o.Utility != null && need > 0)
                    {
                        var bought = Math.Min(need, c.Grid);
                        o.Utility.Purchases[t] = bought;
                        need -= bought;
                    }
                }
                if (o.Utility != null && excess > 0)
                {
                    var sold = Math.Min(excess, p.Utility.SaleCapacity);
                    o.Utility.Sold += sold * h;
                    excess -= sold;
                }
                o.UnmetSeries[t] = need;
                o.ServedSeries[t] = load - need;
                o.Load += load * h;
                o.Unmet += need * h;
                o.Excess += excess * h;
                if (need > 1e-9) o.ShortageHours += h;
                o.RenewableProduction += renewable * h;
                if (load > 0) o.MaxRenewablePenetration = Math.Max(o.MaxRenewablePenetration, renewable / load * 100);
            }
            o.Served = o.Load - o.Unmet;
            o.Shortage = o.Unmet;
            foreach (var g in gens) g.Production = g.Output.Sum() * h;
            foreach (var pv in pvs) { pv.Production = pv.Output.Sum() * h; pv.Hours = pv.Output.Count(x => x > 0) * h; }
            if (o.Utility != null) Bill(p, o.Utility);
            o.Production = gens.Sum(g => g.Production) + o.RenewableProduction + (o.Utility?.Purchased ?? 0);

            // Economics over the project lifetime (real interest rate, whole years).
            var n = (int)Math.Round(p.ProjectLifetime);
            var i0 = p.InterestRate;
            o.Crf = i0 > 0 ? i0 * Math.Pow(1 + i0, n) / (Math.Pow(1 + i0, n) - 1) : 1.0 / n;
            var pwf = 1 / o.Crf;
            for (var k = 0; k < gens.Count; k++)
            {
                var g = gens[k];
                var spec = p.Generators[k];
                var cost = spec.CostFor(g.Size);
                g.FuelCost = g.Fuel * spec.FuelPrice;
                g.Om = cost.Om * spec.OmMultiplier * g.Hours; // $/operating hour
                var life = spec.LifetimeInHours ? (g.Hours > 0 ? spec.Lifetime / g.Hours : double.PositiveInfinity) : spec.Lifetime;
                Costs(g, cost, spec, life, n, i0, pwf);
                g.NpcFuel = g.FuelCost * pwf;
                var kgFuel = g.Fuel * spec.FuelDensity / 1000;
                o.Co2 += kgFuel * spec.FuelCarbon * 44 / 12;
                o.Co += g.Fuel * spec.CoFactor / 1000;
                o.Uhc += g.Fuel * spec.UhcFactor / 1000;
                o.Pm += g.Fuel * spec.PmFactor / 1000;
                o.Nox += g.Fuel * spec.NoxFactor / 1000;
            }
            // A component whose operating cost is a yearly one (PV, the simple grid's purchase capacity).
            void YearlyCosts(ComponentResult r, Component spec)
            {
                var cost = spec.CostFor(r.Size);
                r.Om = cost.Om * spec.OmMultiplier; // $/year
                Costs(r, cost, spec, spec.Lifetime, n, i0, pwf);
            }
            for (var k = 0; k < pvs.Count; k++) YearlyCosts(pvs[k], p.Pvs[k]);
            if (o.Utility != null)
            {
                var u = p.Utility;
                var bought = o.Utility.Purchased;
                o.Co2 += bought * u.Co2Factor / 1000;
                o.Co += bought * u.CoFactor / 1000;
                o.Uhc += bought * u.UhcFactor / 1000;
                o.Pm += bought * u.PmFactor / 1000;
                o.So2 += bought * u.So2Factor / 1000;
                o.Nox += bought * u.NoxFactor / 1000;
            }
            o.Generators = gens;
            o.Pvs = pvs;
            var all = gens.Concat(pvs).ToList();
            if (p.Utility?.Capacity != null)
            {
                // The simple grid's purchase capacity, costed as a component from its cost table.
                var grid = new ComponentResult { Name = p.Utility.Capacity.Name, Size = c.Grid };
                YearlyCosts(grid, p.Utility.Capacity);
                all.Add(grid);
            }
            o.Capital = all.Sum(x => x.Capital) + p.FixedCapital;
            o.Fuel = gens.Sum(g => g.FuelCost);
            o.Om = all.Sum(x => x.Om) + p.FixedOm;
            var bill = o.Utility?.Bill ?? 0;
            o.Npc = all.Sum(x => x.NpcTotal) + p.FixedCapital + (p.FixedOm + p.ShortagePenalty * o.Shortage + bill) * pwf;
            o.Operating = o.Npc * o.Crf - o.Capital * o.Crf;
            o.Coe = o.Served > 0 ? o.Npc * o.Crf / o.Served : 0;

            o.Feasible = o.Load <= 0 || o.Shortage / o.Load <= p.MaxCapacityShortage + 1e-9;
            if (!o.Feasible) o.Errors.Add("Capacity shortage exceeds the maximum annual capacity shortage.");
            if (!keepSeries) { foreach (var x in all) { x.Output = null; x.FuelUse = null; } o.ServedSeries = o.UnmetSeries = null; if (o.Utility != null) o.Utility.Purchases = null; }
            return o;
        }

        /// <summary>
        /// The month-by-month bill: each energy rate charges the kWh bought while it applies, each
        /// demand rate the month's peak kW bought while it applies, each fixed rate its amount for
        /// every month it applies in (a daily one for every day it applies on).
        /// </summary>
        private static void Bill(Problem p, UtilityResult u)
        {
            var h = p.StepHours;
            var start = new DateTime(p.Year, 1, 1);
            ChargeResult New(TariffCharge c) => new ChargeResult { Charge = c };
            u.Energy = p.Utility.Of("CONSUMPTION_BASED").Select(New).ToList();
            u.Demand = p.Utility.Of("DEMAND_BASED").Select(New).ToList();
            u.Fixed = p.Utility.Of("FIXED_PRICE").Select(New).ToList();
            var days = u.Fixed.Select(_ => new HashSet<DateTime>()).ToList();
            for (var t = 0; t < u.Purchases.Length; t++)
            {
                var time = start.AddMinutes((double)t * p.StepMinutes);
                var m = time.Month - 1;
                var bought = u.Purchases[t];
                u.MonthlyPurchased[m] += bought * h;
                u.Peak = Math.Max(u.Peak, bought);
                foreach (var r in u.Energy)
                    if (r.Charge.AppliesAt(time)) r.Quantity[m] += bought * h;
                foreach (var r in u.Demand)
                    if (r.Charge.AppliesAt(time)) r.Quantity[m] = Math.Max(r.Quantity[m], bought);
                for (var k = 0; k < u.Fixed.Count; k++)
                    if (u.Fixed[k].Charge.AppliesAt(time)) days[k].Add(time.Date);
            }
            u.Purchased = u.MonthlyPurchased.Sum();
            u.SalesIncome = u.Sold * p.Utility.SellPrice;
            foreach (var r in u.Energy.Concat(u.Demand))
                for (var m = 0; m < 12; m++) r.Cost[m] = r.Quantity[m] * r.Charge.Amount;
            for (var k = 0; k < u.Fixed.Count; k++)
            {
                var r = u.Fixed[k];
                for (var m = 0; m < 12; m++)
                {
                    var inMonth = days[k].Count(d => d.Month == m + 1);
                    r.Quantity[m] = inMonth;
                    r.Cost[m] = r.Charge.ChargePeriod == "DAILY" ? inMonth * r.Charge.Amount : inMonth > 0 ? r.Charge.Amount : 0;
                }
            }
        }

        /// <summary>
        /// Capital now, a replacement whenever the lifetime runs out within the project, and the
        /// salvage value of the remaining life at the end; operating costs each year.
        /// </summary>
        private static void Costs(ComponentResult r, CostRow cost, Component spec, double life, int n, double i, double pwf)
        {
            r.Capital = cost.Capital * spec.CapitalMultiplier;
            r.NpcCapital = r.Capital;
            r.NominalReplacement = new double[n + 1];
            var replacement = cost.Replacement * spec.ReplacementMultiplier;
            double lastStart = 0;
            if (r.Size > 0 && life > 0 && !double.IsInfinity(life))
            {
                for (var year = life; year < n; year += life)
                {
                    var y = (int)Math.Ceiling(year);
                    r.NominalReplacement[Math.Min(y, n)] += replacement;
                    r.NpcReplacement += replacement / Math.Pow(1 + i, year);
                    lastStart = year;
                }
                var remaining = life - (n - lastStart);
                r.NominalSalvage = remaining > 0 ? replacement * remaining / life : 0;
            }
            r.NpcSalvage = r.NominalSalvage / Math.Pow(1 + i, n);
            r.NpcOperating = r.Om * pwf;
        }
    }
}
