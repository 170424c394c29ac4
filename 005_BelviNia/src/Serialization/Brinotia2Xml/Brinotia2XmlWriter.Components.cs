/*
 * Builds the engine's XML input objects for each kind of component, with one Sync overload per
 * component type that copies names, abbreviations and settings into a new schema object. Most
 * overloads build their search space through the shared Optimization helper, passing the
 * component, its size choices, its lifetime and a lifetime unit. Storage, PV, dedicated converters
 * and custom components instead go through an OptimizationVariableContext carrying the context's
 * year. Nested parts are built by inner overloads: a storage calls the energy-model,
 * dedicated-converter and maintenance overloads, and a PV builds its own converter block. Optional
 * parts are set to null when absent or disabled.
 */
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.HOMER2XML;
using BelviNia.Serialization.Homer2Xml;

namespace BelviNia.Serialization.Brinotia2Xml
{
    /// <summary>
    /// Sources, storage and the other components.
    /// </summary>
    public static partial class Brinotia2XmlWriter
    {
        #region Converter, hydro, boiler, hydrogen

        /// <summary>
        /// The converter's capacity choices and a lifetime measured in years form the search space.
        /// The other fields copy the efficiency and rectifier settings and the flag for running the
        /// inverter in parallel with a generator.
        /// </summary>
        public static homermlConverter Sync(Converter converter, Homer2XmlWriterContext context)
        {
            return new homermlConverter
            {
                description = converter.Name,
                abbreviation = converter.Abbreviation,
                optimization = Optimization(converter, converter.CapacityOptimization, converter.LifetimeSensitivity, "years", context),
                inverter_efficiency = V(converter.InverterEfficiencySensitivity),
                able_to_parallel = converter.IsInverterAbleToParallelWithGenerator,
                relative_rectifier_capacity = V(converter.RelativeRectifierCapacitySensitivity),
                rectifier_efficiency = V(converter.RectifierEfficiencySensitivity),
            };
        }

        /// <summary>
        /// The hydro turbine is either in the system or not; its size follows from the resource,
        /// so its cost table holds the one system cost.
        /// </summary>
        public static homermlHydro Sync(Hydroelectric hydro, Homer2XmlWriterContext context)
        {
            // With ConsiderSystemsWithoutHydro set, the quantity table holds 0 and 1, so designs
            // with and without the turbine are both in the search space. Otherwise only 1 is
            // allowed and every design includes it.
            var quantities = hydro.ConsiderSystemsWithoutHydro ? new Variable<int> { 0, 1 } : new Variable<int> { 1 };
            var optimization = new optimization_search_space
            {
                name = hydro.Name,
                optimization_table = new optimization_table_int(quantities, false),
                cost_table = CostTable(hydro.Name,
                    new[]
                    {
                        new Model.Optimization.Cost
                        {
                            // The single cost row is priced at quantity 1, matching the only
                            // non-zero entry of the quantity table. Capital, replacement and O&M
                            // come from the hydro's sensitivities, and the lifetime in years goes
                            // to CostTable.
                            Quantity = 1,
                            Initial = V(hydro.CapitalCostSensitivity),
                            Replacement = V(hydro.ReplacementCostSensitivity),
                            Operating = V(hydro.OmCostSensitivity),
                        }
                    },
                    hydro, hydro.LifetimeSensitivity, "years", context),
            };

            // Head, flow rates, efficiency and pipe head loss are copied per sensitivity, and the
            // component's AC or DC side is mapped by CurrentType.
            return new homermlHydro
            {
                description = hydro.Name,
                abbreviation = hydro.Abbreviation,
                optimization = optimization,
                current_type = CurrentType(hydro.IsAc),
                available_head = V(hydro.AvailableHeadSensitivity),
                design_flow_rate = V(hydro.DesignFlowRateSensitivity),
                minimum_flow_rate = V(hydro.MinimumFlowRateSensitivity),
                maximum_flow_rate = V(hydro.MaximumFlowRateSensitivity),
                efficiency = V(hydro.EfficiencySensitivity),
                pipe_head_loss = V(hydro.PipeHeadLossSensitivity),
            };
        }

