using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ObvoMex;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Grids;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;

namespace Wizards
{
    [DataContract(Namespace = "")]
    public class QuickStartWizard : WizardBase
    {
        /// <summary>
        /// Standard deviation of the daily load pattern.
        /// </summary>
        [DataMember]
        public decimal LoadDailyNoise { get; set; }

        /// <summary>
        /// Standard deviation of the load over the time step.
        /// </summary>
        [DataMember]
        public decimal LoadTimeStepNoise { get; set; }

        /// <summary>
        /// Indicates whether the load is AC coupled.
        /// </summary>
        [DataMember]
        public bool LoadIsAc { get; set; }

        /// <summary>
        /// Operation & Maintenance cost for the Genset.
        /// </summary>
        [DataMember]
        public decimal GeneratorOmCost { get; set; }

        /// <summary>
        /// The HOMER-calculated minimal load ration i.e., the load at which the power output of the 
        /// generator is below a given percentage (based on fuel consumption). The quick start calculates a 
        /// default value for this outside of the model. Optimization around this value usually yields 
        /// negligible gains, while the optimization itself has an exponential increase in time, hence 
        /// considered unnecessary to be done for hybrid on-grid quick start.
        /// </summary>
        [DataMember]
        public decimal GeneratorMinimalLoad { get; set; }

        /// <summary>
        /// Indicates whether the selected generator is AC coupled.
        /// </summary>
        [DataMember]
        public bool GeneratorIsAc { get; set; }

        /// <summary>
        /// Indicates whether the optimizer is active for the PV.
        /// </summary>
        [DataMember]
        public bool PvOptimizer { get; set; }

        /// <summary>
        /// The additional PV power that is to be calculated using heuristics.  
        /// </summary>
        [DataMember]
        public decimal[] PvSize { get; set; }

        /// <summary>
        /// The last value of size that will be used as an upper bound in the HOMER optimizer.
        /// </summary>
        [DataMember]
        public decimal? PvSizeUpperBound { get; set; }

        /// <summary>
        /// Indicates whether the selected PV model is AC coupled.
        /// </summary>
        [DataMember]
        public bool PvIsAc { get; set; }

        /// <summary>
        /// Indicates whether the optimizer is active for the wind turbine.
        /// </summary>
        [DataMember]
        public bool WindTurbineOptimizer { get; set; }

        /// <summary>
        /// The quantity values for the optimizer to pass through.
        /// </summary>
        [DataMember]
        public int[] WindTurbineQuantity { get; set; }

        /// <summary>
        /// The last value of quantity that will be used as an upper bound in the HOMER optimizer.
        /// </summary>
        [DataMember]
        public int? WindTurbineQuantityUpperBound { get; set; }

        /// <summary>
        /// Indicates whether the selected wind turbine is AC coupled.
        /// </summary>
        [DataMember]
        public bool WindTurbineIsAc { get; set; }

        /// <summary>
        /// Indicates whether the optimizer is active for the battery.
        /// </summary>
        [DataMember]
        public bool BatteryOptimizer { get; set; }

        /// <summary>
        /// The quantity values for the optimizer to pass through.
        /// </summary>
        [DataMember]
        public int[] BatteryQuantity { get; set; }

        /// <summary>
        /// The last value of quantity that will be used as an upper bound in the HOMER optimizer.
        /// </summary>
        [DataMember]
        public int? BatteryQuantityUpperBound { get; set; }

        /// <summary>
        /// Indicates whether the optimizer is active for the converter.
        /// </summary>
        [DataMember]
        public bool ConverterOptimizer { get; set; }

        /// <summary>
        /// The last value of size that will be used as an upper bound in the HOMER optimizer.
        /// </summary>
        [DataMember]
        public decimal? ConverterSizeUpperBound { get; set; }

        public QuickStartWizard(string username) : base(username)
        {
            // Sensitivity is on by default, so the discount rate, fuel, PV cost and wind speed
            // ranges are built unless a caller turns it off.
            UseSensitivity = true;
        }

