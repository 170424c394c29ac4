/*
 * Checks a model's setup, and for Report also its latest results, for missing or conflicting
 * inputs, and returns a CallToAction code for each problem it finds. Report is the only entry
 * point that runs every check. It calls them in a fixed order and adds each helper's list or lazy
 * sequence with AddRange, so the codes come back in check order. Some checks run only for certain
 * products, read from StaticBrinotiaBase, and CheckForModules looks only at disabled modules.
 * IsZero, ContainsZero and Missing sort components by their size search spaces; NoPowerSources,
 * FrontChecks and ConverterCheck build on them. Nothing is stored between calls.
 */
using BelviNia.Model;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using static BelviNia.Model.ModuleManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelviNia.Model.Resources;
using BelviNia.Model.Components;
using BelviNia.Services;
using BelviNia.Model.Results;

namespace BelviNia.Utils
{
    public static partial class Analyze
    {
        /// <summary>
        /// Each value names one condition that Report can flag. The list carries no detail about
        /// which component caused a code; public helpers such as EdgeOfSpaceComponents,
        /// GetOneMinute and GetTemperatureResourcePvs return the components behind some codes.
        /// </summary>
        public enum CallToAction
        {
            Load,
            Power,
            MorePower,
            Renewable,
            Wind,
            Solar,
            RealtimeRates,
            ScheduledRates,
            ThermalLoad,
            AddBoiler,
            BatteryZero,
            Hydrokinetic,
            Water,
            Custom,
            OneMinute,
            Storage,
            AddConverter,
            RemoveConverter,
            NeedZeroConverter,
            SolarDni,
            OneBiofuel,
            NeedAdvancedGrid,
            NeedAdvancedLoad,
            NeedBiomass,
            NeedCombinedHeatPower,
            NeedHydro,
            NeedController,
            DuplicateFuelNames,
            NeedBiomassResource,
            GridOutageImportedDataTimeStepSize,
            TooManyOptimizerVariables,
            CurrencyDefault,
            MultiYearWithOptimizer,
            MultiYearWithHydrogen,
            AugmentationNeedsMultiYear,
            NeedAdvancedStorage,
            NeedMatlabLink,
            AddStorageTemperature,
            NeedPvTemperatureResource,
            ControllerIncompatibility,
            StorageAggressiveness,
            NeedPvCost,
            NeedWindCost,
            NeedConverterCost,
            NeedStorageCost,
            NeedCustomCost,
            NeedUtility,
            HourlyData,
            TimestepMatch,
            CurrencyMatch,
            Incentive,
            BoilerFuelLimit,
            ResilienceGeneratorRestricted,
            TimezoneMatch,
            UselessRandomSeedSensitivity,
            GridSaleInterconnectionLimit,
            DemandResponseError,
            EdgeOfSpace,
            DeferrableChargerEnergyTruncated,
            ZeroLoad,
            NeedRevenueStream,
            FrontNeedComponent,
            FrontNeedStorage,
            FrontNeedPowerSource,
            FrontTodAllocation,
            FrontEnergyMarketAllocation,
            FrontGeneratorNotSupported,
            TodNoObligations,
            TimeOfDeliveryErrors,
            CapacityMarketAllocationSumTo100,
            ResourceAdequacyErrors,
            ResourceAdequacyEventWarning,
            NeedWindTurbineTemperatureResource,
            DeferrableLoadNotSupported,
            DuplicateEnergyMarkets,
            MultiYearTimeSeriesError
        }

        /// <summary>
        /// Builds the full list of codes for the current Problem. EdgeOfSpace is the only check
        /// that reads homer itself, because it needs the results and the calculated problem. A code
        /// can appear more than once when a helper adds it once per component, as OptimizerChecks
        /// does.
        /// </summary>
        public static List<CallToAction> Report(Homer homer)
        {
            var problem = homer.Problem;
            var results = new List<CallToAction>();
            // An invalid currency is flagged first and does not stop the other checks.
            if (problem.Currency.Invalid)
            {
                results.Add(CallToAction.CurrencyDefault);
            }
            if (Analyze.HasDuplicateFuelNames(problem))
            {
                results.Add(CallToAction.DuplicateFuelNames);
            }
            // ZeroLoad is tested only when a load exists, so a model gets Load or ZeroLoad, never
            // both.
            if (!Analyze.HasLoad(problem))
            {
                results.Add(CallToAction.Load);
            }
            else if (Analyze.HasZeroLoad(problem))
            {
                results.Add(CallToAction.ZeroLoad);
            }
            // The missing power source check applies only to the Pro product. Any utility counts
            // as a power source here, because IsZero never treats a utility as zero.
            if (StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Pro && Analyze.NoPowerSources(problem))
            {
                results.Add(CallToAction.Power);
            }
            if (problem.Controllers.Count == 0)
            {
                results.Add(CallToAction.NeedController);
            }
            // A controller whose Capabilities is null yields null and is skipped. Any non-null
            // result from Check counts as an incompatibility.
            if (problem.Controllers.Any(c => c.Capabilities?.Check(problem) != null))
            {
                results.Add(CallToAction.ControllerIncompatibility);
            }
            if (problem.Controllers.Any(c => c is ExternalController) && problem.DeferableLoad != null)
            {
                results.Add(CallToAction.DeferrableLoadNotSupported);
            }
            // An optimal controller with aggressiveness zero or negative is flagged.
            if (problem.Controllers.Any(c => (c is OptimalController dispatch) && dispatch.StorageAggressiveness <= 0))
            {
                results.Add(CallToAction.StorageAggressiveness);
            }
            // Storage is flagged only when renewables exist but there is no storage, grid or
            // generator at all. When renewables are missing, Renewable is reported instead.
            if (!Analyze.HasRenewables(problem))
            {
                results.Add(CallToAction.Renewable);
            }
            else if (problem.Storage.Count == 0 && problem.Grid == null && problem.Generators.Count == 0)
            {
                results.Add(CallToAction.Storage);
            }
            results.AddRange(Analyze.CheckResources(problem));
            results.AddRange(Analyze.ThermalChecks(problem));
            // OneMinute applies only when the timestep is not already one minute and at least one
            // component requires one-minute steps.
            if (problem.SimulationParameters.SystemControl.TimestepInMinutes != 1 && Analyze.GetOneMinute(problem).Any())
            {
                results.Add(CallToAction.OneMinute);
            }
            results.AddRange(Analyze.StorageChecks(problem));
            results.AddRange(Analyze.CheckConverter(problem));
            if (!Analyze.OneBiofuel(problem))
            {
                results.Add(CallToAction.OneBiofuel);
            }
            // Indexes the first biomass resource and its first sensitivity value, so a resource
            // with an empty sensitivity list would throw here. A first sensitivity of zero counts
            // the same as having no resource.
            if (problem.FuelResources.Any(f => f.BioFuel) && (problem.BiomassResources.Count == 0 || problem.BiomassResources[0].ScaledAnnualAverageSensitivity[0] == 0))
            {
                results.Add(CallToAction.NeedBiomassResource);
            }
            results.AddRange(Analyze.CheckForModules(problem));
            results.AddRange(Analyze.CheckGrid(problem));
            results.AddRange(Analyze.CheckMultiYear(problem));
            results.AddRange(Analyze.OptimizerChecks(problem));

            // Peak shaving checks, such as utility, tariff, incentive and outage settings, run
            // only for the Grid product.
            if (StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Grid)
            {
                results.AddRange(Analyze.PeakShavingChecks(problem));
            }
            // Only whether any component is at the edge of its search space matters here; the
            // components themselves come from the public overload.
            if (Analyze.EdgeOfSpaceComponents(homer).Any())
            {
                results.Add(CallToAction.EdgeOfSpace);
            }
            results.AddRange(Analyze.EvChargerChecks(problem));
            // Front-of-meter revenue and allocation checks run last, and only for the Front
            // product.
            if (StaticBrinotiaBase.CurrentProduct == StaticBrinotiaBase.ProductKind.Front)
            {
                results.AddRange(Analyze.FrontChecks(problem));
            }
            return results;
        }