        /// <summary>
        /// Takes no context and writes no optimization, so the boiler has no size choices or costs
        /// here. The fuel name comes from the linked fuel resource, falling back to the stored
        /// ResourceName when none is linked. Emission factors are copied directly.
        /// </summary>
        public static homermlBoiler Sync(Boiler boiler)
        {
            return new homermlBoiler
            {
                description = boiler.Name,
                abbreviation = boiler.Abbreviation,
                fuel = boiler.FuelResource?.Name ?? boiler.ResourceName,
                efficiency = V(boiler.EfficiencySensitivity),
                co_emissions_factor = boiler.EmissionsFactorCo,
                uhc_emissions_factor = boiler.EmissionsFactorUhc,
                pm_emissions_factor = boiler.EmissionsFactorPm,
                emissions_sulfur_pm_ratio = boiler.EmissionsSulfurPmRatio,
                nox_emissions_factor = boiler.EmissionsFactorNOx,
            };
        }

        /// <summary>
        /// As with the converter, the search space uses capacity choices and a lifetime in years.
        /// The efficiency table is written only when one exists, but use_efficiency_table is copied
        /// separately, so the flag can be true with no table attached.
        /// </summary>
        public static homermlElectrolyzer Sync(Electrolyzer electrolyzer, Homer2XmlWriterContext context)
        {
            return new homermlElectrolyzer
            {
                description = electrolyzer.Name,
                abbreviation = electrolyzer.Abbreviation,
                optimization = Optimization(electrolyzer, electrolyzer.CapacityOptimization, electrolyzer.LifetimeSensitivity, "years", context),
                current_type = CurrentType(electrolyzer.IsAc),
                efficiency = V(electrolyzer.EfficiencySensitivity),
                minimum_load_ratio = V(electrolyzer.MinimumLoadRatioSensitivity),
                time_period_schedule = Schedule(electrolyzer.Schedule),
                use_efficiency_table = electrolyzer.HasEfficiencyTable,
                efficiency_table = electrolyzer.EfficiencyTable?
                    .Select(e => new efficiencyTableEntry { input_percentage = e.InputPercentage, efficiency = e.Efficiency })
                    .ToArray(),
            };
        }

        /// <summary>
        /// The fuel name is resolved as for the boiler: the linked resource's name first, then
        /// ResourceName. Delivery cost is copied per sensitivity alongside efficiency.
        /// </summary>
        public static homermlReformer Sync(Reformer reformer, Homer2XmlWriterContext context)
        {
            return new homermlReformer
            {
                description = reformer.Name,
                abbreviation = reformer.Abbreviation,
                optimization = Optimization(reformer, reformer.CapacityOptimization, reformer.LifetimeSensitivity, "years", context),
                fuel = reformer.FuelResource?.Name ?? reformer.ResourceName,
                efficiency = V(reformer.EfficiencySensitivity),
                delivery_cost = V(reformer.DeliveryCostSensitivity),
            };
        }

        /// <summary>
        /// Tank capacity choices and a lifetime in years form the search space. Both the absolute
        /// and the relative initial levels are written, whichever one UseAbsoluteTankLevel selects.
        /// </summary>
        public static homermlHydrogen_tank Sync(HydrogenTank tank, Homer2XmlWriterContext context)
        {
            return new homermlHydrogen_tank
            {
                description = tank.Name,
                abbreviation = tank.Abbreviation,
                optimization = Optimization(tank, tank.CapacityOptimization, tank.LifetimeSensitivity, "years", context),
                use_absolute_initial_tank_level = tank.UseAbsoluteTankLevel,
                absolute_initial_tank_level = V(tank.AbsoluteTankLevelSensitivity),
                relative_initial_tank_level = V(tank.RelativeTankLevelSensitivity),
                constrain_final_tank_level = tank.YearEndExceedInitial,
            };
        }

