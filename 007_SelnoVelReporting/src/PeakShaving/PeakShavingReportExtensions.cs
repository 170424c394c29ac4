/*
 * Builds a peak-shaving report from a sensitivity case and hands the finished context to the
 * reporting service's generic GenerateReport. GeneratePeakShavingReport is the entry point: it
 * builds one SystemSummary per case through BuildSummaries, keeps the five best plus the base
 * case, then fills the context with CSV strings (load, savings, cost, per-month peak-day time
 * series, cash flow, monthly grid bills) and base64 JPEG data URLs. Day-level helpers split the
 * yearly series into 365 equal days, so series lengths must be multiples of 365. Any exception
 * during the build is caught and written to the trace log, so the caller never sees it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Media.Imaging;
using SolsaTia.Model.Utils;
using BelviNia.Model;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using BelviNia.Utils;
using SelnoVel.Reporting.Plots;

namespace SelnoVel.Reporting.PeakShaving
{
    /// <summary>
    /// Extension methods that turn optimization results into the CSV tables and image data URLs
    /// stored in a PeakShavingContext.
    /// </summary>
    public static class PeakShavingReportExtensions
    {
        /// <summary>
        /// Summaries are ranked by SystemSummary's own comparison, and the context's Winner is
        /// whichever system sorts first among those kept.
        /// </summary>
        public static void GeneratePeakShavingReport<TReport, TLayout>(this ReportingService self, Homer brinotia,
            SensitivityCase optimization, OptimizationCase baseOptimizationCase, string reportDirectory, string reportName, string title)
            where TReport : ReportTemplate where TLayout : ReportTemplate
        {
            // The whole build is wrapped, so a failure anywhere means no report is produced and
            // only a trace error records why.
            try
            {
                var problem = brinotia.CalculatedProblem;
                var loadProfile = baseOptimizationCase.GetTimeSeries(problem, null);
                // Thermal output is added only when at least one Thermal load has Thermal2Compat
                // false.
                var hasThermal = problem.LoadFancy.FirstOrDefault(x => x is Thermal && !((Thermal)x).Thermal2Compat) != null;

                var context = new PeakShavingContext
                {
                    Name = reportName,
                    Title = title,
                    Optimization = optimization,
                    Csvs = new Dictionary<string, string>(),
                    Dmaps = new Dictionary<string, string>(),
                    LoadStatistics = MonthlyStatistics.ComputeMonthlyLoadStatistics(loadProfile, problem.SimulationParameters.SystemControl.Year),
                    SummaryTableColumnNames = new List<string>(),
                    SummaryTableRows = new Dictionary<string, List<string>>(),
                    GridCostSummaries = new Dictionary<string, List<UtilityCostSummaryItem>>(),
                    Currency = problem.Currency.Symbol,
                };

                if (hasThermal)
                {
                    context.ThermalLoadStatistics =
                        MonthlyStatistics.ComputeMonthlyStatistics(loadProfile.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ThermalLoad).Values, problem.SimulationParameters.SystemControl.Year);
                }

                // The data directory is created before GenerateReport runs.
                var reportDataDir = ReportingService.GetReportDataDirectory(reportDirectory, reportName);
                if (!Directory.Exists(reportDataDir))
                {
                    Directory.CreateDirectory(reportDataDir);
                }

                // The base case is removed before Take(5) so it never uses up one of the five
                // slots, then added back and the list re-sorted so it sits at its ranked place.
                // With 8 summaries, 7 non-base remain, 5 are kept, and Systems ends with 6.
                var summaries = BuildSummaries(problem, context, baseOptimizationCase);
                // First does not throw here, because BuildSummaries always leaves one summary
                // flagged as base case.
                var baseCase = summaries.First(x => x.Basecase);
                summaries.Remove(baseCase);
                summaries.Sort();
                context.Systems = summaries.Take(5).ToList();
                context.Systems.Add(baseCase);
                context.Systems.Sort();
                context.Winner = context.Systems.First();
                BuildSummaryTable(context);

                var csvs = context.Csvs;
                // Load.
                foreach (var load in problem.LoadFancy.OfType<TimeSeriesLoad>())
                {
                    // Loads whose BackwardCompatibleName is the same share one key, so the last
                    // one wins.
                    csvs[$"Load_{load.BackwardCompatibleName()}"] = BuildLoadTable(load);
                }

                // Annual
                var loadElec = MonthlyStatistics.GetLoadIncludingEvs(loadProfile).Select(x => (float) x).ToArray();
                // Null when the time series has no thermal column; it is only read inside the
                // hasThermal branches.
                var loadTh = loadProfile.GetTimeSeriesColumn(TimeSeriesData.ColumnName.ThermalLoad)?.Values.Select(x => (float) x).ToArray();

                csvs["Savings"] = BuildAnnualSavingsOverviewTable(context.Systems);
                csvs["Cost"] = BuildCostOverviewTable(context.Systems);

                // Daily
                var dayForMonth = PeakDayForEachMonth(loadElec);
                // One headerless baseline CSV per month; list index 0..11 matches the month index
                // used in the loop below.
                var baselineGridPurchases = dayForMonth.Select((timestep, month) => new { timestep, month }).Select(i => BuildBaseCaseGridPurchases(problem, baseCase?.Optimization, i.timestep)).ToList();
                foreach (var sys in context.Systems)
                {
                    var systemGridBill = BuildGridCostSummary(problem, sys.Optimization);

                    // The month here is the 0-based position in dayForMonth, so CSV keys run from
                    // _0_ to _11_.
                    foreach (var i in dayForMonth.Select((timestep, month) => new { timestep, month }))
                    {
                        csvs[$"{sys.Architecture}_{i.month}_PeakTimeSeries"] = BuildTimeSeriesSummary(problem, sys.Optimization, baseCase?.Optimization, baselineGridPurchases[i.month], i.timestep);
                        csvs[$"{sys.Architecture}_CashFlow"] = BuildCashFlow(problem, sys.Optimization);
                    }
                    // Dictionary.Add throws if two systems share an Architecture string, and the
                    // outer catch turns that into a traced failure.
                    context.GridCostSummaries.Add(sys.Architecture, systemGridBill);
                    // Systems without a complex grid get a null bill CSV under their key.
                    csvs[$"{sys.Architecture}_ElectricBill"] = systemGridBill != null ? BuildGridCostSummaryCsv(systemGridBill) : null;
                }

                // Load plots.
                csvs["Load_PeakDayProfile"] = PeakDayProfile(loadElec, out var peakDay);
                context.PeakDay = peakDay;
                if (hasThermal)
                {
                    // The out variable is reused for the thermal peak.
                    csvs["Load_PeakThermalDayProfile"] = PeakDayProfile(loadTh, out peakDay);
                }
                // Without thermal load, PeakThermalDay is the electric peak day.
                context.PeakThermalDay = peakDay;

                StandardImages(context.Dmaps);
                var dmap = context.Dmaps;
                // Only ArithmeticException is swallowed. Entries added before the throw stay in
                // the map, and the key image below is still added.
                try
                {
                    dmap["Load Electric1"] = BitmapToUrl(DmapChart.CreateBitmap(loadElec, 0));
                    // The minimum is fixed at zero, not taken from the data. N2 formats with the
                    // current culture.
                    dmap["Load Electric1_min"] = 0.ToString("N2");
                    dmap["Load Electric1_max"] = loadElec.Max().ToString("N2");
                    if (hasThermal)
                    {
                        dmap["Load Thermal1"] = BitmapToUrl(DmapChart.CreateBitmap(loadTh, 0));
                        dmap["Load Thermal1_min"] = 0.ToString("N2");
                        dmap["Load Thermal1_max"] = loadTh.Max().ToString("N2");
                    }
                }
                catch (ArithmeticException)
                {
                    // Ignore dmap generation for bogus problems
                }
                dmap["key"] = BitmapToUrl(DmapChart.CreateKey());

                self.GenerateReport<TReport, TLayout>(reportDirectory, reportName, problem, context);
            }
            catch (Exception exception)
            {
                Trace.TraceError($"Peak Shaving report failed: {exception}");
            }
        }


        /// <summary>
        /// Returns one day of base-case grid purchases as headerless "hour,Baseline,value" rows,
        /// appended to each system's peak-day CSV. It returns null when the base case has no grid
        /// purchase column.
        /// </summary>
        private static string BuildBaseCaseGridPurchases(BelviNia.Model.SolviVelblem problem, OptimizationCase baseCase, int day)
        {
            var ts = baseCase.GetTimeSeries(problem, null);
            var gridPurchases = ts?.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases);
            if (gridPurchases == null)
            {
                return null;
            }
            // Steps per day. For 8760 steps that is 24, giving hours 0..23. For 35040 it is 96,
            // giving 0, 0.25, 0.5 and so on.
            var hrsInTimestep = ts.NumberOfTimesteps / 365;
            var tuples = new List<Tuple<decimal, string, decimal>>();
            for (var i = 0; i < hrsInTimestep; i++)
            {
                tuples.Add(new Tuple<decimal, string, decimal>(i * 24m / hrsInTimestep, "Baseline", gridPurchases.Values[day * hrsInTimestep + i]));
            }
            
            var sb = new StringBuilder();
            foreach (var tuple in tuples)
            {
                sb.AppendLine(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2},{tuple.Item3}"));
            }
            
            return sb.ToString();
        }
        
        /// <summary>
        /// Builds a headed CSV of Grid, PV, Wind, Soc and Gen values for each step of the given
        /// day, then adds the baseline rows. It returns null if the case has no complex grid result
        /// or no time series.
        /// </summary>
        private static string BuildTimeSeriesSummary(BelviNia.Model.SolviVelblem problem, OptimizationCase optimizationCase, OptimizationCase baseCase, string baselineGridPurchases, int day)
        {
            var result = optimizationCase.GetResultModel(problem, null);
            var timeSeries = optimizationCase.GetTimeSeries(problem, null);
            if (result.ComplexGrid == null || timeSeries == null)
            {
                return null;
            }
            // PV, wind and generator outputs are each summed across all units of that kind through
            // SumColumns. A kind is included only when any result flag says it is present.
            var pvTotal = optimizationCase.ResultSummary.HasPV.Any(x => x) ? SumColumns(
                problem.Pvs.Select(pv => timeSeries.GetTimeSeriesColumn(pv.Name, TimeSeriesData.ColumnName.PvPowerOutput))) : null;
            var windTotal = optimizationCase.ResultSummary.HasWindTurbine.Any(x => x) ? SumColumns(
                problem.WindTurbines.Select(wt => timeSeries.GetTimeSeriesColumn(wt.Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput))) : null;
            var gridMax = timeSeries.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GridPurchases);
            // Only the first flagged storage is charted. Its flag index is used as the index into
            // problem.Storage.
            var stg = optimizationCase.ResultSummary.HasStorage.ToList().FindIndex(hs => hs);
            var storageCharge = stg >= 0 ? timeSeries.GetTimeSeriesColumn(problem.Storage[stg].Name, TimeSeriesData.ColumnName.StorageStateOfCharge) : null;
            var gnTotal = optimizationCase.ResultSummary.HasGenerator.Any(x => x) ? SumColumns(
                problem.Generators.Select(gn => timeSeries.GetTimeSeriesColumn(gn.Name, TimeSeriesData.ColumnName.GeneratorPowerOutput))) : null;
            
            var hrsInTimestep = timeSeries.NumberOfTimesteps / 365;

            var tuples = new List<Tuple<decimal, string, decimal>>();

            for (var i = 0; i < hrsInTimestep; i++)
            {
                // Row index into the annual series. For day 40 with 24 steps per day, hour 5 reads
                // index 965.
                var idx = day * hrsInTimestep + i;
                tuples.Add(new Tuple<decimal, string, decimal>(i * 24m / hrsInTimestep, "Grid", gridMax.Values[idx]));
                // SumColumns returns an empty list when every PV column is null, so the length
                // check skips PV then.
                if (pvTotal != null && pvTotal.Count > idx)
                {
                    tuples.Add(new Tuple<decimal, string, decimal>(i * 24m / hrsInTimestep, "PV", pvTotal[idx]));
                }
                if (windTotal != null)
                {
                    tuples.Add(new Tuple<decimal, string, decimal>(i * 24m / hrsInTimestep, "Wind", windTotal[idx]));
                }
                if (storageCharge != null)
                {
                    tuples.Add(new Tuple<decimal, string, decimal>(i * 24m / hrsInTimestep, "Soc", storageCharge.Values[idx]));
                }
                if (gnTotal != null)
                {
                    tuples.Add(new Tuple<decimal, string, decimal>(i * 24m / hrsInTimestep, "Gen", gnTotal[idx]));
                }
            }

            var sb = new StringBuilder();
            sb.AppendLine("Hour,Category,Value");
            foreach (var tuple in tuples)
            {
                sb.AppendLine(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2},{tuple.Item3}"));
            }

            // Reference comparison: the base case's own CSV gets no duplicate baseline rows. A
            // null baseline string appends nothing.
            if (baseCase != optimizationCase)
            {
                sb.Append(baselineGridPurchases);
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Sums the columns element by element, skipping nulls. The output length comes from the
        /// first non-null column, so the others must be at least that long. With no non-null
        /// column, the result is an empty list.
        /// </summary>
        private static List<decimal> SumColumns(IEnumerable<TimeSeriesColumn> columns)
        {
            var ret = new List<decimal>();
            var noNulls = columns.Where(c => c != null).ToList();
            if (!noNulls.Any())
            {
                return ret;
            }

            for (var timestep = 0; timestep < noNulls.First().Count; timestep++)
            {
                ret.Add(0);
                foreach (var column in noNulls)
                {
                    if (column != null)
                    {
                        ret[timestep] += column.Values[timestep];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns, for each month, the 0-based day of year that holds that month's highest load.
        /// Month spans come from 2018's month lengths, which add up to 365 days.
        /// </summary>
        static List<int> PeakDayForEachMonth(float[] load)
        {
            if (load.Length % 365 != 0)
            {
                throw new ArgumentException($"Even multiples of 365 only.");
            }
            var hrsInTimestep = load.Length / 365;
            var timestep = 0;
            var ret = new List<int>();
            for (var month = 1; month <= 12; month++)
            {
                // num elements of timestep entries in the load array corresponding to month.
                var nl = hrsInTimestep * DateTime.DaysInMonth(2018, month);
                // IndexOf with start and count limits the search to this month. An equal value
                // earlier in the year is not matched, and ties within the month resolve to the
                // first step.
                var p = Array.IndexOf(load, load.Skip(timestep).Take(nl).Max(), timestep, nl);
                ret.Add(p / hrsInTimestep);
                timestep += nl;
            }
            return ret;
        }

        /// <summary>
        /// Encodes the bitmap as JPEG and returns it as a data URL that the report can embed
        /// inline.
        /// </summary>
        private static string BitmapToUrl(BitmapSource bitmap)
        {
            using (var memory = new MemoryStream())
            {
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                encoder.Save(memory);
                return $"data:image/jpeg;base64,{Convert.ToBase64String(memory.ToArray())}";
            }
        }
        
        /// <summary>
        /// Turns the complex grid's rates into 12 items per rate category, summing costs per month.
        /// It returns null when the result has no complex grid.
        /// </summary>
        private static List<UtilityCostSummaryItem> BuildGridCostSummary(BelviNia.Model.SolviVelblem problem, OptimizationCase oc)
        {
            var result = oc.GetResultModel(problem, null);
            if (result.ComplexGrid == null)
            {
                return null;
            }

            // Summarize.
            var allRateCategories = (ComplexRateCategory[]) Enum.GetValues(typeof(ComplexRateCategory));
            // Invariant month-name arrays have 13 entries, the last one empty, so Take(12) keeps
            // the real months.
            var months = CultureInfo.InvariantCulture.DateTimeFormat.MonthGenitiveNames.Take(12).ToList();
            var allRates = new Dictionary<ComplexRateCategory, Dictionary<string, UtilityCostSummaryItem>>();
            foreach (var cat in allRateCategories)
            {
                // Monthly list with the full array of months, populated with zeroes initially, which is serialized to table later.
                var monthly = months.Select(month => new UtilityCostSummaryItem { Month = month }).ToList();
                // Items are keyed by lower-cased month name. A rate month whose name does not
                // match an invariant English month name throws KeyNotFoundException.
                allRates[cat] = monthly.ToDictionary(x => x.Month.ToLowerInvariant());
            }
            foreach (var ratesForYear in result.ComplexGrid.Rates)
            {
                foreach (var month in ratesForYear.Months)
                {
                    // Annual entries and unnamed months are skipped. Repeated entries for the same
                    // month and category are added together by the += below.
                    if (!month.Annual && !string.IsNullOrWhiteSpace(month.Name))
                    {
                        var monthName = month.Name.ToLowerInvariant();
                        // Items no rate touches keep a zero value and their default Category.
                        allRates[ratesForYear.Category][monthName].Category = ratesForYear.Category;
                        allRates[ratesForYear.Category][monthName].Value += month.Cost;
                    }
                }
            }

            // Flattened with categories in enum order, then each category's months.
            return allRateCategories.SelectMany(category => allRates[category].Select(kv => kv.Value)).ToList();
        }


        /// <summary>
        /// Serializes the items as a Month,Category,Value CSV, with numbers in invariant format.
        /// </summary>
        private static string BuildGridCostSummaryCsv(IEnumerable<UtilityCostSummaryItem> items)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Month,Category,Value");
            foreach (var item in items)
            {
                sb.AppendLine(FormattableString.Invariant($"{item.Month},{item.Category},{item.Value}"));
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// Fills the context's comparison table. The first column name is empty for row labels, the
        /// base case takes the first data column, and the other systems follow in ranked order.
        /// Section headings are rows with empty value lists.
        /// </summary>
        private static void BuildSummaryTable(PeakShavingContext context)
        {
            var systems = new List<SystemSummary>(context.Systems);
            var baseCase = systems.First(s => s.Basecase);
            systems.Remove(baseCase);
            systems.Insert(0, baseCase);

            context.SummaryTableColumnNames.Add("");
            foreach (var system in systems)
            {
                context.SummaryTableColumnNames.Add(system.Architecture);
            }

            context.SummaryTableRows.Add("Costs and Savings", new List<string>());
            var row = new List<string>();
            context.SummaryTableRows.Add("CAPEX", row);
            foreach (var system in systems)
            {
                // C0 and C3 take the currency symbol and separators from the current thread
                // culture, not from context.Currency.
                row.Add($"{system.ResultSummary.CapitalCost:C0}");
            }

            row = new List<string>();
            context.SummaryTableRows.Add("OPEX", row);
            foreach (var system in systems)
            {
                row.Add($"{system.ResultSummary.OperatingCost:C0}");
            }

            row = new List<string>();
            context.SummaryTableRows.Add($"Annual Total Savings ({context.Currency})", row);
            foreach (var system in systems)
            {
                row.Add($"{system.AnnualTotalSavings:C0}");
            }

            row = new List<string>();
            context.SummaryTableRows.Add($"Annual Utility Bill Savings ({context.Currency})", row);
            foreach (var system in systems)
            {
                row.Add($"{system.AnnualBillSavings:C0}");
            }

            row = new List<string>();
            context.SummaryTableRows.Add($"Annual Demand Charges ({context.Currency}/yr)", row);
            foreach (var system in systems)
            {
                // Costs come from the first utility flagged in HasUtility. A system with no
                // flagged utility makes FindIndex return -1, and the indexer then throws.
                row.Add($"{system.ResultSummary.Utility[Array.FindIndex(system.ResultSummary.HasUtility, x => x)].DemandCost:C0}/yr");
            }
            
            row = new List<string>();
            context.SummaryTableRows.Add($"Annual Energy Charges ({context.Currency}/yr)", row);
            foreach (var system in systems)
            {
                row.Add($"{system.ResultSummary.Utility[Array.FindIndex(system.ResultSummary.HasUtility, x => x)].PowerCost:C0}/yr");
            }

            context.SummaryTableRows.Add("Economic Metrics", new List<string>());
            row = new List<string>();
            context.SummaryTableRows.Add("Discounted payback time (yrs)", row);
            foreach (var system in systems)
            {
                row.Add($"{system.ResultSummary.DiscountedPayback:N1}");
            }
            row = new List<string>();
            context.SummaryTableRows.Add("Simple payback time (yrs)", row);
            foreach (var system in systems)
            {
                row.Add($"{system.ResultSummary.SimplePayback:N1}");
            }
            row = new List<string>();
            context.SummaryTableRows.Add($"LCOE ({context.Currency}/kWh)", row);
            foreach (var system in systems)
            {
                row.Add($"{system.ResultSummary.CostOfEnergy:C3}/kWh");
            }
            row = new List<string>();
            context.SummaryTableRows.Add("IRR %", row);
            foreach (var system in systems)
            {
                // A null IRR leaves the cell blank.
                row.Add(system.ResultSummary.InternalRateOfReturn == null ? "" : $"{system.ResultSummary.InternalRateOfReturn:N2}%");
            }
            row = new List<string>();
            context.SummaryTableRows.Add($"Net Present Cost ({context.Currency})", row);
            foreach (var system in systems)
            {
                row.Add($"{system.ResultSummary.NetPresentCost:C0}");
            }

            context.SummaryTableRows.Add("Environmental Impact",  new List<string>());
            row = new List<string>();
            context.SummaryTableRows.Add("CO₂ Emissions* (metric ton/yr)", row);
            foreach (var system in systems)
            {
                // Co2 is scaled by 1e-3. For example, 12345 shows as "12.3 t/yr".
                row.Add($"{system.ResultSummary.Co2 * 1e-3:N1} t/yr");
            }

            row = new List<string>();
            context.SummaryTableRows.Add("Annual Fuel Consumption (L/yr)", row);
            foreach (var system in systems)
            {
                // Fuel is shown only when the Architecture string contains "Generator", a
                // case-sensitive match.
                if (system.Architecture.Contains("Generator"))
                {
                    row.Add($"{system.ResultSummary.TotalFuel:N0} L/yr");
                }
                else
                {
                    row.Add("n/a");
                }
            }
        }

        /// <summary>
        /// Builds one summary per categorized case. A case is the base case only when it is the
        /// same object as baseCase, and each summary's savings are measured against the base
        /// summary.
        /// </summary>
        private static List<SystemSummary> BuildSummaries(BelviNia.Model.SolviVelblem problem, PeakShavingContext context, OptimizationCase baseCase)
        {
            var summaries = context.Optimization.CategorizedCases.Select(system => new SystemSummary(system, problem, system == baseCase)).ToList();
            var baseSummary = summaries.FirstOrDefault(x => x.Basecase);
            if (baseSummary == null)
            {
                // If the base case is not among the categorized cases, a new summary is added for
                // it. When baseCase is null, the case with the lowest capital cost is used, so
                // that case then appears twice: once flagged and once not.
                baseSummary = new SystemSummary(baseCase ?? context.Optimization.CategorizedCases.MinBy(x => x.ResultSummary.CapitalCost), problem, true);
                summaries.Add(baseSummary);
            }

            foreach (var summary in summaries)
            {
                // Positive savings mean lower cost than the base case. A base operating cost of
                // 50000 and a system cost of 42000 give 8000. The base case always gets 0.
                summary.AnnualBillSavings = baseSummary.AnnualBillCost - summary.AnnualBillCost;
                summary.AnnualTotalSavings = (decimal) (baseSummary.ResultSummary.OperatingCost - summary.ResultSummary.OperatingCost);
            }
            
            summaries.Sort();
            return summaries;
        }

        /// <summary>
        /// Returns the first case whose value equals the minimum. An empty list makes Min throw.
        /// </summary>
        private static OptimizationCase MinBy(this IList<OptimizationCase> t, Func<OptimizationCase, float> pred)
        {
            var minval = t.Min(pred);
            return t.FirstOrDefault(x => pred(x) == minval);
        }

        /// <summary>
        /// Returns an "Hour,Value" CSV of the weekday profile. Zip stops at the shorter input, so
        /// there are never more than 24 rows. It returns an empty string when there is no weekday
        /// data.
        /// </summary>
        private static string BuildLoadTable(TimeSeriesLoad load)
        {
            if (load.Data.Weekdays == null)
            {
                return string.Empty;
            }
            var weekdays = (from p in load.Data.Weekdays.Zip(Enumerable.Range(0, 24), (value, hour) => new Tuple<int, float>(hour, value))
                            select p).ToList();

            var sb = new StringBuilder();
            sb.AppendLine("Hour,Value");
            foreach (var tuple in weekdays)
            {
                sb.AppendLine(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2}"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// For each non-base system, gives energy and demand savings as base cost minus system
        /// cost. A base PowerCost of 30000 and a system cost of 27500 give a Consumption of 2500.
        /// </summary>
        private static string BuildAnnualSavingsOverviewTable(List<SystemSummary> systems)
        {
            var baseCase = systems.First(x => x.Basecase);
            var baseDemand = baseCase.ResultSummary.Utility[Array.FindIndex(baseCase.ResultSummary.HasUtility, x => x)].DemandCost;
            var baseConsumption = baseCase.ResultSummary.Utility[Array.FindIndex(baseCase.ResultSummary.HasUtility, x => x)].PowerCost;

            var sb = new StringBuilder();
            sb.AppendLine("Architecture,Energy,Value");
            foreach (var s in systems)
            {
                if (s != baseCase)
                {
                    sb.AppendLine(FormattableString.Invariant($"{s.Architecture.ToCsvCell()},Consumption,{baseConsumption - s.ResultSummary.Utility[Array.FindIndex(s.ResultSummary.HasUtility, x => x)].PowerCost}"));
                    sb.AppendLine(FormattableString.Invariant($"{s.Architecture.ToCsvCell()},Demand,{baseDemand - s.ResultSummary.Utility[Array.FindIndex(s.ResultSummary.HasUtility, x => x)].DemandCost}"));
                }
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Gives absolute energy and demand costs for every system, the base case included.
        /// </summary>
        private static string BuildCostOverviewTable(List<SystemSummary> systems)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Architecture,Energy,Value");
            
            foreach (var s in systems)
            {
                sb.AppendLine(FormattableString.Invariant($"{s.Architecture.ToCsvCell()},Consumption,{s.ResultSummary.Utility[Array.FindIndex(s.ResultSummary.HasUtility, x => x)].PowerCost}"));
                sb.AppendLine(FormattableString.Invariant($"{s.Architecture.ToCsvCell()},Demand,{s.ResultSummary.Utility[Array.FindIndex(s.ResultSummary.HasUtility, x => x)].DemandCost}"));
            }
                
            return sb.ToString();
        }

        /// <summary>
        /// Returns the "Hour,Value" profile of the day with the yearly maximum and reports that
        /// day's date. Ties go to the first occurrence.
        /// </summary>
        private static string PeakDayProfile(float[] load, out DateTime peakDay)
        {
            if (load.Length % 365 != 0)
            {
                throw new ArgumentException($"Even multiples of 365 only.");
            }
            var statProfile = new List<Tuple<float, float>>();
            var hrsInTimestep = load.Length / 365;
            // With 24 steps per day, a maximum at index 4500 gives day 187, which AddDays maps to
            // the 188th day of 2018.
            var day = Array.IndexOf(load, load.Max()) / hrsInTimestep;
            peakDay = new DateTime(2018, 1, 1).AddDays(day);
            for (var i = 0; i < hrsInTimestep; i++)
            {
                statProfile.Add(new Tuple<float, float>((i * 24f / hrsInTimestep), load[day * hrsInTimestep + i]));
            }

            var sb = new StringBuilder();
            sb.AppendLine("Hour,Value");
            foreach (var tuple in statProfile)
            {
                sb.AppendLine(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2}"));
            }
            
            return sb.ToString();
        }
        
        /// <summary>
        /// Adds the two bundled illustrations. Add throws if the dictionary already holds these
        /// keys.
        /// </summary>
        static void StandardImages(Dictionary<string, string> images)
        {
            images.Add("Bill", BitmapToUrl(BitmapFromResource("bill.png")));
            images.Add("ShavedPeaks", BitmapToUrl(BitmapFromResource("shavedpeaks.jpg")));
        }

        private static BitmapImage BitmapFromResource(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Resources are looked up under the "SelnoVel.Reporting.Content." prefix in the
            // executing assembly.
            var resourcePath = "SelnoVel.Reporting.Content." + resourceName;
            var imageStream = assembly.GetManifestResourceStream(resourcePath);
            var img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = imageStream;
            // OnLoad reads the whole image during EndInit, so the stream is not needed afterwards.
            // Freeze makes the image read-only and usable from other threads.
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.EndInit();
            img.Freeze();
            return img;
        }
        
        /// <summary>
        /// Lazy iterator, so the cash flow is fetched only when the caller enumerates it.
        /// </summary>
        private static IEnumerable<object> GetCashFlowTable(BelviNia.Model.SolviVelblem problem, OptimizationCase optimizationCase)
        {
            var cashFlow = optimizationCase.GetCashFlow(problem, null).Nominal;
            
            foreach (var item in cashFlow)
            {
                yield return new { item.Year, item.Category, item.Component, item.Value };
            }
        }
        
        /// <summary>
        /// Writes the nominal cash flow as a Year,Category,Component,Value CSV, with "\n" line
        /// endings. The invariant-culture writer makes number formatting independent of the current
        /// culture.
        /// </summary>
        public static string BuildCashFlow(BelviNia.Model.SolviVelblem problem, OptimizationCase optimizationCase)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            sw.Write("Year,Category,Component,Value\n");
                    
            // dynamic reads the anonymous type's properties, which works here because the type and
            // this code are in the same assembly.
            foreach (dynamic values in GetCashFlowTable(problem, optimizationCase))
            {
                sw.Write("{0},{1},{2},{3}\n", values.Year, values.Category, values.Component, values.Value);
            }

                    
            return sw.ToString();
        }
    }
}