        /// <summary>
        /// Iterator method: none of its checks run until Report enumerates it. Each code is yielded
        /// at most once.
        /// </summary>
        private static IEnumerable<CallToAction> FrontChecks(SolviVelblem problem)
        {
            // Any generator with a size that can be above zero is flagged, because generators are
            // not supported in this product.
            if (problem.Generators.Any(x => !Analyze.IsZero(x)))
            {
                yield return CallToAction.FrontGeneratorNotSupported;
            }
            // At least one revenue stream of any kind is required: energy, capacity, contracted or
            // regulation.
            if (problem.EnergyMarkets.Count == 0 &&
                problem.CapacityMarkets.Count == 0 &&
                problem.ContractedRevenueStreams.Count == 0 &&
                problem.RegulationMarkets.Count == 0)
            {
                yield return CallToAction.NeedRevenueStream;
            }
            // Each energy market kind may appear at most once. Two day-ahead markets are flagged
            // even if there is only one real-time market.
            if (problem.EnergyMarkets.Count(x => x.MarketKind == Model.RevenueStreams.Energy.MarketKind.DayAhead) > 1 ||
                problem.EnergyMarkets.Count(x => x.MarketKind == Model.RevenueStreams.Energy.MarketKind.FifteenMinutes) > 1 ||
                problem.EnergyMarkets.Count(x => x.MarketKind == Model.RevenueStreams.Energy.MarketKind.Realtime) > 1)
            {
                yield return CallToAction.DuplicateEnergyMarkets;
            }
            // Front EM allocation
            if (problem.EnergyMarkets.Count > 0)
            {
                // The PV and wind allocations of all energy markets are checked as groups. The
                // third argument is true here and false for the contracted checks further down.
                if (AnyInvalidCombinations(problem.EnergyMarkets.Select(x => x.PvAllocation), problem, true) ||
                    AnyInvalidCombinations(problem.EnergyMarkets.Select(x => x.WindAllocation), problem, true))
                {
                    yield return CallToAction.FrontEnergyMarketAllocation;
                }
            }

            // Multi-year time series are checked against the first value of the project lifetime
            // sensitivity.
            if (problem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
            {
                decimal projectLifetime = problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0];
                if (problem.EnergyMarkets.Any(x => x.CheckForMultiYearTimeSeriesErrors(projectLifetime)))
                {
                    yield return CallToAction.MultiYearTimeSeriesError;
                }
            }

            // Capacity markets need storage. They also need a power source, but only when there is
            // no energy market and no non-zero generator, PV or wind turbine.
            if (problem.CapacityMarkets.Count > 0)
            {
                if (problem.Storage.Missing())
                {
                    yield return CallToAction.FrontNeedStorage;
                }
                if (problem.EnergyMarkets.Count == 0 && problem.Generators.Missing() && problem.Pvs.Missing() && problem.WindTurbines.Missing())
                {
                    yield return CallToAction.FrontNeedPowerSource;
                }
            }
            else
            {
                // Without capacity markets, any one non-zero generator, PV, storage or wind
                // component is enough.
                if (problem.Generators.Missing() && problem.Pvs.Missing() && problem.Storage.Missing() && problem.WindTurbines.Missing())
                {
                    yield return CallToAction.FrontNeedComponent;
                }
            }

            // Capacity Market allocation sums to 100%
            decimal allocatedStorage = problem.CapacityMarkets.Where(mk => mk is Model.RevenueStreams.Capacity.ResourceAdequacy).Cast<Model.RevenueStreams.Capacity.ResourceAdequacy>().Sum(
                ra => ra.AllocatedStorageCapacity.ContractedPercentSensitivity[0]);

            // The contracted storage percentages of all resource adequacy markets are summed using
            // each market's first sensitivity value. For example, 60 + 50 = 110 is flagged, while
            // exactly 100 passes.
            if (problem.CapacityMarkets.Any(x => x is Model.RevenueStreams.Capacity.ResourceAdequacy) && allocatedStorage > 100)
            {
                yield return CallToAction.CapacityMarketAllocationSumTo100;
            }

            // Resource Adequacy errors
            if (problem.CapacityMarkets.Any(x => x is Model.RevenueStreams.Capacity.ResourceAdequacy c && !c.CheckForErrors().IsEmpty()))
            {
                yield return CallToAction.ResourceAdequacyErrors;
            }

            int year = problem.SimulationParameters.SystemControl.Year;
            // Event warnings span the project lifetime when multi-year is on, and a single year
            // otherwise.
            decimal yearsModeled = problem.SimulationParameters.SystemControl.MultiYear.IsEnabled
                ? problem.SimulationParameters.Economics.ProjectLifetimeSensitivity[0] : 1;

            // Resource Adequacy Event Warnings
            if (problem.CapacityMarkets.Any(x => x is Model.RevenueStreams.Capacity.ResourceAdequacy c && !c.CheckForEventWarnings(year, yearsModeled).IsEmpty()))
            {
                yield return CallToAction.ResourceAdequacyEventWarning;
            }


            // Only solar-plus-storage contracts take part in the capacity allocation checks below.
            List<Model.RevenueStreams.Contracted.SolarStoragePpa> tods = problem.ContractedRevenueStreams
                .Where(tod => tod is Model.RevenueStreams.Contracted.SolarStoragePpa).Cast<Model.RevenueStreams.Contracted.SolarStoragePpa>().ToList();

            // Check PV, Storage, Wind allocation in TODs
            if (
                AnyInvalidCombinations(tods.Select(sp => sp.ContractedStorageCapacity), problem, false) ||
                AnyInvalidCombinations(tods.Select(sp => sp.ContractedPvCapacity), problem, false) ||
                AnyInvalidCombinations(tods.Select(sp => sp.ContractedWindCapacity), problem, false))
            {
                yield return CallToAction.FrontTodAllocation;
            }

            // A time-of-delivery contract needs obligations. It has none when it uses no
            // obligation time series and its list of daily obligations is empty.
            if (problem.ContractedRevenueStreams.Any(x => x is Model.RevenueStreams.Contracted.TimeOfDelivery tod && !tod.UsesExportObligationTimeseries
                                                                      && tod.DailyExportObligations.IsEmpty()))
            {
                yield return CallToAction.TodNoObligations;
            }

            // Time Of Delivery errors
            if (problem.ContractedRevenueStreams.Any(x => x is Model.RevenueStreams.Contracted.TimeOfDelivery c && !c.CheckForErrors().IsEmpty()))
            {
                yield return CallToAction.TimeOfDeliveryErrors;
            }
        }