        #endregion

        #region Storage

        /// <summary>
        /// A flywheel storage written the old way, as a flywheel component.
        /// </summary>
        public static homermlFlywheel SyncOldFlywheel(Storage store, Homer2XmlWriterContext context)
        {
            // The model is cast with as, so a storage whose model is not a FlywheelEnergyModel
            // yields null here, and both power fields below fall back to 0.
            var model = store.Model as FlywheelEnergyModel;
            // The context carries the storage, the year and whether augmentation is used, for
            // building the search space.
            var ovc = new OptimizationVariableContext(store, context.Year, store.UseAugmentation);
            // Only the first optimization variable is used in this flywheel layout.
            // charge_discharge_capacity is taken from the model's operating reserve, and both
            // power figures are cast to float.
            return new homermlFlywheel
            {
                description = store.Name,
                abbreviation = store.Abbreviation,
                optimization = Optimization(store.OptimizationVariables?.FirstOrDefault(), ovc),
                current_type = CurrentType(store.IsAc),
                charge_discharge_capacity = (float)(model == null ? 0 : V(model.OperatingReserve)),
                parasitic_load = (float)(model == null ? 0 : V(model.ParasiticLoad)),
            };
        }

        /// <summary>
        /// Builds the current storage layout. Unlike the flywheel form, every optimization variable
        /// becomes its own entry, and a null variable list gives a null array.
        /// </summary>
        public static homermlStorage Sync(Storage store, Homer2XmlWriterContext context, int number)
        {
            // One context instance is shared by all variable conversions of this storage, carrying
            // its year and augmentation setting.
            var ovc = new OptimizationVariableContext(store, context.Year, store.UseAugmentation);
            // The energy model, dedicated converter and maintenance schedule are delegated to
            // their own overloads. The energy-model overload returns null for a model type it does
            // not handle, and the converter overload returns null when no converter is used.
            return new homermlStorage
            {
                name = store.Name,
                abbreviation = store.Abbreviation,
                current_type = CurrentType(store.IsAc),
                optimizations = store.OptimizationVariables?
                    .Select(ov => (optimizationVariable)Optimization(ov, ovc))
                    .ToArray(),
                model = Sync(store.Model),
                dedicated_converter = Sync(store.DedicatedConverter, context),
                maintenance_schedule = Sync(store.Maintenance),
                enforce_minimum_lifetime = store.ApplyMinimumLifetime,
                minimum_lifetime = V(store.MinimumLifetime),
                use_cycle_limit_per_day = store.UseCycleLimitPerDay,
                optimize_cycle_limit_per_day = store.OptimizeCycleLimitPerDay,
                cycle_limit_per_day = V(store.CycleLimitPerDaySensitivity),
            };
        }

