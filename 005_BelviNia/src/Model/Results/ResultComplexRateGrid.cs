/*
 * Turns one complex grid tariff result into per-year rate tables and annual totals, then folds
 * those tables into a thirteen-row monthly bill summary. The constructor sorts each incoming table
 * into Rates, DemandPrices or ConsumptionPrices by its category, and copies the annual totals into
 * Quantity properties. GetResultUtilityMonthlyDataRows reads only Rates. It picks tables by the
 * runtime type of their first month and sums tables of the same kind month by month through
 * CoallateQuantities. It then joins those charges with monthly energy totals from the purchase and
 * sales series. The month labels come from the first table in Rates, so that list must not be
 * empty when a summary is built.
 */
using System;
using System.Collections.Generic;
using SolsaTia.Model.Utils;
using BelviNia.Utils;
using System.Linq;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;

namespace BelviNia.Model.Results
{
    public class ResultComplexRateGrid : ResultNamedObject
    {
        /// <summary>
        /// One row of the monthly bill summary; the twelve calendar rows and the closing Annual row
        /// all use this shape.
        /// </summary>
        public class ResultUtilityMonthlySummaryItem
        {
            public string Month { get; set; }

            public decimal? EnergyPurchased { get; set; }

            public decimal? EnergySold { get; set; }

            public decimal? NetEnergyPurchased { get; set; }

            public decimal? PeakLoad { get; set; }

            public decimal? DemandLimit { get; set; }

            public decimal? DemandLimit2 { get; set; }

            public decimal? EnergyCharge { get; set; }

            public decimal? DemandCharge { get; set; }

            public decimal? DemandResponseCredit { get; set; }

            public decimal? FixedCharge { get; set; }

            public decimal? MinimumCharge { get; set; }

            public decimal? Taxes { get; set; }

            /// <summary>
            /// Lifted nullable addition: if any of the six charges is null, the total is null. For
            /// example, energy 10, demand 5, credit -2, fixed 3, minimum 0 and taxes 1 give 17.
            /// </summary>
            public decimal? Total => EnergyCharge + DemandCharge + DemandResponseCredit + FixedCharge + MinimumCharge + Taxes;
        }

        /// <summary>
        /// Billed charge tables for every category except the two price lists. Each source table
        /// adds one entry, so a category may contribute several entries, kept in the order the
        /// constructor adds them.
        /// </summary>
        public List<ResultComplexRateYear> Rates { get; set; } = new List<ResultComplexRateYear>();

        /// <summary>
        /// Price tables are kept apart from Rates, so the monthly summary, which reads only Rates,
        /// never counts them as charges.
        /// </summary>
        public List<ResultComplexRateYear> ConsumptionPrices { get; set; } = new List<ResultComplexRateYear>();
        public List<ResultComplexRateYear> DemandPrices { get; set;  } = new List<ResultComplexRateYear>();

        /// <summary>
        /// Appends tables in a fixed order: fixed, demand, demand response, energy, taxes, then
        /// minimum. That order decides which table is Rates[0], whose month names label the summary
        /// rows. Any collection in arg that is null is skipped.
        /// </summary>
        public ResultComplexRateGrid(complexGridResult arg, String name, String abbreviation)
        {
            this.Name = name;
            this.Abbreviation = abbreviation;
            if (arg.fixed_rate != null)
            {
                foreach (complexResultByMonth c in arg.fixed_rate)
                {
                    Rates.Add(new ResultComplexRateYear(c, ComplexRateCategory.Fixed));                
                }
            }

            if (arg.demand_rate != null)
            {
                foreach (complexResultByMonth d in arg.demand_rate)
                {
                    Rates.Add(new ResultComplexRateYear(d, ComplexRateCategory.Demand));                
                }
            }

            if (arg.demand_response_rate != null)
            {
                foreach (complexResultByMonth d in arg.demand_response_rate)
                {
                    Rates.Add(new ResultComplexRateYear(d, ComplexRateCategory.DemandResponse));
                }
            }

            if (arg.energy_rate != null)
            {
                foreach (complexResultByMonth e in arg.energy_rate)
                {
                    Rates.Add(new ResultComplexRateYear(e, ComplexRateCategory.Energy));
                }
            }

            if (arg.taxes != null)
            {
                foreach (complexResultByMonth t in arg.taxes)
                {
                    Rates.Add(new ResultComplexRateYear(t, ComplexRateCategory.Taxes));                    
                }
            }
            
            // The minimum charge arrives as a single table rather than a collection, and it is
            // kept only when its January entry is present.
            if (arg.minimum_rate?.jan != null)
            {
                Rates.Add(new ResultComplexRateYear(arg.minimum_rate, ComplexRateCategory.Minimum));
            }

            if (arg.demand_price != null)
            {
                foreach (complexResultByMonth d in arg.demand_price)
                {
                    DemandPrices.Add(new ResultComplexRateYear(d, ComplexRateCategory.DemandPrice));
                }
            }

            if (arg.consumption_price != null)
            {
                foreach (complexResultByMonth c in arg.consumption_price)
                {
                    ConsumptionPrices.Add(new ResultComplexRateYear(c, ComplexRateCategory.ConsumptionPrice));
                }
            }

            // When arg.annual is absent, every annual total below stays null.
            if (arg.annual != null)
            {
                TotalCost = new Quantity(arg.annual.total_cost);
                TotalGridPurchases = new Quantity(arg.annual.total_grid_purchases);
                TotalGridSales = new Quantity(arg.annual.total_grid_sales);
                TotalNetGridPurchases = new Quantity(arg.annual.total_net_grid_purchases);
                EnergyCharge = new Quantity(arg.annual.energy_charge);
                DemandCharge = new Quantity(arg.annual.demand_charge);
                /* note that demand response arguments are reported as negative */
                DemandResponseCredit = new Quantity(-1*arg.annual.demand_response_charge.Value, arg.annual.demand_response_charge.units);
                MinimumCharge = new Quantity(arg.annual.minimum_charge);
                FixedCharge = new Quantity(arg.annual.fixed_charge);
            }
        }

