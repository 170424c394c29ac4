/*
 * Builds the display model of one simulation run from the engine's deserialized XML results and
 * the problem description that was simulated. The constructor stops early with translated errors
 * if the engine reported any. Otherwise it first builds the system architecture, because the Has…
 * capability checks read it to decide which component results to fill. It then fills the cost and
 * annual summaries, the per-component results and the market results, and picks the ranking
 * metric. Create reads the XML file, runs the constructor and merges an optional results.json
 * utility result from the same folder. It turns read failures or engine errors into an
 * ArgumentException, and Quantity carries each value with its units.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelviNia.Model.Components;
using BelviNia.Model.HOMER2XML;
using BelviNia.Model.BRINOTIA2XML;
using BelviNia.Model.RevenueStreams.Contracted;
using BelviNia.Model.Resources;
using BelviNia.Serialization.Homer2Xml;
using BelviNia.Utils;
using Newtonsoft.Json;

namespace BelviNia.Model.Results
{
    public class ResultModel
    {
        #region Constructor

        /// <summary>
        /// The order of steps matters here. SystemArchitecture must exist before the HasConverter,
        /// HasHydro and similar checks run, and AnnualHydrogenProduction must exist before the
        /// reformer block writes into it.
        /// </summary>
        public ResultModel(simulation_results results, SolviVelblem homer,
            Homer2XmlWriterContext context)
        {
            // When the engine reported errors, every other property, Warnings included, stays
            // unset. Create throws for any non-empty Errors, so it never returns such a partial
            // model.
            if (results.Errors.Count > 0)
            {
                Errors = EngineTranslation.TranslateStrings(results.Errors, false);
                return;
            }

            SystemArchitecture = new ResultArchitecture(results.optimization_variables, homer);
            ComponentCosts     = new List<ResultComponent>();
            // Null entries in the engine's cost list are skipped, so ComponentCosts can be shorter
            // than the engine list.
            foreach (var component in results.component_costs)
            {
                if (component != null)
                {
                    ComponentCosts.Add(new ResultComponent(component));
                }
            }

            CostSummary              = new ResultCostSummary(results.cost_summary);
            CostBreakdown            = new ResultCostBreakdown(results.cost_breakdown, results.monthly_thermal_production, homer);
            AnnualElectricProduction = new ResultAnnualElectricProduction(results.annual_electric_production, homer);
            AnnualElectricConsumption = new ResultAnnualElectricConsumption(results.annual_electric_consumption);
            AnnualThermalProduction   = new ResultAnnualThermalProduction(results.annual_thermal_production, homer);
            AnnualThermalConsumption  = new ResultAnnualThermalConsumption(results.annual_thermal_consumption);
            AnnualHydrogenProduction  = new ResultAnnualHydrogenProduction(results.annual_hydrogen_production);
            AnnualStatistics          = new ResultAnnualStatistics(results.annual_statistics);

            // The flag is only ever switched on here, never off, so the ResultAnnualStatistics
            // default applies when the constraint is not used.
            if (homer.SimulationParameters.Constraints.UseMinimumPrimaryEnergySavings)
            {
                AnnualStatistics.EnforcePrimaryEnergySavings = true;
            }

            Emissions        = new ResultEmissions(results.emissions);
            MonthlyEmissions = new List<ResultEmissions>();
            // One ResultEmissions is added for each engine monthly entry, in the engine's order.
            foreach (var emissions in results.monthly_emissions)
            {
                MonthlyEmissions.Add(new ResultEmissions(emissions));
            }

            // A measure whose value is 1 sets EfficiencyLoad1 and one whose value is 2 sets
            // EfficiencyLoad2. Both can end up true, and any other value is ignored.
            if (results.optimization_variables.primary_load_efficiency_measures != null)
            {
                foreach (var measure in results.optimization_variables.primary_load_efficiency_measures)
                {
                    if (measure.Value == 1)
                    {
                        EfficiencyLoad1 = true;
                    }

                    if (measure.Value == 2)
                    {
                        EfficiencyLoad2 = true;
                    }
                }
            }

            // The array is sized to the configured PV count, and engine numbers are 1-based, so PV
            // number 2 fills slot 1. A PV whose optimization variable is missing or zero is
            // skipped and its slot stays null, so callers must expect null entries. Rated capacity
            // is taken from the architecture entry at the same slot.
            Pvs = new ResultPv[homer.Pvs.Count];
            if (results.pv != null)
            {
                foreach (var pv in results.pv)
                {
                    var index = pv.number - 1;
                    var important = results.optimization_variables.pv.FirstOrDefault(v => v.number == pv.number);
                    if (important == null || important.Value == 0)
                    {
                        continue;
                    }

                    Pvs[index]              = new ResultPv(pv, homer.Pvs[index].Name, homer.Pvs[index].Abbreviation);
                    Pvs[index].RatedCapacity = SystemArchitecture.Pvs[index].Size;
                }
            }

            // Same numbering and skipping as the PV block: the 1-based custom number picks the
            // slot, and a missing or zero optimization variable leaves it null.
            Customs = new ResultCustom[homer.Customs.Count];
            if (results.custom != null)
            {
                foreach (var custom in results.custom)
                {
                    var index = custom.number - 1;
                    var important = results.optimization_variables.custom_component.FirstOrDefault(v => v.number == custom.number);
                    if (important == null || important.Value == 0)
                    {
                        continue;
                    }

                    Customs[index]              = new ResultCustom(custom, homer.Customs[index].Name, homer.Customs[index].Abbreviation);
                    Customs[index].RatedCapacity = SystemArchitecture.Customs[index].Size;
                }
            }

            // Same slot rules as the PV block, but no rated capacity is copied from the
            // architecture for wind turbines.
            WindTurbines = new ResultWindTurbine[homer.WindTurbines.Count];
            if (results.wind_turbine != null)
            {
                foreach (var windTurbine in results.wind_turbine)
                {
                    var index = windTurbine.number - 1;
                    var important = results.optimization_variables.wind_turbine.FirstOrDefault(v => v.number == windTurbine.number);
                    if (important == null || important.Value == 0)
                    {
                        continue;
                    }

                    WindTurbines[index] = new ResultWindTurbine(windTurbine, homer.WindTurbines[index].Name, homer.WindTurbines[index].Abbreviation);
                }
            }

            // Generators use the same 1-based slot and skip rules. Each generator that is kept
            // also contributes to the model-wide Fuel total.
            Generators = new ResultGenerator[homer.Generators.Count];
            if (results.generator != null)
            {
                foreach (var generator in results.generator)
                {
                    var index = generator.number - 1;
                    var important = results.optimization_variables.generator.FirstOrDefault(v => v.number == generator.number);
                    if (important == null || important.Value == 0)
                    {
                        continue;
                    }

                    Generators[index]          = new ResultGenerator(generator, homer.Generators[index].Name, homer.Generators[index].Abbreviation);
                    Generators[index].FuelName = homer.Generators[index].FuelResource.Name;
                    if (homer.Generators[index].FuelResource.Units == "gal")
                    {
                        // The rate is divided by LitersPerGallon, so the engine value is taken to
                        // be in litres. The specific fuel consumption is converted the same way
                        // from its own value.
                        Generators[index].FuelConsumption = new Quantity((generator.fuel_consumption.Value / (decimal) Resources.Fuel.LitersPerGallon), "gal/yr");
                        Generators[index].SpecificFuelConsumption = new Quantity((Generators[index].SpecificFuelConsumption.Value / (decimal) Resources.Fuel.LitersPerGallon), "gal/kWh");
                    }
                    // Fuel sums the kept generators' consumption after any gallon conversion, for
                    // example 100 and 50 give 150. FuelUnits is overwritten on each pass, so it
                    // ends up holding the units of the last kept generator.
                    Fuel      += Generators[index].FuelConsumption.Value;
                    FuelUnits = Generators[index].FuelUnits = homer.Generators[index].FuelResource.Units;
                }
            }

            //energy storage dependent
            Storage = new ResultStorage[homer.Storage.Count];
            if (results.storage != null)
            {
                // Only the first engine storage entry is read, and it is placed at
                // homer.StorageIndex, so other storage slots stay null. The power_capacity flag
                // picks which storage result type wraps it.
                Storage[homer.StorageIndex] = results.storage[0].power_capacity
                    ? new ResultStoragePowerAndCapacity(results.storage[0], homer.Storage[homer.StorageIndex])
                    : new ResultStorageQuantity(results.storage[0], homer.Storage[homer.StorageIndex]);
            }

            // HasConverter needs a converter size above zero in the architecture. The rectifier
            // capacity is the inverter size scaled by the first sensitivity value as a percentage:
            // for example, 10 kW at 80 gives 8 kW, in the inverter's units.
            if (results.converter != null && HasConverter)
            {
                Converter                   = new ResultConverter(results.converter, homer.Converter.Name, homer.Converter.Abbreviation);
                Converter.InverterCapacity  = SystemArchitecture.Converter.Size;
                Converter.RectifierCapacity = new Quantity(SystemArchitecture.Converter.Size.Value *
                                                           (homer.Converter.RelativeRectifierCapacitySensitivity[0] / 100M),
                    SystemArchitecture.Converter.Size.Units);
            }

            if (results.grid != null)
            {
                Grid = new ResultGrid(results.grid, homer.Grid.Name, homer.Grid.Abbreviation);
            }

            if (results.utility != null)
            {
                // The complex-rate grid result takes its name from the first configured utility.
                // Resilience outages count only when multiday outages exist and the writer context
                // has not disabled them.
                ComplexGrid           = new ResultComplexRateGrid(results.utility, homer.Utilities[0].Name, homer.Utilities[0].Abbreviation);
                HasReliabilityOutages = homer.SimulationParameters.OutageSettings.ReliabilityOutages.HasOutages;
                HasResilianceOutages  = homer.SimulationParameters.OutageSettings.MultidayOutages.HasOutages
                                        && !context.ResilienceOutagesDisabled;
            }

            if (results.grid_extension != null)
            {
                GridExtension = new ResultGridExtension(results.grid_extension);
            }

            if (results.hydro != null && HasHydro)
            {
                Hydro = new ResultHydro(results.hydro, homer.Hydro.Name, homer.Hydro.Abbreviation);
                // Hydro nominal capacity comes straight from the optimization variable rather than
                // from the architecture.
                Hydro.NominalCapacity = new Quantity(results.optimization_variables.hydro);
            }

            if (results.electrolyzer != null && HasElectrolyzer)
            {
                Electrolyzer = new ResultElectrolyzer(results.electrolyzer, homer.Electrolyzer.Name, homer.Electrolyzer.Abbreviation);
                Electrolyzer.RatedCapacity = new Quantity(results.optimization_variables.electrolyzer);
            }

            if (results.reformer != null && HasReformer)
            {
                Reformer = new ResultReformer(results.reformer, homer.Reformer.Name, homer.Reformer.Abbreviation);
                // The reformer's total production is copied into the hydrogen summary built
                // earlier, so that summary includes reformer output.
                AnnualHydrogenProduction.TotalReformerProduction = Reformer.TotalProduction;
                // The reformer's rated capacity comes from the simulated design's architecture.
                Reformer.RatedCapacity = SystemArchitecture.Reformer.Size;
            }

            if (results.hydrogen_tank != null && HasHydrogenTank)
            {
                HydrogenTank = new ResultHydrogenTank(results.hydrogen_tank, homer.HydrogenTank.Name, homer.HydrogenTank.Abbreviation);
            }

            if (results.tidal_turbine != null && HasHydrokinetic)
            {
                Hydrokinetic = new ResultHydrokinetic(results.tidal_turbine, homer.Hydrokinetics[0].Name, homer.Hydrokinetics[0].Abbreviation);
            }

            if (results.boiler != null)
            {
                // A present boiler gets an architecture item of size 1 "quantity", which makes
                // HasBoiler true. The else branch stores an empty item so that
                // SystemArchitecture.Boiler is never null when HasBoiler reads it.
                SystemArchitecture.Boiler = new ArchitectureItem
                {
                    Name = homer.Boiler.Name,
                    Abbreviation = homer.Boiler.Abbreviation,
                    Size = new Quantity(1, "quantity")
                };
                Boiler = new ResultBoiler(results.boiler, homer.Boiler.Name, homer.Boiler.Abbreviation);
                Boiler.FuelName  = homer.Boiler.FuelResource.Name;
                Boiler.FuelUnits = homer.Boiler.FuelResource.Units;
            }
            else
            {
                SystemArchitecture.Boiler = new ArchitectureItem();
            }

            if (results.thermal_load_controller != null)
            {
                // This mirrors the boiler: a size-1 item when thermal load controller results
                // exist, otherwise an empty item, named after the first configured controller.
                SystemArchitecture.ThermalLoadController =
                    new ArchitectureItem
                    {
                        Name = homer.ThermalLoadControllers[0].Name,
                        Abbreviation = homer.ThermalLoadControllers[0].Abbreviation,
                        Size = new Quantity(1, "quantity")
                    };
                ThermalLoadController = new ResultTlc(results.thermal_load_controller, homer.ThermalLoadControllers[0].Name,
                    homer.ThermalLoadControllers[0].Abbreviation);
            }
            else
            {
                SystemArchitecture.ThermalLoadController = new ArchitectureItem();
            }

            // Engine market entries are paired with configured energy markets by position, so the
            // i-th result takes the i-th market's name.
            EnergyMarket = new ResultMarket[homer.EnergyMarkets.Count];
            if (results.energy_market != null)
            {
                var i = 0;
                foreach (var market in results.energy_market)
                {
                    EnergyMarket[i] = new ResultMarket(market, homer.EnergyMarkets[i].Name, homer.EnergyMarkets[i].Abbreviation);
                    i++;
                }
            }

            CapacityMarket = new ResultMarket[homer.CapacityMarkets.Count];
            if (results.capacity_market != null)
            {
                // Capacity market results are paired with configured capacity markets by index.
                for (var i = 0; i < results.capacity_market.Length; i++)
                {
                    CapacityMarket[i] = new ResultMarket(results.capacity_market[i], homer.CapacityMarkets[i].Name,
                        homer.CapacityMarkets[i].Abbreviation);
                }
            }

            // Solar-storage PPAs are picked out of the contracted revenue streams in their order
            // of appearance, and results are paired with them by index.
            var solarStoragePpas = homer.ContractedRevenueStreams.Where(r => r is SolarStoragePpa).ToList();
            SolarStoragePpa = new ResultMarket[solarStoragePpas.Count];
            if (results.solar_storage_ppa != null)
            {
                for (var i = 0; i < results.solar_storage_ppa.Length; i++)
                {
                    SolarStoragePpa[i] = new ResultMarket(results.solar_storage_ppa[i], solarStoragePpas[i].Name, solarStoragePpas[i].Abbreviation);
                }
            }

            // Time-of-delivery streams are filtered and paired by index in the same way as the
            // solar-storage PPAs.
            var timesOfDelivery = homer.ContractedRevenueStreams.Where(r => r is TimeOfDelivery).ToList();
            TimeOfDelivery = new ResultMarket[timesOfDelivery.Count];
            if (results.time_of_delivery != null)
            {
                for (var i = 0; i < results.time_of_delivery.Length; i++)
                {
                    TimeOfDelivery[i] = new ResultMarket(results.time_of_delivery[i], timesOfDelivery[i].Name, timesOfDelivery[i].Abbreviation);
                }
            }

            RegulationMarkets = new ResultRegulationMarket[homer.RegulationMarkets.Count];
            // When regulation_market is null, the lifted comparison against a null Length is
            // false, so the loop simply does not run.
            for (var i = 0; i < results.regulation_market?.Length; i++)
            {
                RegulationMarkets[i] = new ResultRegulationMarket(results.regulation_market[i], homer.RegulationMarkets[i].Name,
                    homer.RegulationMarkets[i].Abbreviation);
            }

            // Errors is re-read here. It is empty on this path, since any engine error took the
            // early return.
            Warnings = EngineTranslation.TranslateStrings(results.Warnings, false);
            Errors   = EngineTranslation.TranslateStrings(results.Errors, false);

            // The metric defaults to a copy of the total net present cost. If the chosen dispatch
            // strategy names an InternalController that minimizes fuel, the metric becomes total
            // fuel instead. No matching controller leaves the cost metric in place.
            Metric = new Quantity(CostSummary.TotalNetPresentCost.Value, CostSummary.TotalNetPresentCost.Units);
            var controller = homer.Controllers.FirstOrDefault(c => c.Name == results.optimization_variables.dispatch_strategy);
            if (controller is InternalController internalController &&
                internalController.MinimizationStrategy == Minimization.Fuel)
            {
                Metric = new Quantity(Fuel, FuelUnits);
            }

            // A shift is recorded only when its minutes are non-zero. The year is the
            // system-control year plus the context's year offset, if any. Start and end are minute
            // offsets from 1 January: for example, 100000 minutes lands 69 days, 10 hours and 40
            // minutes after midnight, and a shift of 60 minutes is one hour.
            if (results.daylight_savings_time_shift != null && results.daylight_savings_time_shift.dst_shift_minutes != 0)
            {
                var year    = homer.SimulationParameters.SystemControl.Year;
                if (context.Year != null)
                {
                    year += context.Year.Value;
                }
                var january = new DateTime(year, 1, 1);
                DaylightSavingsTimeShift = new DaylightSavingsTimeShift
                {
                    DstStart = january.AddMinutes(results.daylight_savings_time_shift.dst_start_minute),
                    DstEnd = january.AddMinutes(results.daylight_savings_time_shift.dst_end_minute),
                    DstShift = new TimeSpan(0, results.daylight_savings_time_shift.dst_shift_minutes, 0)
                };
            }
        }

        #endregion

        #region Properties

        public ResultArchitecture SystemArchitecture { get; set; }
        public ResultCostSummary CostSummary { get; set; }
        public ResultCostBreakdown CostBreakdown { get; set; }
        public ResultAnnualElectricProduction AnnualElectricProduction { get; set; }
        public ResultAnnualElectricConsumption AnnualElectricConsumption { get; set; }
        public ResultAnnualThermalProduction AnnualThermalProduction { get; set; }
        public ResultAnnualThermalConsumption AnnualThermalConsumption { get; set; }
        public ResultAnnualHydrogenProduction AnnualHydrogenProduction { get; set; }
        public ResultAnnualStatistics AnnualStatistics { get; set; }

        /// <summary>
        /// Errors and Warnings carry the same MultiYearResultIgnore attribute as this list.
        /// </summary>
        [MultiYearResultIgnore]
        public List<ResultComponent> ComponentCosts { get; set; }

        public ResultPv[] Pvs { get; set; }
        public ResultWindTurbine[] WindTurbines { get; set; }
        public ResultGenerator[] Generators { get; set; }
        public ResultStorage[] Storage { get; set; }
        public ResultCustom[] Customs { get; set; }
        public ResultConverter Converter { get; set; }
        public ResultHydro Hydro { get; set; }
        public ResultHydrokinetic Hydrokinetic { get; set; }
        public ResultBoiler Boiler { get; set; }
        public ResultTlc ThermalLoadController { get; set; }
        public ResultElectrolyzer Electrolyzer { get; set; }
        public ResultReformer Reformer { get; set; }
        public ResultHydrogenTank HydrogenTank { get; set; }
        public ResultGrid Grid { get; set; }
        public ResultComplexRateGrid ComplexGrid { get; set; }
        /// <summary>
        /// The constructor never sets Utility; only Create fills it, from results.json.
        /// </summary>
        public ResultUtility Utility { get; set; }
        public ResultGridExtension GridExtension { get; set; }
        public ResultMarket[] EnergyMarket { get; set; }
        public ResultMarket[] CapacityMarket { get; set; }
        public ResultMarket[] TimeOfDelivery { get; set; }
        public ResultMarket[] SolarStoragePpa { get; set; }
        public ResultRegulationMarket[] RegulationMarkets { get; set; }
        public ResultEmissions Emissions { get; set; }
        public List<ResultEmissions> MonthlyEmissions { get; set; }
        public decimal Footprint { get; set; }
        public decimal Weight { get; set; }

        /// <summary>
        /// This holds the sum of the kept generators' fuel consumption; see the generator block for
        /// how the units are chosen.
        /// </summary>
        public decimal Fuel { get; set; }
        public string FuelUnits { get; set; }

        public Quantity Metric { get; set; }

        [MultiYearResultIgnore]
        public List<string> Errors { get; set; }

        [MultiYearResultIgnore]
        public List<string> Warnings { get; set; }

        public bool EfficiencyLoad1 { get; set; }
        public bool EfficiencyLoad2 { get; set; }
        /// <summary>
        /// This is set only when utility results are present; otherwise it stays false.
        /// </summary>
        public bool HasReliabilityOutages { get; private set; }
        public bool HasResilianceOutages { get; private set; }
        public DaylightSavingsTimeShift DaylightSavingsTimeShift { get; set; }

        #endregion

        #region Capabilities

        /// <summary>
        /// The array is computed on first read from SystemArchitecture.Pvs, with one flag per slot
        /// that is true where the entry is not null; for example, [item, null] gives [true, false].
        /// It is then cached, so later changes to the architecture are not reflected.
        /// </summary>
        private bool[] _hasPv;
        public bool[] HasPv =>
            _hasPv ?? (_hasPv = new bool[SystemArchitecture.Pvs.Length].Select((b, i) => SystemArchitecture.Pvs[i] != null).ToArray());

        /// <summary>
        /// Cached in the same way as HasPv, from the wind turbine slots.
        /// </summary>
        private bool[] _hasWindTurbine;
        public bool[] HasWindTurbine => _hasWindTurbine ?? (_hasWindTurbine = new bool[SystemArchitecture.WindTurbines.Length]
                                            .Select((b, i) => SystemArchitecture.WindTurbines[i] != null).ToArray());

        /// <summary>
        /// Cached in the same way as HasPv, from the generator slots.
        /// </summary>
        private bool[] _hasGenerator;
        public bool[] HasGenerator => _hasGenerator ??
                                      (_hasGenerator = new bool[SystemArchitecture.Generators.Length]
                                          .Select((b, i) => SystemArchitecture.Generators[i] != null).ToArray());

        /// <summary>
        /// Cached in the same way as HasPv, from the storage slots.
        /// </summary>
        private bool[] _hasStorage;
        public bool[] HasStorage => _hasStorage ?? (_hasStorage = new bool[SystemArchitecture.Storage.Length]
                                        .Select((b, i) => SystemArchitecture.Storage[i] != null).ToArray());

        /// <summary>
        /// Cached in the same way as HasPv, from the custom component slots.
        /// </summary>
        private bool[] _hasCustoms;
        public bool[] HasCustoms =>
            _hasCustoms ?? (_hasCustoms = new bool[SystemArchitecture.Customs.Length].Select((b, i) => SystemArchitecture.Customs[i] != null).ToArray());

        /// <summary>
        /// If the converter has a Size > 0, then this value will be true
        /// </summary>
        public bool HasConverter => SystemArchitecture.Converter.Size != null && SystemArchitecture.Converter.Size.Value > 0;

        /// <summary>
        /// Grid and utility presence is judged by a non-null architecture name rather than by size.
        /// </summary>
        public bool HasGrid => SystemArchitecture.Grid.Name != null;
        public bool HasUtility => SystemArchitecture.Utility.Name != null;

        /// <summary>
        /// If the hydro has a Size > 0, then this value will be true
        /// </summary>
        public bool HasHydro => SystemArchitecture.Hydro.Size != null && SystemArchitecture.Hydro.Size.Value > 0;
        public bool HasHydrokinetic => SystemArchitecture.Hydrokinetic.Size != null && SystemArchitecture.Hydrokinetic.Size.Value > 0;
        public bool HasElectrolyzer => SystemArchitecture.Electrolyzer.Size != null && SystemArchitecture.Electrolyzer.Size.Value > 0;
        public bool HasReformer => SystemArchitecture.Reformer.Size != null && SystemArchitecture.Reformer.Size.Value > 0;
        public bool HasHydrogenTank => SystemArchitecture.HydrogenTank.Size != null && SystemArchitecture.HydrogenTank.Size.Value > 0;
        /// <summary>
        /// Because the constructor stores either a size-1 item or an empty item, this reflects
        /// whether boiler results were present.
        /// </summary>
        public bool HasBoiler => SystemArchitecture.Boiler.Size != null && SystemArchitecture.Boiler.Size.Value > 0;
        public bool HasThermalLoadController => SystemArchitecture.ThermalLoadController.Size != null && SystemArchitecture.ThermalLoadController.Size.Value > 0;
        /// <summary>
        /// The warnings are joined one per line for display.
        /// </summary>
        public string WarningToolTip => string.Join("\n", Warnings);
        /// <summary>
        /// This is true when there are warnings or errors.
        /// </summary>
        public bool HasWarning => Warnings.Count > 0 || Errors.Count > 0;
        #endregion

        #region Methods

        /// <summary>
        /// Reads and deserializes the XML results, builds the model, then overlays utility results
        /// from a results.json file in the same folder when one exists.
        /// </summary>
        public static ResultModel Create(string fileName, SolviVelblem problem, Homer2XmlWriterContext context)
        {
            ResultModel result;
            try
            {
                using (var sr = new StreamReader(fileName))
                {
                    var resultsSerializer = new XmlSerializer(typeof(homerml_results));
                    var results = (homerml_results) resultsSerializer.Deserialize(sr);
                    result = new ResultModel(results.simulation_results, problem, context);
                    var resultsFile = Path.Combine(Path.GetDirectoryName(fileName), "results.json");
                    if (File.Exists(resultsFile))
                    {
                        // The utility's name and abbreviation are not taken from the JSON; they
                        // are overwritten from the problem's first utility.
                        result.Utility = JsonConvert.DeserializeObject<ResultUtility>(File.ReadAllText(resultsFile));
                        result.Utility.Name = problem.Utilities[0].Name;
                        result.Utility.Abbreviation = problem.Utilities[0].Abbreviation;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or building is traced and replaced by a generic
                // ArgumentException, so the original message reaches only the trace. The year is
                // shown 1-based: a context year of 0 reads as year 1.
                Trace.TraceError("failed to read result.xml: " + ex.Message);
                throw new ArgumentException(context.Year != null
                    ? $"Calculation error in year {context.Year + 1} creating ResultModel."
                    : "Calculation error creating ResultModel.");
            }

            // Engine errors become an ArgumentException whose message joins them with "; ",
            // prefixed by the 1-based year when one is set.
            if (result.Errors.Count > 0)
            {
                throw new ArgumentException((context.Year != null ? $"Calculation error in year {context.Year + 1}: " : "Calculation error: ") +
                                            string.Join("; ", result.Errors));
            }

            return result;
        }

        #endregion
    }

    /// <summary>
    /// The debugger view shows the value followed by the translated units.
    /// </summary>
    [DebuggerDisplay("{Value} {Units}")]
    public class Quantity
    {
        private string _units;

        /// <summary>
        /// Null units are stored as an empty string, so Units never returns null.
        /// </summary>
        public Quantity(decimal value, string units = "")
        {
            Value  = value;
            _units = units ?? "";
        }

        /// <summary>
        /// A null engine quantity becomes 0 with empty units and no name instead of failing.
        /// </summary>
        public Quantity(homermlQuantity quantity, string name = null)
        {
            if (quantity == null)
            {
                Value  = 0;
                _units = "";
                return;
            }

            Value  = quantity.Value;
            _units = quantity.units ?? "";
            Name   = name;
        }

        /// <summary>
        /// This overload sets no name, so Name stays null.
        /// </summary>
        public Quantity(simulation_result_optimizationQuantity quantity)
        {
            Value  = quantity.Value;
            _units = quantity.units ?? "";
        }

        /// <summary>
        /// External results carry their own name, which is copied into Name.
        /// </summary>
        public Quantity(homermlExternalResult er)
        {
            Value  = er.value;
            Name   = er.name;
            _units = er.units ?? "";
        }

        /// <summary>
        /// The units with the dollar sign replaced by the current culture's currency symbol
        /// </summary>
        public string Units => TranslateUnits();

        public decimal Value { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The conversion runs on every read, using the current culture: for example, "$/kWh" reads
        /// as "€/kWh" under a culture whose currency symbol is €.
        /// </summary>
        private string TranslateUnits()
        {
            return _units.Replace("$", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
        }

        /// <summary>
        /// Uses the translated units, so the text depends on the current culture.
        /// </summary>
        public override string ToString()
        {
            return $"{Value} {Units}";
        }
    }
}
