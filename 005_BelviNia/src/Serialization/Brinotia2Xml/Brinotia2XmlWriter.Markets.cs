/*
 * Maps each revenue stream (energy market, resource adequacy program, solar-storage PPA,
 * time-of-delivery contract, regulation market) to its schema object. Scalar inputs use the
 * current sensitivity case through V. Price series are sent either by a file name taken from, or
 * passed in from, the time-series cache, or inline through Inline when there is no name. Each
 * series carries a ShiftDays offset from its recorded year to SimulationYear. Multi-year
 * escalation comes from GetMultiplierForYear with the context's project year, and falls back to 1
 * when a stream has no multi-year data.
 */
using System;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.RevenueStreams;
using BelviNia.Model.RevenueStreams.Capacity;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.RevenueStreams.Energy;
using BelviNia.Model.RevenueStreams.Regulation;
using BelviNia.Serialization.Homer2Xml;

namespace BelviNia.Serialization.Brinotia2Xml
{
    /// <summary>
    /// Energy, capacity, contracted and regulation markets. Price series are passed as recorded,
    /// with the days they must be shifted by to line up their weekdays with the simulated year.
    /// </summary>
    public static partial class Brinotia2XmlWriter
    {
        /// <summary>
        /// A null capacity maps to null, so the schema field stays unset. Otherwise the contract
        /// mode enum is written by its name and the contracted percent by the first value of its
        /// sensitivity.
        /// </summary>
        private static homermlContractedComponentCapacity Sync(ContractedComponentCapacity capacity)
        {
            if (capacity == null)
            {
                return null;
            }

            return new homermlContractedComponentCapacity
            {
                mode = capacity.ContractMode.ToString(),
                contracted_percent = V(capacity.ContractedPercentSensitivity),
            };
        }

        /// <summary>
        /// With multi-year prices, the series valid for the year of the run is used, shared under
        /// the market's index and the series' index.
        /// </summary>
        public static homermlEnergyMarket Sync(EnergyMarket market, int index, Homer2XmlWriterContext context)
        {
            // The calendar year is computed once here and used only to shift the chosen price
            // series onto the simulated year's weekdays.
            var year = SimulationYear(context);
            // Starts from the market-level escalation, or 1. In the multi-year branch it is
            // multiplied again by the chosen series' own factor. For example, a market factor of
            // 1.1 and a series factor of 1.05 give 1.155.
            var multiplier = market.PriceMultiplierMultiYear?.GetMultiplierForYear(context.Year) ?? 1;
            var result = new homermlEnergyMarket
            {
                name = market.Name,
                maximum_storage_commitment = Sync(market.MaximumStorageCommitment),
                pv_allocation = Sync(market.PvAllocation),
                wind_allocation = Sync(market.WindAllocation),
                kind = market.MarketKindString,
            };

            string filename = null;
            // The multi-year branch needs the flag and a non-empty list of series. Otherwise the
            // single Price series and its PriceYear are written.
            if (market.UseMultiYearPrice && market.MultiYearPrice != null && market.MultiYearPrice.Count > 0)
            {
                // A run without a project year is treated as year 0 when indexing each series'
                // validity flags.
                var projectYear = context.Year ?? 0;
                // j starts at 0, so when no series marks the project year as valid the first
                // series is used.
                var j = 0;
                for (var k = 0; k < market.MultiYearPrice.Count; k++)
                {
                    var valid = market.MultiYearPrice[k].ProjectYearsValid;
                    // A project year beyond the end of a series' validity list counts as not
                    // valid, which keeps the index in range.
                    if (valid != null && projectYear < valid.Count && valid[projectYear].Valid)
                    {
                        j = k;
                        break;
                    }
                }

                var series = market.MultiYearPrice[j];
                // The cache key joins the series file name, the market index and the series index.
                // For file name X, market 2 and series 1 it is "X_2_1". A missing cache or key
                // leaves filename null, and the values then go inline.
                context.TimeSeriesFileNames?.TryGetValue($"{series.TimeSeriesFileName}_{index}_{j}", out filename);
                result.filename = filename;
                // Inline returns data only when filename is null. A cached series is therefore
                // referenced by name and not repeated.
                result.timeseries = Inline(filename, series.Values);
                result.shift_days = ShiftDays(series.DataYear, year);
                // Compounds the series factor onto the market factor taken above.
                multiplier *= series.MultiplierMultiYear?.GetMultiplierForYear(context.Year) ?? 1;
            }
            else
            {
                // The single-series key has no series index: "X_2" for file name X and market 2.
                context.TimeSeriesFileNames?.TryGetValue($"{market.TimeSeriesFileName}_{index}", out filename);
                result.filename = filename;
                result.timeseries = Inline(filename, market.Price);
                result.shift_days = ShiftDays(market.PriceYear, year);
            }

            // Assigned after both branches so that the series factor from the multi-year branch is
            // included.
            result.price_multiplier_multiyear = multiplier;
            return result;
        }