        /// <summary>
        /// Picks the schema model by the runtime type of the energy model and tags each with a
        /// fixed name, except custom models, which use their own name.
        /// </summary>
        private static energyModel Sync(EnergyModel model)
        {
            // Cases are tested in order and the first matching type wins, so a model type derived
            // from one listed here must appear before its base to get its own mapping.
            switch (model)
            {
                // For the idealized model, capacity, voltage and efficiency are copied directly
                // while the state-of-charge limits pass through V. Each current or rate limit has
                // a flag saying whether it applies.
                case IdealizedEnergyModel idealized:
                    return new idealizedModel
                    {
                        name = "idealized",
                        nominal_capacity = idealized.NominalCapacity,
                        nominal_voltage = idealized.NominalVoltage,
                        roundtrip_efficiency = idealized.RoundTripEfficiency,
                        min_state_of_charge = V(idealized.MinimumStateOfCharge),
                        initial_state_of_charge = V(idealized.InitialStateOfCharge),
                        use_max_charge_current = idealized.ApplyMaximumChargeCurrent,
                        use_max_charge_rate = idealized.ApplyMaximumChargeRate,
                        use_max_discharge_current = idealized.ApplyMaximumDischargeCurrent,
                        max_charge_rate = idealized.MaximumChargeRate,
                        max_charge_current = idealized.MaximumChargeCurrent,
                        max_discharge_current = idealized.MaximumDischargeCurrent,
                    };
                // The kinetic model adds maximum capacity, capacity ratio and rate constant to the
                // same charge limits and state-of-charge fields as the idealized model.
                case KineticEnergyModel kinetic:
                    return new kineticModel
                    {
                        name = "kinetic",
                        maximum_capacity = kinetic.MaximumCapacity,
                        nominal_voltage = kinetic.NominalVoltage,
                        capacity_ratio = kinetic.CapacityRatio,
                        rate_constant = kinetic.RateConstant,
                        roundtrip_efficiency = kinetic.RoundTripEfficiency,
                        min_state_of_charge = V(kinetic.MinimumStateOfCharge),
                        initial_state_of_charge = V(kinetic.InitialStateOfCharge),
                        use_max_charge_current = kinetic.ApplyMaximumChargeCurrent,
                        use_max_charge_rate = kinetic.ApplyMaximumChargeRate,
                        use_max_discharge_current = kinetic.ApplyMaximumDischargeCurrent,
                        max_charge_rate = kinetic.MaximumChargeRate,
                        max_charge_current = kinetic.MaximumChargeCurrent,
                        max_discharge_current = kinetic.MaximumDischargeCurrent,
                    };
                // The modified KiBaM copies the circuit, KiBaM, cycle-life, temperature and
                // Arrhenius coefficients directly. Degradation limit, thermal terms,
                // state-of-charge limits, fixed temperature and other losses are copied per
                // sensitivity.
                case ModifiedKibamEnergyModel kibam:
                    return new modifiedKibamModel
                    {
                        name = "modified_kibam",
                        circuit_r0 = kibam.R0,
                        circuit_v0 = kibam.V0,
                        kibam_q = kibam.Q,
                        kibam_c = kibam.C,
                        kibam_k = kibam.K,
                        cycle_life_a = kibam.CycleLifeA,
                        cycle_life_beta = kibam.CycleLifeBeta,
                        temp_d0 = kibam.CapacityTemperatureD0,
                        temp_d1 = kibam.CapacityTemperatureD1,
                        temp_d2 = kibam.CapacityTemperatureD2,
                        arrhenius_d = kibam.ArrheniusDegredationD,
                        arrhenius_b = kibam.ArrheniusDegredationB,
                        apply_maximum_charge_current = kibam.ApplyMaximumChargeCurrent,
                        maximum_charge_current = kibam.MaximumChargeCurrent,
                        apply_maximum_charge_rate = kibam.ApplyMaximumChargeRate,
                        maximum_charge_rate = kibam.MaximumChargeRate,
                        apply_maximum_discharge_current = kibam.ApplyMaximumDischargeCurrent,
                        maximum_discharge_current = kibam.MaximumDischargeCurrent,
                        mass = kibam.Mass,
                        percent_degredation_at_end_of_life = V(kibam.CapacityDegradationLimit),
                        thermal_c_specific = V(kibam.ThermalCSpecific),
                        thermal_h = V(kibam.ThermalH),
                        minimum_soc_percent = V(kibam.MinimumStateOfCharge),
                        initial_soc_percent = V(kibam.InitialStateOfCharge),
                        maximum_temperature = kibam.MaximumOperatingTemperature,
                        minimum_temperature = kibam.MinimumOperatingTemperature,
                        use_fixed_temperature = kibam.UseFixedTemperature,
                        fixed_temperature = V(kibam.FixedTemperature),
                        other_losses = V(kibam.OtherLosses),
                        estimated_throughput = kibam.EstimatedThroughputKwh,
                        additive_end_of_life_calculation = kibam.AdditiveEndOfLifeCalculation,
                        degradation_uses_nominal_soc = kibam.DegradationUsesNominalSoc,
                    };
                // A custom model keeps its own name and writes its parameter collection through
                // the parameters overload.
                case CustomEnergyModel custom:
                    return new customModel
                    {
                        name = custom.Name,
                        custom_sensitivity = V(custom.CustomSensitivity),
                        parameters = Sync(custom.Parameters),
                    };
                // The flywheel model writes only parasitic load, operating reserve and the two
                // state-of-charge values.
                case FlywheelEnergyModel flywheel:
                    return new flywheelModel
                    {
                        name = "flywheel",
                        parasitic_load = V(flywheel.ParasiticLoad),
                        operating_reserve = V(flywheel.OperatingReserve),
                        min_state_of_charge = V(flywheel.MinimumStateOfCharge),
                        initial_state_of_charge = V(flywheel.InitialStateOfCharge),
                    };
                // A null model or a type not listed above lands here and gives a null model
                // element.
                default:
                    return null;
            }
        }

