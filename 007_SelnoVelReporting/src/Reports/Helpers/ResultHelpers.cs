/*
 * Renders parts of a simulation-result report as HTML tables, with each public method returning a
 * HelperResult that holds a writer callback rather than finished text. Electric composes the
 * summary, production and consumption sections in that order, while the other methods each build
 * one or two tables from row helpers such as ElectricItem, QuantityItem, ValueItem and
 * QuantityHeader. Every table is a chain of fixed markup strings interleaved with values and
 * nested helper results, so a tag opened in one literal is closed in a later one and the calls
 * must stay in order. No state is shared between calls; each method reads only its arguments.
 * Compiler warning 1591, for public members without XML comments, is switched off here and
 * restored after the namespace.
 */
#pragma warning disable 1591

namespace SelnoVel.Reporting.Reports.Helpers
{
    using System.Collections.Generic;
    using System.Web;
    using System.Web.WebPages;
    using BelviNia.Model;
    using BelviNia.Model.Loads;
    using BelviNia.Model.Results;

    public partial class ResultHelpers : ReportHelper
    {
        /// <summary>
        /// Builds the annual consumption table with three columns: load, consumption and fraction
        /// of total. The AC and DC primary load rows are always written, a grid sales row is added
        /// only when sales are positive, and a total row closes the table. Each row's fraction is
        /// its value divided by Total.Value.
        /// </summary>
        public static HelperResult ElectricConsumption(ResultAnnualElectricConsumption annualElectricConsumption)
        {
            // Nothing is written when ElectricConsumption is called. The lambda runs against the
            // target writer only when the returned HelperResult is rendered, so the argument's
            // values are read at that later point.
            return new HelperResult(writer =>
            {
                // The consumption heading is the resource label followed directly by Total's units
                // in parentheses, with no space added between them. All values in the table are
                // assumed to share those units.
                var totalElectricConsumption = Properties.Resources.ResultHelpers_cshtml_ElectricConsumption_Consumption + "(" + annualElectricConsumption.Total.Units + ")";
                // The Load heading is fixed text, while the consumption and fraction headings come
                // from resources.
                WriteLiteralTo(writer, "<table class=\"table table-bordered table-condensed\">\r\n        <thead>\r\n            <tr>\r\n                <th rowspan=\"2\">Load</th>\r\n                <th>");
                WriteTo(writer, totalElectricConsumption);
                WriteLiteralTo(writer, "</th>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ResultHelpers_cshtml_Fraction____);
                WriteLiteralTo(writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

                // A zero Total.Value gives a fraction of 0 instead of dividing, so a zero total
                // still writes the table. The fraction stays on a 0–1 scale: 600 of a
                // total of 800 gives 0.75.
                var acFraction = annualElectricConsumption.Total.Value == 0m ? 0m : annualElectricConsumption.AcPrimaryLoadServed.Value / annualElectricConsumption.Total.Value;
                WriteLiteralTo(writer, "\r\n\r\n            ");
                // ElectricItem is called with the row label, the raw value and its fraction of the
                // total. It is called the same way for every row below.
                WriteTo(writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_ElectricConsumption_AC_primary_load, annualElectricConsumption.AcPrimaryLoadServed.Value, acFraction));
                WriteLiteralTo(writer, "\r\n");

                var dcFraction = annualElectricConsumption.Total.Value == 0m ? 0m : annualElectricConsumption.DcPrimaryLoadServed.Value / annualElectricConsumption.Total.Value;
                WriteLiteralTo(writer, "\r\n\r\n            ");
                WriteTo(writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_ElectricConsumption_DC_primary_load, annualElectricConsumption.DcPrimaryLoadServed.Value, dcFraction));
                WriteLiteralTo(writer, "\r\n");

                // A GridSales value of zero or less leaves the grid sales row out entirely, so the
                // table then has just the AC, DC and total rows.
                if (annualElectricConsumption.GridSales.Value > 0m)
                {
                    // Unlike the AC and DC fractions, this division has no zero check on
                    // Total.Value. The row therefore depends on Total being non-zero whenever
                    // GridSales is positive. For example, sales of 200 against a total of 800 give
                    // 0.25.
                    var gridSalesFraction = annualElectricConsumption.GridSales.Value / annualElectricConsumption.Total.Value;
                    WriteTo(writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_ElectricConsumption_Grid_Sales, annualElectricConsumption.GridSales.Value, gridSalesFraction));
                }

                WriteLiteralTo(writer, "\r\n            ");
                // The total row is passed a fraction of exactly 1 instead of dividing Total by
                // itself, so it shows 1 even when Total.Value is zero. The code does not check
                // that the row fractions above add up to 1.
                WriteTo(writer, ElectricItem(Properties.Resources.ResultHelpers_cshtml_ElectricConsumption_Total, annualElectricConsumption.Total.Value, 1m));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Builds a four-row table of annual system statistics under the shared quantity header:
        /// excess electricity, unmet load, capacity shortage and renewable fraction.
        /// </summary>
        public static HelperResult ElectricSummary(ResultAnnualStatistics annualStatistics)
        {
            return new HelperResult(writer =>
            {
                WriteLiteralTo(writer, "    <table class=\"table table-bordered table-condensed\">\r\n        ");
                WriteTo(writer, QuantityHeader());
                WriteLiteralTo(writer, "\r\n        <tbody>\r\n");
                WriteLiteralTo(writer, "            ");
                WriteTo(writer, QuantityItem(annualStatistics.ExcessElectricity,   Properties.Resources.ResultHelpers_cshtml_ElectricSummary_Excess_electricity));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(annualStatistics.UnmetLoad,           Properties.Resources.ResultHelpers_cshtml_ElectricSummary_Unmet_load));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(annualStatistics.CapacityShortage,    Properties.Resources.ResultHelpers_cshtml_ElectricSummary_Capacity_shortage));
                WriteLiteralTo(writer, "\r\n            ");
                // RenewableFraction is held on a 0–1 scale and is turned into a percentage
                // Quantity here, so 0.42 is shown as 42.0 with units "%". The other rows pass
                // their Quantity objects through unchanged.
                WriteTo(writer, QuantityItem(new Quantity(annualStatistics.RenewableFraction * 100.0m, "%"),   Properties.Resources.ResultHelpers_cshtml_ElectricSummary_Renewable_fraction));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Writes three sections one after another into the same writer: the statistics summary,
        /// then production, then consumption. Changing the order of these calls changes their order
        /// on the page.
        /// </summary>
        public static HelperResult Electric(ResultModel result)
        {
            return new HelperResult(writer =>
            {
                WriteTo(writer, ElectricSummary(result.AnnualStatistics));
                WriteTo(writer, ElectricProduction(result.AnnualElectricProduction));
                WriteTo(writer, ElectricConsumption(result.AnnualElectricConsumption));
            });
        }

        /// <summary>
        /// Builds the emissions table with columns for pollutant, emissions and units. It writes
        /// one row for each of six pollutants, taken from the fields of the emissions result.
        /// </summary>
        public static HelperResult Emissions(ResultEmissions emissions)
        {
            return new HelperResult(writer =>
            {
                WriteLiteralTo(writer, "    <table class=\"table table-bordered table-condensed\">\r\n        <thead>\r\n            <tr>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ResultHelpers_cshtml_Pollutant);
                WriteLiteralTo(writer, "</th>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ResultHelpers_cshtml_Emissions);
                WriteLiteralTo(writer, "</th>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ReportingService_Units);
                WriteLiteralTo(writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");
                WriteLiteralTo(writer, "            ");
                // The rows appear in this fixed order: CO2, CO, unburned hydrocarbons, particulate
                // matter, SO2 and NOx.
                WriteTo(writer, QuantityItem(emissions.Co2,    Properties.Resources.ResultHelpers_cshtml_Emissions_Carbon_dioxide));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(emissions.Co,     Properties.Resources.ResultHelpers_cshtml_Emissions_Carbon_monoxide));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(emissions.Uhc,    Properties.Resources.ResultHelpers_cshtml_Emissions_Unburned_hydrocarbons));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(emissions.Pm,     Properties.Resources.ResultHelpers_cshtml_Emissions_Particulate_matter));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(emissions.So2,    Properties.Resources.ResultHelpers_cshtml_Emissions_Sulfur_dioxide));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(emissions.Nox,    Properties.Resources.ResultHelpers_cshtml_Emissions_Nitrogen_oxides));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Writes two tables for a battery described by counts. The first table covers string size,
        /// strings in parallel, battery count and bus voltage under a Quantity/Value header. The
        /// second table holds the energy and cost figures under the shared quantity header.
        /// </summary>
        public static HelperResult Storage(ResultStorageQuantity battery)
        {
            return new HelperResult(writer =>
            {
                WriteLiteralTo(writer, "    <table class=\"table table-bordered table-condensed\">\r\n        <thead>\r\n            <tr>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ReportingService_Quantity);
                WriteLiteralTo(writer, "</th>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ReportingService_Value);
                WriteLiteralTo(writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");
                WriteLiteralTo(writer, "            ");
                // These four rows go through ValueItem rather than QuantityItem, unlike the rows
                // in the second table.
                WriteTo(writer, ValueItem(battery.StringSize,                                  Properties.Resources.ResultHelpers_cshtml_Battery_String_size));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, ValueItem(battery.StringsInParallel,                           Properties.Resources.ResultHelpers_cshtml_Battery_Strings_in_parallel));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, ValueItem(battery.Batteries,                                   Properties.Resources.ResultHelpers_cshtml_Battery_Batteries));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, ValueItem(battery.BusVoltage,                                  Properties.Resources.ResultHelpers_cshtml_Battery_Bus_voltage));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");

                // The second table opens with the two nominal capacity rows, and from Autonomy
                // onward it matches the second table of the other overload.
                WriteLiteralTo(writer, "    <table class=\"table table-bordered table-condensed\">\r\n        ");
                WriteTo(writer, QuantityHeader());
                WriteLiteralTo(writer, "\r\n        <tbody>\r\n");
                WriteLiteralTo(writer, "            ");
                WriteTo(writer, QuantityItem(battery.NominalCapacity,                              Properties.Resources.ResultHelpers_cshtml_Battery_Nominal_capacity));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.UsableNominalCapacity,                        Properties.Resources.ResultHelpers_cshtml_Battery_Usable_nominal_capacity));
                WriteLiteralTo(writer, "\r\n            ");
                // Both Storage overloads write this block with the same rows in the same order, so
                // a change here belongs in both.
                WriteTo(writer, QuantityItem(battery.Autonomy,                                     Properties.Resources.ResultHelpers_cshtml_Battery_Autonomy));
                WriteLiteralTo(writer, "\r\n            ");
                // Both cost rows are written with QuantityItemPrecision instead of QuantityItem.
                // The other rows in this table use QuantityItem.
                WriteTo(writer, QuantityItemPrecision(battery.BatteryWearCost,                     Properties.Resources.ResultHelpers_cshtml_Battery_Battery_wear_cost));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItemPrecision(battery.AverageEnergyCost,                   Properties.Resources.ResultHelpers_cshtml_Battery_Average_energy_cost));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.EnergyIn,                                     Properties.Resources.ResultHelpers_cshtml_Energy_in));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.EnergyOut,                                    Properties.Resources.ResultHelpers_cshtml_Battery_Energy_out));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.StorageDepletion,                             Properties.Resources.ResultHelpers_cshtml_Battery_Storage_depletion));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.Losses,                                       Properties.Resources.ResultHelpers_cshtml_Battery_Losses));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.AnnualThroughput,                             Properties.Resources.ResultHelpers_cshtml_Battery_Annual_throughput));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Overload for a battery described by power and capacity. It keeps the same two-table
        /// layout as the count-based overload, but its first table lists stack and storage capacity
        /// and expected lifetimes instead of string and voltage figures.
        /// </summary>
        public static HelperResult Storage(ResultStoragePowerAndCapacity battery)
        {
            return new HelperResult(writer =>
            {
                WriteLiteralTo(writer, "    <table class=\"table table-bordered table-condensed\">\r\n        <thead>\r\n            <tr>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ReportingService_Quantity);
                WriteLiteralTo(writer, "</th>\r\n                <th>");
                WriteTo(writer, Properties.Resources.ReportingService_Value);
                WriteLiteralTo(writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");
                WriteLiteralTo(writer, "            ");
                // These four labels are fixed English strings rather than resource entries, so
                // changes to the resources do not affect them.
                WriteTo(writer, QuantityItem(battery.CellStackCapacity,                            "Cell Stack Capacity"));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.UsableStorageCapacity,                        "Usable Storage Capacity"));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.ExpectedLifeCellStacks,                       "Cell Stack Expected Lifetime"));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.ExpectedLifeElectrolyte,                      "Electrolyte Expected Life"));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");

                // This table begins at the Autonomy row. The capacity figures that open the other
                // overload's second table appear here in the first table instead.
                WriteLiteralTo(writer, "    <table class=\"table table-bordered table-condensed\">\r\n        ");
                WriteTo(writer, QuantityHeader());
                WriteLiteralTo(writer, "\r\n        <tbody>\r\n");
                WriteLiteralTo(writer, "            ");
                WriteTo(writer, QuantityItem(battery.Autonomy,                                     Properties.Resources.ResultHelpers_cshtml_Battery_Autonomy));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItemPrecision(battery.BatteryWearCost,                     Properties.Resources.ResultHelpers_cshtml_Battery_Battery_wear_cost));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItemPrecision(battery.AverageEnergyCost,                   Properties.Resources.ResultHelpers_cshtml_Battery_Average_energy_cost));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.EnergyIn,                                     Properties.Resources.ResultHelpers_cshtml_Energy_in));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.EnergyOut,                                    Properties.Resources.ResultHelpers_cshtml_Battery_Energy_out));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.StorageDepletion,                             Properties.Resources.ResultHelpers_cshtml_Battery_Storage_depletion));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.Losses,                                       Properties.Resources.ResultHelpers_cshtml_Battery_Losses));
                WriteLiteralTo(writer, "\r\n            ");
                WriteTo(writer, QuantityItem(battery.AnnualThroughput,                             Properties.Resources.ResultHelpers_cshtml_Battery_Annual_throughput));
                WriteLiteralTo(writer, "\r\n        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Writes a single state-of-charge chart for the battery, passing the battery's name and
        /// the caller's parameters through to DmapChart. Because parameters is dynamic, that call
        /// is bound at run time, so an argument mismatch appears only when the chart is rendered.
        /// </summary>
        public static HelperResult StorageCharts(ResultStorage battery, dynamic parameters)
        {
            return new HelperResult(writer =>
            {
                WriteTo(writer, DmapChart(Properties.Resources.ResultHelpers_cshtml_BatteryCharts_Battery_State_of_Charge, battery.Name, Properties.Resources.ResultHelpers_cshtml_BatteryCharts_State_of_Charge, parameters));
            });
        }

        /// <summary>
        /// Writes one table row comparing inverter and rectifier values for the same quantity: the
        /// label, the inverter value, the rectifier value and then a units cell.
        /// </summary>
        public static HelperResult ConverterItem(Quantity inverter, Quantity rectifier, string label)
        {
            return new HelperResult(writer =>
            {
                WriteLiteralTo(writer, "    <tr>\r\n        <td><p>");
                WriteTo(writer, label);
                WriteLiteralTo(writer, "</p></td>\r\n        <td class=\"value\"><p>");
                // The "N0" format rounds to a whole number and adds group separators for the
                // current culture. For example, 1234.6 becomes "1,235" under an English culture.
                WriteTo(writer, inverter.Value.ToString("N0"));
                WriteLiteralTo(writer, "</p></td>\r\n        <td class=\"value\"><p>");
                WriteTo(writer, rectifier.Value.ToString("N0"));
                WriteLiteralTo(writer, "</p></td>\r\n        <td><p>");
                // Only the inverter's units are shown, so the row assumes the rectifier quantity
                // is in the same units.
                WriteTo(writer, inverter.Units);
                WriteLiteralTo(writer, "</p></td>\r\n    </tr>\r\n");
            });
        }
    }
}
#pragma warning restore 1591