        /// <summary>
        /// A resource adequacy program with its events for the simulated year, drawn with the
        /// project's random seed.
        /// </summary>
        public static homermlResourceAdequacy Sync(ResourceAdequacy market, string filename, Homer2XmlWriterContext context)
        {
            // Events are drawn for the calendar year of the run, not the project-year index.
            var year = SimulationYear(context);
            var problem = context.Problem;
            var control = problem?.SimulationParameters?.SystemControl;
            // Adding 0.5 before the int cast rounds a non-negative seed to the nearest whole
            // number: 41.5 becomes 42 and 41.4 becomes 41. A missing seed becomes 0.
            var seed = (int)(V(control?.RandomSeed) + 0.5m);
            // Without system control the timestep is taken as 60 minutes. A 15-minute timestep
            // gives 0.25 hours.
            var timestepHours = (control?.TimestepInMinutes ?? 60) / 60m;
            // A Random built from the same seed yields the same sequence, so writing the same
            // problem again produces the same events.
            var events = market.CalculateEvents(new Random(seed), timestepHours, year, problem?.Locale);

            // Each capacity price is scaled by the first value of its sensitivity. Event starts
            // are measured from Jan 1 of the event's own year, so an event at Feb 1 00:00 starts
            // at hour 744. use_schedule is true only when the nullable flag is exactly true.
            return new homermlResourceAdequacy
            {
                name = market.Name,
                capacity_price = market.CapacityPrice?.Select(p => p * V(market.CapacityPriceSensitivity)).ToArray(),
                capacity_price_multiplier = V(market.CapacityPriceMultiplierSensitivity)
                                            * (market.CapacityPriceMultiYear?.GetMultiplierForYear(context.Year) ?? 1),
                energy_price_multiplier = market.EnergyPriceMultiYear?.GetMultiplierForYear(context.Year) ?? 1,
                allocated_storage_capacity = Sync(market.AllocatedStorageCapacity),
                maximum_event_duration = market.MaximumEventDuration,
                events = events?
                    .Select(e => new homermlResourceAdequacyEvent
                    {
                        duration_hours = e.DurationHours,
                        start_hour_of_year = (decimal)(e.DateTime - new DateTime(e.DateTime.Year, 1, 1)).TotalHours,
                    })
                    .ToArray(),
                use_schedule = market.UseScheduleForCapacityReserve == true,
                schedule = Schedule(market.Schedule),
                filename = filename,
                timeseries = Inline(filename, market.EnergyPrice),
                shift_days = ShiftDays(market.EnergyPriceYear, year),
            };
        }

        /// <summary>
        /// Returned through the contracted-revenue base type. Solar and storage escalation each
        /// default to 1. The price schedule and its rates are written whether or not a price series
        /// is used.
        /// </summary>
        public static homermlContractedRevenue Sync(SolarStoragePpa ppa, string filename, Homer2XmlWriterContext context)
        {
            var result = new homermlSolarStoragePpa
            {
                name = ppa.Name,
                abbreviation = ppa.Abbreviation,
                solar_multiyear_multiplier = ppa.SolarPpaPriceMultiYear?.GetMultiplierForYear(context.Year) ?? 1,
                contracted_pv_capacity = Sync(ppa.ContractedPvCapacity),
                contracted_wind_capacity = Sync(ppa.ContractedWindCapacity),
                storage_multiyear_multiplier = ppa.StoragePpaPriceMultiYear?.GetMultiplierForYear(context.Year) ?? 1,
                contracted_storage_capacity = Sync(ppa.ContractedStorageCapacity),
                storage_price_multiplier = ppa.StoragePriceMultiplier,
                price_schedule = Schedule(ppa.PriceSchedule),
                schedule_rates = ppa.ScheduleRates?
                    .Select(r => new homermlTodScheduleRate { name = r.Name, rate = r.Rate })
                    .ToArray(),
                uses_price_timeseries = ppa.UsesPriceTimeseries,
                compete_with_wholesale = ppa.CompeteWithWholesaleMarket,
            };

            // Only when the contract is priced by a series are the file name, inline data and
            // weekday shift set. The series written is SolarPpaPrice.
            if (ppa.UsesPriceTimeseries)
            {
                result.filename = filename;
                result.timeseries = Inline(filename, ppa.SolarPpaPrice);
                result.shift_days = ShiftDays(ppa.PriceYear, SimulationYear(context));
            }

            return result;
        }

