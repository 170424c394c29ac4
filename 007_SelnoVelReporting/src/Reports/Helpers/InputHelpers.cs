/*
 * Turns a solver problem into an HTML input summary. Inputs visits project, location, loads,
 * controllers, components, resources and simulation settings in a fixed order and wraps each in a
 * fieldset with a legend. Each helper returns a HelperResult whose lambda writes markup only when
 * that result is itself written or converted to a string, so helpers nest by writing each other's
 * results. Most sections are tables of label and value rows from Row, whose format string fixes
 * rounding and unit text. Chart helpers add a div plus a script call fed with escaped CSV data
 * from the dynamic parameters. Warning 1591 for undocumented members is off within the file.
 */
#pragma warning disable 1591

namespace SelnoVel.Reporting.Reports.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.WebPages;
    using BelviNia.Extensions;
    using BelviNia.Model;
    using BelviNia.Model.Components;
    using BelviNia.Model.LoadFancy;
    using BelviNia.Model.Optimization;
    using BelviNia.Model.Parameters;
    using BelviNia.Model.Resources;
    using SelnoVel.Properties;

    /// <summary>
    /// All helpers are static and write through WriteTo, WriteLiteralTo and WriteAttributeTo,
    /// reached through the ReportHelper base. In System.Web.WebPages, WriteTo HTML-encodes plain
    /// values, while a HelperResult, being an IHtmlString, is written as markup. That is why
    /// helpers can nest by passing each other's results to WriteTo without double encoding.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    public class InputHelpers : ReportHelper
    {
        /// <summary>
        /// Writes one two-cell table row: the label, then value passed through string.Format with
        /// format, so format carries both the number style and any unit or currency text. For
        /// example, value 1234.7 with "{0:N0} yr" gives "1,235 yr" in a culture that groups with
        /// commas. A null value yields an empty second cell.
        /// </summary>
        public static HelperResult Row(string label, object value, string format = "{0}")
        {
            // Only the lambda is captured here. Formatting and writing happen later, when the
            // returned HelperResult is written into a caller's writer or converted to a string, so
            // a bad format string fails at render time rather than at this call.
            return new HelperResult(__razor_helper_writer =>
            {
                // string.Format uses the current culture for separators and currency symbols. A
                // HelperResult value is formatted through its ToString, which renders that helper
                // to a string first; this is how SensitivityValues results reach the cell.
                string text = string.Format(format, value);
                WriteLiteralTo(__razor_helper_writer, "    <tr>\r\n        <td><p>");
                WriteTo(__razor_helper_writer, label);
                WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n        <td><p>");
                WriteTo(__razor_helper_writer, text);
                WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n    </tr>\r\n");
            });
        }

        /// <summary>
        /// Writes a chart container div and an inline script that passes the container selector,
        /// label, CSV data and axis title to the page's ResourceBarChart function. resource is used
        /// twice: as the key into parameters.csvs and as the source of the element id, so the data
        /// key and the id always come from the same name.
        /// </summary>
        public static HelperResult ResourceChart(string label, string resource, string axis, dynamic parameters)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                // parameters is dynamic, so the csvs member and its indexer are bound at run time,
                // and parameters.csvs must accept resource as an index. JavaScriptStringEncode
                // escapes quotes, backslashes and line breaks, so the CSV text can sit inside the
                // double-quoted script argument written further down without ending the string
                // early.
                dynamic csvs = System.Web.HttpUtility.JavaScriptStringEncode(parameters.csvs[resource]);
                // Spaces and slashes become underscores so the id works after the "#" in the
                // selector: "Solar/Wind A" gives "idSolar_Wind_AChart". Names that differ only by
                // a space versus a slash, such as "A B" and "A/B", give the same id.
                string id = "id" + resource.Replace(" ", "_").Replace("/", "_") + "Chart";

                WriteLiteralTo(__razor_helper_writer, "    <div");

                // The id goes through WriteAttributeTo, which encodes the value for an attribute.
                // The same id, prefixed with "#", is handed to the script below so it can locate
                // this div.
                WriteAttributeTo(__razor_helper_writer, "id", Tuple.Create(" id=\"", 968), Tuple.Create("\"", 976)
                , Tuple.Create(Tuple.Create("", 973), Tuple.Create<System.Object, System.Int32>(id
                , 973), false)
                );

                WriteLiteralTo(__razor_helper_writer, " class=\"chartContainer\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n");

                // The script call is assembled from literal quotes and written values in this
                // order: selector, label, CSV text, axis title. The number and order of these
                // arguments must match what ResourceBarChart expects.
                WriteLiteralTo(__razor_helper_writer, "        <script>ResourceBarChart(\"#");

                WriteTo(__razor_helper_writer, id);

                WriteLiteralTo(__razor_helper_writer, "\", \"");

                WriteTo(__razor_helper_writer, label);

                WriteLiteralTo(__razor_helper_writer, "\", \"");

                WriteTo(__razor_helper_writer, csvs);

                WriteLiteralTo(__razor_helper_writer, "\", \"");

                WriteTo(__razor_helper_writer, axis);

                WriteLiteralTo(__razor_helper_writer, "\")");

                WriteLiteralTo(__razor_helper_writer, "</script>\r\n");

                WriteLiteralTo(__razor_helper_writer, "    </div>\r\n");
            });
        }

        /// <summary>
        /// Uses the same container-plus-script pattern as ResourceChart, but for a load profile.
        /// load is both the parameters.csvs key and the source of the element id. The script call
        /// to LoadBarChart carries only the selector, label and CSV text, with no axis title.
        /// Inputs passes "Load_" followed by the load's name, so csvs must hold an entry under that
        /// key.
        /// </summary>
        public static HelperResult LoadProfileChart(string label, string load, dynamic parameters)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                dynamic csvs = System.Web.HttpUtility.JavaScriptStringEncode(parameters.csvs[load]);
                // Same id rule as ResourceChart: "Load_Main Load" yields "idLoad_Main_LoadChart".
                string id = "id" + load.Replace(" ", "_").Replace("/", "_") + "Chart";

                WriteLiteralTo(__razor_helper_writer, "    <div");

                WriteAttributeTo(__razor_helper_writer, "id", Tuple.Create(" id=\"", 1333), Tuple.Create("\"", 1341)
                , Tuple.Create(Tuple.Create("", 1338), Tuple.Create<System.Object, System.Int32>(id
                , 1338), false)
                );

                WriteLiteralTo(__razor_helper_writer, " class=\"chartContainer\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n");

                WriteLiteralTo(__razor_helper_writer, "        <script>LoadBarChart(\"#");

                WriteTo(__razor_helper_writer, id);

                WriteLiteralTo(__razor_helper_writer, "\", \"");

                WriteTo(__razor_helper_writer, label);

                WriteLiteralTo(__razor_helper_writer, "\", \"");

                WriteTo(__razor_helper_writer, csvs);

                // The call closes right after the CSV argument, giving LoadBarChart three string
                // arguments rather than the four ResourceBarChart receives.
                WriteLiteralTo(__razor_helper_writer, "\")");

                WriteLiteralTo(__razor_helper_writer, "</script>\r\n");

                WriteLiteralTo(__razor_helper_writer, "    </div>\r\n");
            });
        }

        /// <summary>
        /// Renders the constraint settings as a table that shows only the first entry of each
        /// sensitivity list. Every row uses "{0:N0}", which drops decimals on display: 12.4 shows
        /// as "12" and 0.3 as "0".
        /// </summary>
        public static HelperResult Constraints(Constraints constraints)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Each row indexes [0], so each sensitivity list needs at least one value. An
                // empty one fails when the table renders, not when Constraints is called.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Constraints_Maximum_annual_capacity_shortage, constraints.MaximumAnnualCapacityShortageSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Constraints_Minimum_renewable_fraction, constraints.MinimumRenewableFractionSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Constraints_Operating_reserve_as_percentage_of_hourly_load, constraints.OperatingReserveLoadTimestepSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Constraints_Operating_reserve_as_percentage_of_peak_load, constraints.OperatingReserveLoadPeakSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Constraints_Operating_reserve_as_percentage_of_solar_power_output, constraints.OperatingReserveSolarSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Constraints_Operating_reserve_as_percentage_of_wind_power_output, constraints.OperatingReserveWindSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders the emission penalties as a table, one row per pollutant. Each row shows the
        /// first entry of its sensitivity list through one shared format string built below.
        /// </summary>
        public static HelperResult Emissions(Emissions emissions)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                // Builds a format of currency symbol, a space, the value rounded to a whole
                // number, then localized unit text: with "$" as the symbol, 25.7 shows as "$ 26"
                // followed by that text. The symbol comes from CurrentUICulture, while
                // string.Format formats the number with CurrentCulture, so the two can differ.
                string format = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + " {0:N0}" + Resources.InputHelpers_cshtml_Emissions__t;

                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Emissions_Carbon_dioxide_penalty, emissions.EmissionsPenaltyCo2Sensitivity[0], format));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Emissions_Carbon_monoxide_penalty, emissions.EmissionsPenaltyCoSensitivity[0], format));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Emissions_Unburned_hydrocarbons_penalty, emissions.EmissionsPenaltyUhcSensitivity[0], format));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Emissions_Particulate_matter_penalty, emissions.EmissionsPenaltyPmSensitivity[0], format));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Emissions_Sulfur_dioxide_penalty, emissions.EmissionsPenaltySo2Sensitivity[0], format));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Emissions_Nitrogen_oxides_penalty, emissions.EmissionsPenaltyNOxSensitivity[0], format));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders the system control settings as a table. Some rows use literal English labels and
        /// "Yes"/"No" text, while others draw both from Resources, so only the latter follow the
        /// localized strings.
        /// </summary>
        public static HelperResult SystemControl(SystemControl control)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The timestep length is shown unformatted through "{0}", with no unit text after
                // it.
                WriteTo(__razor_helper_writer, Row("Timestep length in minutes", control.TimestepInMinutes, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Multi-Year enabled", control.MultiYear.IsEnabled ? "Yes" : "No", "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // This row takes its label and its Yes/No text from Resources, unlike the literal
                // rows around it.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_SystemControl_Allow_systems_with_multiple_generators, control.AllowMultipleGenerators ? Resources.InputHelpers_cshtml_SystemControl_Yes : Resources.InputHelpers_cshtml_SystemControl_No, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Allow systems with multiple wind turbine types", control.AllowMultipleWindTurbineTypes ? "Yes" : "No", "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                // The maximum excess thermal output row appears only when LimitExcessThermalOutput
                // is set; otherwise the table has no row for it at all. The row is written without
                // the indentation and line break the others get, which changes only HTML
                // whitespace.
                if (control.LimitExcessThermalOutput)
                {
                    WriteTo(__razor_helper_writer, Row("Maximum excess thermal output", control.MaxExcessThermalOutput, "{0}"));
                }

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Battery autonomy threshold", control.BatteryAutonomyThreshold, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Maximum renewable penetration threshold", control.MaximumRenewablePenetrationThreshold, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Warn about renewable penetration", control.WarnAboutRenewablePenetration ? "Yes" : "No", "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders the optimizer settings. Every row uses "{0}", so numbers appear through their
        /// default ToString under the current culture, unrounded and without units, and the two
        /// flags become "Yes" or "No".
        /// </summary>
        public static HelperResult Optimizer(OptimizerControl o)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Maximum simulations", o.MaximumSimulations, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("System design precision", o.SystemDesignPrecision, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("NPC precision", o.NpcPrecision, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Minimum spacing", o.MinimumSpacing, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Focus factor", o.FocusFactor, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Optimize category winners", o.OptimizeCategoryWinners ? "Yes" : "No", "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Use base case", o.UseBaseCase ? "Yes" : "No", "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders one controller: first the quantity-based cost table of its optimization
        /// variable, then the settings table chosen by the controller's concrete type.
        /// </summary>
        public static HelperResult ControllerHelper(SolviVelblem problem, Controller controller)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                // The cost table is written before the type branch, so both kinds of controller
                // show it. The controller's optimization variable and its cost table must
                // therefore be set.
                WriteTo(__razor_helper_writer, CostMatrixQuantity(controller.OptimizationVariable.CostTable.Costs));

                // Every controller is expected to be internal or external. Anything else is cast
                // with "as" to ExternalController, arrives there as null, and throws a
                // NullReferenceException when its Parameters are read during rendering.
                if (controller is InternalController)
                {
                    WriteTo(__razor_helper_writer, InternalController(problem, controller as InternalController));
                }
                else
                {
                    WriteTo(__razor_helper_writer, ExternalController(problem, controller as ExternalController));
                }
            });
        }

        /// <summary>
        /// Renders the settings of an internal controller as rows of a single table. Three rows
        /// always appear, and a fourth depends on the setpoint flag.
        /// </summary>
        public static HelperResult InternalController(SolviVelblem problem, InternalController controller)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // MinimizationStrategy is shown through "{0}", so its ToString text appears as it
                // is.
                WriteTo(__razor_helper_writer, Row("Minimization strategy", controller.MinimizationStrategy, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                // The setpoint state of charge row is written only when ApplySetpointSoc is set,
                // and N0 rounds its value to a whole number.
                if (controller.ApplySetpointSoc)
                {
                    WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_SystemControl_Setpoint_state_of_charge, controller.SetpointSoc, "{0:N0}"));
                }

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_SystemControl_Allow_multiple_generators_to_operate_simultaneously, controller.AllowParallelGenerators ? Resources.InputHelpers_cshtml_SystemControl_Yes : Resources.InputHelpers_cshtml_SystemControl_No, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_SystemControl_Allow_systems_with_generator_capacity_less_than_peak_load, controller.AllowUndersizedGenerators ? Resources.InputHelpers_cshtml_SystemControl_Yes : Resources.InputHelpers_cshtml_SystemControl_No, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Allow diesel off operation", controller.AllowDieselOffOperation ? "Yes" : "No", "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders an external controller's parameters as table rows, choosing the display by each
        /// parameter's runtime type. Numeric, string and file name values print as they are,
        /// booleans as localized Yes or No. A generator schedule becomes a nested grid with one
        /// column per generator of problem. A parameter of any other type produces no row.
        /// </summary>
        public static HelperResult ExternalController(SolviVelblem problem, ExternalController controller)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                // The type checks run in a fixed order and stop at the first match, so a parameter
                // type that derives from an earlier-checked type is shown by that earlier branch.
                foreach (Parameter parameter in controller.Parameters)
                {
                    if (parameter is NumericalValue)
                    {
                        WriteTo(__razor_helper_writer, Row(parameter.Description, (parameter as NumericalValue).Value, "{0}"));
                    }
                    else if (parameter is StringValue)
                    {
                        WriteTo(__razor_helper_writer, Row(parameter.Description, (parameter as StringValue).Value, "{0}"));
                    }
                    else if (parameter is BooleanValue)
                    {
                        // Boolean parameters use the localized Yes and No strings, matching the
                        // resource-based rows of the other helpers.
                        WriteTo(__razor_helper_writer, Row(parameter.Description, (parameter as BooleanValue).Value ? Resources.InputHelpers_cshtml_SystemControl_Yes : Resources.InputHelpers_cshtml_SystemControl_No, "{0}"));
                    }
                    else if (parameter is FilenameValue)
                    {
                        WriteTo(__razor_helper_writer, Row(parameter.Description, (parameter as FilenameValue).Value, "{0}"));
                    }
                    else if (parameter is GeneratorSchedule)
                    {
                        // A generator schedule row puts the description in the first cell and a
                        // nested condensed table in the second.
                        WriteLiteralTo(__razor_helper_writer, "                    <tr>\r\n                        <td><p>");

                        WriteTo(__razor_helper_writer, parameter.Description);

                        WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                        <td>\r\n                            <table");

                        WriteLiteralTo(__razor_helper_writer, " class=\"table table-condensed\"");

                        WriteLiteralTo(__razor_helper_writer, ">\r\n                                <thead>\r\n                                    <tr>\r\n");

                        // The header lists every generator of the problem by abbreviation, in the
                        // problem's order, which is the order the schedule characters are matched
                        // to below.
                        foreach (Generator generator in problem.Generators)
                        {
                            WriteLiteralTo(__razor_helper_writer, "                                            <th>");

                            WriteTo(__razor_helper_writer, generator.Abbreviation);

                            WriteLiteralTo(__razor_helper_writer, "</th>\r\n");
                        }

                        WriteLiteralTo(__razor_helper_writer, "                                    </tr>\r\n                                </thead>\r\n                                <tbody>\r\n");

                        // Configurations is split on commas, and each piece becomes one grid row.
                        // An empty Configurations string still yields one empty piece, so the grid
                        // then has a single row with no cells.
                        foreach (string config in (parameter as GeneratorSchedule).Configurations.Split(','))
                        {
                            WriteLiteralTo(__razor_helper_writer, "                                        <tr>\r\n");

                            // Each character of a configuration fills one cell, and Take cuts the
                            // piece to the number of generators. With two generators, "10,01,1"
                            // gives rows "1 0", "0 1" and "1", and a longer piece such as "101"
                            // shows only "1 0". Shorter pieces leave their rows with fewer cells
                            // than the header.
                            foreach (char g in config.Take(problem.Generators.Count))
                            {
                                WriteLiteralTo(__razor_helper_writer, "                                                <td>");

                                // A single char is written as that one character, encoded like any
                                // other plain value.
                                WriteTo(__razor_helper_writer, g);

                                WriteLiteralTo(__razor_helper_writer, "</td>\r\n");
                            }

                            WriteLiteralTo(__razor_helper_writer, "                                        </tr>\r\n");
                        }

                        WriteLiteralTo(__razor_helper_writer, "                                </tbody>\r\n                            </table>\r\n                        </td>\r\n                    </tr>\r\n");
                    }
                }

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders the economic settings. Most rows show the first entry of a sensitivity list,
        /// while the interest rate is read directly from RealInterestRate.
        /// </summary>
        public static HelperResult Economics(Economics economics)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // N0 followed by "%" rounds to a whole number and appends the sign without
                // scaling: 7.6 shows as "8%", while a stored 0.076 would show as "0%".
                WriteTo(__razor_helper_writer, Row("Annual real interest rate", economics.RealInterestRate, "{0:N0}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Project lifetime", economics.ProjectLifetimeSensitivity[0], "{0:N0} " + Resources.InputHelpers_cshtml_Economics_yr));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // C0 formats the value as currency with no decimals using CurrentCulture, then
                // appends "/" and the localized energy unit.
                WriteTo(__razor_helper_writer, Row("Capacity shortage penalty", economics.CapacityShortagePenaltySensitivity[0], "{0:C0}/" + Resources.InputHelpers_cshtml_Economics_kWh));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("System fixed capital cost", economics.SystemFixedCapitalCostSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("System fixed O&M cost", economics.SystemFixedOmCostSensitivity[0], "{0:N0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders a cost table whose first column is a quantity, followed by capital, replacement
        /// and O&amp;M costs. It differs from CostMatrixCapacity only in the first column's header
        /// and in rounding that column to whole numbers. An empty sequence leaves only the header
        /// row.
        /// </summary>
        public static HelperResult CostMatrixQuantity(IEnumerable<Cost> costs)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_Quantity);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Capital);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Replacement);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_O_M);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

                // Costs are listed in the order the sequence yields them; nothing is sorted or
                // merged, so duplicate quantities appear as separate rows.
                foreach (Cost cost in costs)
                {
                    WriteLiteralTo(__razor_helper_writer, "                <tr>\r\n                    <td><p>");

                    // N0 rounds the quantity to a whole number: 2.25 shows as "2".
                    WriteTo(__razor_helper_writer, cost.Quantity.ToString("N0"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td><p>");

                    // C2 writes each cost as currency with two decimals, using CurrentCulture.
                    WriteTo(__razor_helper_writer, cost.Initial.ToString("C2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td><p>");

                    WriteTo(__razor_helper_writer, cost.Replacement.ToString("C2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td><p>");

                    WriteTo(__razor_helper_writer, cost.Operating.ToString("C2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                </tr>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Builds the same cost table as CostMatrixQuantity, but the first column is headed as a
        /// size and keeps two decimals.
        /// </summary>
        public static HelperResult CostMatrixCapacity(IEnumerable<Cost> costs)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <thead>\r\n            <tr>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Size);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Capital);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_Replacement);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n                <th>");

                WriteTo(__razor_helper_writer, Resources.ResultHelpers_cshtml_O_M);

                WriteLiteralTo(__razor_helper_writer, "</th>\r\n            </tr>\r\n        </thead>\r\n        <tbody>\r\n");

                // Rows follow the sequence order, exactly as in CostMatrixQuantity.
                foreach (Cost cost in costs)
                {
                    WriteLiteralTo(__razor_helper_writer, "                <tr>\r\n                    <td><p>");

                    // N2 keeps two decimals: 2.25 shows as "2.25" here, where CostMatrixQuantity
                    // would show "2".
                    WriteTo(__razor_helper_writer, cost.Quantity.ToString("N2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td><p>");

                    WriteTo(__razor_helper_writer, cost.Initial.ToString("C2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td><p>");

                    WriteTo(__razor_helper_writer, cost.Replacement.ToString("C2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                    <td><p>");

                    WriteTo(__razor_helper_writer, cost.Operating.ToString("C2"));

                    WriteLiteralTo(__razor_helper_writer, "</p></td>\r\n                </tr>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Writes the values as one comma-separated string with no spaces: 1, 2.5 and 4 give
        /// "1,2.5,4" when the decimal separator is a dot. Each value is formatted by its own
        /// ToString under the current culture, so where the decimal separator is a comma, the same
        /// values read "1,2,5,4".
        /// </summary>
        public static HelperResult SensitivityValues(Variable<decimal> vs)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                // string.Join throws ArgumentNullException when vs is null. Because this runs
                // inside the lambda, the exception surfaces only when the result is rendered. An
                // empty sequence gives an empty string.
                string s = string.Join<decimal>(",", vs);

                WriteTo(__razor_helper_writer, s);
            });
        }

        /// <summary>
        /// Integer counterpart of the overload above; integers carry no decimal separator, so 1, 2
        /// and 4 simply give "1,2,4".
        /// </summary>
        public static HelperResult SensitivityValues(Variable<int> vs)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                string s = string.Join<int>(",", vs);

                WriteTo(__razor_helper_writer, s);
            });
        }

        /// <summary>
        /// Renders a converter: the size-based cost table first, then a table of its settings.
        /// </summary>
        public static HelperResult Converter(Converter converter)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                // The cost table is written outside the settings table, so each converter renders
                // as two adjacent tables.
                WriteTo(__razor_helper_writer, CostMatrixCapacity(converter.CostMatrix));

                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The sizes row passes the SensitivityValues HelperResult as the value, so Row's
                // string.Format renders it through ToString and then appends the kW unit text:
                // sizes 0, 5 and 10 give "0,5,10" followed by the unit.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Sizes_to_consider, SensitivityValues(converter.CapacityOptimization), "{0} " + Resources.InputHelpers_cshtml_Converter_kW));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Lifetime shows the first entry of the lifetime sensitivity list, rounded to
                // whole years.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Lifetime, converter.LifetimeSensitivity[0], "{0:N0} " + Resources.InputHelpers_cshtml_Economics_yr));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Inverter_can_parallel_with_AC_generator, converter.IsInverterAbleToParallelWithGenerator ? Resources.InputHelpers_cshtml_SystemControl_Yes : Resources.InputHelpers_cshtml_SystemControl_No, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders a hydrokinetic component: the quantity-based cost table, the list of quantities
        /// to consider, and the rated power rounded to a whole number with its unit text.
        /// </summary>
        public static HelperResult Hydrokinetic(Hydrokinetic hydrokinetic)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteTo(__razor_helper_writer, CostMatrixQuantity(hydrokinetic.CostMatrix));

                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Hydrokinetic_Quantities_to_consider, SensitivityValues(hydrokinetic.QuantityOptimization), "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Hydrokinetic_Rated_Power, hydrokinetic.RatedPower, "{0:N0} " + Resources.InputHelpers_cshtml_Hydrokinetic_V));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders one cost table and one settings table for each optimization variable of the
        /// storage, in the order the variables are listed. The search space decides the row: an int
        /// or decimal search space lists its values under the quantities label. Any other kind
        /// leaves that variable's settings table with an empty body.
        /// </summary>
        public static HelperResult Storage(BelviNia.Model.Components.Storage.Storage battery)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                foreach (OptimizationVariable ov in battery.OptimizationVariables)
                {
                    // Each variable's cost table precedes its own settings table, so a storage
                    // with two variables renders four tables, alternating between cost and
                    // settings.
                    WriteTo(__razor_helper_writer, CostMatrixQuantity(ov.CostTable.Costs));

                    WriteLiteralTo(__razor_helper_writer, "        <table");

                    WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                    WriteLiteralTo(__razor_helper_writer, ">\r\n            <tbody>\r\n");

                    if (ov.SearchSpace is SearchSpace<int>)
                    {
                        // The cast repeats the type that was just checked, so it cannot fail here.
                        SearchSpace<int> ss = (SearchSpace<int>)ov.SearchSpace;

                        // The row reuses the same label resource that Hydrokinetic uses for its
                        // quantities.
                        WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Hydrokinetic_Quantities_to_consider, SensitivityValues(ss.Values), "{0}"));
                    }

                    WriteLiteralTo(__razor_helper_writer, "            ");

                    if (ov.SearchSpace is SearchSpace<decimal>)
                    {
                        SearchSpace<decimal> ss = (SearchSpace<decimal>)ov.SearchSpace;

                        WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Hydrokinetic_Quantities_to_consider, SensitivityValues(ss.Values), "{0}"));
                    }

                    WriteLiteralTo(__razor_helper_writer, "            </tbody>\r\n        </table>\r\n");
                }
            });
        }

        /// <summary>
        /// Renders a generator: the size-based cost table followed by its settings. Each numeric
        /// row shows the first entry of the matching sensitivity list.
        /// </summary>
        public static HelperResult Generator(Generator generator)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteTo(__razor_helper_writer, CostMatrixCapacity(generator.CostMatrix));

                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Unlike Converter, the sizes row carries no unit text, so only the comma-joined
                // sizes appear.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Sizes_to_consider, SensitivityValues(generator.CapacityOptimization), "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Lifetime here is followed by the hours unit text, while Converter and Pv append
                // years.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Lifetime, generator.LifetimeSensitivity[0], "{0:N0} " + Resources.InputHelpers_cshtml_Generator_hrs));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // "{0:N0}%" rounds and appends a percent sign without scaling, so a stored 25
                // shows "25%" while a stored 0.25 would show "0%".
                WriteTo(__razor_helper_writer, Row("Min. load ratio", generator.MinimumLoadRatioSensitivity[0], "{0:N0}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Heat recovery ratio", generator.HeatRecoveryRatioSensitivity[0], "{0:N0}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The fuel row shows the generator's ResourceName text as it is.
                WriteTo(__razor_helper_writer, Row("Fuel used", generator.ResourceName, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Intercept and slope keep four decimals, so 0.08153 shows "0.0815" followed by
                // the fuel curve unit text.
                WriteTo(__razor_helper_writer, Row("Fuel curve intercept", generator.FuelCurveInterceptSensitivity[0], "{0:N4} " + Resources.InputHelpers_cshtml_Generator_L_hr_kW));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Fuel curve slope", generator.FuelCurveSlopeSensitivity[0], "{0:N4} " + Resources.InputHelpers_cshtml_Generator_L_hr_kW));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders a PV array: the size-based cost table, then rows for sizes, lifetime, derating,
        /// tracking, slope, azimuth and ground reflectance.
        /// </summary>
        public static HelperResult Pv(PV pv)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteTo(__razor_helper_writer, CostMatrixCapacity(pv.CostMatrix));

                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                // "as SearchSpace<decimal>" gives null for any other kind of search space, and
                // "?." passes that null on to SensitivityValues, where string.Join throws once the
                // row renders. This row therefore needs a decimal search space.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Sizes_to_consider, SensitivityValues((pv.OptimizationVariable.SearchSpace as SearchSpace<decimal>)?.Values), "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                // Lifetime is read from the optimization variable rather than from a sensitivity
                // list: the first value of the first lifetime entry, so both collections must be
                // non-empty.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Converter_Lifetime, pv.OptimizationVariable.Lifetimes[0].Value[0], "{0:N0} " + Resources.InputHelpers_cshtml_Economics_yr));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                // The derating factor is rounded to a whole number, and a percent sign is
                // appended.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Pv_Derating_factor, pv.DeratingFactorSensitivity[0], "{0:N0}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                // The tracking row shows the entry of TrackingSystems selected by the Tracking
                // value, so every possible Tracking value needs an entry there.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Pv_Tracking_system, pv.TrackingSystems[pv.Tracking], "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                // Slope and azimuth show three decimals followed by degree unit text: 23.4567
                // shows "23.457".
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Pv_Slope, pv.SlopeSensitivity[0], "{0:N3} " + Resources.InputHelpers_cshtml_Pv_deg));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Pv_Azimuth, pv.AzimuthSensitivity[0], "{0:N3} " + Resources.InputHelpers_cshtml_Pv_deg));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        ");

                // Ground reflectance keeps one decimal before the appended percent sign.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Pv_Ground_reflectance, pv.GroundReflectanceSensitivity[0], "{0:N1}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Shows only the quantity-based cost table of the turbine, with no settings table.
        /// </summary>
        public static HelperResult WindTurbine(WindTurbine windTurbine)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteTo(__razor_helper_writer, CostMatrixQuantity(windTurbine.CostMatrix));
            });
        }

        /// <summary>
        /// Renders the project table. Rows appear as title, author, notes, regardless of parameter
        /// order, and a null argument gives an empty value cell.
        /// </summary>
        public static HelperResult Project(string author, string title, string notes)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Project title", title, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Author", author, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row("Notes", notes, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders the location, latitude, longitude and time zone. Latitude and longitude each
        /// pass degrees, minutes and a hemisphere word to one shared localized format string, which
        /// decides how the three parts appear.
        /// </summary>
        public static HelperResult Locale(Locale locale)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                // IsNorth picks the northern word and otherwise the southern one; the longitude
                // line below does the same with IsEast.
                string latitude = string.Format(Resources.InputHelpers_cshtml_Locale__0__degrees__1_N2__minutes__2_, locale.Latitude.Degrees, locale.Latitude.Minutes, locale.Latitude.IsNorth ? Resources.InputHelpers_cshtml_Locale_North : Resources.InputHelpers_cshtml_Locale_South);
                string longitude = string.Format(Resources.InputHelpers_cshtml_Locale__0__degrees__1_N2__minutes__2_, locale.Longitude.Degrees, locale.Longitude.Minutes, locale.Longitude.IsEast ? Resources.InputHelpers_cshtml_Locale_East : Resources.InputHelpers_cshtml_Locale_West);

                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The location row shows locale.Name as it is.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Locale_Location, locale.Name, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Locale_Latitude, latitude, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Locale_Longitude, longitude, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The time zone row shows the stored identifier, not a display name.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Locale_Time_zone, locale.TimeZoneId, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders one row: the scaled annual average with two decimals and the solar unit text, so
        /// 5.126 shows "5.13".
        /// </summary>
        public static HelperResult Solar(Solar solar)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Solar_Scaled_annual_average, solar.ScaledAnnualAverage, "{0:N2} " + Resources.InputHelpers_cshtml_Solar_kWh_m2_d));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Works like Solar but writes no unit text after the two-decimal value. Its label reuses
        /// the same resource as Solar and Load.
        /// </summary>
        public static HelperResult Wind(Wind wind)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Solar_Scaled_annual_average, wind.ScaledAnnualAverage, "{0:N2}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders fuel properties. The price row's unit depends on Units: exactly "m³" or "kg" get
        /// that unit written out. Anything else, including null or a different case such as "KG",
        /// falls back to the localized litre text.
        /// </summary>
        public static HelperResult Fuel(Fuel fuel)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                if (fuel.Units == "m³")
                {
                    // Each price row uses the CurrentUICulture currency symbol and two decimals: a
                    // price of 1.2 in m³ shows the symbol, a space, then "1.20/m³". These rows
                    // lack the indentation and line break used for the others, which affects only
                    // whitespace.
                    WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Price, fuel.FuelCostSensitivity[0], System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + " {0:N2}/m³"));
                }
                else if (fuel.Units == "kg")
                {
                    WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Price, fuel.FuelCostSensitivity[0], System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + " {0:N2}/kg"));
                }
                else
                {
                    WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Price, fuel.FuelCostSensitivity[0], System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + " {0:N2}/" + Resources.InputHelpers_cshtml_Fuel_L));
                }

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Lower heating value shows one decimal and density shows two.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Lower_heating_value, fuel.LowerHeatingValue, "{0:N1} " + Resources.InputHelpers_cshtml_Fuel_MJ_kg));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Density, fuel.Density, "{0:N2} " + Resources.InputHelpers_cshtml_Fuel_kg_m3));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Carbon and sulfur content keep one decimal, with a percent sign appended rather
                // than computed, so a stored 0.5 shows as "0.5%".
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Carbon_content, fuel.CarbonContent, "{0:N1}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Fuel_Sulfur_content, fuel.SulfurContent, "{0:N1}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Renders a time-series load's settings: its data source, noise levels, scaled average and
        /// peak, and load factor.
        /// </summary>
        public static HelperResult Load(TimeSeriesLoad load)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <table");

                WriteLiteralTo(__razor_helper_writer, " class=\"table table-bordered table-condensed\"");

                WriteLiteralTo(__razor_helper_writer, ">\r\n        <tbody>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Data counts as synthetic only when it is an instance of Synthetic; any other
                // kind of load data is labelled as imported.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Load_Data_source, load.Data is Synthetic ? Resources.InputHelpers_cshtml_Load_Synthetic : Resources.InputHelpers_cshtml_Load_Imported, "{0}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Daily and timestep noise are rounded to whole numbers with a percent sign
                // appended, so 2.6 shows "3%".
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Load_Daily_noise, load.Data.DailyNoise, "{0:N0}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Load_Hourly_noise, load.Data.TimestepNoise, "{0:N0}%"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The scaled average shows the first entry of its sensitivity list with three
                // decimals. The peak and load factor below keep four decimals and are read
                // directly from the load and its data.
                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Solar_Scaled_annual_average, load.ScaledAnnualAverageSensitivity[0], "{0:N3} " + Resources.InputHelpers_cshtml_Load_kWh_d));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Load_Scaled_peak_load, load.ScaledPeak, "{0:N4} " + Resources.InputHelpers_cshtml_Converter_kW));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Row(Resources.InputHelpers_cshtml_Load_Load_factor, load.Data.LoadFactor, "{0:N4}"));

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                WriteLiteralTo(__razor_helper_writer, "        </tbody>\r\n    </table>\r\n");
            });
        }

        /// <summary>
        /// Builds the whole input summary form. Project and location come first. Then come
        /// repeating sections for each load, controller, PV array, solar resource, wind turbine,
        /// wind resource, generator, fuel, storage unit and hydrokinetic component, then the
        /// converter when present. Economics, system control, optimizer, emissions and constraints
        /// come last. parameters must expose a csvs collection holding chart data under the keys
        /// the chart helpers look up.
        /// </summary>
        public static HelperResult Inputs(SolviVelblem problem, dynamic parameters)
        {
            return new HelperResult(__razor_helper_writer =>
            {
                WriteLiteralTo(__razor_helper_writer, "    <form>\r\n        <fieldset>\r\n            <legend>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Input_Summary);

                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Project takes author, title and notes in that order, even though its table lists
                // the title first.
                WriteTo(__razor_helper_writer, Project(problem.ProjectAuthor, problem.ProjectTitle, problem.ProjectNotes));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n\r\n        <fieldset>\r\n            <legend>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Project_Location);

                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Locale(problem.Locale));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n\r\n");

                // Only loads that are TimeSeriesLoad instances get a section; other load types in
                // LoadFancy are skipped.
                foreach (TimeSeriesLoad load in problem.LoadFancy.OfType<TimeSeriesLoad>())
                {
                    // The same BackwardCompatibleName forms the legend and, with a "Load_" prefix,
                    // the csvs key and chart id, so the CSV data must be stored under that exact
                    // prefixed name.
                    string label = Resources.InputHelpers_cshtml_Inputs_Load + ": " + load.BackwardCompatibleName();

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Load(load));

                    WriteLiteralTo(__razor_helper_writer, "\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    // The legend label doubles as the chart label passed to the script.
                    WriteTo(__razor_helper_writer, LoadProfileChart(label, "Load_" + load.BackwardCompatibleName(), parameters));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                // Every controller gets a section, and the legend is a literal English prefix
                // followed by the controller's name.
                foreach (Controller controller in problem.Controllers)
                {
                    string label = "Microgrid Controller: " + controller.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, ControllerHelper(problem, controller));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                foreach (PV pv in problem.Pvs)
                {
                    string label = Resources.InputHelpers_cshtml_Inputs_PV__ + pv.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Pv(pv));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                // Each solar resource uses the same localized string for both label and csvs key,
                // so every solar section reads the same CSV entry and emits the same container id.
                foreach (Solar solar in problem.SolarResources)
                {
                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Solar_Resource);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Solar(solar));

                    WriteLiteralTo(__razor_helper_writer, "\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    // The first two arguments are the same resource string, serving as the chart
                    // label and as the csvs key and id source; the third is the axis title.
                    WriteTo(__razor_helper_writer, ResourceChart(Resources.InputHelpers_cshtml_Inputs_Solar, Resources.InputHelpers_cshtml_Inputs_Solar, Resources.InputHelpers_cshtml_Inputs_Daily_Radiation__kWh_m2_d_, parameters));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                foreach (WindTurbine windTurbine in problem.WindTurbines)
                {
                    string label = Resources.InputHelpers_cshtml_Inputs_Wind_Turbine__ + windTurbine.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, WindTurbine(windTurbine));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                foreach (Wind wind in problem.WindResources)
                {
                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Wind_Resource);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Wind(wind));

                    WriteLiteralTo(__razor_helper_writer, "\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    // Wind charts follow the same pattern with the localized wind string, so csvs
                    // also needs an entry under that text.
                    WriteTo(__razor_helper_writer, ResourceChart(Resources.InputHelpers_cshtml_Inputs_Wind, Resources.InputHelpers_cshtml_Inputs_Wind, Resources.InputHelpers_cshtml_Inputs_Wind_Speed__m_s_, parameters));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                foreach (Generator generator in problem.Generators)
                {
                    string label = Resources.InputHelpers_cshtml_Inputs_Generator__ + generator.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Generator(generator));

                    WriteLiteralTo(__razor_helper_writer, "\r\n                <!-- todo: efficiency curve chart -->\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                foreach (Fuel fuel in problem.FuelResources)
                {
                    // The fuel label inserts a space between the resource prefix and the name,
                    // where the other labels concatenate the two directly.
                    string label = Resources.InputHelpers_cshtml_Inputs_Fuel__ + " " + fuel.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Fuel(fuel));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                // Each storage unit is passed whole to Storage, which writes one cost table and
                // one settings table per optimization variable.
                foreach (BelviNia.Model.Components.Storage.Storage storage in problem.Storage)
                {
                    string label = Resources.InputHelpers_cshtml_Inputs_Battery__ + storage.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Storage(storage));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n");

                foreach (Hydrokinetic hydrokinetic in problem.Hydrokinetics)
                {
                    string label = Resources.InputHelpers_cshtml_Inputs_Hydrokinetic__ + hydrokinetic.Name;

                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, label);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Hydrokinetic(hydrokinetic));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "        \r\n");

                // The converter section appears only when the problem has a converter. Converter
                // is a single member, unlike the component lists above.
                if (problem.Converter != null)
                {
                    WriteLiteralTo(__razor_helper_writer, "            <fieldset>\r\n                <legend>");

                    WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Converter);

                    WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                    WriteLiteralTo(__razor_helper_writer, "                ");

                    WriteTo(__razor_helper_writer, Converter(problem.Converter));

                    WriteLiteralTo(__razor_helper_writer, "\r\n            </fieldset>\r\n");
                }

                WriteLiteralTo(__razor_helper_writer, "\r\n        <fieldset>\r\n            <legend>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Economics);

                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // The remaining sections read fixed members of SimulationParameters. None is
                // checked for null, so each must be set.
                WriteTo(__razor_helper_writer, Economics(problem.SimulationParameters.Economics));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n\r\n        <fieldset>\r\n            <legend>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_System_control);

                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, SystemControl(problem.SimulationParameters.SystemControl));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n\r\n        <fieldset>\r\n            <legend>Optimizer</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                // Optimizer settings live under SystemControl in the model but get their own
                // fieldset with a literal English legend.
                WriteTo(__razor_helper_writer, Optimizer(problem.SimulationParameters.SystemControl.Optimizer));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n\r\n        <fieldset>\r\n            <legend>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Emissions);

                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Emissions(problem.SimulationParameters.Emissions));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n\r\n        <fieldset>\r\n            <legend>");

                WriteTo(__razor_helper_writer, Resources.ReportingService_GenerateInputsReport_Constraints);

                WriteLiteralTo(__razor_helper_writer, "</legend>\r\n");

                WriteLiteralTo(__razor_helper_writer, "            ");

                WriteTo(__razor_helper_writer, Constraints(problem.SimulationParameters.Constraints));

                WriteLiteralTo(__razor_helper_writer, "\r\n        </fieldset>\r\n    </form>\r\n");
            });
        }
    }
}
#pragma warning restore 1591