        /// <summary>
        /// The dedicated converter of a storage or custom component. A converter that is not used
        /// is left out.
        /// </summary>
        internal static homer2dc Sync(DedicatedConverter converter, Homer2XmlWriterContext context)
        {
            // A null converter and one with UseDedicatedConverter off are treated alike, so
            // use_dedicated_converter is true in every element this method builds.
            if (converter == null || !converter.UseDedicatedConverter)
            {
                return null;
            }

            // context?.Year lets this run with a null context, leaving the year unset. Only the
            // converter's own optimization variable is used, and its efficiency table is mapped
            // row by row when present.
            return new homer2dc
            {
                description = converter.Name,
                abbreviation = converter.Abbreviation,
                use_dedicated_converter = converter.UseDedicatedConverter,
                optimization = Optimization(converter.OptimizationVariable, new OptimizationVariableContext { Year = context?.Year }),
                inverter_efficiency = V(converter.InverterEfficiencySensitivity),
                rectifier_efficiency = V(converter.RectifierEfficiencySensitivity),
                relative_rectifier_capacity = V(converter.RectifierRelativeCapacitySensitivity),
                use_efficiency_table = converter.UseEfficiencyTable,
                efficiency_table = converter.EfficiencyTable?
                    .Select(e => new homer2dcEfficiencyTableEntry
                    {
                        input_percentage = e.InputPercentage,
                        inverter_efficiency = e.InverterEfficiency,
                        rectifier_efficiency = e.RectifierEfficiency,
                    })
                    .ToArray(),
            };
        }

        #endregion

        #region Generator, PV, wind

        /// <summary>
        /// Generator lifetime is passed in hours, not years, so its lifetime sensitivity is read as
        /// operating hours. Fuel, fuel curve, cofiring, emissions and maintenance settings are
        /// copied alongside. initial_hours is 0 unless HasInitialHours is set, so a stored
        /// InitialHours value has no effect while the flag is off.
        /// </summary>
        public static homermlGenerator Sync(Generator generator, Homer2XmlWriterContext context, int number)
        {
            return new homermlGenerator
            {
                description = generator.Name,
                abbreviation = generator.Abbreviation,
                optimization = Optimization(generator, generator.CapacityOptimization, generator.LifetimeSensitivity, "hours", context),
                current_type = CurrentType(generator.IsAc),
                min_load_ratio = V(generator.MinimumLoadRatioSensitivity),
                heat_recovery_ratio = V(generator.HeatRecoveryRatioSensitivity),
                fuel = generator.FuelResource?.Name ?? generator.ResourceName,
                fuel_curve_intercept_coefficient = V(generator.FuelCurveInterceptSensitivity),
                fuel_curve_slope = V(generator.FuelCurveSlopeSensitivity),
                cofired_with_biogas = generator.IsCofiredWithBiogas,
                substitution_ratio = V(generator.SubstitutionRatioSensitivity),
                min_fossil_fraction = V(generator.MinimumFossilFractionSensitivity),
                derating_factor = V(generator.DeratingFactorSensitivity),
                time_period_schedule = Schedule(generator.Schedule),
                co_emissions_factor = generator.EmissionsFactorCo,
                uhc_emissions_factor = generator.EmissionsFactorUhc,
                pm_emissions_factor = generator.EmissionsFactorPm,
                emissions_sulfur_pm_ratio = generator.EmissionsSulfurPmRatio,
                nox_emissions_factor = generator.EmissionsFactorNOx,
                maintenance_schedule = Sync(generator.Maintenance),
                minimum_runtime = V(generator.MinimumRuntimeSensitivity),
                use_nonlinear_fuel_curve = generator.UseNonlinearFuelCurve,
                nonlinear_x0 = generator.NonlinearX0,
                nonlinear_x1 = generator.NonlinearX1,
                nonlinear_x2 = generator.NonlinearX2,
                initial_hours = generator.HasInitialHours ? generator.InitialHours : 0,
            };
        }