        /// <summary>
        /// Daily export obligations are always mapped when present. The obligation series is added
        /// only when its flag is on and the series object exists. The price series is added only
        /// when the contract uses one.
        /// </summary>
        public static homermlTimeOfDelivery Sync(TimeOfDelivery tod, string filename, string exportObligationFilename,
            Homer2XmlWriterContext context)
        {
            var year = SimulationYear(context);
            var result = new homermlTimeOfDelivery
            {
                name = tod.Name,
                abbreviation = tod.Abbreviation,
                price_multiyear_multiplier = tod.TodPriceMultiYear?.GetMultiplierForYear(context.Year) ?? 1,
                uses_export_obligation_timeseries = tod.UsesExportObligationTimeseries,
                export_obligations = tod.DailyExportObligations?
                    .Select(SyncExportObligation)
                    .ToArray(),
                price_schedule = Schedule(tod.PriceSchedule),
                schedule_rates = tod.ScheduleRates?
                    .Select(r => new homermlTodScheduleRate { name = r.Name, rate = r.Rate })
                    .ToArray(),
                uses_price_timeseries = tod.UsesPriceTimeseries,
                storage_price_multiplier = tod.StoragePriceMultiplier,
            };

            // With a schedule-priced contract, filename, timeseries and shift_days stay unset.
            if (tod.UsesPriceTimeseries)
            {
                result.filename = filename;
                result.timeseries = Inline(filename, tod.PriceTimeseries);
                result.shift_days = ShiftDays(tod.PriceYear, year);
            }

            // Series always sets the file name it is given and goes inline only when that name is
            // null. Its shift comes from the obligation series' own recorded year.
            if (tod.UsesExportObligationTimeseries && tod.ExportObligationTimeseries != null)
            {
                result.export_obligation_timeseries = Series(exportObligationFilename,
                    tod.ExportObligationTimeseries.TimeSeriesData,
                    ShiftDays(tod.ExportObligationTimeseries.Year, year));
            }

            return result;
        }

        /// <summary>
        /// A daily export obligation: the period it applies to, as hours of the simulated year, the
        /// daily window and the energy owed, on the days of the week it holds (Sunday first).
        /// </summary>
        private static homermlTodExportObligation SyncExportObligation(ExportObligation obligation)
        {
            // Hour 0 of the given date, counted from Jan 1 with day-of-year starting at 1. Jan 2
            // gives 24. The time of day and the date's year are ignored.
            decimal HourOfYear(DateTime date)
            {
                var day = date.DayOfYear - 1;
                return day * 24m;
            }

            // Adding 24 to the end makes the end date count in full: an obligation from Jan 1 to
            // Jan 31 spans hours 0 to 744. The daily start keeps its fractional hours, so 13:30
            // gives 13.5.
            return new homermlTodExportObligation
            {
                period_start_hour = HourOfYear(obligation.StartDate),
                period_end_hour = HourOfYear(obligation.EndDate) + 24,
                daily_start_hour = (decimal)obligation.DailyStartTime.TimeOfDay.TotalHours,
                duration_hours = obligation.DurationHours,
                obligation_kwh = obligation.ObligationKwh,
                days_of_week = obligation.Days?.ToArray(),
            };
        }

        /// <summary>
        /// Each of the three price series is written only when its flag is on, and otherwise left
        /// null. Each is shifted from its own recorded year. Minimums, maximum commitments and
        /// throughput use the current sensitivity case.
        /// </summary>
        public static homermlRegulationMarket Sync(RegulationMarket market, string regUpFilename, string regDownFilename,
            string energyFilename, Homer2XmlWriterContext context)
        {
            var year = SimulationYear(context);
            return new homermlRegulationMarket
            {
                name = market.Name,
                abbreviation = market.Abbreviation,
                use_reg_up = market.UseRegUp,
                use_reg_down = market.UseRegDown,
                reg_up_price = market.UseRegUp ? Series(regUpFilename, market.RegUpPrice, ShiftDays(market.RegUpPriceYear, year)) : null,
                reg_down_price = market.UseRegDown ? Series(regDownFilename, market.RegDownPrice, ShiftDays(market.RegDownPriceYear, year)) : null,
                min_reg_up_price = V(market.MinRegUpPrice),
                min_reg_down_price = V(market.MinRegDownPrice),
                max_reg_up_commitment = V(market.MaxCommitmentRegUp),
                max_reg_down_commitment = V(market.MaxCommitmentRegDown),
                use_energy_price = market.UseEnergyPrice,
                energy_price = market.UseEnergyPrice ? Series(energyFilename, market.EnergyPrice, ShiftDays(market.EnergyPriceYear, year)) : null,
                throughput_percentage = V(market.ThroughputPercentage),
            };
        }
    }
}