        /// <summary>
        /// Flags a deferrable charger whose EV class needs more energy on average than it can draw
        /// during the mean plug-in time. The code is added once, then the loop stops.
        /// </summary>
        private static IEnumerable<CallToAction> EvChargerChecks(SolviVelblem problem)
        {
            List<CallToAction> results = new List<CallToAction>();
            foreach (var charger in problem.EvChargers)
            {
                // Cast requires every population entry to be EvDeferrableProperties. The cap is
                // min(EV max power, plug max power) × mean duration hours: with 7 and 11 over 4
                // hours it is 28, so an average need of 30 is flagged.
                if (charger is Model.Components.ElectricVehicle.DeferrableCharger dev && dev.ElectricVehiclePopulation.Cast<Model.Components.ElectricVehicle.EvDeferrableProperties>().Any(
                        evd => evd.AverageEnergyRequired > Math.Min(evd.MaxPower, dev.MaxPowerPerPlug) * dev.DurationMeanHours))
                {
                    results.Add(CallToAction.DeferrableChargerEnergyTruncated);
                    break;
                }
            }
            return results;
        }

        /// <summary>
        /// Returns the components whose winning size is at the top of their search space, or at a
        /// non-zero bottom, in every sensitivity case's winner. It works on CalculatedProblem, the
        /// model that produced the results, not on the current Problem. It returns an empty list
        /// before any results exist, and a component can appear once per sensitivity case.
        /// </summary>
        public static IEnumerable<Component> EdgeOfSpaceComponents(Homer homer)
        {
            var results = new List<Component>();
            if (homer.Results == null || homer.CalculatedProblem == null)
            {
                return results;
            }
            foreach (var sensCase in homer.Results.SensitivityCases)
            {
                results.AddRange(EdgeOfSpaceComponents(sensCase.Winner.ResultSummary, homer.CalculatedProblem));
            }
            return results;
        }
        /// <summary>
        /// Lazy sequence. Result arrays and problem components are paired by index and stop at the
        /// shorter of the two. A null result array makes the lifted comparison false and skips that
        /// loop.
        /// </summary>
        private static IEnumerable<Component> EdgeOfSpaceComponents(ResultSummary result, SolviVelblem problem)
        {
            for (int i = 0; i < result.PVs?.Length && i < problem.Pvs.Count; i++)
            {
                if (EdgeOfSpace(result.PVs[i]?.Size, problem.Pvs[i].OptimizationVariable))
                {
                    yield return problem.Pvs[i];
                }
            }
            for (int i = 0; i < result.Storage?.Length && i < problem.Storage.Count; i++)
            {
                // Single-variable storage is compared on Quantity. Two-variable storage is
                // compared on cell stacks and electrolyte, with either one at the edge enough.
                // Storage with any other variable count is never reported.
                if (problem.Storage[i].OptimizationVariables.Count == 1)
                {
                    if (EdgeOfSpace(result.Storage[i]?.Quantity, problem.Storage[i].OptimizationVariables[0]))
                    {
                        yield return problem.Storage[i];
                    }
                }
                else if (problem.Storage[i].OptimizationVariables.Count == 2)
                {
                    if (EdgeOfSpace(result.Storage[i]?.CellStacks, problem.Storage[i].OptimizationVariables[0]) || EdgeOfSpace(result.Storage[i]?.Electrolyte, problem.Storage[i].OptimizationVariables[1]))
                    {
                        yield return problem.Storage[i];
                    }
                }
            }
            for (int i = 0; i < result.WindTurbines?.Length && i < problem.WindTurbines.Count; i++)
            {
                // Wind turbines and the converter are reported only when their sizes come from a
                // search space rather than the optimizer.
                if (EdgeOfSpace(result.WindTurbines[i]?.Quantity, problem.WindTurbines[i].QuantityOptimization)
                   && !problem.WindTurbines[i].Optimizer.UseOptimizer)
                {
                    yield return problem.WindTurbines[i];
                }
            }
            for (int i = 0; i < result.Generators?.Length && i < problem.Generators.Count; i++)
            {
                if (EdgeOfSpace(result.Generators[i]?.Size, problem.Generators[i].CapacityOptimization))
                {
                    yield return problem.Generators[i];
                }
            }
            for (int i = 0; i < result.Customs?.Length && i < problem.Customs.Count; i++)
            {
                if (EdgeOfSpace(result.Customs[i]?.Size, problem.Customs[i].OptimizationVariable))
                {
                    yield return problem.Customs[i];
                }
            }
            // A null converter or result yields a null size, which EdgeOfSpace treats as false.
            if (EdgeOfSpace(result.Converter?.Size, problem.Converter?.CapacityOptimization))
            {
                if (problem.Converter?.Optimizer.UseOptimizer == false)
                {
                    yield return problem.Converter;
                }
            }
            if (EdgeOfSpace(result.Electrolyzer?.Size, problem.Electrolyzer?.CapacityOptimization))
            {
                yield return problem.Electrolyzer;
            }
            if (EdgeOfSpace(result.HydrogenTank?.Size, problem.HydrogenTank?.CapacityOptimization))
            {
                yield return problem.HydrogenTank;
            }
        }
        /// <summary>
        /// Returns false when there is no variable, it is disabled, the optimizer chooses the size,
        /// or there is no winning size. Search spaces other than int or decimal throw
        /// NotImplementedException.
        /// </summary>
        private static bool EdgeOfSpace(double? winningSizeNullable, OptimizationVariable ov)
        {
            if (ov == null || ov.Disabled || ov.UseOptimizer || winningSizeNullable == null)
            {
                return false;
            }
            var winningSize = (double)winningSizeNullable;
            if (ov.SearchSpace is SearchSpace<decimal> ssd)
            {
                return EdgeOfSpace(winningSize, ssd.Values);
            }
            else if (ov.SearchSpace is SearchSpace<int> ssi)
            {
                return EdgeOfSpace(winningSize, ssi.Values.Select(x => (decimal)x));
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Overload for plain int variables. A null or disabled variable is never at the edge.
        /// </summary>
        private static bool EdgeOfSpace(double? winningSize, Variable<int> values)
        {
            if (values == null || values.Disabled)
            {
                return false;
            }
            return EdgeOfSpace(winningSize, values.Select(x => (decimal)x));
        }
        /// <summary>
        /// Overload for plain decimal variables, with the same null and disabled rule as the int
        /// version.
        /// </summary>
        private static bool EdgeOfSpace(double? winningSize, Variable<decimal> values)
        {
            if (values == null || values.Disabled)
            {
                return false;
            }
            return EdgeOfSpace(winningSize, values.ToList());
        }
        /// <summary>
        /// The values need not be sorted, because Max and Min are used. The lowest value counts
        /// only when the winner is above zero: with {0, 10, 20}, 20 is an edge and 0 is not; with
        /// {5, 10, 20}, 5 is an edge.
        /// </summary>
        private static bool EdgeOfSpace(double? winningSize, IEnumerable<decimal> values)
        {
            if (values == null)
            {
                return false;
            }
            var orderedValues = values.ToList();
            if (orderedValues.Count() < 3) // Need at least 3 values to be able to optimize
            {
                return false;
            }
            else
            {
                return winningSize.ApproxEquals(orderedValues.Max()) || ((winningSize > 0) && winningSize.ApproxEquals(orderedValues.Min()));
            }
        }
        /// <summary>
        /// Relative comparison with a denominator of at least 1. For 1000 and 1000.0005 the ratio
        /// is about 5e-7, below 1e-6, so they match. Near zero it acts as an absolute test, so 5e-7
        /// matches 0.
        /// </summary>
        private static bool ApproxEquals(this double? val1Nullable, decimal val2)
        {
            if (val1Nullable == null)
            {
                return false;
            }
            var val1 = (double)val1Nullable;
            return Math.Abs(val1 - (double)val2) / Math.Max(1, Math.Max(Math.Abs(val1), Math.Abs((double)val2))) < .000001;
        }

        /// <summary>
        /// Checks that thermal loads, thermal controllers and the boiler are used together. It also
        /// flags a boiler whose fuel has a limited quantity; a boiler without a fuel resource is
        /// not flagged.
        /// </summary>
        private static List<CallToAction> ThermalChecks(SolviVelblem problem)
        {
            var results = new List<CallToAction>();
            bool hasThermal = false;
            foreach (var load in problem.LoadFancy)
            {
                if (load is Thermal)
                {
                    hasThermal = true;
                }
            }
            // Thermal load controllers or a boiler without any thermal load give ThermalLoad.
            if (problem.ThermalLoadControllers.Count > 0 || problem.Boiler != null)
            {
                if (!hasThermal)
                {
                    results.Add(CallToAction.ThermalLoad);
                }
            }
            // A thermal load without a boiler gives AddBoiler.
            if (hasThermal)
            {
                if (problem.Boiler == null)
                {
                    results.Add(CallToAction.AddBoiler);
                }
            }
            if (problem.Boiler != null)
            {
                if (problem.Boiler.FuelResource?.LimitQuantity ?? false)
                {
                    results.Add(CallToAction.BoilerFuelLimit);
                }
            }
            return results;
        }

        /// <summary>
        /// Checks that each resource-driven component has a usable resource, meaning the first
        /// entry exists and has a non-zero average.
        /// </summary>
        private static List<CallToAction> CheckResources(SolviVelblem problem)
        {
            var results = new List<CallToAction>();
            //Wind
            if (problem.WindTurbines.Any(x => !x.UseImportedProductionData)
                && !Analyze.HasWindResource(problem))
            {
                results.Add(CallToAction.Wind);
            }
            if (problem.WindTurbines.Any(wt => wt.ConsiderTemperatureEffect)
                && !Analyze.HasTemperatureResource(problem))
            {
                results.Add(CallToAction.NeedWindTurbineTemperatureResource);
            }


            //Hydro
            if (problem.Hydrokinetics.Count > 0 && !Analyze.HasHydrokineticResource(problem))
            {
                results.Add(CallToAction.Hydrokinetic);
            }
            if (problem.Customs.Count > 0 && !Analyze.CheckCustomResources(problem))
            {
                results.Add(CallToAction.Custom);
            }
            if (problem.Hydro != null && !Analyze.HasWaterResource(problem))
            {
                results.Add(CallToAction.Water);
            }
            results.AddRange(CheckSolarResource(problem));
            // When there is no temperature resource, each temperature-dependent kind is flagged
            // once, because the loops break at the first match. The batteries that count are
            // modified kinetic models without a fixed temperature.
            if (!HasTemperatureResource(problem))
            {
                foreach (var store in problem.Storage)
                {
                    if (store.Model is ModifiedKibamEnergyModel kibam && !kibam.UseFixedTemperature)
                    {
                        results.Add(CallToAction.AddStorageTemperature);
                        break;
                    }
                }
                foreach (var pv in problem.Pvs)
                {
                    if (pv.ConsiderTemperatureEffect)
                    {
                        results.Add(CallToAction.NeedPvTemperatureResource);
                        break;
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// Flags BatteryZero when there are several storages and a non-flywheel storage has a
        /// search space without 0, so that storage can never be left out of the system.
        /// </summary>
        private static List<CallToAction> StorageChecks(SolviVelblem problem)
        {
            var results = new List<CallToAction>();
            bool flywheel = false;
            foreach (var store in problem.Storage)
            {
                if (store.Model is FlywheelEnergyModel)
                {
                    flywheel = true;
                }
            }
            // A flywheel does not count toward the threshold. One battery plus one flywheel (count
            // 2 with a flywheel) is skipped, while two batteries are checked.
            if ((problem.Storage.Count > 2 & flywheel) || (problem.Storage.Count > 1 & !flywheel))
            {
                foreach (var store in problem.Storage)
                {
                    if (store.Model is FlywheelEnergyModel)
                    {
                    }
                    else
                    {
                        foreach (var ov in store.OptimizationVariables)
                        {
                            // Only search spaces are tested; variables sized by the optimizer are
                            // ignored. For example, {1, 2} is flagged and {0, 1, 2} is not.
                            if (!ov.UseOptimizer && ov.SearchSpace is SearchSpace<int> ssi && !ssi.Values.Contains(0))
                            {
                                results.Add(CallToAction.BatteryZero);
                                break;
                            }
                            else if (!ov.UseOptimizer && ov.SearchSpace is SearchSpace<decimal> ssd && !ssd.Values.Contains(0))
                            {
                                results.Add(CallToAction.BatteryZero);
                                break;
                            }
                        }
                        // One BatteryZero is enough, so the outer loop stops as soon as it has
                        // been added.
                        if (results.Contains(CallToAction.BatteryZero))
                        {
                            break;
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Flags too many optimizer-sized components, and optimizer-sized components that have no
        /// cost.
        /// </summary>
        private static List<CallToAction> OptimizerChecks(SolviVelblem problem)
        {
            var results = new List<CallToAction>();
            if (problem.OptimizerComponentsCount > problem.MaxOptimizerComponentsCount)
            {
                results.Add(CallToAction.TooManyOptimizerVariables);
            }

            // Returns the given code only when opt is true and no cost row has an initial,
            // replacement or operating cost above 0.000001. A null opt, from a null component,
            // never flags.
            Func<bool?, ObservableCollection<Cost>, CallToAction, IEnumerable<CallToAction>> checkCostFunc =
                (opt, cost, cta) =>
                {
                    // Only Add eror workspace does not have all the needed information.
                    if (opt == true && !cost.Any(c => c.Initial > .000001m || c.Replacement > .000001m || c.Operating > .000001m))
                    {
                        return new List<CallToAction>() { cta };
                    }
                    return new List<CallToAction>();
                };
            // PV and custom codes are added once per failing component, so the list can hold
            // duplicates. Storage adds one code per store, however many of its variables fail.
            foreach (var pv in problem.Pvs)
            {
                results.AddRange(checkCostFunc(pv?.OptimizationVariable.UseOptimizer, pv?.OptimizationVariable.CostTable.Costs, CallToAction.NeedPvCost));
            }
            foreach (var wt in problem.WindTurbines)
            {
                results.AddRange(checkCostFunc(wt?.Optimizer?.UseOptimizer, wt?.CostMatrix, CallToAction.NeedWindCost));
            }
            foreach (var store in problem.Storage)
            {
                if (store.OptimizationVariables.Any(ov => !checkCostFunc(ov.UseOptimizer, ov.CostTable.Costs, CallToAction.NeedStorageCost).IsEmpty()))
                {
                    results.Add(CallToAction.NeedStorageCost);
                }
            }
            foreach (var custom in problem.Customs)
            {
                // An internal custom component that uses an energy price with every price above
                // zero needs no cost table and is skipped.
                if (custom is InternalCustom ic && ic.UseEnergyPrice)
                {
                    if (ic.EnergyPrice.All(x => x > 0))
                    {
                        continue;
                    }
                }
                results.AddRange(checkCostFunc(custom?.OptimizationVariable.UseOptimizer, custom?.OptimizationVariable.CostTable.Costs, CallToAction.NeedCustomCost));
            }
            results.AddRange(checkCostFunc(problem.Converter?.Optimizer?.UseOptimizer, problem.Converter?.CostMatrix, CallToAction.NeedConverterCost));
            return results;
        }

        /// <summary>
        /// Peak-shaving checks on utilities, load data timestep, incentives, outages, random seeds
        /// and demand response events.
        /// </summary>
        private static List<CallToAction> PeakShavingChecks(SolviVelblem problem)
        {
            var results = new List<CallToAction>();

            if (problem.Utilities.Count == 0)
            {
                results.Add(CallToAction.NeedUtility);
            }
            else
            {
                foreach (var u in problem.Utilities)
                {
                    // Only tariff-based utility models are compared. A currency mismatch is added
                    // once for all utilities, but a time zone or interconnection mismatch is added
                    // once per utility.
                    if (u.Model is Model.Components.Utility.GenabilityUtilityModel utilityModel)
                    {
                        string code = utilityModel.Tariff?.Currency;
                        if (!string.IsNullOrWhiteSpace(code))
                        {
                            if (problem.Currency.Code != code)
                            {
                                if (!results.Contains(CallToAction.CurrencyMatch))
                                {
                                    results.Add(CallToAction.CurrencyMatch);
                                }
                            }
                        }
                        // The time zone is compared only when a tariff is selected, as for its
                        // currency above.
                        if (utilityModel.Tariff != null && TimeZoneService.IanaToTimeZoneOffset(utilityModel.Tariff.TimeZone, 0) != problem.Locale.TimeZone)
                        {
                            results.Add(CallToAction.TimezoneMatch);
                        }
                        // Compares the largest sale capacity across all sensitivities with the
                        // interconnection limit, and only when that limit is enabled.
                        if (problem.SimulationParameters.UtilitySettings.HasInterconnectionLimit && u.SaleCapacitySensitivity.Max() > problem.SimulationParameters.UtilitySettings.InterconnectionLimit)
                        {
                            results.Add(CallToAction.GridSaleInterconnectionLimit);
                        }
                    }
                }
            }


            {
                // Only the first electric load is checked. Hourly data gets its own code instead
                // of a timestep mismatch, even when the simulation runs hourly.
                if (problem.LoadFancy.FirstOrDefault(x => x is Electric) is Electric electric)
                {
                    if (electric.Data.MinutesPerTimestep == 60)
                    {
                        results.Add(CallToAction.HourlyData);
                    }
                    else if (electric.Data.MinutesPerTimestep != problem.SimulationParameters.SystemControl.TimestepInMinutes)
                    {
                        results.Add(CallToAction.TimestepMatch);
                    }
                }
            }

            if (problem.SimulationParameters.Economics.Incentives.Count == 0)
            {
                results.Add(CallToAction.Incentive);
            };
            if (problem.SimulationParameters.OutageSettings.GeneratorDuringOutageOnly && !problem.SimulationParameters.OutageSettings.HasOutages)
            {
                results.Add(CallToAction.ResilienceGeneratorRestricted);
            }

            // A random seed sensitivity is flagged when nothing is random. That means no random
            // reliability outages, multi-day outages that are not both random and on random dates,
            // and no demand response event with random dates.
            if (problem.SimulationParameters.SystemControl.RandomSeed.Count > 1 && !problem.SimulationParameters.OutageSettings.ReliabilityOutages.HasRandomOutages)
            {
                if (!problem.SimulationParameters.OutageSettings.MultidayOutages.HasRandomOutages || !problem.SimulationParameters.OutageSettings.MultidayOutages.UseRandomDate)
                {
                    if (!problem.SimulationParameters.DemandResponseEvents.Any(x => x.UseRandomDates))
                    {
                        results.Add(CallToAction.UselessRandomSeedSensitivity);
                    }
                }
            }

            if (problem.SimulationParameters.DemandResponseEvents.Any(d => d.HasErrors))
            {
                results.Add(CallToAction.DemandResponseError);
            }

            return results;
        }

        #region Helper Methods

        /// <summary>
        /// Groups by exact name with default string equality, so "Diesel" twice is a duplicate but
        /// "Diesel" and "diesel" are not.
        /// </summary>
        private static bool HasDuplicateFuelNames(SolviVelblem homer)
        {
            return homer.FuelResources.GroupBy(f => f.Name).Any(g => g.Count() > 1);
        }

        /// <summary>
        /// Hydro and Grid count as power sources whenever they are non-null, because IsZero returns
        /// false for both. The same holds for any utility.
        /// </summary>
        private static bool NoPowerSources(SolviVelblem problem)
        {
            return problem.Generators.Missing()
                && problem.WindTurbines.Missing()
                && problem.Pvs.Missing()
                && problem.Utilities.Missing()
                && problem.Hydrokinetics.Missing()
                && problem.Customs.Missing()
                && Analyze.IsZero(problem.Hydro)
                && Analyze.IsZero(problem.Grid);
        }

        /// <summary>
        /// True when no component can be above zero, which includes an empty collection.
        /// </summary>
        private static bool Missing(this IEnumerable<Component> mb)
        {
            return 0 == mb.Count(ci => !Analyze.IsZero(ci));
        }

        /// <summary>
        /// True when a component can only ever have size zero, or is null. Sources with no sizing,
        /// such as utilities, hydro and grid, are never zero. A model type not handled here throws
        /// NotImplementedException.
        /// </summary>
        private static bool IsZero(this ModelBase c)
        {
            if (c == null)
            {
                return true;
            }
            var gen = c as Generator;
            if (gen != null)
            {
                // A fixed-capacity generator is never zero, whatever its capacity variable holds.
                if (gen.CapacityOptimization.IsZero() && !gen.IsFixedCapacity)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            var wt = c as WindTurbine;
            if (wt != null)
            {
                // Search-space sizing is zero when all values are zero. Optimizer sizing is zero
                // only when advanced inputs set an upper bound of 0; otherwise the optimizer could
                // pick a non-zero size.
                if (!wt.Optimizer.UseOptimizer)
                {
                    return wt.QuantityOptimization.IsZero();
                }
                else if (wt.Optimizer.ShowAdvancedInputs)
                {
                    return wt.Optimizer.UpperBound == 0;
                }
                else
                {
                    return false;
                }
            }
            var pv = c as PV;
            if (pv != null)
            {
                return pv.OptimizationVariable.IsZero();
            }
            if (c is Model.Components.Utility.Utility)
            {
                return false;
            }
            var hk = c as Hydrokinetic;
            if (hk != null)
            {
                return hk.QuantityOptimization.IsZero();
            }
            var cust = c as Custom;
            if (cust != null)
            {
                return cust.OptimizationVariable.IsZero();
            }
            if (c is Hydroelectric)
            {
                return false;
            }
            if (c is Model.Grids.Grid)
            {
                return false;
            }
            var stor = c as Storage;
            if (stor != null)
            {
                // One zero variable makes the whole storage zero. For example, cell stacks {0}
                // with electrolyte {10} counts as zero.
                return stor.OptimizationVariables.Any(ov => ov.IsZero());
            }
            var conv = c as Converter;
            if (conv != null)
            {
                if (!conv.Optimizer.UseOptimizer)
                {
                    return conv.CapacityOptimization.IsZero();
                }
                else if (conv.Optimizer.ShowAdvancedInputs)
                {
                    return conv.Optimizer.UpperBound == 0;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// An empty variable or one whose largest value is 0 is zero: {0} is zero, {0, 5} is not.
        /// </summary>
        private static bool IsZero(this Variable<decimal> v)
        {
            return v.Count == 0 || v.Max() == 0;
        }

        private static bool IsZero(this Variable<int> v)
        {
            return v.Count == 0 || v.Max() == 0;
        }

        /// <summary>
        /// Optimizer sizing is zero only with advanced inputs and an upper bound of 0, for either a
        /// decimal or an int optimizer. Search space types other than decimal and int give false.
        /// </summary>
        private static bool IsZero(this OptimizationVariable ov)
        {
            if (ov.UseOptimizer)
            {
                if ((ov.Optimizer.ShowAdvancedInputs && (ov.Optimizer as Optimizer<decimal>)?.UpperBound == 0)
                    || (ov.Optimizer.ShowAdvancedInputs && (ov.Optimizer as Optimizer<int>)?.UpperBound == 0))
                {
                    return true;
                }
                return false;
            }
            switch (ov.SearchSpace)
            {
                case SearchSpace<decimal> ssd:
                    if (ssd.Values.IsZero())
                    {
                        return true;
                    }
                    break;
                case SearchSpace<int> ssi:
                    if (ssi.Values.IsZero())
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        //Returns true if any of the OptimizationVariables of c can be zero.
        private static bool ContainsZero(this ModelBase c)
        {
            if (c == null)
            {
                return false;
            }
            var gen = c as Generator;
            if (gen != null)
            {
                if (gen.CapacityOptimization.ContainsZero() && !gen.IsFixedCapacity)
                {
                    return true;
                }
                return false;
            }
            var wt = c as WindTurbine;
            if (wt != null)
            {
                if (!wt.Optimizer.UseOptimizer)
                {
                    return wt.QuantityOptimization.ContainsZero();
                }
                return false;
            }
            var pv = c as PV;
            if (pv != null)
            {
                return pv.OptimizationVariable.ContainsZero();
            }
            if (c is Model.Components.Utility.Utility)
            {
                return false;
            }
            var hk = c as Hydrokinetic;
            if (hk != null)
            {
                return hk.QuantityOptimization.ContainsZero();
            }
            var cust = c as Custom;
            if (cust != null)
            {
                return cust.OptimizationVariable.ContainsZero();
            }
            if (c is Hydroelectric)
            {
                return false;
            }
            if (c is Model.Grids.Grid)
            {
                return false;
            }
            var stor = c as Storage;
            if (stor != null)
            {
                return stor.OptimizationVariables.Any(ov => ov.ContainsZero());
            }
            var conv = c as Converter;
            if (conv != null)
            {
                if (!conv.Optimizer.UseOptimizer)
                {
                    return conv.CapacityOptimization.ContainsZero();
                }
                return false;
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// A non-empty variable whose smallest value is 0; an empty one does not contain zero.
        /// </summary>
        private static bool ContainsZero(this Variable<decimal> v)
        {
            return v.Count > 0 && v.Min() == 0;
        }
        private static bool ContainsZero(this Variable<int> v)
        {
            return v.Count > 0 && v.Min() == 0;
        }
        /// <summary>
        /// Optimizer sizing never reports zero as an option here, even when its lower bound might
        /// allow it.
        /// </summary>
        private static bool ContainsZero(this OptimizationVariable ov)
        {
            if (ov.UseOptimizer)
            {
                return false;
            }
            switch (ov.SearchSpace)
            {
                case SearchSpace<decimal> ssd:
                    if (ssd.Values.ContainsZero())
                    {
                        return true;
                    }
                    break;
                case SearchSpace<int> ssi:
                    if (ssi.Values.ContainsZero())
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Only the first temperature resource is read. Time series data must be non-null and
        /// non-empty. Monthly averages must be non-empty with at least one non-zero month.
        /// </summary>
        private static bool HasTemperatureResource(SolviVelblem problem)
        {
            if (problem.TemperatureResources.Count == 0)
            {
                return false;
            }
            if (problem.TemperatureResources[0].IsTimeSeriesData)
            {
                if (problem.TemperatureResources[0].TimeSeriesData == null || problem.TemperatureResources[0].TimeSeriesData.IsEmpty())
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (problem.TemperatureResources[0].MonthlyAverage.IsEmpty())
                {
                    return false;
                }
                if (problem.TemperatureResources[0].MonthlyAverage.Any(x => x != 0))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Lazy filter over all components. A null AllComponents gives an empty list instead of
        /// throwing.
        /// </summary>
        public static IEnumerable<Component> GetOneMinute(SolviVelblem homer)
        {
            return homer.AllComponents
                ?.Where(component => component.RequiresOneMinuteTimestep) ?? new List<Component>();
        }
        /// <summary>
        /// Lists non-flywheel storages with a search space that lacks 0. Unlike StorageChecks it
        /// does not skip optimizer-sized variables, and a storage is added once for each such
        /// variable, so a two-variable storage can appear twice.
        /// </summary>
        public static IEnumerable<Storage> GetNonZeroBatteries(SolviVelblem homer)
        {
            List<Storage> result = new List<Storage>();
            foreach (var store in homer.Storage)
            {
                if (!(store.Model is FlywheelEnergyModel))
                {
                    foreach (var ov in store.OptimizationVariables)
                    {
                        if (ov.SearchSpace is SearchSpace<int> ssi && !ssi.Values.Contains(0))
                        {
                            result.Add(store);
                        }
                        else if (ov.SearchSpace is SearchSpace<decimal> ssd && !ssd.Values.Contains(0))
                        {
                            result.Add(store);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Uses the same rule as the AddStorageTemperature check in CheckResources, so it lists the
        /// batteries behind that code.
        /// </summary>
        public static IEnumerable<Storage> GetTemperatureResourceBatteries(SolviVelblem homer)
        {
            var result = new List<Storage>();
            foreach (var store in homer.Storage)
            {
                if (store.Model is ModifiedKibamEnergyModel kibam && !kibam.UseFixedTemperature)
                {
                    result.Add(store);
                }
            }
            return result;
        }
        /// <summary>
        /// Uses the same rule as the NeedPvTemperatureResource check in CheckResources.
        /// </summary>
        public static IEnumerable<PV> GetTemperatureResourcePvs(SolviVelblem homer)
        {
            var result = new List<PV>();
            foreach (var pv in homer.Pvs)
            {
                if (pv.ConsiderTemperatureEffect)
                {
                    result.Add(pv);
                }
            }
            return result;
        }

        /// <summary>
        /// Presence is enough: a wind turbine or PV counts even if its search space is all zeros. A
        /// custom component counts only with a positive renewable share, and a generator only with
        /// a biofuel.
        /// </summary>
        private static bool HasRenewables(SolviVelblem homer)
        {
            if (homer.WindTurbines.Count > 0
                || homer.Pvs.Count > 0
                || homer.Hydro != null
                || homer.Hydrokinetics.Count > 0
                || homer.Customs.Count(c => c.RenewablePercentage > 0) > 0)
            {
                return true;
            }
            return homer.Generators.Any(gen => gen.FuelResource != null && gen.FuelResource.BioFuel);
        }

        /// <summary>
        /// With peak shaving, only the first electric load or an EV charger counts. With
        /// front-of-meter, a load is never required. Otherwise any load, or a grid that can sell,
        /// is enough.
        /// </summary>
        private static bool HasLoad(SolviVelblem homer)
        {
            if (StaticBrinotiaBase.ModuleManager.PeakShaving)
            {
                return homer.ElectricLoad1 != null || homer.EvChargers.Any(ev => ev != null);
            }
            else if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
            {
                return true;
            }
            return homer.LoadFancy.Count > 0 || Analyze.GridSellback(homer);
        }

        /// <summary>
        /// Uses the same module branches as HasLoad. A load is zero only when every load's largest
        /// scaled annual average sensitivity is 0 and, outside the modules, the grid cannot sell
        /// either.
        /// </summary>
        private static bool HasZeroLoad(SolviVelblem problem)
        {
            if (StaticBrinotiaBase.ModuleManager.PeakShaving)
            {
                if (problem.ElectricLoad1 != null && problem.ElectricLoad1.ScaledAnnualAverageSensitivity.Max() > 0)
                {
                    return false;
                }
                if (problem.EvChargers.Any(evc => !evc.IsZeroLoad))
                {
                    return false;
                }
                return true;
            }
            else if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter)
            {
                return false;
            }
            if (problem.LoadFancy.Any(lf => lf != null && lf.ScaledAnnualAverageSensitivity.Max() > 0))
            {
                return false;
            }
            if (Analyze.GridSellback(problem))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when all biofuel entries are the same object. Two different biofuel entries give
        /// false, while the same entry listed twice passes.
        /// </summary>
        private static bool OneBiofuel(SolviVelblem homer)
        {
            Fuel bio = null;
            foreach (var fuel in homer.FuelResources.Where(f => f.BioFuel))
            {
                if (bio != null && bio != fuel)
                {
                    return false;
                }
                bio = fuel;
            }
            return true;
        }
        /// <summary>
        /// Maps the result of ConverterCheck to a code: 1 AddConverter, 2 RemoveConverter, 3
        /// NeedZeroConverter. 0 adds nothing.
        /// </summary>
        private static List<CallToAction> CheckConverter(SolviVelblem problem)
        {
            List<CallToAction> results = new List<CallToAction>();
            switch (Analyze.ConverterCheck(problem))
            {
                case 1:
                    results.Add(CallToAction.AddConverter);
                    break;
                case 2:
                    results.Add(CallToAction.RemoveConverter);
                    break;
                case 3:
                    results.Add(CallToAction.NeedZeroConverter);
                    break;
            }
            return results;
        }

        /// <summary>
        /// ac and dc record which buses have any component that can be non-zero. calcAc and calcDc
        /// record whether a bus has something present in every combination: a component whose
        /// search space lacks 0, or a fixed item such as a load, hydro, grid, electrolyzer, EV
        /// charger or front-of-meter.
        /// </summary>
        private static int ConverterCheck(SolviVelblem homer)
        {
            bool ac = false;
            bool dc = false;
            bool calcAc = false;
            bool calcDc = false;
            foreach (var gen in homer.Generators.Where(g => !Analyze.IsZero(g)))
            {
                if (gen.IsAc)
                {
                    ac = true;
                    // ContainsZero is false for fixed-capacity or optimizer-sized components, so
                    // those always mark their bus as present in every combination.
                    calcAc |= !Analyze.ContainsZero(gen);
                }
                else
                {
                    dc = true;
                    calcDc |= !Analyze.ContainsZero(gen);
                }
            }
            foreach (var pv in homer.Pvs.Where(pv => !Analyze.IsZero(pv)))
            {
                if (pv.IsAc)
                {
                    ac = true;
                    calcAc |= !Analyze.ContainsZero(pv);
                }
                else
                {
                    dc = true;
                    calcDc |= !Analyze.ContainsZero(pv);
                }
            }
            foreach (var wind in homer.WindTurbines.Where(wt => !Analyze.IsZero(wt)))
            {
                if (wind.IsAc)
                {
                    ac = true;
                    calcAc |= !Analyze.ContainsZero(wind);
                }
                else
                {
                    dc = true;
                    calcDc |= !Analyze.ContainsZero(wind);
                }
            }
            foreach (var store in homer.Storage.Where(s => !Analyze.IsZero(s)))
            {
                if (store.IsAc)
                {
                    ac = true;
                    calcAc |= !Analyze.ContainsZero(store);
                }
                else
                {
                    dc = true;
                    calcDc |= !Analyze.ContainsZero(store);
                }
            }
            foreach (var cust in homer.Customs.Where(c => !Analyze.IsZero(c)))
            {
                if (cust.IsAc)
                {
                    ac = true;
                    calcAc |= !Analyze.ContainsZero(cust);
                }
                else
                {
                    dc = true;
                    calcDc |= !Analyze.ContainsZero(cust);
                }
            }
            // Electric and deferrable loads have no sizing, so they always mark their bus as
            // present.
            foreach (var load in homer.LoadFancy)
            {
                if (load is Electric e)
                {
                    if (e.IsAc)
                    {
                        ac = true;
                        calcAc = true;
                    }
                    else
                    {
                        dc = true;
                        calcDc = true;
                    }
                }
                if (load is DeferrableClassic dc2)
                {
                    if (dc2.IsAc)
                    {
                        ac = true;
                        calcAc = true;
                    }
                    else
                    {
                        dc = true;
                        calcDc = true;
                    }
                }
            }
            if (homer.Hydro != null && homer.Hydro.IsAc)
            {
                ac = true;
                calcAc = true;
            }
            else if (homer.Hydro != null)
            {
                dc = true;
                calcDc = true;
            }
            // A grid is always treated as AC.
            if (homer.Grid != null)
            {
                ac = true;
                calcAc = true;
            }
            if (homer.Electrolyzer != null)
            {
                if (homer.Electrolyzer.IsAc)
                {
                    ac = true;
                    calcAc = true;
                }
                else
                {
                    dc = true;
                    calcDc = true;
                }
            }
            var evAc = homer.EvChargers.Any(ev => ev.IsAc);
            ac |= evAc;
            calcAc |= evAc; // no optimization for evs

            var evDc = homer.EvChargers.Any(ev => !ev.IsAc);
            dc |= evDc;
            calcDc |= evDc; // no optimization for evs

            // Front-of-meter always has an AC side, even without an AC component.
            var frontOfMeter = StaticBrinotiaBase.ModuleManager.FrontOfTheMeter;
            ac |= frontOfMeter;
            calcAc |= frontOfMeter; // no optimization for front of meter

            // Returns 2 when a non-zero converter is present but only one bus is used. Returns 1
            // when both buses are used but the converter is missing or zero.
            if (!Analyze.IsZero(homer.Converter) && !(ac & dc))
            {
                return 2;
            }
            else if (Analyze.IsZero(homer.Converter) && ac & dc)
            {
                return 1;
            }
            else if (homer.Converter != null && !homer.Converter.Optimizer.UseOptimizer && !Analyze.ContainsZero(homer.Converter))
            {
                if (!calcAc || !calcDc)
                {
                    return 3;
                }
            }
            return 0;
        }

        /// <summary>
        /// A grid can sell only when its sale capacity list is non-empty and its largest value is
        /// above 0.
        /// </summary>
        private static bool GridSellback(SolviVelblem homer)
        {
            if (homer.Grid == null)
            {
                return false;
            }
            if (homer.Grid.SaleCapacitySensitivity.Count == 0)
            {
                return false;
            }
            if (homer.Grid.SaleCapacitySensitivity.Count != 0 && homer.Grid.SaleCapacitySensitivity.Max() == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks grid rate inputs. A null grid gives an empty list.
        /// </summary>
        private static IEnumerable<CallToAction> CheckGrid(SolviVelblem homer)
        {
            var results = new List<CallToAction>();
            if (homer.Grid == null)
            {
                return results;
            }

            if (homer.Grid.RealtimeRates && (homer.Grid.RealtimePowerPrice == null || homer.Grid.RealtimePowerPrice.Count == 0))
            {
                results.Add(CallToAction.RealtimeRates);
            }
            if (homer.Grid.StructuredRates && homer.Grid.ConnectionRates.Count == 0)
            {
                results.Add(CallToAction.ScheduledRates);
            }
            // Imported outages must have one value per simulation timestep. For example, 8760
            // values with NumTimesteps 35040 are flagged. This is checked only with real-time or
            // structured rates.
            if (homer.Grid.RealtimeRates || homer.Grid.StructuredRates)
            {
                if (homer.Grid.UseImportedFailures && homer.Grid.ImportedFailures != null && homer.Grid.ImportedFailures.Count != homer.SimulationParameters.SystemControl.NumTimesteps)
                {
                    results.Add(CallToAction.GridOutageImportedDataTimeStepSize);
                }
            }
            return results;
        }

        /// <summary>
        /// Only the first solar and DNI resources are read, and each needs a non-zero average. PVs
        /// with CPv set need the DNI resource, other PVs need the normal one, and each code is
        /// added once.
        /// </summary>
        private static IEnumerable<CallToAction> CheckSolarResource(SolviVelblem homer)
        {
            var results = new List<CallToAction>();
            bool normal = false;
            bool dni = false;
            if (homer.SolarResources.Count != 0 && homer.SolarResources[0].Average != 0)
            {
                normal = true;
            }
            if (homer.SolarDniResources.Count != 0 && homer.SolarDniResources[0].Average != 0)
            {
                dni = true;
            }
            foreach (var pv in homer.Pvs)
            {
                // PVs that use imported production data need no solar resource.
                if (!pv.UseImportedProductionData)
                {
                    if (pv.CPv && !dni && !results.Contains(CallToAction.SolarDni))
                    {
                        results.Add(CallToAction.SolarDni);
                    }
                    if (!pv.CPv && !normal && !results.Contains(CallToAction.Solar))
                    {
                        results.Add(CallToAction.Solar);
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// Public lazy sequence that yields nothing unless multi-year is on. It then flags any
        /// optimizer-sized components and any reformer, hydrogen tank or electrolyzer.
        /// </summary>
        public static IEnumerable<CallToAction> CheckMultiYear(SolviVelblem problem)
        {
            if (!problem.SimulationParameters.SystemControl.MultiYear.IsEnabled)
            {
                yield break;
            }
            if (problem.OptimizerComponentsCount > 0)
            {
                yield return CallToAction.MultiYearWithOptimizer;
            }
            if (problem.Reformer != null || problem.HydrogenTank != null || problem.Electrolyzer != null)
            {
                yield return CallToAction.MultiYearWithHydrogen;
            }
        }
        /// <summary>
        /// Only the first wind resource is read; it is usable when it exists and its average is
        /// non-zero.
        /// </summary>
        private static bool HasWindResource(SolviVelblem homer)
        {
            if (homer.WindResources.Count == 0)
            {
                return false;
            }
            if (homer.WindResources[0].Average == 0)
            {
                return false;
            }
            return true;
        }
        private static bool HasHydrokineticResource(SolviVelblem homer)
        {
            if (homer.HydrokineticResources.Count == 0)
            {
                return false;
            }
            if (homer.HydrokineticResources[0].Average == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Every resource dependency of every custom component must match a custom resource by
        /// name, units and type, and that resource must have a non-zero average. The first failure
        /// returns false, and no custom components gives true.
        /// </summary>
        private static bool CheckCustomResources(SolviVelblem homer)
        {
            foreach (var cc in homer.Customs)
            {
                foreach (var rd in cc.ResourceDependencies)
                {
                    var resource = homer.CustomResources.FirstOrDefault(x => x.Name == rd.Name && x.Units == rd.Units && x.ResourceType == rd.ResourceType);
                    if (resource == null)
                    {
                        return false;
                    }
                    if (resource.Average == 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same rule as for wind: the first water resource must exist and have a non-zero average.
        /// </summary>
        private static bool HasWaterResource(SolviVelblem homer)
        {
            if (homer.WaterResources.Count == 0)
            {
                return false;
            }
            if (homer.WaterResources[0].Average == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Goes through the disabled modules only. Each code is added when the model uses a feature
        /// of that module, such as non-simple grid rates, deferrable or non-critical loads, thermal
        /// loads or a boiler, modified kinetic storage, or a MATLAB controller.
        /// </summary>
        private static IEnumerable<CallToAction> CheckForModules(SolviVelblem homer)
        {
            var results = new List<CallToAction>();
            foreach (var mod in StaticBrinotiaBase.ModuleManager.Disabled())
            {
                switch (mod)
                {
                    case Module.AdvancedGrid:
                        if (homer.Grid != null && !homer.Grid.SimpleRates)
                        {
                            results.Add(CallToAction.NeedAdvancedGrid);
                        }
                        break;
                    case Module.AdvancedLoad:
                        if (homer.LoadFancy.Any(l => l is DeferrableClassic || l is Electric e && e.NonCritical))
                        {
                            results.Add(CallToAction.NeedAdvancedLoad);
                        }
                        break;
                    case Module.Biomass:
                        // Biomass is flagged only when there is exactly one biomass resource and
                        // its scaled annual average is non-zero.
                        if (homer.BiomassResources.Count == 1 && homer.BiomassResources[0].ScaledAnnualAverage != 0)
                        {
                            results.Add(CallToAction.NeedBiomass);
                        }
                        break;
                    case Module.Hydro:
                        if (homer.Hydro != null)
                        {
                            results.Add(CallToAction.NeedHydro);
                        }
                        break;
                    case Module.CombinedHeatPower:
                        if (homer.LoadFancy.Any(l => l is Thermal) || homer.Boiler != null)
                        {
                            results.Add(CallToAction.NeedCombinedHeatPower);
                        }
                        break;
                    case Module.AdvancedStorage:
                        if (homer.Storage.Any(s => s.Model is ModifiedKibamEnergyModel))
                        {
                            results.Add(CallToAction.NeedAdvancedStorage);
                        }
                        break;
                    case Module.MatlabLink:
                        if (homer.Controllers.Any(c => c is MatlabController))
                        {
                            results.Add(CallToAction.NeedMatlabLink);
                        }
                        break;
                }
            }
            return results;
        }

        #endregion
    }
}