        /// <summary>
        /// Copies the PV's array settings and builds its converter through SyncPvConverter. The
        /// search space comes from the PV's single optimization variable with the context's year.
        /// </summary>
        public static homermlPV Sync(PV pv, string filename, Homer2XmlWriterContext context, int number)
        {
            var result = new homermlPV
            {
                description = pv.Name,
                abbreviation = pv.Abbreviation,
                optimization = Optimization(pv.OptimizationVariable, new OptimizationVariableContext { Year = context.Year }),
                derating_factor = V(pv.DeratingFactorSensitivity),
                tracking_system = pv.Tracking,
                slope = V(pv.SlopeSensitivity),
                azimuth = V(pv.AzimuthSensitivity),
                ground_reflectance = V(pv.GroundReflectanceSensitivity),
                current_type = CurrentType(pv.IsAc),
                consider_temperature_effect = pv.ConsiderTemperatureEffect,
                temperature_coeff_power = V(pv.TemperatureCoefficientOfPowerSensitivity),
                noct = V(pv.NominalOperatingCellTemperatureSensitivity),
                efficiency_at_noct = V(pv.EfficiencyAtStcSensitivity),
                is_concentrated_pv = pv.CPv,
                dni_rating_condition = pv.DniRatingCondition,
                use_imported_production_data = pv.UseImportedProductionData,
                dedicated_converter = SyncPvConverter(pv, context),
            };

            // The filename and inlined time series are written only when UseImportedProductionData
            // is set. Otherwise both stay null on the result.
            if (pv.UseImportedProductionData)
            {
                result.filename = filename;
                result.timeseries = Inline(filename, pv.ImportedProductionData);
            }

            return result;
        }