        /// <summary>
        /// Returns the input path of sensitivity on the horizontal axis
        /// </summary>
        /// <returns></returns>
        public string XSensitivityId()
        {
            // wind has priority over discount rate
            if (!UseWindTurbine)
                return "SimulationParameters.Economics.InterestRateSensitivity";
            // These paths must name the same sensitivities that SetupProblemAsync fills with
            // several values. With wind, the wind speed range takes the horizontal axis and the
            // discount rate is left with a single value.
            return "WindResources[0].ScaledAnnualAverageSensitivity";
        }

        /// <summary>
        /// Returns the input path of sensitivity on the vertical axis
        /// </summary>
        /// <returns></returns>
        public string YSensitivityId()
        {
            // Without a generator there is no fuel cost, PV capital cost is used unless wind is present
            if (UseGeneratorChoice == UseGeneratorChoices.None)
            {
                // Without a generator there is no fuel range. The PV capital multiplier range is
                // only built when there is also no wind, which matches the condition in SetupPv.
                if (!UseWindTurbine)
                    return "Pvs[0].CapitalCostMultiplierSensitivity";
                // Without a generator, the discount rate range is built whether or not there is
                // wind. With wind it therefore moves to the vertical axis.
                return "SimulationParameters.Economics.InterestRateSensitivity";

            }

            // With any generator choice other than No, the fuel cost range from SetupGenerator is
            // on the vertical axis.
            return "FuelResources[0].FuelCostSensitivity";
        }

