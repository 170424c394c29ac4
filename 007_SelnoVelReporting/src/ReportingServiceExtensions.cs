/*
 * Builds the CSV tables and heat-map images that feed two HTML reports, one on inputs and one on
 * an optimization result's details, and converts a rendered report to PDF. Each Build*Table method
 * writes a resource header line, then one invariant-culture CSV row per item that a lazy Get*
 * helper yields as an anonymous object and that is read back through dynamic. Both Generate*
 * methods collect tables and image paths into an ExpandoObject. They create the report's data
 * directory if it is missing and then pass everything to ReportingService.GenerateReport. The only
 * shared state is a static flag that RegisterPdfConverter checks before registering the native
 * converter bundle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using SolsaTia.Model.Utils;
using BelviNia;
using BelviNia.Model;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Results;
using BelviNia.Utils;
using SelnoVel.Reporting.Plots;
using SelnoVel.Properties;
namespace SelnoVel.Reporting {
    public static class ReportingServiceExtensions {
        /// <summary>
        /// Set to true before the native bundle is registered, so every later call to
        /// RegisterPdfConverter returns at once.
        /// </summary>
        static bool _pdfConverterRegistered;
        /// <summary>
        /// Flattens the cost breakdown in a fixed order: every PV, generator and wind turbine
        /// entry, then the single grid, hydrokinetic, other and utility entries. That order becomes
        /// the row order of the production table.
        /// </summary>
        static IEnumerable<ResultCost> GetCosts(ResultModel result) {
            var c = result.CostBreakdown;
            return c.Pvs.Concat(c.Generators)
                .Concat(c.WindTurbines).Concat(c.Grid.Yield())
                .Concat(c.Hydrokinetic.Yield()).Concat(c.Other.Yield())
                .Concat(c.Utility.Yield());
        }
        /// <summary>
        /// Yields one row per monthly value, indexed from 0 as January. A null production series
        /// yields nothing, so that cost adds no rows. AbbreviatedMonthNames has 13 entries, so a
        /// series longer than 13 values runs out of range.
        /// </summary>
        static IEnumerable<object> GetRows(ResultCost cost) {
            var production = cost.MonthlyAverageElectricalProduction;
            if (production == null) {
                yield break;
            }
            for (var i = 0; i < production.Count; i++) {
                var month = DateTimeFormatInfo.InvariantInfo.AbbreviatedMonthNames[i];
                yield return new {
                    Month = month,
                    Component = cost.Abbreviation.ToCsvCell(),
                    Value = (decimal)production[i],
                };
            }
        }
        /// <summary>
        /// Produces lines such as "Jan,PV,123.4" after the header, for every cost in GetCosts
        /// order.
        /// </summary>
        public static string BuildElectricalProductionTable(ResultModel result) {

            var csv = new StringWriter();
            csv.Write($"{Resources.ReportingUtils_BuildElectricalProductionTable_}\n");
            // Rows are anonymous types produced in another method, so their properties are read
            // through dynamic.
            foreach (dynamic row in GetCosts(result).SelectMany(GetRows)) {
                // Invariant formatting keeps '.' as the decimal separator in any culture. A ','
                // separator would split one value into two CSV columns.
                csv.Write(FormattableString.Invariant($"{row.Month},{row.Component},{row.Value}\n"));
            }

            return csv.ToString();
        }
        /// <summary>
        /// Copies each nominal cash-flow entry into a row, escaping only the component name for
        /// CSV.
        /// </summary>
        static IEnumerable<dynamic> GetCashFlowTable(SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver, OptimizationCase optimizationCase) {
            var nominals = optimizationCase.GetCashFlow(problem, extensionResolver).Nominal;
            foreach (var item in nominals) {
                yield return new {
                    item.Year,
                    item.Category,
                    Component = item.Component.ToCsvCell(),
                    item.Value
                };
            }
        }
        public static string BuildCashFlowTable(SolviVelblem problem, Func<IExtensionLibrary, string> extensionResolver, OptimizationCase optimizationCase) {

            var csv = new StringWriter();
            csv.Write($"{Resources.ReportingUtils_BuildCashFlowTable_}\n");
            foreach (dynamic row in GetCashFlowTable(problem, extensionResolver, optimizationCase)) {
                csv.Write(FormattableString.Invariant($"{row.Year},{row.Category},{row.Component},{row.Value}\n"));
            }

            return csv.ToString();
        }

        /// <summary>
        /// Skips null entries and the entry named exactly "System", a case-sensitive match. Every
        /// other component yields five rows in a fixed order: Capital, Replacement, Fuel,
        /// Operating, Salvage.
        /// </summary>
        static IEnumerable<dynamic> GetCostSummaryTable(OptimizationCase optimizationCase) {
            foreach (var component in optimizationCase.Result.ComponentCosts) {
                if (component == null || component.Name == "System") {
                    continue;
                }
                var name = component.Name.ToCsvCell();
                yield return new {
                    Category = "Capital",
                    Component = name,
                    Value = component.NetPresentCapitalCost.Value,
                };
                yield return new {
                    Category = "Replacement",
                    Component = name,
                    Value = component.NetPresentReplacementCost.Value,
                };
                yield return new {
                    Category = "Fuel",
                    Component = name,
                    Value = component.NetPresentFuelCost.Value,
                };
                yield return new {
                    Category = "Operating",
                    Component = name,
                    Value = component.NetPresentOperatingCost.Value,
                };
                yield return new {
                    Category = "Salvage",
                    Component = name,
                    Value = component.NetPresentSalvageCost.Value,
                };
            }
        }
        public static string BuildCostSummaryTable(OptimizationCase optimizationCase) {

            var csv = new StringWriter();
            csv.Write($"{Resources.ReportingUtils_BuildCostSummaryTable_}\n");
            foreach (dynamic row in GetCostSummaryTable(optimizationCase)) {
                csv.Write(FormattableString.Invariant($"{row.Category},{row.Component},{row.Value}\n"));
            }

            return csv.ToString();
        }
        /// <summary>
        /// Returns an empty string when there is no weekday profile, so the report still receives
        /// an entry for that load. Zip stops at the shorter sequence, so only the first 24 values
        /// are written, as hour,value. For example, a value of 3.2 at index 5 gives "5,3.2". A
        /// profile with fewer than 24 values gives fewer rows.
        /// </summary>
        public static string BuildLoadTable(TimeSeriesLoad load) {
            if (load.Data.Weekdays == null) {
                return string.Empty;
            }
            var values = load.Data.Weekdays.Zip(
                Enumerable.Range(0, 24), (value, hour) => new Tuple<int, float>(hour, value));
            var csv = new StringWriter();
            csv.Write($"{Resources.ReportingUtils_BuildLoadTable_}\n");
            foreach (var tuple in values) {
                csv.Write(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2}\n"));
            }

            return csv.ToString();
        }
        /// <summary>
        /// Pairs up to 12 monthly averages with month indices 0–11, so only "Jan" to "Dec" are used
        /// and never the empty 13th name. Rows look like "Mar,5.41".
        /// </summary>
        public static string BuildSolarTable(BelviNia.Model.Resources.Solar solar) {
            var values = solar.MonthlyAverage.Zip(
                Enumerable.Range(0, 12), (value, month) =>
                    new Tuple<string, decimal>(DateTimeFormatInfo.InvariantInfo.AbbreviatedMonthNames[month], value));
            var csv = new StringWriter();
            csv.Write($"{Resources.ReportingUtils_BuildSolarTable_}\n");
            foreach (var tuple in values) {
                csv.Write(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2}\n"));
            }

            return csv.ToString();
        }
        /// <summary>
        /// Builds the same month,value table as the solar one, from the wind resource's monthly
        /// averages.
        /// </summary>
        public static string BuildWindTable(BelviNia.Model.Resources.Wind wind) {
            var values = wind.MonthlyAverage.Zip(
                Enumerable.Range(0, 12), (value, month) =>
                    new Tuple<string, decimal>(DateTimeFormatInfo.InvariantInfo.AbbreviatedMonthNames[month], value));
            var csv = new StringWriter();
            csv.Write($"{Resources.ReportingUtils_BuildSolarTable_}\n");
            foreach (var tuple in values) {
                csv.Write(FormattableString.Invariant($"{tuple.Item1},{tuple.Item2}\n"));
            }

            return csv.ToString();
        }
        /// <summary>
        /// Any exception, including one from GenerateReport, is traced and swallowed, so the caller
        /// never sees a failure from this method. An empty or whitespace title falls back to the
        /// resource default.
        /// </summary>
        public static void GenerateInputsOverviewReport<TReport, TLayout>(this ReportingService self,
            Homer homer, string reportDirectory,
            string reportName = "Inputs", string reportTitle="")
          where TReport : ReportTemplate
          where TLayout : ReportTemplate {
            try {
                if(string.IsNullOrWhiteSpace(reportTitle)) reportTitle = Resources.ReportingService_GenerateInputsReport_Inputs;
                dynamic values = new ExpandoObject();
                values.Name = reportName;
                values.Title = reportTitle;
                // The data directory must exist before GenerateReport runs.
                var dataDir = ReportingService.GetReportDataDirectory(reportDirectory, reportName);
                if(!Directory.Exists(dataDir)) {
                    Directory.CreateDirectory(dataDir);
                }
                var csvs = new Dictionary<string, string>();
                values.csvs = csvs;
                foreach(var load in homer.Problem.LoadFancy.OfType<TimeSeriesLoad>()) {
                    // Each time-series load gets a "Load_" key. Two loads with the same
                    // backward-compatible name overwrite each other, and the last one wins.
                    csvs["Load_" + LoadFancyEx.BackwardCompatibleName(load)] = BuildLoadTable(load);
                }
                // Only the first wind resource and the first solar resource are tabulated; any
                // others are ignored.
                if(homer.Problem.WindResources.Count > 0) {
                    csvs["Wind"] = BuildWindTable(homer.Problem.WindResources[0]);
                }
                if(homer.Problem.SolarResources.Count > 0) {
                    csvs["Solar"] = BuildSolarTable(homer.Problem.SolarResources[0]);
                }
                self.GenerateReport<TReport, TLayout>(reportDirectory, reportName, homer.Problem, values);
            } catch(Exception e) {
                Trace.TraceError("Inputs report failed: " + e.Message);
            }
        }
        /// <summary>
        /// Unlike the inputs report, nothing here is caught, so any failure reaches the caller.
        /// Images are written into the data directory before the tables are built and the report is
        /// generated.
        /// </summary>
        public static void GenerateResultDetailsReport<TReport, TLayout>(this ReportingService self,
          Homer homer, Func<IExtensionLibrary, string> extensionResolver,
          OptimizationCase optimizationCase,
          string reportDirectory,
          string reportName = "Details", string reportTitle="")
          where TReport : ReportTemplate
          where TLayout : ReportTemplate {
            if(string.IsNullOrWhiteSpace(reportTitle)) {
                 reportTitle = Resources.ReportingService_GenerateDetailsReport_Details;
            }
            dynamic values = new ExpandoObject();
            values.Name = reportName;
            values.Title = reportTitle;
            var dataDir = ReportingService.GetReportDataDirectory(reportDirectory, reportName);
            if(!Directory.Exists(dataDir)) {
                Directory.CreateDirectory(dataDir);
            }
            var dmaps = new Dictionary<string, string>();
            values.dmaps = dmaps;

            var timeSeriesData = optimizationCase
                .GetTimeSeries(homer.CalculatedProblem,
                    extensionResolver, 0);
            // Null column lookups are dropped. The list then filters the data's columns by the
            // default equality of the column objects.
            var used = GetUsedTimeSeriesColumns(optimizationCase, timeSeriesData)
              .Where(x => x != null).ToList();

            foreach(var kv in timeSeriesData.Columns.Where(kv => used.Contains(kv.Value))) {
                try {
                    // Each used column becomes a PNG named after its sanitized key. Its path uses
                    // '/' relative to the report so the HTML can reference it. If the chart code
                    // raises an ArithmeticException, such as DivideByZeroException or
                    // OverflowException, that column is left out of dmaps and the loop continues.
                    var bitmap = DmapChart.CreateBitmap(kv.Value, 0M);
                    var name = GetFileName(kv.Key + ".png");
                    var file = Path.Combine(dataDir, name);
                    var relativePath = GetFileName(reportName) + "/" + name;
                    using(var stream = new FileStream(file, FileMode.Create)) {
                        DmapChart.SaveBitmap(bitmap, stream);
                    }
                    dmaps[kv.Key] = relativePath;
                    // Both bounds use "N2" with the current culture. The minimum is always zero,
                    // and a maximum of 1234.5 becomes "1,234.50" under en-US.
                    dmaps[kv.Key + "_min"] = 0.ToString("N2");
                    dmaps[kv.Key + "_max"] = kv.Value.Values.Max().ToString("N2");
                } catch(System.ArithmeticException) {
                }
            }
            {
                // The legend image is always written, as Key.png, and stored under the key "key"
                // whatever columns were charted.
                var bitmap = DmapChart.CreateKey();
                const string name = "Key.png";
                var file = Path.Combine(dataDir, name);
                var relativePath = GetFileName(reportName) + "/" + name;
                using(var stream = new FileStream(file, FileMode.Create)) {
                    DmapChart.SaveBitmap(bitmap, stream);
                }
                dmaps["key"] = relativePath;
            }
            var csvs = new Dictionary<string, string>();
            values.csvs = csvs;
            csvs["ElectricalProduction"] = BuildElectricalProductionTable(optimizationCase.Result);
            csvs["CashFlow"] = BuildCashFlowTable(homer.CalculatedProblem, extensionResolver, optimizationCase);
            csvs["CostSummary"] = BuildCostSummaryTable(optimizationCase);
            // The result model, not the problem, is the data object passed to the template here.
            self.GenerateReport<TReport, TLayout>(reportDirectory, reportName, optimizationCase.Result, values);
        }
        /// <summary>
        /// Registers the native library first, because the converter depends on it. It renders the
        /// HTML page given by GetReportPath and writes reportDirectory/reportName.pdf, replacing
        /// any existing file.
        /// </summary>
        public static void ConvertHtmlToPdf(string reportDirectory, string reportName) {
            RegisterPdfConverter();
            var converter = new WkHtmlToXSharp.WkHtmlToPdfConverter();
            var page = ReportingService.GetReportPath(reportDirectory, reportName);
            var pdfFile = Path.Combine(reportDirectory, reportName + ".pdf");
            converter.ObjectSettings.Page = page;
            var pdfBytes = converter.Convert();
            File.WriteAllBytes(pdfFile, pdfBytes);
        }
        public static void RegisterPdfConverter() {
            if(_pdfConverterRegistered) {
                return;
            }

            _pdfConverterRegistered = true;
            WkHtmlToXSharp.WkHtmlToXLibrariesManager.Register(new WkHtmlToXSharp.Win32NativeBundle());
        }

        #region Dmap
        /// <summary>
        /// Yields lazily, in this order: hydrokinetic output if a hydrokinetic component exists,
        /// then four system-wide columns, then one column per non-null generator, PV, wind turbine
        /// and storage entry. Lookups may return null, and the caller filters those out.
        /// </summary>
        public static IEnumerable<TimeSeriesColumn> GetUsedTimeSeriesColumns(OptimizationCase optimizationCase,
            TimeSeriesData timeSeriesData) {
            var d = timeSeriesData;
            if(optimizationCase.Result.Hydrokinetic != null) {
                yield return d.GetTimeSeriesColumn(optimizationCase.Result.Hydrokinetic.Name, TimeSeriesData.ColumnName.HydrokineticPowerOutput);
            }
            yield return d.GetTimeSeriesColumn(TimeSeriesData.ColumnName.TotalLoadServed);
            yield return d.GetTimeSeriesColumn(TimeSeriesData.ColumnName.RenewablePenetration);
            yield return d.GetTimeSeriesColumn(TimeSeriesData.ColumnName.GeneratorPowerOutput);
            yield return d.GetTimeSeriesColumn(TimeSeriesData.ColumnName.AcPrimaryLoad);
            foreach(var x in optimizationCase.Result.Generators.Where(x => x != null)) {
                yield return d.GetTimeSeriesColumn(x.Name, TimeSeriesData.ColumnName.GeneratorPowerOutput);
            }
            foreach(var x in optimizationCase.Result.Pvs.Where(x => x != null)) {
                yield return d.GetTimeSeriesColumn(x.Name, TimeSeriesData.ColumnName.PvPowerOutput);
            }
            foreach(var x in optimizationCase.Result.WindTurbines.Where(x => x != null)) {
                yield return d.GetTimeSeriesColumn(x.Name, TimeSeriesData.ColumnName.WindTurbinePowerOutput);
            }
            foreach(var x in optimizationCase.Result.Storage.Where(x => x != null)) {
                yield return d.GetTimeSeriesColumn(x.Name, TimeSeriesData.ColumnName.StorageStateOfCharge);
            }
        }
        #endregion
        /// <summary>
        /// Splitting on the platform's invalid file-name characters and joining with "_" replaces
        /// each such character with an underscore. For example, "a/b.png" becomes "a_b.png" and
        /// "a//b" becomes "a__b".
        /// </summary>
        private static string GetFileName(string text) {
            return string.Join("_", text.Split(Path.GetInvalidFileNameChars()));
        }
    }
}