        /// <summary>
        /// The PV's own DC converter. Matched to the PV, it takes the PV sizes; otherwise its own
        /// capacities or DC/AC ratios.
        /// </summary>
        private static homer2dc_uni SyncPvConverter(PV pv, Homer2XmlWriterContext context)
        {
            // A converter matched to the PV reuses the PV's capacity choices, so PV and converter
            // sizes move together. Otherwise the converter's own capacity list is searched.
            var sizes = pv.DcMatchToPv ? pv.CapacityOptimization : pv.DcCapacityOptimization;
            // The size list goes through Enabled, and CostTable builds the cost table from the DC
            // cost matrix and the DC lifetime in years.
            var optimization = new optimization_search_space
            {
                name = pv.DcName,
                optimization_table = new optimization_table_float(Enabled(sizes, false), false),
                cost_table = CostTable(pv.DcName, pv.DcCostMatrix, pv, pv.DcLifetimeSensitivity, "years", context),
            };
            // The multipliers for the context's year default to 1 when no multi-year series is
            // set, which leaves the costs unchanged.
            var replacement = pv.DcReplacementCostMultiYear?.GetMultiplierForYear(context?.Year) ?? 1;
            var operating = pv.DcOperatingCostMultiYear?.GetMultiplierForYear(context?.Year) ?? 1;
            // The rows are rebuilt from DcCostMatrix only when CostTable produced some. Capital
            // cost is kept as is and only replacement and O&M are scaled: for example, a
            // replacement cost of 1000 with a multiplier of 1.2 becomes 1200.
            if (optimization.cost_table.costs != null)
            {
                // The converter has its own multi-year escalation, not the PV's.
                optimization.cost_table.costs = pv.DcCostMatrix
                    .Select(c => new cost_table_floatRow
                    {
                        size = c.Quantity,
                        capital_cost = c.Initial,
                        replacement_cost = c.Replacement * replacement,
                        om_cost = c.Operating * operating,
                    })
                    .ToArray();
            }

            // The efficiency table is written only when HasDcEfficiencyTable is set and a table
            // exists. The DC/AC ratio search space depends on UseDcAcRatio, while
            // use_dc_ac_ratio_optimization is copied from DcAcRatioOptimizationEnabled, so the two
            // are set independently.
            return new homer2dc_uni
            {
                description = pv.DcLongName,
                abbreviation = pv.DcName,
                efficiency = pv.DcEfficiency,
                efficiency_table = pv.HasDcEfficiencyTable
                    ? pv.DcEfficiencyTable?.Select(e => new efficiencyTableEntry { input_percentage = e.InputPercentage, efficiency = e.Efficiency }).ToArray()
                    : null,
                optimization = optimization,
                dc_ac_ratio_optimization = pv.UseDcAcRatio
                    ? new optimization_search_space
                    {
                        name = pv.DcName,
                        optimization_table = new optimization_table_float(Enabled(pv.DcAcRatioOptimization, false), false),
                    }
                    : null,
                use_dc_ac_ratio_optimization = pv.DcAcRatioOptimizationEnabled,
            };
        }

        /// <summary>
        /// Wind turbines are optimized by quantity, not capacity. Power curve points are cast to
        /// float, and a null curve gives a null table.
        /// </summary>
        public static homermlWind_turbine Sync(WindTurbine turbine, string filename, Homer2XmlWriterContext context, int number)
        {
            var result = new homermlWind_turbine
            {
                description = turbine.Name,
                abbreviation = turbine.Abbreviation,
                optimization = Optimization(turbine, turbine.QuantityOptimization, turbine.LifetimeSensitivity, "years", context),
                current_type = CurrentType(turbine.IsAc),
                power_curve_table = turbine.PowerCurve?
                    .Select(p => new power_curve { wind_speed = (float)p.WindSpeed, power_output = (float)p.PowerOutput })
                    .ToArray(),
                rated_power = turbine.Capacity,
                hub_height = V(turbine.HubHeightSensitivity),
                loss_factor = turbine.TotalLosses,
                consider_temperature_effect = turbine.ConsiderTemperatureEffect,
                maintenance_schedule = Sync(turbine.Maintenance),
                use_imported_production_data = turbine.UseImportedProductionData,
            };

            // As for PV, the imported production series and its filename are written only when
            // UseImportedProductionData is set.
            if (turbine.UseImportedProductionData)
            {
                result.filename = filename;
                result.timeseries = Inline(filename, turbine.ImportedProductionData);
            }

            return result;
        }

        #endregion

        #region Custom, thermal load controller, hydrokinetic

