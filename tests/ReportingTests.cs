/*
 * Exercises the reporting layer both end to end and piece by piece. One test generates an inputs
 * report into a fresh temporary directory and reads the HTML back. The others call the table
 * builders and result helpers directly on model objects built by hand. The file-writing test
 * deletes its directory in a finally block, so a failing assertion still cleans up.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.Resources;
using BelviNia.Model.Results;
using SelnoVel.Reporting;
using SelnoVel.Reporting.Reports;
using SelnoVel.Reporting.Reports.Helpers;
using Xunit;

namespace Tests
{
    public class ReportingTests
    {
        [Fact]
        public void InputsOverviewReportHoldsTheModelsFigures()
        {
            // A GUID-named folder under the temp path keeps parallel or repeated runs from sharing
            // output.
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                var homer = new Homer { Problem = Problems.Empty() };
                // The first slot of the lifetime sensitivity list becomes 17, which the report
                // must show followed by a space.
                homer.Problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0] = 17m;
                // Month m holds m + 0.5, so December (m = 12) holds 12.5, the "Dec,12.5" row
                // expected below.
                homer.Problem.SolarResources.Add(new Solar { MonthlyAverage = new ObservableCollection<decimal>(Enumerable.Range(1, 12).Select(m => m + 0.5m)) });

                new ReportingService().GenerateInputsOverviewReport<InputsOverview, DefaultLayout>(homer, directory, "Inputs", "Input Summary");

                // The path is rebuilt from the same directory and report name passed to the
                // generator.
                var html = File.ReadAllText(ReportingService.GetReportPath(directory, "Inputs"));
                Assert.Contains("Input Summary", html);
                Assert.Contains("17 ", html);
                Assert.Contains("Dec,12.5", html);
            }
            finally
            {
                if (Directory.Exists(directory)) Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void ResourceTablesListEachMonthOnce()
        {
            var solar = new Solar { MonthlyAverage = new ObservableCollection<decimal>(Enumerable.Range(1, 12).Select(m => (decimal)m)) };
            // RemoveEmptyEntries drops a trailing blank line, so the 13 rows are one header plus
            // one row per month: rows[1] is January with 1 and rows[12] is December with 12.
            var rows = ReportingServiceExtensions.BuildSolarTable(solar).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(13, rows.Length);
            Assert.Equal("Jan,1", rows[1]);
            Assert.Equal("Dec,12", rows[12]);
        }

        [Fact]
        public void ElectricTablesOfAYearWithoutLoadAreWritten()
        {
            // A generator that never ran, and nothing served: both totals are zero.
            var production = new ResultAnnualElectricProduction(new simulation_resultsAnnual_electric_production { total = new homermlQuantity { ValueString = "0", units = "kWh/yr" } }, null);
            production.Generators.Add(new Quantity(0m, "kWh/yr"));
            var consumption = new ResultAnnualElectricConsumption(new simulation_resultsAnnual_electric_consumption { total = new homermlQuantity { ValueString = "0", units = "kWh/yr" } });

            // Finding the closing tag shows each table is written out in full even when every
            // total is zero.
            Assert.Contains("</table>", ResultHelpers.ElectricProduction(production).ToHtmlString());
            Assert.Contains("</table>", ResultHelpers.ElectricConsumption(consumption).ToHtmlString());
        }

        [Fact]
        public void ACostBreakdownRowShowsItsCapitalAndAddsUpToItsAnnualizedCost()
        {
            homermlQuantity Q(string value) => new homermlQuantity { ValueString = value, units = "$/yr" };
            var pv = new ResultCost(new simulation_resultsCost_breakdownInfo
            {
                annualized_capital_cost = Q("100"), annualized_replacement_cost = Q("20"), om_cost = Q("30"), fuel_cost = Q("50"), annualized_cost = Q("200"),
            });

            // Splitting on paragraph tags and discarding pieces that still contain "<" leaves only
            // the cell texts, in column order.
            var cells = ResultHelpers.CostItem(pv, "PV", false).ToHtmlString().Split(new[] { "<p>", "</p>" }, StringSplitOptions.RemoveEmptyEntries).Where(x => !x.Contains("<")).ToArray();
            // The capital, replacement, O&M and fuel cells, 100 + 20 + 30 + 50, add up to the
            // annualized 200; the sixth cell, which the input never sets, shows 0.
            Assert.Equal(new[] { "PV", "100", "20", "30", "50", "0", "200" }, cells);
        }
    }
}