        /// <summary>
        /// Setup a quick start SolviVelblem from any arbitrary quick start settings wizard.
        /// Since the wizard can be loaded from any Json file they can be also be tempered, therefore
        /// we should do what we can to setup a valid SolviVelblem
        /// </summary>
        /// <returns>A BelviNia containing a SolviVelblem with the model</returns>
        public override async Task<Homer> SetupProblemAsync()
        {
            // Create a Homer and a SolviVelblem
            var homer = new Homer
            {
                NoWatcher = true,
                Problem = new BelviNia.Model.SolviVelblem
                {
                    SimulationParameters = Library.CreateByName<SimulationParameters>("Default Parameters"),
                    ProjectTitle = Title,
                    ProjectAuthor = Author,
                    ProjectNotes = Notes,
                    CreatedWith = "quickstart"
                }
            };

            var problem = homer.Problem;

            // Setup any variable relating to economics and discount rate
            problem.SimulationParameters.Economics.InterestRateSensitivity.SetValue(DiscountRate);
            problem.SimulationParameters.Economics.InflationRateSensitivity.SetValue(InflationRate);

            if (UseWindTurbine)
            {
                // WindResources[0] is indexed just below, so a wind resource must exist before the
                // wind sensitivity is set. Resources are set up again at the end, which only
                // happens here when none exist yet.
                if(problem.WindResources.Count==0)
                    await SetupResourcesAsync(problem);
            }

            // Setup any variable relating to wind resources
            if (UseWindTurbine)
            {
                if (UseSensitivity)
                {
                    // The list is cleared so that values stored in a loaded wizard cannot pile up
                    // on top of the new range.
                    problem.WindResources[0].ScaledAnnualAverageSensitivity.Clear();
                    // The site's own average is added first, followed by the fixed values 3 and 8.
                    // The problem therefore sees the measured average next to a low and a high
                    // scaled average.
                    problem.WindResources[0].ScaledAnnualAverageSensitivity.Add(problem.WindResources[0].Average);
                    problem.WindResources[0].ScaledAnnualAverageSensitivity.Add(3);
                    problem.WindResources[0].ScaledAnnualAverageSensitivity.Add(8);
                }
                else
                {
                    // With sensitivity off, only the site average is kept, so the wind speed is
                    // not a dimension.
                    problem.WindResources[0].ScaledAnnualAverageSensitivity.SetValue(problem.WindResources[0].Average);
                }
            }
            else if (problem.WindResources.Count > 0)
            {
                // Without a wind turbine, any leftover wind sensitivity is cleared so it cannot
                // add a dimension.
                problem.WindResources[0].ScaledAnnualAverageSensitivity.Clear();
            }

            // Sometimes wind and/or PV are used as the 3rd dimension in isotropic optimization,
            // if both set to sensitivity, the interest rate won't be in the 3rd dimension, it would have to be "three" individual
            // optimizations or one 4 dimensional optimization (which is not supported) and instead the first 
            // sensitivity item is kept.
            // Do not allow quick start to creat a model that is 4 dimensional. In this scenario, use genset 
            // sensitivity instead when available, wind otherwise.
            if ((UseSensitivity && UseGeneratorChoice != UseGeneratorChoices.None && !UseWindTurbine)
                || (UseSensitivity && UseGeneratorChoice == UseGeneratorChoices.None ))
            {
                // This condition holds when there is a generator but no wind, or when there is no
                // generator at all. In both cases the discount rate is one of the two sensitivity
                // axes.
                problem.SimulationParameters.Economics.InterestRateSensitivity.Clear();
                // The range spans a factor of ten. For example, a DiscountRate of 6 gives 1.8, 6
                // and 18.
                problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate*0.3M);
                problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate);
                problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate*3.0M);
            }
            else
            {
                // In every other case the discount rate is a single value, so that no more than
                // two sensitivities vary.
                problem.SimulationParameters.Economics.InterestRateSensitivity.Clear();
                problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate);
            }

            // Battery use a converter, so if the battery is "decided" the converter 
            // should also be
            UseConverter = UseBattery;

            // Eventually probably avoid setting controllers, since they are getting 
            // phased out, but currently a default Controller is not chosen in HOMER
            problem.Controllers = new ObservableCollection<Controller>
            {
                Library.CreateByName<Controller>("HOMER Cycle Charging"),
                Library.CreateByName<Controller>("HOMER Load Following")
            };

            // Capacity shortage is a key constraint
            // - without a generator or when it is optional, allow a tolerance of 2%
            // - else should in principle always be met
            problem.SimulationParameters.Constraints.MaximumAnnualCapacityShortageSensitivity[0] = UseGeneratorChoice == UseGeneratorChoices.None || UseGeneratorChoice == UseGeneratorChoices.Maybe ? 2.0M : 0.0M;

            // Allow a first guess for what "optimal" is
            problem.SimulationParameters.SystemControl.Optimizer.MaximumSimulations = 500;

            // Setup load, grid, generator, PV, Wind, battery and converter
            // as well as simulation parameters
            SetupLoad(problem);
            // SetupGrid reads ElectricLoad1.ScaledPeak, so the load must be added before the grid.
            SetupGrid(problem);
            // UseGeneratorChoice, UseWindTurbine and UseSensitivity decide which ranges each
            // component builds. These calls therefore have to agree with XSensitivityId and
            // YSensitivityId.
            SetupGenerator(problem);
            SetupPv(problem);
            SetupWindTurbine(problem);
            SetupBattery(problem);
            // UseConverter was set from UseBattery above. A converter is therefore added only when
            // a battery is added.
            SetupConverter(problem);
            // The locale is awaited before the resources are set up at the end.
            await SetupLocaleAsync(problem);

            // Always setup resources not until the end (because PV and wind might use resources)
            await SetupResourcesAsync(problem);

            // Calling this again builds a new Homer each time. However, it also rewrites wizard
            // properties such as FuelCost, UseConverter and SelectedConverter.
            return homer;
        }
        /// <summary>
        /// Sets up the load for a given problem
        /// </summary>
        /// <param name="problem">The problem to configure</param>
        private void SetupLoad(SolviVelblem problem)
        {
            // Daily uses the user's daily profile. Any other source builds the named default
            // profile around PeakMonth. Both use 60 and the simulation year from the default
            // parameters.
            ITimeSeriesLoadData loadData;

            // Setup load data based on whether a user supplied
            // their own time series or are using a default
            if (Source == SyntheticLoadSource.Daily)
                loadData = new Synthetic(DailyProfile, 60, problem.SimulationParameters.SystemControl.Year);
            else
                loadData = new Synthetic(DefaultProfile.ToString(), PeakMonth, 60,
                    problem.SimulationParameters.SystemControl.Year);

            var electrical = new Electric(loadData)
            {
                IsAc = LoadIsAc
            };

            // The noise values are copied from the wizard without range checks.
            electrical.Data.DailyNoise = LoadDailyNoise;
            electrical.Data.TimestepNoise = LoadTimeStepNoise;

            // Set the average of the load via a sensitivity, overriding
            // whatever may have been supplied
            electrical.ScaledAnnualAverageSensitivity.SetValue(AnnualAverageLoad);

            // The grid later reads this load through ElectricLoad1.
            problem.LoadFancy.Add(electrical);
        }

        /// <summary>
        /// Sets up the grid for a given problem
        /// </summary>
        /// <param name="problem">The problem to configure</param>
        private void SetupGrid(SolviVelblem problem)
        {
            // In some cases (off grid system) the grid does not exist in this model
            if (!GridPurchase) return;

            // Create a new grid
            var grid = Library.CreateByName<Grid>("");

            // Create a "connection rate" based on the grid power price
            var connection = grid.ConnectionRates[0];

            // Select the correct purchase price
            connection.GridPowerPriceSensitivity.SetValue(PurchasePrice);
            // The sellback rate is set for every sale choice. For None, the sale capacity is also
            // forced to zero.
            connection.SellbackRateSensitivity.SetValue(SalePrice);

            // There is no default branch. Any other value leaves the net metering and sale
            // capacity of the library grid as they are.
            switch (SaleChoice)
            {
                case GridSalesChoices.None:
                    grid.SaleCapacitySensitivity.SetValue(0M);
                    grid.NetMetering = false;
                    break;
                case GridSalesChoices.MonthlyNet:
                    grid.NetMetering = true;
                    grid.NetMeteringPeriod = MeteringPeriod.Monthly;
                    break;
                case GridSalesChoices.AnnualNet:
                    grid.NetMetering = true;
                    grid.NetMeteringPeriod = MeteringPeriod.Annual;
                    break;
                case GridSalesChoices.FeedInTariff:
                    grid.NetMetering = false;
                    break;
            }

            // Setup a modest purchase  capacity 
            // Allow 2 * peak over the day
            // Set capacity to zero, it has been observed in the past
            // that this speeds up modelling, should not cause problems since 
            // the grid has no limitations
            grid.PurchaseCapacityOptimization.Clear();
            // The search space is zero and twice the peak. For example, a scaled peak of 12.5
            // gives 0 and 25, rounded to two decimals.
            grid.PurchaseCapacityOptimization.Add(0.0M);
            grid.PurchaseCapacityOptimization.Add(Math.Round(problem.ElectricLoad1.ScaledPeak * 2M, 2));

            // This removes duplicates. For example, a peak of zero would otherwise give 0 twice.
            WizardBase.UniqueSearchSpace(grid.PurchaseCapacityOptimization);

            // The grid is only added when GridPurchase is set. Otherwise the model has no grid.
            problem.Add(grid);
        }

        /// <summary>
        /// Sets up the generator for a given problem
        /// </summary>
        /// <param name="problem">The problem to configure</param>
        private void SetupGenerator(SolviVelblem problem)
        {
            // If genset is not used, don't add it to the model
            if (UseGeneratorChoice == UseGeneratorChoices.None) return;

            // Setup the generator
            var genericGensetName = String.IsNullOrEmpty(SelectedGenerator)
                ? "Autosize Genset"
                : SelectedGenerator;
            // An empty name falls back to the library entry "Autosize Genset". A name the library
            // does not know is passed through as it is.
            var generator = Library.CreateByName<Generator>(genericGensetName);

            // Setup fuel resource
            generator.FuelResource = Library.CreateByName<Fuel>(generator.ResourceName);

            // Assign Operation & Maintenance cost
            generator.CostMatrix.Clear();
            // The cost row is for size 1 when the genset is autosized, and for the fixed capacity
            // otherwise. The replacement cost equals the capital cost.
            generator.CostMatrix.Add(new Cost(GeneratorCost,
                GeneratorOmCost,
                generator.Autosize ? 1.0M : generator.FixedCapacity,
                GeneratorCost));

            // Set AC or DC, usually AC, but for V-Batt systems,
            // DC is required for many use cases
            generator.IsAc = GeneratorIsAc;

            // Not "optional", but "maybe" when using grids
            // In this case, assume that the generator is always included,
            // such that results that initially would have resulted in a
            // system without the generator (even if generator prices are
            // surprisingly low) cannot occur. The reason for this being that
            // such scenarios very often do not provide an optimal match, since 
            // optimal results are most often results with a high renewables
            // on the grid vs high fuel consumption combination
            generator.AlwaysIncluded = !(UseGeneratorChoice == UseGeneratorChoices.Maybe);

            // Setup minimal load ration if set by quick start
            if (GeneratorMinimalLoad != 0.0M)
                generator.MinimumLoadRatioSensitivity.SetValue(GeneratorMinimalLoad);

            // Assign fuel cost, a zero cost is replaced by 1.0
            // Actual fuel can be more exotic, so can be changed later on
            if (FuelCost == 0.0M)
                FuelCost = 1.0M;

            // FuelCost is written back on the wizard when it is zero, so a later call sees 1.0.
            if (UseSensitivity)
            {
                generator.FuelResource.FuelCostSensitivity.Clear();
                // The range spans a factor of ten. For example, a fuel cost of 1.0 gives 0.3, 1.0
                // and 3.0.
                generator.FuelResource.FuelCostSensitivity.Add(FuelCost * 0.3M);
                generator.FuelResource.FuelCostSensitivity.Add(FuelCost);
                generator.FuelResource.FuelCostSensitivity.Add(FuelCost * 3.0M);
            }
            else
            {
                // With sensitivity off, the fuel cost is a single value and does not add a
                // dimension.
                generator.FuelResource.FuelCostSensitivity.SetValue(FuelCost);
            }

            problem.Add(generator);
        }

        /// <summary>
        /// Sets up the PV for a given problem, based on quick start settings
        /// </summary>
        /// <param name="problem">The problem for which the PV will be set</param>
        private void SetupPv(SolviVelblem problem)
        {
            // If PV is not used, don't add it
            if (!UsePv) return;

            // Setup the PV
            var selected = String.IsNullOrEmpty(SelectedPv) ? "Generic flat plate PV" : SelectedPv;
            // An empty selection falls back to the library entry "Generic flat plate PV".
            var pv = Library.CreateByName<PV>(selected);

            // AC or DC
            pv.IsAc = PvIsAc;
            // DcMatchToPv is set for both the AC and the DC case.
            pv.DcMatchToPv = true;

            // Use the default slope and azimuth
            pv.UseDefaultAzimuth = true;
            pv.UseDefaultSlope = true;

            // Setup prices and capacity
            pv.OptimizationVariable.CostTable.Costs.Clear();
            // The cost row is for size 1, with O&M at 0.01 and replacement equal to capital. For
            // example, a PvCost of 2500 gives 2500, 0.01 and 2500.
            pv.OptimizationVariable.CostTable.Costs.Add(new Cost(PvCost, 0.01M, 1.0M, PvCost));

            // Change prices based on model contents
            if (UseGeneratorChoice==UseGeneratorChoices.None && !UseWindTurbine && UseSensitivity) 
            {
                // This condition must stay the same as the one in YSensitivityId. Otherwise the
                // vertical axis points at a multiplier with a single value.
                pv.OptimizationVariable.CostTable.CapitalMultiplier.Clear();
                pv.OptimizationVariable.CostTable.CapitalMultiplier.Add(0.3M);
                pv.OptimizationVariable.CostTable.CapitalMultiplier.Add(1.0M);
                pv.OptimizationVariable.CostTable.CapitalMultiplier.Add(3.0M);
            }

            // Enable the PV optimization variable
            pv.OptimizationVariable.UseOptimizer = true;

            // The PV optimizer is always turned on, whatever PvOptimizer and PvSize hold.
            problem.Add(pv);
        }

        /// <summary>
        /// Sets up the wind turbine for a given problem, based on quick start settings
        /// </summary>
        /// <param name="problem">The problem for which the wind turbine will be set</param>
        private void SetupWindTurbine(SolviVelblem problem)
        {
            // If the wind turbine is not used, don't add it
            if (!UseWindTurbine) return;

            // Setup the wind turbine (pick some quick start generic as example)
            var selected = String.IsNullOrEmpty(SelectedWindTurbine) ? "Generic 3 kW" : SelectedWindTurbine;
            // An empty selection falls back to the library entry "Generic 3 kW".
            var wind = Library.CreateByName<WindTurbine>(selected);

            // AC or DC
            wind.IsAc = WindTurbineIsAc;

            // Assign cost
            wind.CostMatrix.Clear();
            // O&M is 2% of the capital cost. For example, a WindTurbineCost of 5000 gives 100 per
            // unit, and replacement equals capital.
            wind.CostMatrix.Add(new Cost(WindTurbineCost, WindTurbineCost * 0.02M, 1.0M, WindTurbineCost));   
            
            // The quantity list from the wizard replaces the library's list, with duplicates
            // removed.
            SetupVariable(wind.QuantityOptimization, WindTurbineQuantity);
            wind.Optimizer.UseOptimizer = true;

            problem.Add(wind);
        }

        /// <summary>
        /// Sets up the battery for a given problem, based on quick start settings
        /// </summary>
        /// <param name="problem">The problem for which the battery will be set</param>
        private void SetupBattery(SolviVelblem problem)
        {
            // If battery is not used, don't add it
            if (!UseBattery) return;

            // Setup the battery
            var selected = String.IsNullOrEmpty(SelectedBattery) ? "Generic 1kWh Lead Acid" : SelectedBattery;
            // An empty selection falls back to the library entry "Generic 1kWh Lead Acid".
            var battery = Library.CreateByName<Storage>(selected);

            // Set-upt quantity and enable variable
            if (battery.OptimizationVariables.Count != 1)
                throw new NotSupportedException("Battery not supported: " + SelectedBattery);

            // The costs and the search space of this variable are replaced below.
            var variable = battery.OptimizationVariables[0];

            variable.CostTable.Costs.Clear();
            // Replacement is 20% of capital and O&M is a fixed 100. For example, a BatteryCost of
            // 300 gives a replacement cost of 60.
            variable.CostTable.Costs.Add(new Cost(BatteryCost, 100.0M, 1.0M, BatteryCost*0.2M));

            // The cast assumes the variable's search space is SearchSpace<int>. Any other type
            // throws InvalidCastException.
            SetupVariable(((SearchSpace<int>)variable.SearchSpace).Values, BatteryQuantity);

            // Only kinetic (flywheel) and idealized storage models are supported
            if (!(battery.Model is KineticEnergyModel) && !(battery.Model is IdealizedEnergyModel))
            {
                // This check runs after the variable has been changed. The battery is still never
                // added when it throws.
                throw new NotSupportedException("Battery model not supported: " + SelectedBattery);
            }

            // Code is obsolete, but since quick start should remain backwards-compatible
            // with 1.8 and indeed produce folders that work with versions <= 1.8.x
            // the user may open them in 1.8. Hence this is not obsolete yet.
            variable.UseOptimizer = true;

            // The battery is only added when both checks pass.
            problem.Add(battery);
        }

        /// <summary>
        /// Sets up the converter for a given problem, based on quick start settings
        /// </summary>
        /// <param name="problem">The problem for which the converter will be set</param>
        private void SetupConverter(SolviVelblem problem)
        {
            // UseConverter is set from UseBattery in SetupProblemAsync, so this follows the
            // battery choice.
            if (!UseConverter) return;

            // Maintaining backwards compatibility with what's in Quick Start.
            if (string.IsNullOrWhiteSpace(SelectedConverter))
                SelectedConverter = "System Converter";

            // A blank name is replaced on the wizard itself, so the stored selection is changed as
            // well.
            var converter = Library.CreateByName<Converter>(SelectedConverter);
            converter.CostMatrix.Clear();
            // The cost row is for size 1 with no O&M, and replacement equals capital.
            converter.CostMatrix.Add(new Cost(ConverterCost, 0.0M, 1.0m, ConverterCost));

            // The size list from the wizard replaces the library's capacity search space.
            SetupVariable(converter.CapacityOptimization, ConverterSize);
            converter.Optimizer.UseOptimizer = true;

            problem.Add(converter);
        }
        /// <summary>
        /// This replaces the contents of the variable with the given values in order and then
        /// removes duplicates. A null array throws in the foreach, and an empty array leaves the
        /// variable empty.
        /// </summary>
        private static void SetupVariable<T>(Variable<T> variable, T[] values)
        {
            variable.Clear();
            foreach (var value in values)
                variable.Add(value);
            UniqueSearchSpace(variable);
        }
    }
}