        /// <summary>
        /// Writes the fields shared by every custom component first; the type switch below then
        /// sets kind and the kind-specific fields.
        /// </summary>
        public static homer2custom Sync(Custom custom, Homer2XmlWriterContext context, int number)
        {
            // The degradation multiplier for the context's year falls back to 1 when none is set.
            // The dedicated converter and maintenance schedule are written only when the component
            // supports them, and a converter that is not used still comes back null.
            var result = new homer2custom
            {
                description = custom.Name,
                abbreviation = custom.Abbreviation,
                current_type = CurrentType(custom.IsAc),
                optimization = Optimization(custom.OptimizationVariable, new OptimizationVariableContext { Year = context.Year }),
                operating_reserve = V(custom.OperatingReserve),
                renewable_percentage = custom.RenewablePercentage,
                derating_factor = V(custom.DeratingFactorSensitivity),
                degradation_multiyear = custom.DegradationMultiYear?.GetMultiplierForYear(context.Year) ?? 1,
                resource_dependencies = custom.ResourceDependencies?
                    .Select(d => new homer2customDependency
                    {
                        resource_type = d.ResourceType,
                        units = d.Units,
                        name = d.Name,
                        optional = d.Optional,
                    })
                    .ToArray(),
                dedicated_converter = custom.SupportsDedicatedConverter ? Sync(custom.DedicatedConverter, context) : null,
                maintenance_schedule = custom.SupportsMaintenanceSchedule ? Sync(custom.Maintenance) : null,
            };

            // The first matching case wins. A type not listed is written as internal, but without
            // the energy price fields that InternalCustom sets.
            switch (custom)
            {
                case InternalCustom internalCustom:
                    result.kind = "internal";
                    result.use_energy_price = internalCustom.UseEnergyPrice;
                    result.energy_price = V(internalCustom.EnergyPrice);
                    break;
                // External components resolve their library through ResolveLibrary with the
                // context and also write their parameters.
                case ExternalCustom external:
                    result.kind = "external";
                    result.library = ResolveLibrary(external, context);
                    result.library_search_path = external.LibrarySearchPath;
                    result.parameters = Sync(external.Parameters);
                    break;
                // Matlab components resolve a library too but write no parameter list. They add a
                // working directory and an update-state method.
                case MatlabCustom matlab:
                    result.kind = "matlab";
                    result.library = ResolveLibrary(matlab, context);
                    result.library_search_path = matlab.LibrarySearchPath;
                    result.working_directory = matlab.WorkingDirectory;
                    result.update_state_method = matlab.UpdateStateMethod;
                    break;
                // The pv_power kind adds no fields beyond the shared ones.
                case PvPowerCustom _:
                    result.kind = "pv_power";
                    break;
                default:
                    result.kind = "internal";
                    break;
            }

            return result;
        }

        /// <summary>
        /// The controller has no current type; its bus is written as the text of Bus.ToString().
        /// do_not_optimize is copied alongside the capacity search space, whose lifetime is in
        /// years.
        /// </summary>
        public static homer2tlc Sync(ThermalLoadController controller, Homer2XmlWriterContext context, int number)
        {
            return new homer2tlc
            {
                description = controller.Name,
                abbreviation = controller.Abbreviation,
                optimization = Optimization(controller, controller.CapacityOptimization, controller.LifetimeSensitivity, "years", context),
                efficiency = V(controller.EfficiencySensitivity),
                do_not_optimize = controller.DoNotOptimize,
                bus = controller.Bus.ToString(),
            };
        }

        /// <summary>
        /// As with the wind turbine, hydrokinetic is optimized by quantity with a lifetime in
        /// years. Its power curve maps HydroSpeed to water_speed, with both values cast to float.
        /// </summary>
        public static homer2hydrokinetic Sync(Hydrokinetic hydrokinetic, Homer2XmlWriterContext context, int number)
        {
            return new homer2hydrokinetic
            {
                description = hydrokinetic.Name,
                abbreviation = hydrokinetic.Abbreviation,
                optimization = Optimization(hydrokinetic, hydrokinetic.QuantityOptimization, hydrokinetic.LifetimeSensitivity, "years", context),
                current_type = CurrentType(hydrokinetic.IsAc),
                rated_power = hydrokinetic.RatedPower,
                power_curve_table = hydrokinetic.PowerCurve?
                    .Select(p => new tidal_power_curve { water_speed = (float)p.HydroSpeed, power_output = (float)p.PowerOutput })
                    .ToArray(),
            };
        }

        #endregion
    }
}
