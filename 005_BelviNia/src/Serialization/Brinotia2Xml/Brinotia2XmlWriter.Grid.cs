/*
 * Maps the model's grid, utility and controller objects onto the homer2 serialization types that
 * the writer emits. Each entry point copies scalar settings through V and builds nested parts: a
 * search space and a rate block for the grid, a tariff model with outages and demand response
 * events for the utility, and a settings dictionary for the controller. Rates and DemandRates are
 * shared by the classic grid and the legacy utility model. Random choices depend only on the seed
 * passed in, so the same seed gives the same outage and event hours.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Grids;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.Outages;
using BelviNia.Model.Parameters;
using BelviNia.Serialization.Homer2Xml;

namespace BelviNia.Serialization.Brinotia2Xml
{
    /// <summary>
    /// Grid, utility and controller.
    /// </summary>
    public static partial class Brinotia2XmlWriter
    {
        #region Grid

        /// <summary>
        /// The classic grid. The grid failures must have been calculated for the simulated year
        /// before this is called; they are written only for an unreliable grid.
        /// </summary>
        public static homer2grid Sync(Grid grid, bool timeSeries)
        {
            // Most settings are copied one to one. The multiyear price multiplier is fixed at 1.
            // Because of the ?. operator, grid_failures stays null when the failures were never
            // set, even for an unreliable grid.
            var result = new homer2grid
            {
                description = grid.Name,
                abbreviation = grid.Abbreviation,
                consider_systems_without_grid = grid.ConsiderSystemsWithoutGrid,
                net_metering = grid.NetMetering,
                net_metering_period = grid.NetMeteringPeriod.ToString(),
                price_multiplier_multiyear = 1,
                sale_capacity = V(grid.SaleCapacitySensitivity),
                purchase_capacity = V(grid.PurchaseCapacityOptimization),
                use_monthly_purchase_capacity = grid.UseMonthlyPurchaseCapacity,
                interconnection_charge = V(grid.InterconnectionChargeSensitivity),
                standby_charge = V(grid.StandbyChargeSensitivity),

                use_max_net_grid_purchases = grid.UseMaxNetGridPurchaases,
                max_net_grid_purchases = V(grid.MaxNetGridPurchasesSensitivity),
                use_prohibit_grid_from_charging_battery_above_price = grid.UseProhibitGridFromChargingBatteryAbovePrice,
                prohibit_grid_from_charging_battery_above_price = V(grid.ProhibitGridFromChargingBatteryAbovePriceSensitivity),
                use_prohibit_battery_charging_above_price = grid.UseProhibitBatteryChargingAbovePrice,
                prohibit_battery_charging_above_price = V(grid.ProhibitBatteryChargingAbovePriceSensitivity),
                use_prohibit_battery_discharging_below_price = grid.UseProhibitBatteryDischargingBelowPrice,
                prohibit_battery_discharging_below_price = V(grid.ProhibitBatteryDischargingBelowPriceSensitivity),
                use_prohibit_grid_sales_from_battery_below_sellback_rate = grid.UseProhibitGridSalesFromBatteryBelowSellbackRate,
                prohibit_grid_sales_from_battery_below_sellback_rate = V(grid.ProhibitGridSalesFromBatteryBelowSellbackRateSensitivity),
                use_prohibit_grid_sales_below_sellback_rate = grid.UseProhibitGridSalesBelowSellbackRate,
                prohibit_grid_sales_below_sellback_rate = V(grid.ProhibitGridSalesBelowSellbackRateSensitivity),

                co2_emissions_factor = V(grid.EmissionsFactorCo2Sensitivity),
                co_emissions_factor = V(grid.EmissionsFactorCoSensitivity),
                uhc_emissions_factor = V(grid.EmissionsFactorUhcSensitivity),
                pm_emissions_factor = V(grid.EmissionsFactorPmSensitivity),
                so2_emissions_factor = V(grid.EmissionsFactorSo2Sensitivity),
                nox_emissions_factor = V(grid.EmissionsFactorNOxSensitivity),

                use_unreliable_grid = grid.UseUnreliableGrid,
                mean_failure_frequency = V(grid.MeanFailureFrequencySensitivity),
                mean_repair_time = V(grid.MeanRepairTimeSensitivity),
                variation_in_repair_time = V(grid.VariationInRepairTimeSensitivity),
                grid_failures = grid.UseUnreliableGrid ? grid.GridFailures?.ToArray() : null,
                load_two_noncritical = grid.LoadTwoNonCrticial,
            };

            // The purchase capacity is the grid's search space: the yearly limit, or the monthly
            // limits when those are used.
            var sizes = grid.UseMonthlyPurchaseCapacity ? grid.JanuaryCapacityOptimization : grid.PurchaseCapacityOptimization;
            // The cost table has a single row at size 1 that carries the grid capital cost, with
            // every cost multiplier left at 1. When monthly limits are used, only the January
            // limit feeds the search space.
            result.optimization = new optimization_search_space
            {
                name = grid.Name,
                optimization_table = new optimization_table_float(Enabled(sizes, false), false),
                cost_table = new cost_table
                {
                    name = grid.Name,
                    costs = new[] { new cost_table_floatRow { size = 1, capital_cost = V(grid.GridCapitalCostSensitivity) } },
                    capital_cost_multiplier = 1,
                    replacement_cost_multiplier = 1,
                    om_cost_multiplier = 1,
                },
            };

            // Each month keeps its own slot, so index 0 is January and index 11 is December. When
            // monthly limits are off, no array is written.
            if (grid.UseMonthlyPurchaseCapacity)
            {
                result.monthly_purchase_capacity = new[]
                {
                    V(grid.JanuaryCapacityOptimization), V(grid.FebruaryCapacityOptimization), V(grid.MarchCapacityOptimization),
                    V(grid.AprilCapacityOptimization), V(grid.MayCapacityOptimization), V(grid.JuneCapacityOptimization),
                    V(grid.JulyCapacityOptimization), V(grid.AugustCapacityOptimization), V(grid.SeptemberCapacityOptimization),
                    V(grid.OctoberCapacityOptimization), V(grid.NovemberCapacityOptimization), V(grid.DecemberCapacityOptimization),
                };
            }

            // The rate kind is picked by precedence: extension over realtime, and realtime over
            // scheduled or simple. For example, with both GridExtension and RealtimeRates set, the
            // kind is "extension" and no realtime prices are written.
            if (grid.GridExtension)
            {
                result.rate_kind = "extension";
                result.power_price = V(grid.ExtensionPowerPriceSensitivity);
            }
            else if (grid.RealtimeRates)
            {
                // The realtime kind writes only the two time series. power_price, sellback_rate
                // and demand_rate stay unset here.
                result.rate_kind = "realtime";
                result.realtime_power_price = Inline(null, grid.RealtimePowerPrice);
                result.realtime_sellback_rate = Inline(null, grid.RealtimeSellbackRate);
            }
            else
            {
                result.rate_kind = grid.StructuredRates ? "scheduled" : "simple";
                // Only the first connection rate supplies the headline prices. A null or empty
                // list leaves first as null, so V is handed null for both prices.
                var first = grid.ConnectionRates?.FirstOrDefault();
                result.power_price = V(first?.GridPowerPriceSensitivity);
                result.sellback_rate = V(first?.SellbackRateSensitivity);
                // The headline demand rate comes from the first demand rate's independent
                // sensitivity, not from the connection rate's own demand rate.
                result.demand_rate = V(grid.DemandRates?.FirstOrDefault()?.IndependentDemandRateSensitivity);
            }

            // Demand charges apply to every rate kind but the extension; the structured rates go
            // with their schedule.
            if (!grid.GridExtension)
            {
                // Both helpers return null for a null list, which leaves the matching field unset.
                result.rates = Rates(grid.ConnectionRates, grid.Schedule);
                result.demand_rates = DemandRates(grid.DemandRates, grid.DemandSchedule);
            }

            return result;
        }

        /// <summary>
        /// Turns each connection rate into a rate row carrying its id, prices and battery and sale
        /// prohibitions, in input order, alongside the converted schedule. A null list gives null.
        /// An empty list gives an empty array that still carries the schedule.
        /// </summary>
        private static GridRates Rates(IEnumerable<GridConnectionRate> rates, List<int[]> schedule)
        {
            if (rates == null)
            {
                return null;
            }

            return new GridRates
            {
                rates = rates
                    .Select(r => new homer2gridRate
                    {
                        id = r.Id,
                        name = r.Name,
                        power_price = V(r.GridPowerPriceSensitivity),
                        sellback_rate = V(r.SellbackRateSensitivity),
                        demand_rate = V(r.DemandRateSensitivity),
                        off_rate = r.OffRate,
                        prohibit_any_battery_charging = r.ProhibitAnyBatteryCharging,
                        prohibit_any_grid_sales = r.ProhibitAnyGridSales,
                        prohibit_battery_from_discharging = r.ProhibitBatteryFromDischarging,
                        prohibit_grid_from_charging_battery = r.ProhibitGridFromChargingBattery,
                        prohibit_grid_sales_from_battery = r.ProhibitGridSalesFromBattery,
                    })
                    .ToArray(),
                schedule = Schedule(schedule),
            };
        }

        /// <summary>
        /// Fills the same GridRates shape as Rates, but each row holds only the demand rate and the
        /// state of charge settings. The price and prohibition fields stay unset.
        /// </summary>
        private static GridRates DemandRates(IEnumerable<GridDemandRate> rates, List<int[]> schedule)
        {
            if (rates == null)
            {
                return null;
            }

            return new GridRates
            {
                rates = rates
                    .Select(r => new homer2gridRate
                    {
                        id = r.Id,
                        name = r.Name,
                        demand_rate = V(r.IndependentDemandRateSensitivity),
                        maintain_soc = r.MaintainSoc,
                        soc = V(r.SocSensitivity),
                    })
                    .ToArray(),
                schedule = Schedule(schedule),
            };
        }

        /// <summary>
        /// Collects the extension costs, the distance and the grid capital cost into one block.
        /// Every value is written whatever the GridExtension flag is, and use_grid_extension only
        /// mirrors that flag.
        /// </summary>
        private static homer2grid_extension SyncGridExtension(Grid grid)
        {
            return new homer2grid_extension
            {
                use_grid_extension = grid.GridExtension,
                capital_cost = V(grid.ExtensionCapitalCostSensitivity),
                om_cost = V(grid.ExtensionOmCostSensitivity),
                power_price = V(grid.ExtensionPowerPriceSensitivity),
                grid_capital_cost = V(grid.GridCapitalCostSensitivity),
                distance = V(grid.GridExtensionDistanceSensitivity),
            };
        }

        #endregion

        #region Utility

        /// <summary>
        /// A utility with its tariff model, and the outages and demand response events that the
        /// engine applies to it.
        /// </summary>
        public static homer2utility Sync(Utility utility, OutageSettings outages,
            ObservableCollection<DemandResponseProgram> demandResponse, int randomSeed,
            Homer2XmlWriterContext context, UtilitySettings settings)
        {
            // The optimization uses the context year. has_interconnection_limit falls back to
            // false when no settings are given. load_two_noncritical is true only when the problem
            // has a second electric load.
            var result = new homer2utility
            {
                description = utility.Name,
                abbreviation = utility.Abbreviation,
                model = Sync(utility.Model),
                consider_systems_without_grid = utility.ConsiderSystemsWithoutGrid,
                optimization = Optimization(utility.OptimizationVariable, new OptimizationVariableContext { Year = context.Year }),
                interconnection_charge = V(utility.InterconnectionChargeSensitivity),
                standby_charge = V(utility.StandbyChargeSensitivity),
                sale_capacity = V(utility.SaleCapacitySensitivity),
                co2_emissions_factor = V(utility.EmissionsFactorCo2Sensitivity),
                co_emissions_factor = V(utility.EmissionsFactorCoSensitivity),
                uhc_emissions_factor = V(utility.EmissionsFactorUhcSensitivity),
                pm_emissions_factor = V(utility.EmissionsFactorPmSensitivity),
                so2_emissions_factor = V(utility.EmissionsFactorSo2Sensitivity),
                nox_emissions_factor = V(utility.EmissionsFactorNOxSensitivity),
                multiyear_cost_multiplier = utility.MultiyearCostMultiplier,
                has_interconnection_limit = settings?.HasInterconnectionLimit ?? false,
                load_two_noncritical = context.Problem?.ElectricLoad2 != null,
            };

            // With no outage settings, none of the outage fields are set and they keep their
            // defaults.
            if (outages != null)
            {
                // The step count falls back to 8760, the hours in a 365-day year, when any link in
                // the problem chain is null.
                var steps = context.Problem?.SimulationParameters?.SystemControl?.NumTimesteps ?? 8760;
                var multiday = outages.MultidayOutages;
                var reliability = outages.ReliabilityOutages;

                result.has_resilience_outages = multiday?.HasOutages ?? false;
                result.resilience_outages_disabled = context.ResilienceOutagesDisabled;
                // The start hour, duration and foresight are written only for multiday outages
                // that exist. resilience_outages_disabled is passed through as a flag either way.
                if (multiday != null && multiday.HasOutages)
                {
                    result.resilience_outages_start_hour = multiday.OutageStartHour(steps, randomSeed, context.Year);
                    // The duration is turned from days into hours, so 2 days becomes 48.
                    result.resilience_outages_duration_hours = V(multiday.DurationDays) * 24;
                    result.years_per_outage = V(multiday.YearsPerOutage);
                    result.has_resilience_foresight = multiday.DispatchHasForesight;
                }

                // Unlike resilience outages, reliability outages are left out entirely when the
                // context disables them. Both the simulation year and the context year are passed
                // to OutageTimeseries.
                if (reliability != null && reliability.HasOutages && !context.ReliabilityOutagesDisabled)
                {
                    result.reliability_outages = reliability.OutageTimeseries(steps, randomSeed, SimulationYear(context), context.Year);
                    result.has_reliability_foresight = reliability.DispatchHasForesight;
                }

                result.resilience_model = outages.HasOutages;
                result.generator_during_outage_only = outages.GeneratorDuringOutageOnly;
                result.maximum_capacity_shortage_percent = V(outages.MaximumCapacityShortagePercent);
                result.maximum_downtime_hours = V(outages.MaximumDowntimeHours);
                result.capacity_shortage_penalty = V(outages.CapacityShortagePenalty);
                result.downtime_penalty = V(outages.DowntimePenalty);
                // A disabled reserve is written as 0, whatever value is configured.
                result.battery_outage_reserve = outages.BatteryOutageReserveDisabled ? 0 : V(outages.BatteryOutageReserve);
            }

            // Each program gets the seed randomSeed + i. Programs with random dates therefore draw
            // different days, while a rerun with the same seed draws the same ones. A null
            // collection gives a null array.
            result.demand_response_programs = demandResponse?
                .Select((program, i) => Sync(program, randomSeed + i, SimulationYear(context)))
                .ToArray();

            return result;
        }

        /// <summary>
        /// A demand response program with its event start hours: on the listed dates, moved into
        /// the simulated year, or on as many distinct random days as the program asks for.
        /// </summary>
        private static homer2demandResponseProgram Sync(DemandResponseProgram program, int randomSeed, int year)
        {
            // The day count follows the simulated year, not the year of the listed dates.
            var daysInYear = DateTime.IsLeapYear(year) ? 366 : 365;
            IEnumerable<int> days;
            if (program.UseRandomDates)
            {
                var random = new Random(randomSeed);
                // The request is clamped to the range 0 to 365, so 400 becomes 365 and -3 becomes
                // 0.
                var count = Math.Max(0, Math.Min(program.RandomEventsPerYear, 365));
                // The day indices 0 to 364 are shuffled by random keys, the first count of them
                // are kept, and these are sorted. The chosen days are therefore distinct and
                // ascending.
                days = Enumerable.Range(0, 365).OrderBy(_ => random.Next()).Take(count).OrderBy(d => d).ToList();
            }
            else
            {
                // Each listed date keeps its month and day but is moved into the simulated year
                // and turned into a zero-based day of that year. February 29 is dropped unless
                // that year is a leap year. For example, March 1 with year 2024 has DayOfYear 61
                // and becomes 60. A null list gives no days.
                days = (program.EventDates ?? new ObservableCollection<DateTime>())
                    .Where(d => d.Month != 2 || d.Day != 29 || DateTime.IsLeapYear(year))
                    .Select(d => new DateTime(year, d.Month, d.Day).DayOfYear - 1)
                    .Where(d => d < daysInYear)
                    .OrderBy(d => d)
                    .ToList();
            }

            // Each start hour is the day times 24 plus the program's start hour. Day 60 with start
            // hour 14 gives 1454.
            return new homer2demandResponseProgram
            {
                name = program.Name,
                abbreviation = program.Abbreviation,
                bid_type = program.BidType.ToString(),
                demand_incentive = V(program.DemandIncentive),
                reduction_bid = V(program.ReductionBid),
                goal_bid = V(program.GoalBid),
                event_duration_hours = program.EventDurationHours,
                event_start_hours = days.Select(d => d * 24m + program.EventStartHour).ToArray(),
            };
        }

        /// <summary>
        /// The cases are tried in order, so a type that matches an earlier case never reaches a
        /// later one. A RealtimeUtilityModel that falls into the legacy case is renamed
        /// "legacy-realtime". Null maps to null, and any other model keeps only its name.
        /// </summary>
        private static utilityModel Sync(UtilityModel model)
        {
            switch (model)
            {
                // The tariff data is handed over as it is, without passing through V.
                case GenabilityUtilityModel genability:
                    return new genabilityModel
                    {
                        name = genability.Name,
                        tariff = genability.Tariff,
                        calendars = genability.Calendars,
                        seasons = genability.Seasons,
                        variableRates = genability.VariableRates,
                        variableLimitKeys = genability.VariableLimitKeys,
                        propertyKeys = genability.PropertyKeys,
                        lookbackTimeOfUseIds = genability.LookbackTimeOfUseIds,
                    };
                case SimpleUtilityModel simple:
                    return new simpleGridModel
                    {
                        name = simple.Name,
                        power_price = V(simple.PowerPriceSensitivity),
                        sellback_price = V(simple.SellbackPriceSensitivity),
                        net_metering = simple.NetMetering,
                        net_metering_period = simple.NetMeteringPeriod.ToString(),
                    };
                // The legacy model carries its own prohibitions and rate tables, built through the
                // same Rates and DemandRates helpers as the classic grid.
                case LegacyUtilityModel legacy:
                    return new legacyGridModel
                    {
                        name = legacy is RealtimeUtilityModel ? "legacy-realtime" : legacy.Name,
                        net_metering = legacy.NetMetering,
                        net_metering_period = legacy.NetMeteringPeriod.ToString(),
                        use_max_net_grid_purchases = legacy.UseMaxNetGridPurchaases,
                        max_net_grid_purchases = V(legacy.MaxNetGridPurchasesSensitivity),
                        use_prohibit_grid_from_charging_battery_above_price = legacy.UseProhibitGridFromChargingBatteryAbovePrice,
                        prohibit_grid_from_charging_battery_above_price = V(legacy.ProhibitGridFromChargingBatteryAbovePriceSensitivity),
                        use_prohibit_battery_charging_above_price = legacy.UseProhibitBatteryChargingAbovePrice,
                        prohibit_battery_charging_above_price = V(legacy.ProhibitBatteryChargingAbovePriceSensitivity),
                        use_prohibit_battery_discharging_below_price = legacy.UseProhibitBatteryDischargingBelowPrice,
                        prohibit_battery_discharging_below_price = V(legacy.ProhibitBatteryDischargingBelowPriceSensitivity),
                        use_prohibit_grid_sales_from_battery_below_sellback_rate = legacy.UseProhibitGridSalesFromBatteryBelowSellbackRate,
                        prohibit_grid_sales_from_battery_below_sellback_rate = V(legacy.ProhibitGridSalesFromBatteryBelowSellbackRateSensitivity),
                        use_prohibit_grid_sales_below_sellback_rate = legacy.UseProhibitGridSalesBelowSellbackRate,
                        prohibit_grid_sales_below_sellback_rate = V(legacy.ProhibitGridSalesBelowSellbackRateSensitivity),
                        rates = Rates(legacy.ConnectionRates, legacy.Schedule),
                        demand_rates = DemandRates(legacy.DemandRates, legacy.DemandSchedule),
                    };
                case null:
                    return null;
                default:
                    return new utilityModel { name = model.Name };
            }
        }

        #endregion

        #region Controller

        /// <summary>
        /// The controller of the run, with the dispatch settings of the system control and the
        /// logs the caller asked for.
        /// </summary>
        internal static homer2controller Sync(Controller controller, SystemControl control, Homer2XmlWriterContext context)
        {
            // The dispatch log is requested only when the caller asks for it and the controller
            // supports it. The peak shaving and EV charging logs follow the caller's flags alone.
            // Settings start empty and are filled below.
            var result = new homer2controller
            {
                name = controller.Name,
                abbreviation = controller.Abbreviation,
                optimization = Optimization(controller.OptimizationVariable, new OptimizationVariableContext { Year = context.Year }),
                generate_dispatch_log = context.GenerateDispatchLog && controller.SupportsDispatchLog,
                generate_peakshaving_log = context.GeneratePeakshavingLog,
                generate_ev_charging_log = context.GenerateEvChargingLog,
                settings = new Dictionary<string, string>(),
            };

            // These system control entries are written first, so the controller cases below can
            // replace them.
            if (control != null)
            {
                result.settings["minimization"] = control.MinimizationStrategy.ToString();
                result.settings["random_seed"] = Invariant(V(control.RandomSeed));
            }

            switch (controller)
            {
                case InternalController internalController:
                    result.kind = internalController.Strategy.ToString();
                    // The minimization key overwrites the one taken from the system control, so
                    // for an internal controller its own strategy is the one written.
                    result.settings["minimization"] = internalController.MinimizationStrategy.ToString();
                    result.settings["apply_setpoint_state_of_charge"] = Invariant(internalController.ApplySetpointSoc);
                    result.settings["setpoint_state_of_charge"] = Invariant(internalController.SetpointSoc);
                    result.settings["allow_parallel_generators"] = Invariant(internalController.AllowParallelGenerators);
                    result.settings["allow_undersized_generators"] = Invariant(internalController.AllowUndersizedGenerators);
                    result.settings["allow_diesel_off_operation"] = Invariant(internalController.AllowDieselOffOperation);
                    result.settings["allow_excess_electricity_to_serve_thermal_load"] = Invariant(internalController.AllowExcessElectricityToServeThermalLoad);
                    break;
                // External and Matlab controllers name a library found through ResolveLibrary and
                // pass their parameters along. Their settings keep only the system control
                // entries.
                case ExternalController external:
                    result.kind = "External";
                    result.library = ResolveLibrary(external, context);
                    result.library_search_path = external.LibrarySearchPath;
                    result.parameters = Sync(external.Parameters);
                    break;
                case MatlabController matlab:
                    result.kind = "Matlab";
                    result.library = ResolveLibrary(matlab, context);
                    result.library_search_path = matlab.LibrarySearchPath;
                    result.working_directory = matlab.WorkingDirectory;
                    result.parameters = Sync(matlab.Parameters);
                    break;
                // The optimal controller adds a single storage aggressiveness setting on top of
                // the system control entries.
                case OptimalController optimal:
                    result.kind = "Optimal";
                    result.settings["storage_aggressiveness"] = Invariant(optimal.StorageAggressiveness);
                    break;
                case PeakShavingController _:
                    result.kind = "PeakShaving";
                    break;
                // Any other controller is written under its runtime type name, with no extra
                // settings.
                default:
                    result.kind = controller.GetType().Name;
                    break;
            }

            return result;
        }

        #endregion
    }
}
