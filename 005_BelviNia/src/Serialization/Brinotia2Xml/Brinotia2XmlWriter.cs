/*
 * Builds the root of the engine's problem graph and holds the helpers that every Sync overload
 * uses. The root overload fills the global settings from the simulation parameters, then adds the
 * controller, grid extension and multi-year state from the context. Helpers resolve the current
 * sensitivity case (V), the simulated calendar year, the weekday shift of recorded series, and
 * file-name-or-inline series, along with schedules, maintenance, extension parameters and library
 * paths. The optimization part turns optimization variables or component cost matrices into search
 * spaces with optimizer bounds and cost tables, applying multi-year escalation for the context's
 * year.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.Components;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.Results;
using BelviNia.Extensions;
using BelviNia.Serialization.Homer2Xml;

using ComponentOptimizer = BelviNia.Model.Components.Optimizer;

namespace BelviNia.Serialization.Brinotia2Xml
{
    /// <summary>
    /// Builds the <see cref="homerml"/> problem graph that the engine reads. Each Sync overload
    /// maps one model object to its schema object; SolviVelblem.Sync puts the pieces together.
    /// Sensitivity variables are written with their first value, because the problem handed to
    /// the writer holds one sensitivity case; optimization variables are written whole, as search
    /// spaces.
    /// </summary>
    public static partial class Brinotia2XmlWriter
    {
        /// <summary>
        /// The schema version written into the problem; the engine answers with the same version.
        /// </summary>
        public const string Version = "3.10.00";

        #region Root

        /// <summary>
        /// Creates the root of the problem with the global settings: economics, control,
        /// emissions, constraints, the controller of the run, the grid extension, the multi-year
        /// state and the utility settings. The components are added by the caller.
        /// </summary>
        public static homerml Sync(SimulationParameters parameters, Homer2XmlWriterContext context, string timeZoneId)
        {
            // Each settings section maps to null when its model section is null.
            var result = new homerml
            {
                version = Version,
                economics = Sync(parameters.Economics),
                control = Sync(parameters.SystemControl, context, timeZoneId),
                emissions = Sync(parameters.Emissions),
                constraints = Sync(parameters.Constraints),
                utility_settings = Sync(parameters.UtilitySettings),
            };

            // A controller set on the context takes precedence over the problem's first
            // controller. With neither, the controller element stays unset.
            var controller = context.Controller ?? context.Problem?.Controllers?.FirstOrDefault();
            if (controller != null)
            {
                result.controller = Sync(controller, parameters.SystemControl, context);
            }

            // The grid extension is written only when a grid exists and its extension flag is on.
            var grid = context.Problem?.Grid;
            if (grid != null && grid.GridExtension)
            {
                result.grid_extension = SyncGridExtension(grid);
            }

            // Left null for single-year runs.
            result.multi_year = SyncMultiYear(parameters.SystemControl, context);

            return result;
        }

        private static homermlEconomics Sync(Economics economics)
        {
            if (economics == null)
            {
                return null;
            }

            // The interest rate is written as stored. The other economic inputs take their current
            // sensitivity case.
            return new homermlEconomics
            {
                annual_real_interest_rate = economics.RealInterestRate,
                project_lifetime = V(economics.ProjectLifetimeSensitivity),
                system_fixed_capital_cost = V(economics.SystemFixedCapitalCostSensitivity),
                system_fixed_om_cost = V(economics.SystemFixedOmCostSensitivity),
                capacity_shortage_penalty = V(economics.CapacityShortagePenaltySensitivity),
            };
        }

        /// <summary>
        /// Calendar facts come from the simulated year. For 2024 the leap-year flag is true and the
        /// first day of the week is 1, because DayOfWeek counts Sunday as 0 and Jan 1, 2024 was a
        /// Monday.
        /// </summary>
        private static homermlControl Sync(SystemControl control, Homer2XmlWriterContext context, string timeZoneId)
        {
            if (control == null)
            {
                return null;
            }

            var year = SimulationYear(context);
            return new homermlControl
            {
                simulation_time_step = control.TimestepInMinutes,
                start_year = year,
                start_year_leap_year = DateTime.IsLeapYear(year),
                start_year_first_day_of_week = (int)new DateTime(year, 1, 1).DayOfWeek,
                timezone = timeZoneId,
                warn_about_renewable_penetration = control.WarnAboutRenewablePenetration,
                allow_multiple_wind_turbine_types = control.AllowMultipleWindTurbineTypes,
                allow_multiple_generators = control.AllowMultipleGenerators,
                limit_excess_thermal_production = control.LimitExcessThermalOutput,
                max_excess_thermal_production = control.MaxExcessThermalOutput,
                max_renewable_penetration_threshold = control.MaximumRenewablePenetrationThreshold,
                battery_autonomy_threshold = control.BatteryAutonomyThreshold,
                optimizer_control = Sync(control.Optimizer),
                use_two_demand_limits = control.UseTwoDemandLimits,
            };
        }

        /// <summary>
        /// Search settings passed unchanged, apart from automatic_limits.
        /// </summary>
        private static homer2optimizer_control Sync(OptimizerControl optimizer)
        {
            if (optimizer == null)
            {
                return null;
            }

            return new homer2optimizer_control
            {
                maximum_simulations = optimizer.MaximumSimulations,
                system_design_precision = optimizer.SystemDesignPrecision,
                npc_precision = optimizer.NpcPrecision,
                focus_factor = optimizer.FocusFactor,
                optimize_category_winners = optimizer.OptimizeCategoryWinners,
                use_base_case = optimizer.UseBaseCase,
                // Without the advanced inputs the engine picks the search limits itself.
                automatic_limits = !optimizer.ShowAdvancedInputs,
            };
        }

        /// <summary>
        /// Penalties and caps use their current sensitivity cases. Each cap is paired with its own
        /// enforcement flag.
        /// </summary>
        private static homermlEmissions Sync(Emissions emissions)
        {
            if (emissions == null)
            {
                return null;
            }

            return new homermlEmissions
            {
                co2_emissions_penalty = V(emissions.EmissionsPenaltyCo2Sensitivity),
                co_emissions_penalty = V(emissions.EmissionsPenaltyCoSensitivity),
                uhc_emissions_penalty = V(emissions.EmissionsPenaltyUhcSensitivity),
                pm_emissions_penalty = V(emissions.EmissionsPenaltyPmSensitivity),
                so2_emissions_penalty = V(emissions.EmissionsPenaltySo2Sensitivity),
                nox_emissions_penalty = V(emissions.EmissionsPenaltyNOxSensitivity),

                max_emissions_co2 = V(emissions.MaxEmissionsCo2Sensitivity),
                max_emissions_co = V(emissions.MaxEmissionsCoSensitivity),
                max_emissions_uhc = V(emissions.MaxEmissionsUhcSensitivity),
                max_emissions_pm = V(emissions.MaxEmissionsPmSensitivity),
                max_emissions_so2 = V(emissions.MaxEmissionsSo2Sensitivity),
                max_emissions_nox = V(emissions.MaxEmissionsNOxSensitivity),

                enforce_max_emissions_co2 = emissions.EnforceMaxEmissionsCo2,
                enforce_max_emissions_co = emissions.EnforceMaxEmissionsCo,
                enforce_max_emissions_uhc = emissions.EnforceMaxEmissionsUhc,
                enforce_max_emissions_pm = emissions.EnforceMaxEmissionsPm,
                enforce_max_emissions_so2 = emissions.EnforceMaxEmissionsSo2,
                enforce_max_emissions_nox = emissions.EnforceMaxEmissionsNOx,
            };
        }

        private static homermlConstraints Sync(Constraints constraints)
        {
            if (constraints == null)
            {
                return null;
            }

            // Operating reserves, reference efficiencies and the primary-energy-savings minimum
            // use their current sensitivity cases.
            return new homermlConstraints
            {
                maximum_annual_capacity_shortage = V(constraints.MaximumAnnualCapacityShortageSensitivity),
                // A renewable fraction that is not enforced is written as no minimum.
                minimum_renewable_fraction = constraints.EnforceMinimumRenewableFraction
                    ? V(constraints.MinimumRenewableFractionSensitivity)
                    : 0,
                operating_reserve_hourly_load = V(constraints.OperatingReserveLoadTimestepSensitivity),
                operating_reserve_peak_load = V(constraints.OperatingReserveLoadPeakSensitivity),
                operating_reserve_solar = V(constraints.OperatingReserveSolarSensitivity),
                operating_reserve_wind = V(constraints.OperatingReserveWindSensitivity),
                pes_reference_thermal_efficiency = V(constraints.ReferenceThermalEfficiencySensitivity),
                pes_reference_electrical_efficiency = V(constraints.ReferenceElectricalEfficiencySensitivity),
                min_primary_energy_savings = V(constraints.MinimumPrimaryEnergySavingsSensitivity),
                enforce_min_primary_energy_savings = constraints.UseMinimumPrimaryEnergySavings,
            };
        }

        /// <summary>
        /// A null settings object gives null. Otherwise the interconnection flag and limit are
        /// copied.
        /// </summary>
        private static brinotia2utilitySettings Sync(Model.Components.Utility.UtilitySettings settings)
        {
            if (settings == null)
            {
                return null;
            }

            return new brinotia2utilitySettings
            {
                has_interconnection_limit = settings.HasInterconnectionLimit,
                interconnection_limit = settings.InterconnectionLimit,
            };
        }

        /// <summary>
        /// The year of a multi-year run and, from the second year on, the state each component
        /// ended the previous year with, one entry per optimization case.
        /// </summary>
        private static homer2multiyear SyncMultiYear(SystemControl control, Homer2XmlWriterContext context)
        {
            // A missing project year marks a single-year run, which has no multi-year element.
            if (context.Year == null)
            {
                return null;
            }

            // The properties carry the project-year index, while leap year and first weekday come
            // from the calendar year. For project year 3 of a 2020 project that allows the year to
            // change, the calendar year is 2023: not a leap year, and first weekday 0 because Jan
            // 1, 2023 was a Sunday.
            var year = SimulationYear(context);
            var result = new homer2multiyear
            {
                properties = new homer2multiyearProperties
                {
                    year = context.Year.Value,
                    leap_year = DateTime.IsLeapYear(year),
                    first_day_of_week = (int)new DateTime(year, 1, 1).DayOfWeek,
                },
            };

            // Null summaries are skipped, so one state is written per non-null summary.
            if (context.ResultSummary != null)
            {
                result.initial_state = context.ResultSummary
                    .Where(summary => summary != null)
                    .Select(SyncState)
                    .ToArray();
            }

            return result;
        }

        /// <summary>
        /// Component numbers are 1-based array positions. Entries with a null state are skipped but
        /// keep their position, so for generators [A with no state, B] only generator number 2 is
        /// written.
        /// </summary>
        private static homer2state SyncState(ResultSummary summary)
        {
            var components = new List<homer2componentState>();

            void Add(string name, int index, double[] state)
            {
                if (state != null)
                {
                    components.Add(new homer2componentState { name = name, number = index + 1, state = state });
                }
            }

            // Components are listed in a fixed order: generators, wind turbines, storage, then
            // custom components.
            if (summary.Generators != null)
            {
                for (var i = 0; i < summary.Generators.Length; i++)
                {
                    Add("generator", i, summary.Generators[i]?.State);
                }
            }

            if (summary.WindTurbines != null)
            {
                for (var i = 0; i < summary.WindTurbines.Length; i++)
                {
                    Add("wind_turbine", i, summary.WindTurbines[i]?.State);
                }
            }

            if (summary.Storage != null)
            {
                for (var i = 0; i < summary.Storage.Length; i++)
                {
                    Add("storage", i, summary.Storage[i]?.State);
                }
            }

            if (summary.Customs != null)
            {
                for (var i = 0; i < summary.Customs.Length; i++)
                {
                    Add("custom", i, summary.Customs[i]?.State);
                }
            }

            return new homer2state
            {
                optimization_case = summary.EngineOptimizationCase,
                components = components,
            };
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The value of a sensitivity variable for the case being written: its first value, or
        /// zero when it holds none.
        /// </summary>
        internal static decimal V(Variable<decimal> variable) =>
            variable == null || variable.Count == 0 ? 0 : variable[0];

        /// <summary>
        /// Integer counterpart of V: the first value, or 0 when the variable is null or empty.
        /// </summary>
        internal static int V(Variable<int> variable) =>
            variable == null || variable.Count == 0 ? 0 : variable[0];

        /// <summary>
        /// The calendar year simulated: the project's year, moved on by the year of a multi-year
        /// run when the project allows the year to change.
        /// </summary>
        internal static int SimulationYear(Homer2XmlWriterContext context)
        {
            // Without system control, a fixed default year is returned.
            var control = context.Problem?.SimulationParameters?.SystemControl;
            if (control == null)
            {
                return 2007;
            }

            var year = control.Year;
            // The project-year offset is added only when the project allows the year to change.
            // Otherwise every year of the run uses the base year.
            if (control.AllowProToChangeYear)
            {
                year += context.Year ?? 0;
            }

            return year;
        }

        /// <summary>
        /// Days the weekdays of a series recorded in one year must move to line up with another
        /// year, the shortest way round the week (-3..3), as TimeSeriesLibraryEx.ShiftByDays does.
        /// </summary>
        internal static int ShiftDays(int fromYear, int toYear)
        {
            // DateTime only accepts years 1 to 9999, so years outside that range, including unset
            // zeros, give no shift instead of an exception.
            if (fromYear <= 0 || toYear <= 0 || fromYear > 9999 || toYear > 9999)
            {
                return 0;
            }

            // Subtracting DayOfWeek values gives an int. From 2019 (Tuesday, 2) to 2024 (Monday,
            // 1) this gives -1. From 2023 (Sunday, 0) to 2021 (Friday, 5) it gives 5, which the
            // step below turns into -2.
            var days = new DateTime(toYear, 1, 1).DayOfWeek - new DateTime(fromYear, 1, 1).DayOfWeek;
            if (days > 3)
            {
                days -= 7;
            }
            else if (days < -3)
            {
                days += 7;
            }

            return days;
        }

        internal static string CurrentType(bool isAc) => isAc ? "AC" : "DC";

        /// <summary>
        /// A time series is passed either by the name the time-series cache shared it under or,
        /// when it was not shared, inline.
        /// </summary>
        internal static homermlTimeseriesData Inline(string filename, IList<float> data) =>
            filename == null && data != null && data.Count > 0 ? new homermlTimeseriesData(data) : null;

        /// <summary>
        /// Decimal counterpart with the same rule: data goes inline only when there is no file name
        /// and the data is non-empty.
        /// </summary>
        internal static homermlTimeseriesData Inline(string filename, IList<decimal> data) =>
            filename == null && data != null && data.Count > 0 ? new homermlTimeseriesData(data) : null;

        /// <summary>
        /// The file name is always set. Data goes inline only without a name. The shift stays null
        /// unless a caller supplies it.
        /// </summary>
        internal static homermlTimeseries Series(string filename, IList<float> data, int? shiftDays = null) =>
            new homermlTimeseries
            {
                filename = filename,
                timeseries = Inline(filename, data),
                shift_days = shiftDays,
            };

        /// <summary>
        /// A schedule is 24 rows, weekday and weekend of each month; anything else is not written.
        /// </summary>
        internal static time_period_schedule_type Schedule(List<int[]> schedule) =>
            schedule != null && schedule.Count >= 24 ? new time_period_schedule_type(schedule) : null;

        /// <summary>
        /// Null in, null out. Otherwise the sequence is copied into an array.
        /// </summary>
        internal static decimal[] ToDecimals(IEnumerable<decimal> values) => values?.ToArray();

        /// <summary>
        /// Each float is widened to decimal. A null sequence stays null.
        /// </summary>
        internal static decimal[] ToDecimals(IEnumerable<float> values) => values?.Select(x => (decimal)x).ToArray();

        /// <summary>
        /// Any interval kind other than Operating is written as wall-clock. A schedule with no
        /// items writes a null item list.
        /// </summary>
        internal static homer2maintenance Sync(MaintenanceSchedule schedule)
        {
            if (schedule == null)
            {
                return null;
            }

            return new homer2maintenance
            {
                use_maintenance_schedule = schedule.UseMaintenanceSchedule,
                items = schedule.MaintenanceItems?
                    .Select(item => new homer2maintenanceItem
                    {
                        procedure = item.Procedure,
                        interval_kind = item.IntervalKind == MaintenanceItem.IntervalType.Operating
                            ? homer2maintenanceItem.interval_type.operating
                            : homer2maintenanceItem.interval_type.wallclock,
                        interval = item.Frequency,
                        downtime = item.Downtime,
                        cost = item.Cost,
                        marginal_cost = item.MarginalCost,
                    })
                    .ToArray(),
            };
        }

        /// <summary>
        /// Invariant culture makes the output independent of the machine's locale, so decimals use
        /// a dot and booleans come out as "True" or "False". Null stays null.
        /// </summary>
        internal static string Invariant(object value) =>
            value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Null entries are dropped, and a null sequence gives null.
        /// </summary>
        internal static homermlExtensionParameter[] Sync(IEnumerable<Extensions.Parameter> parameters) =>
            parameters?.Where(p => p != null).Select(Sync).ToArray();

        internal static homermlExtensionParameter Sync(Extensions.Parameter parameter)
        {
            // Each parameter kind gets a type tag and a text value. Numbers and booleans go
            // through Invariant, and the generator schedule is serialized to JSON.
            var result = new homermlExtensionParameter { name = parameter.Name };
            switch (parameter)
            {
                case Extensions.NumericalValue number:
                    result.type = "number";
                    result.value = Invariant(number.Value);
                    break;
                case Extensions.StringValue text:
                    result.type = "string";
                    result.value = text.Value;
                    break;
                case Extensions.BooleanValue boolean:
                    result.type = "boolean";
                    result.value = Invariant(boolean.Value);
                    break;
                case Extensions.ChoiceValue choice:
                    result.type = "choice";
                    result.value = choice.Value;
                    break;
                case Extensions.FilenameValue filename:
                    result.type = "filename";
                    result.value = filename.Value;
                    break;
                case Extensions.GeneratorSchedule schedule:
                    result.type = "generator_schedule";
                    result.value = Newtonsoft.Json.JsonConvert.SerializeObject(schedule.Configurations);
                    break;
                default:
                    // Unrecognized kinds are tagged with their runtime class name and carry no
                    // value.
                    result.type = parameter.GetType().Name;
                    break;
            }

            return result;
        }

        /// <summary>
        /// A null library gives null. The context's resolver is used when present, and the default
        /// path resolver otherwise.
        /// </summary>
        internal static string ResolveLibrary(IExtensionLibrary library, Homer2XmlWriterContext context)
        {
            if (library == null)
            {
                return null;
            }

            var resolve = context?.ResolveLibraryPath ?? ExtensionLibraryUtils.OldLibraryPathResolver;
            return resolve(library);
        }

        #endregion

        #region Optimization

        /// <summary>
        /// An optimization variable as the engine reads it: the search space (or the optimizer
        /// bounds when the optimizer is used), the cost table or the costs equivalent to a complex
        /// cost, and the lifetimes.
        /// </summary>
        internal static optimization_search_space Optimization(OptimizationVariable variable, OptimizationVariableContext ovc)
        {
            if (variable == null)
            {
                return null;
            }

            // A null context is replaced with a default one, so ovc can be used below without null
            // checks.
            ovc = ovc ?? new OptimizationVariableContext();

            var result = new optimization_search_space
            {
                name = variable.Name,
                string_size = ovc.StringSize,
            };

            // Only int and decimal search spaces produce a table. Any other kind leaves
            // optimization_table unset.
            switch (variable.SearchSpace)
            {
                case SearchSpace<int> ints:
                    result.optimization_table = new optimization_table_int(Enabled(ints.Values, variable.Disabled), false);
                    break;
                case SearchSpace<decimal> decimals:
                    result.optimization_table = new optimization_table_float(Enabled(decimals.Values, variable.Disabled), false);
                    break;
            }

            // The optimizer bounds and the cost table are added whether or not a search table was
            // built.
            result.optimizer = Optimizer(variable);
            result.cost_table = CostTable(variable, ovc);
            return result;
        }

        /// <summary>
        /// Copies the values into a new variable. A null input becomes an empty one. It is marked
        /// disabled if either the given flag or the values' own flag is set.
        /// </summary>
        private static Variable<T> Enabled<T>(Variable<T> values, bool disabled)
        {
            var result = new Variable<T>(values ?? Enumerable.Empty<T>());
            result.Disabled = disabled || (values?.Disabled ?? false);
            return result;
        }

        private static optimizer Optimizer(OptimizationVariable variable)
        {
            // No bounds are written unless the variable uses the optimizer. Element types other
            // than int and decimal also give null.
            if (!variable.UseOptimizer)
            {
                return null;
            }

            switch (variable.Optimizer)
            {
                case Optimizer<int> ints:
                    return new optimizer<int>
                    {
                        lower_bound = ints.LowerBound,
                        upper_bound = ints.UpperBound,
                        base_case = ints.BaseCase,
                        minimum_spacing = ints.MinimumSpacing,
                        advanced_inputs = ints.ShowAdvancedInputs,
                    };
                case Optimizer<decimal> decimals:
                    return new optimizer<decimal>
                    {
                        lower_bound = decimals.LowerBound,
                        upper_bound = decimals.UpperBound,
                        base_case = decimals.BaseCase,
                        minimum_spacing = decimals.MinimumSpacing,
                        advanced_inputs = decimals.ShowAdvancedInputs,
                    };
                default:
                    return null;
            }
        }

        private static cost_table CostTable(OptimizationVariable variable, OptimizationVariableContext ovc)
        {
            // Each lifetime takes its current sensitivity case.
            var lifetimes = variable.Lifetimes?
                .Select(l => new lifetime { name = l.Name, units = l.Units, value = V(l.Value) })
                .ToArray();

            // A complex cost replaces the table: its equivalent costs and variable costs are used
            // as they are, with all three multipliers fixed at 1.
            if (variable.UseComplexCost && variable.ComplexCost != null)
            {
                return new cost_table
                {
                    name = variable.Name,
                    costs = variable.ComplexCost.EquivalentCosts(ovc),
                    capital_cost_multiplier = 1,
                    replacement_cost_multiplier = 1,
                    om_cost_multiplier = 1,
                    variable_om_cost = variable.ComplexCost.VariableCosts(),
                    lifetimes = lifetimes,
                };
            }

            // A missing table is replaced by a default one, so the mapping below still runs.
            var table = variable.CostTable ?? new CostTable();
            // With multi-year costs enabled, the replacement and O&M columns of each row are
            // scaled by the year's factor while capital cost is left as entered. A replacement
            // cost of 1000 with a factor of 1.2 becomes 1200.
            var replacementMultiplier = table.MultiYearEnabled ? table.ReplacementMultiYear.GetMultiplierForYear(ovc.Year) : 1;
            var omMultiplier = table.MultiYearEnabled ? table.OmMultiYear.GetMultiplierForYear(ovc.Year) : 1;
            // Variable O&M is null when it is missing or disabled. Otherwise it takes its current
            // case.
            return new cost_table
            {
                name = table.Name ?? variable.Name,
                costs = table.Costs?
                    .Select(c => new cost_table_floatRow
                    {
                        size = c.Quantity,
                        capital_cost = c.Initial,
                        replacement_cost = c.Replacement * replacementMultiplier,
                        om_cost = c.Operating * omMultiplier,
                    })
                    .ToArray(),
                capital_cost_multiplier = V(table.CapitalMultiplier),
                replacement_cost_multiplier = V(table.ReplacementMultiplier),
                om_cost_multiplier = V(table.OmMultiplier),
                variable_om_cost = table.VariableOmCost == null || table.VariableOmCost.Disabled ? null : V(table.VariableOmCost),
                lifetimes = lifetimes,
            };
        }

        /// <summary>
        /// The optimization of a component that keeps its costs in its own cost matrix: the
        /// search space is the given size variable, the lifetime the given sensitivity.
        /// </summary>
        internal static optimization_search_space Optimization(Component component, Variable<decimal> sizes,
            Variable<decimal> lifetime, string lifetimeUnits, Homer2XmlWriterContext context)
        {
            // The size variable becomes the search table. Passing false keeps the variable's own
            // disabled flag as the only source of disabling.
            var result = new optimization_search_space
            {
                name = component.Name,
                optimization_table = new optimization_table_float(Enabled(sizes, false), false),
            };
            Complete(result, component, lifetime, lifetimeUnits, context);
            return result;
        }

        internal static optimization_search_space Optimization(Component component, Variable<int> quantities,
            Variable<decimal> lifetime, string lifetimeUnits, Homer2XmlWriterContext context)
        {
            // Integer counterpart for components searched by quantity, not by size.
            var result = new optimization_search_space
            {
                name = component.Name,
                optimization_table = new optimization_table_int(Enabled(quantities, false), false),
            };
            Complete(result, component, lifetime, lifetimeUnits, context);
            return result;
        }

        private static void Complete(optimization_search_space result, Component component,
            Variable<decimal> lifetime, string lifetimeUnits, Homer2XmlWriterContext context)
        {
            // Shared by both component overloads: the optimizer bounds come from the component,
            // and the costs from its cost matrix.
            result.optimizer = Optimizer(component.Optimizer);
            result.cost_table = CostTable(component.Name, component.CostMatrix, component, lifetime, lifetimeUnits, context);
        }

        internal static optimizer Optimizer(ComponentOptimizer optimizer)
        {
            // Bounds are written only when an optimizer exists and is switched on. They are always
            // written as decimal bounds.
            if (optimizer == null || !optimizer.UseOptimizer)
            {
                return null;
            }

            return new optimizer<decimal>
            {
                lower_bound = optimizer.LowerBound,
                upper_bound = optimizer.UpperBound,
                base_case = optimizer.BaseCase,
                minimum_spacing = optimizer.MinimumSpacing,
                advanced_inputs = optimizer.ShowAdvancedInputs,
            };
        }

        /// <summary>
        /// A cost table from a cost matrix, with the component's cost multipliers and, in a
        /// multi-year run, the replacement and O&amp;M escalation of the year.
        /// </summary>
        internal static cost_table CostTable(string name, IEnumerable<Cost> costs, Component component,
            Variable<decimal> lifetime, string lifetimeUnits, Homer2XmlWriterContext context)
        {
            // Escalation needs both the multi-year flag and the matching multi-year object. A
            // missing one leaves that column at factor 1.
            var multiYear = component.CostMultiYearEnabled;
            var replacementMultiplier = multiYear && component.ReplacementCostMultiYear != null
                ? component.ReplacementCostMultiYear.GetMultiplierForYear(context?.Year)
                : 1;
            var omMultiplier = multiYear && component.OmCostMultiYear != null
                ? component.OmCostMultiYear.GetMultiplierForYear(context?.Year)
                : 1;

            // Unlike V, the cost multipliers default to 1 when unset. The single lifetime is named
            // "operating_hours" when its units are "hours", and "time" otherwise. No lifetime
            // gives a null list.
            return new cost_table
            {
                name = name,
                costs = costs?
                    .Select(c => new cost_table_floatRow
                    {
                        size = c.Quantity,
                        capital_cost = c.Initial,
                        replacement_cost = c.Replacement * replacementMultiplier,
                        om_cost = c.Operating * omMultiplier,
                    })
                    .ToArray(),
                capital_cost_multiplier = Multiplier(component.CapitalCostMultiplierSensitivity),
                replacement_cost_multiplier = Multiplier(component.ReplacementCostMultiplierSensitivity),
                om_cost_multiplier = Multiplier(component.OmCostMultiplierSensitivity),
                lifetimes = lifetime == null
                    ? null
                    : new[] { new lifetime { name = lifetimeUnits == "hours" ? "operating_hours" : "time", units = lifetimeUnits, value = V(lifetime) } },
            };
        }

        /// <summary>
        /// A multiplier that was never set multiplies by one.
        /// </summary>
        private static decimal Multiplier(Variable<decimal> variable) =>
            variable == null || variable.Count == 0 ? 1 : variable[0];

        #endregion
    }
}
