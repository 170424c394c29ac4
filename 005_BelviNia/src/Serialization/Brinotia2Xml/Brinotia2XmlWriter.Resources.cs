/*
 * Turns the site's locale, fuels, natural resources, loads and EV chargers into schema objects.
 * Most resource overloads follow one pattern: imported data goes by its cached file name, or
 * inline when no name was given, while monthly averages and the scaled annual average are written
 * as well. Loads build their payload through LoadData. Both charger kinds start from the shared
 * EvCharger fields before adding a charging-power series or a list of sessions. Year-dependent
 * values such as daylight saving hours and charging sessions use SimulationYear, and random draws
 * use the project seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Resources;
using BelviNia.Serialization.Homer2Xml;

namespace BelviNia.Serialization.Brinotia2Xml
{
    /// <summary>
    /// Locale, fuels, resources, loads and EV chargers.
    /// </summary>
    public static partial class Brinotia2XmlWriter
    {
        #region Locale and fuel

        /// <summary>
        /// Latitude and longitude are written as hemisphere letter, whole degrees and minutes
        /// rounded to an integer. Math.Round uses banker's rounding by default, so 30.5 becomes 30
        /// and 31.5 becomes 32. Daylight saving start and end hours are worked out by the locale
        /// for the simulated year, because they move from year to year.
        /// </summary>
        public static homermlLocale Sync(Locale locale, Homer2XmlWriterContext context)
        {
            var dst = locale.GetDaylightSavingTimeInfo(SimulationYear(context));
            return new homermlLocale
            {
                latitude = new homermlLocaleMetric
                {
                    hemisphere = locale.Latitude.IsNorth ? "N" : "S",
                    degrees = locale.Latitude.Degrees,
                    minutes = (int)Math.Round(locale.Latitude.Minutes),
                },
                longitude = new homermlLocaleMetric
                {
                    hemisphere = locale.Longitude.IsEast ? "E" : "W",
                    degrees = locale.Longitude.Degrees,
                    minutes = (int)Math.Round(locale.Longitude.Minutes),
                },
                time_zone = locale.TimeZone,
                has_daylight_saving_time = dst.HasDaylightSavingTime,
                daylight_saving_time_start_hour = dst.StartHour,
                daylight_saving_time_end_hour = dst.EndHour,
            };
        }

        /// <summary>
        /// The consumption limit is written only when the fuel's limit flag is set, and otherwise
        /// left null. Fuel properties are built from the fuel object itself.
        /// </summary>
        public static homermlFuel Sync(Fuel fuel)
        {
            return new homermlFuel
            {
                fuel_properties = new fuel_properties_type(fuel),
                price = V(fuel.FuelCostSensitivity),
                use_consumption_limit = fuel.LimitQuantity,
                consumption_limit = fuel.LimitQuantity ? V(fuel.QuantityAvailableSensitivity) : null,
            };
        }

        #endregion

        #region Resources

        /// <summary>
        /// File name and inline data apply only to imported data. Inline also needs the name to be
        /// null, so imported data without a cached name goes inline. Monthly averages are written
        /// in either case.
        /// </summary>
        public static homermlSolar_resource Sync(Solar solar, string filename) =>
            new homermlSolar_resource
            {
                filename = solar.IsTimeSeriesData ? filename : null,
                timeseries = solar.IsTimeSeriesData ? Inline(filename, solar.TimeSeriesData) : null,
                monthly = ToDecimals(solar.MonthlyAverage),
                scaled_annual_average = solar.ScaledAnnualAverage,
            };

        /// <summary>
        /// The direct-normal resource is written with the same schema type and fields as the global
        /// solar resource.
        /// </summary>
        public static homermlSolar_resource Sync(SolarDni solar, string filename) =>
            new homermlSolar_resource
            {
                filename = solar.IsTimeSeriesData ? filename : null,
                timeseries = solar.IsTimeSeriesData ? Inline(filename, solar.TimeSeriesData) : null,
                monthly = ToDecimals(solar.MonthlyAverage),
                scaled_annual_average = solar.ScaledAnnualAverage,
            };

        /// <summary>
        /// Unlike the other resources, hydrokinetic monthly averages are written as floats, not
        /// decimals.
        /// </summary>
        public static homer2hydrokinetic_resource Sync(HydrokineticResource resource, string filename) =>
            new homer2hydrokinetic_resource
            {
                filename = resource.IsTimeSeriesData ? filename : null,
                timeseries = resource.IsTimeSeriesData ? Inline(filename, resource.TimeSeriesData) : null,
                monthly = resource.MonthlyAverage?.Select(x => (float)x).ToArray(),
                scaled_annual_average = resource.ScaledAnnualAverage,
            };

        public static homermlTemperature Sync(Temperature temperature, string filename) =>
            new homermlTemperature
            {
                filename = temperature.IsTimeSeriesData ? filename : null,
                timeseries = temperature.IsTimeSeriesData ? Inline(filename, temperature.TimeSeriesData) : null,
                monthly = ToDecimals(temperature.MonthlyAverage),
                scaled_annual_average = temperature.ScaledAnnualAverage,
            };

        /// <summary>
        /// use_power_law_exponent is the inverse of the logarithmic-profile flag. Both the
        /// roughness length and the exponent are written in every case, and the flag selects which
        /// one applies.
        /// </summary>
        public static homermlWind_resource Sync(Wind wind, string filename) =>
            new homermlWind_resource
            {
                monthly = new homermlWind_resourceDataMonthly
                {
                    monthly_average_wind_speed = ToDecimals(wind.MonthlyAverage),
                    weibull_k = wind.WeibullK,
                    autocorrelation_factor = wind.AutocorrelationFactor,
                    diurnal_pattern_strength = wind.DiurnalPatternStrength,
                    hour_of_peak_windspeed = wind.HourOfPeakWindspeed,
                },
                filename = wind.IsTimeSeriesData ? filename : null,
                timeseries = wind.IsTimeSeriesData ? Inline(filename, wind.TimeSeriesData) : null,
                scaled_annual_average = wind.ScaledAnnualAverage,
                altitude = wind.Altitude,
                anemometer_height = wind.AnemometerHeight,
                use_power_law_exponent = !wind.IsWindSpeedProfileLogarithmic,
                surface_roughness_length = V(wind.SurfaceRoughnessLengthSensitivity),
                power_law_exponent = V(wind.PowerLawExponentSensitivity),
            };

        /// <summary>
        /// Written the same way as the other resources, plus the residual flow from its current
        /// sensitivity case.
        /// </summary>
        public static homermlHydro_resource Sync(Water water, string filename) =>
            new homermlHydro_resource
            {
                filename = water.IsTimeSeriesData ? filename : null,
                timeseries = water.IsTimeSeriesData ? Inline(filename, water.TimeSeriesData) : null,
                monthly = ToDecimals(water.MonthlyAverage),
                scaled_annual_average = water.ScaledAnnualAverage,
                residual_flow = V(water.ResidualFlowSensitivity),
            };

        /// <summary>
        /// Written the same way as the other resources, plus the price, carbon content,
        /// gasification ratio and gas heating value, each from its current sensitivity case.
        /// </summary>
        public static homermlBiomass_resource Sync(Biomass biomass, string filename) =>
            new homermlBiomass_resource
            {
                filename = biomass.IsTimeSeriesData ? filename : null,
                timeseries = biomass.IsTimeSeriesData ? Inline(filename, biomass.TimeSeriesData) : null,
                monthly = ToDecimals(biomass.MonthlyAverage),
                scaled_annual_average = biomass.ScaledAnnualAverage,
                average_price = V(biomass.AveragePriceSensitivity),
                carbon_content = V(biomass.CarbonContentSensitivity),
                gasification_ratio = V(biomass.GasificationRatioSensitivity),
                biogas_lower_heating_value = V(biomass.BiogasLowerHeatingValueSensitivity),
            };

        /// <summary>
        /// A custom resource is only usable with imported data; one without any is not written,
        /// and null is returned.
        /// </summary>
        public static homer2custom_resource Sync(CustomResource resource, string filename)
        {
            // Returns null when the import flag is off, the data is missing or the list is empty,
            // so a callers' output can hold null entries.
            if (!resource.IsTimeSeriesData || resource.TimeSeriesData == null || resource.TimeSeriesData.Count == 0)
            {
                return null;
            }

            return new homer2custom_resource
            {
                name = resource.Name,
                resource_type = resource.ResourceType,
                units = resource.Units,
                filename = filename,
                timeseries = Inline(filename, resource.TimeSeriesData),
                monthly = ToDecimals(resource.MonthlyAverage),
                scaled_annual_average = resource.ScaledAnnualAverage,
            };
        }

        #endregion

        #region Loads

        /// <summary>
        /// An electric or thermal load. Imported data is passed as the shared series; a synthetic
        /// load is passed with its daily profiles and the series generated from them.
        /// </summary>
        public static homerml_load Sync(TimeSeriesLoad load, string filename, Homer2XmlWriterContext context)
        {
            // Any load that is not Electric, such as a thermal load, is written as AC. An electric
            // load uses its own IsAc flag.
            var result = new homerml_load
            {
                data = LoadData(load, filename, CurrentType(!(load is Electric electric) || electric.IsAc)),
                scaled_annual_average = V(load.ScaledAnnualAverageSensitivity),
            };

            // Efficiency analysis and criticality exist only on electric loads. Thermal loads
            // leave these fields unset.
            if (load is Electric e)
            {
                result.perform_efficiency_analysis = e.ConsiderEfficiency;
                result.efficiency_multiplier = e.EfficiencyMultiplier;
                result.efficiency_cost = e.EfficiencyCapitalCost;
                result.efficiency_lifetime = e.EfficiencyLifetime;
                result.noncritical = e.NonCritical;
            }

            return result;
        }

        /// <summary>
        /// Hydrogen loads carry no current type, so null is passed for it. Unmet-load limits,
        /// penalty and electricity value come from their current sensitivity cases.
        /// </summary>
        public static homermlHydrogen_load SyncHydrogen(Hydrogen load, string filename, Homer2XmlWriterContext context)
        {
            return new homermlHydrogen_load
            {
                data = LoadData(load, filename, null),
                scaled_annual_average = V(load.ScaledAnnualAverageSensitivity),
                max_unmet_hydrogen_load = V(load.MaximumUnmetLoadSensitivity),
                unmet_hydrogen_load_penalty = V(load.UnmetLoadPenaltySensitivity),
                value_of_electricity = V(load.ValueOfElectricitySensitivity),
            };
        }

        /// <summary>
        /// Shared by electric, thermal and hydrogen loads. The label and current type are set
        /// before the data checks, so they are written even when the load has no data.
        /// </summary>
        private static homerml_loadData LoadData(TimeSeriesLoad load, string filename, string currentType)
        {
            var data = load.Data;
            var result = new homerml_loadData
            {
                label = load.Name,
                current_type = currentType,
            };

            // With no data object, only the label and current type go out.
            if (data == null)
            {
                return result;
            }

            // Imported loads are referenced by the cached file name and go inline only when that
            // name is null.
            if (load.IsTimeSeriesData)
            {
                result.filename = filename;
                result.timeseries = Inline(filename, data.TimeSeries);
            }
            else
            {
                // Loads that are not imported never use a file name, so their series always goes
                // inline when it is non-empty. Synthetic loads also send the weekday and weekend
                // profiles and the noise levels that the series was generated from.
                result.timeseries = Inline(null, data.TimeSeries);
                if (data.IsSynthetic)
                {
                    result.monthly = new homerml_loadDataMonthly
                    {
                        weekdays = ToDecimals(data.Weekdays),
                        weekends = ToDecimals(data.Weekends),
                        daily_noise = data.DailyNoise,
                        hourly_noise = data.TimestepNoise,
                    };
                }
            }

            return result;
        }

        /// <summary>
        /// Monthly loads are written as already-scaled values. Storage capacity, peak load and
        /// minimum load ratio use their current sensitivity cases.
        /// </summary>
        public static homermlDeferrable_load SyncDeferrable(DeferrableClassic load)
        {
            return new homermlDeferrable_load
            {
                label = load.Name,
                current_type = CurrentType(load.IsAc),
                monthly_average_load = load.ScaledMonthlyLoads.ToArray(),
                scaled_annual_average = V(load.ScaledAnnualAverageSensitivity),
                storage_capacity = V(load.StorageCapacitySensitivity),
                peak_load = V(load.PeakLoadSensitivity),
                min_load_ratio = V(load.MinimumLoadRatioSensitivity),
            };
        }

        #endregion

        #region EV chargers

        /// <summary>
        /// A fast charger is passed as its charging power series, shared under the index of its
        /// daily charge sessions value among those of the calculated problem.
        /// </summary>
        public static homer2evCharger Sync(FastCharger charger, int index, Homer2XmlWriterContext context)
        {
            // Shared fields first, then the queueing option, which applies only to fast chargers.
            var result = EvCharger(charger, index, context, "fast");
            result.queue_when_full = charger.QueueWhenFull;

            // The daily sessions value of the current case.
            var sessions = V(charger.ScaledAverageDailyCharges);
            // Finds the position of that value among the values of the charger at the same index
            // in the problem. With values [10, 20, 30] and a case of 20, j is 1 and the key ends
            // in "_index_1". j is -1 when there is no such charger, it is not a fast charger, or
            // the value is absent.
            var original = context.Problem?.EvChargers?.ElementAtOrDefault(index) as FastCharger;
            var j = original?.ScaledAverageDailyCharges?.IndexOf(sessions) ?? -1;
            string filename = null;
            if (j >= 0)
            {
                context.TimeSeriesFileNames?.TryGetValue($"{FastCharger.TimeseriesFileName}_{index}_{j}", out filename);
            }

            result.filename = filename;
            // No cached series: the charging-power series is generated here from the charger, the
            // sessions value and system control, and written inline.
            if (filename == null)
            {
                var series = new FastChargerTimeseriesInfo(charger, sessions, context.Problem?.SimulationParameters?.SystemControl);
                result.timeseries = Inline(null, series.TimeSeriesData);
            }

            return result;
        }

        /// <summary>
        /// A deferrable charger is passed as its charging sessions for the simulated year.
        /// </summary>
        public static homer2evCharger Sync(DeferrableCharger charger, int index, Homer2XmlWriterContext context)
        {
            // Sessions use the same rounded project seed as resource adequacy events, so the same
            // inputs give the same sessions.
            var result = EvCharger(charger, index, context, "deferrable");
            var year = SimulationYear(context);
            var control = context.Problem?.SimulationParameters?.SystemControl;
            var seed = (int)(V(control?.RandomSeed) + 0.5m);
            // Session starts are minutes from Jan 1 of the simulated year, so a session at Jan 2
            // 06:00 starts at minute 1800. A session that is not a DeferrableChargingSession is
            // written with 0 required kWh.
            var yearStart = new DateTime(year, 1, 1);

            result.sessions = charger.GetChargingSessions(V(charger.ScaledAverageDailyCharges), year, seed)?
                .Select(s => new homer2evChargingSession
                {
                    vehicle_name = s.VehicleName,
                    start_minute = (decimal)(s.StartDateTime - yearStart).TotalMinutes,
                    duration_minutes = (decimal)s.Duration.TotalMinutes,
                    required_kwh = (s as DeferrableChargingSession)?.RequiredKwh ?? 0,
                    max_power = s.MaxPower,
                })
                .ToArray();

            return result;
        }

        /// <summary>
        /// Fields common to both charger kinds. The kind string tells the engine which payload to
        /// expect, and index ties the entry back to its position in the problem.
        /// </summary>
        private static homer2evCharger EvCharger(EvCharger charger, int index, Homer2XmlWriterContext context, string kind) =>
            new homer2evCharger
            {
                name = charger.Name,
                abbreviation = charger.Abbreviation,
                kind = kind,
                index = index,
                plug_quantity = charger.PlugQuantity,
                max_power_per_plug = charger.MaxPowerPerPlug,
                scaled_average_daily_charges = V(charger.ScaledAverageDailyCharges),
                charging_price = V(charger.ChargingPrice),
                charging_price_multiyear = charger.ChargingPriceFactorMultiYear?.GetMultiplierForYear(context.Year) ?? 1,
            };

        #endregion
    }
}