        public Quantity TotalCost { get; set; }

        public Quantity TotalGridPurchases { get; set; }

        public Quantity TotalGridSales { get; set; }

        public Quantity TotalNetGridPurchases { get; set; }

        public Quantity EnergyCharge { get; set; }

        public Quantity DemandCharge { get; set; }

        /// <summary>
        /// Holds the sign-flipped annual demand response charge, so a charge reported as -40 is
        /// stored as 40.
        /// </summary>
        public Quantity DemandResponseCredit { get; set; }

        public Quantity MinimumCharge { get; set; }

        public Quantity FixedCharge { get; set; }
        
        /// <summary>
        /// Builds twelve monthly rows followed by one Annual row. Charges come only from Rates, and
        /// energy figures come from the purchase and sales series. Peak load and demand limit are
        /// left null in every row.
        /// </summary>
        public List<ResultUtilityMonthlySummaryItem> GetResultUtilityMonthlyDataRows(TimeSeriesColumn purchases, TimeSeriesColumn sales)
        {
            // Tables are recognised by the type of their first month. The Annual entry is dropped,
            // so each inner sequence holds only the calendar months, in order.
            List<IEnumerable<ResultComplexRateEnergy>> eCharge = Rates
                .Where(r => r.Months[0] is ResultComplexRateEnergy)
                .Select(r => r.Months.Where(m => !m.Annual).Cast<ResultComplexRateEnergy>()).ToList();

            // Demand and demand response tables share the ResultComplexRateDemand type, so only
            // the category check keeps them apart.
            List<IEnumerable<ResultComplexRateDemand>> dCharge = Rates
                .Where(r => r.Months[0] is ResultComplexRateDemand && r.Category == ComplexRateCategory.Demand)
                .Select(r => r.Months.Where(m => !m.Annual).Cast<ResultComplexRateDemand>()).ToList();

            List<IEnumerable<ResultComplexRateDemand>> respCharge = Rates
                .Where(r => r.Months[0] is ResultComplexRateDemand && r.Category == ComplexRateCategory.DemandResponse)
                .Select(r => r.Months.Where(m => !m.Annual).Cast<ResultComplexRateDemand>()).ToList();
            
            IEnumerable<IEnumerable<ResultComplexRateFixed>> fCharge = Rates
                .Where(r => r.Months[0] is ResultComplexRateFixed)
                .Select(r => r.Months.Where(m => !m.Annual).Cast<ResultComplexRateFixed>());

            IEnumerable<IEnumerable<ResultComplexRateMinimum>> mCharge = Rates
                .Where(r => r.Months[0] is ResultComplexRateMinimum)
                .Select(r => r.Months.Where(m => !m.Annual).Cast<ResultComplexRateMinimum>());

            IEnumerable<IEnumerable<ResultComplexRateTaxes>> tCharge = Rates
                .Where(r => r.Months[0] is ResultComplexRateTaxes)
                .Select(r => r.Months.Where(m => !m.Annual).Cast<ResultComplexRateTaxes>());

            // These lists are read by month position below, so the purchase and sale entries at
            // the same index are paired.
            var ms = new List<MonthlyStatistics>();
            var saleStats = new List<MonthlyStatistics>(); 
            
            if(purchases != null) 
            {
                ms = MonthlyStatistics.ComputeMonthlyStatistics(purchases.Values, purchases.Year);
            }

            if (purchases != null) 
            {
                saleStats = MonthlyStatistics.ComputeMonthlyStatistics(sales.Values, sales.Year);
            }
            
            // Month labels are taken from the first table in Rates, whichever category the
            // constructor added first.
            var month = Rates[0].Months.Select(m => m.Name).ToList();
            var monthPurchFill = ms?.Select(r => new Quantity(r.MonthlyTotal, purchases?.Units)).ToList();
            var monthSaleFill = saleStats?.Select(r => new Quantity(r.MonthlyTotal, sales?.Units)).ToList();
            // Net purchases are purchases minus sales at the same index, in the purchase units,
            // with a null difference turned into zero. For example, 120 bought and 30 sold give
            // 90.
            var monthNetFill = ms?.Select((r, i) => new Quantity((r.MonthlyTotal - saleStats?[i].MonthlyTotal).GetValueOrDefault(), purchases?.Units)).ToList();


            // Each call sums every table of one category month by month. For example, two energy
            // tables charging 10 and 5 in January give 15 for January.
            var ec = CoallateQuantities(eCharge.Select(r => r.Select(m => m.EnergyCharge)));
            var dc = CoallateQuantities(dCharge.Select(r => r.Select(m => m.DemandCharge)));
            var dr = CoallateQuantities(respCharge.Select(r => r.Select(m => m.DemandCharge)));
            var fc = CoallateQuantities(fCharge.Select(r => r.Select(m => m.FixedCharge)));
            // Minimum charges are read from MinimumRate and taxes from Tax, while demand response
            // uses the DemandCharge field of its demand-type months.
            var mc = CoallateQuantities(mCharge.Select(r => r.Select(m => m.MinimumRate)));
            var tc = CoallateQuantities(tCharge.Select(r => r.Select(m => m.Tax)));


            List<ResultComplexRateGrid.ResultUtilityMonthlySummaryItem> result = new List<ResultComplexRateGrid.ResultUtilityMonthlySummaryItem>();

            // Only the first twelve entries are read, so an Annual label at position twelve of the
            // month list is not used here.
            for (var i = 0; i < 12; i++)
            {
                result.Add(new ResultComplexRateGrid.ResultUtilityMonthlySummaryItem
                {
                    Month = month[i],
                    EnergyPurchased = monthPurchFill?[i]?.Value,
                    EnergySold = monthSaleFill?[i]?.Value,
                    NetEnergyPurchased = monthNetFill?[i]?.Value,
                    PeakLoad = null,
                    DemandLimit = null,
                    EnergyCharge = ec[i].Value,
                    DemandCharge = dc[i].Value,
                    DemandResponseCredit = dr[i].Value,
                    FixedCharge = fc[i].Value,
                    MinimumCharge = mc[i].Value,
                    Taxes = tc[i].Value,
                });
            }

            // The Annual row is summed again from the twelve monthly values rather than taken from
            // the constructor's annual totals. Sum over nullable decimals skips nulls.
            result.Add(new ResultComplexRateGrid.ResultUtilityMonthlySummaryItem
            {
                Month = "Annual",
                EnergyPurchased = monthPurchFill?.Sum(m => m.Value),
                EnergySold = monthSaleFill?.Sum(m => m.Value),
                NetEnergyPurchased = monthNetFill?.Sum(m => m.Value),
                PeakLoad = null,
                DemandLimit = null,
                EnergyCharge = ec.Sum(m => m.Value),
                DemandCharge = dc.Sum(m => m.Value),
                DemandResponseCredit = dr.Sum(m => m.Value),
                FixedCharge = fc.Sum(m => m.Value),
                MinimumCharge = mc.Sum(m => m.Value),
                Taxes = tc.Sum(m => m.Value),
            });

            return result;
        }

        /// <summary>
        /// Adds several month-aligned sequences element by element into one list, with units taken
        /// from the first sequence. With no sequences, or an empty first one, it returns twelve
        /// zero quantities with empty units, so the caller can still index months 0 to 11.
        /// </summary>
        private static List<Quantity> CoallateQuantities(IEnumerable<IEnumerable<Quantity>> e)
        {
            if( e.IsEmpty() || e.First().IsEmpty() )
            {
                return Enumerable.Repeat(new Quantity(decimal.Zero, ""), 12).ToList();
            }
            
            // The result length follows the first sequence, and each sequence, the first included,
            // is then added onto it position by position.
            var result = e.First().Select(m => new Quantity(0.0m, m.Units)).ToList();

            foreach (var cg in e)
            {
                var cgList = cg.ToList();
                for (int i = 0; i < cgList.Count; i++)
                {
                    result[i].Value += cgList[i].Value;
                }
            }

            return result;
        }
    }
}
