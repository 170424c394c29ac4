/*
 * Builds a Homer whose Problem is a SolviVelblem filled in from the wizard's settings.
 * SetupProblemAsync first sets the economic sensitivities, the wind resource values, the
 * controllers and the capacity shortage constraint. It then runs one helper per component; each
 * helper returns early when its setting is off, or otherwise adds the component with its cost
 * table and optimizer search bounds. The load is added first because the wind turbine, battery and
 * converter bounds are computed from its totals. Locale and resource setup run last, and a failure
 * in either returns null instead of a partly built Homer.
 */
using System;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Utils;
using System.Threading.Tasks;

namespace Wizards
{
    public class BrinotiaWizard : WizardBase
    {
        /// <summary>
        /// Operating cost per wind turbine as a share of its cost; for example, a cost of 10000
        /// gives 200.
        /// </summary>
        private const decimal _omAsFractionOfCapitalCost = 0.02m;

        public BrinotiaWizard(string username)
            : base(username)
        {
            // Default converter price, later read by SetupConverter for both cost entries.
            ConverterCost = 300m;
        }

        public override async Task<Homer> SetupProblemAsync()
        {
            Homer brinotia = new Homer
            {
                Problem = new SolviVelblem
                    {
                        SimulationParameters = Library.CreateByName<SimulationParameters>(""),
                        ProjectTitle = Title,
                        ProjectAuthor = Author,
                        ProjectNotes = Notes,
                        CreatedWith = "wizard"
                    }
            };

            SolviVelblem problem = brinotia.Problem;

            // Clearing before each Add leaves the discount and inflation rates as the only base
            // sensitivity values.
            problem.SimulationParameters.Economics.InterestRateSensitivity.Clear();
            problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate);
            problem.SimulationParameters.Economics.InflationRateSensitivity.Clear();
            problem.SimulationParameters.Economics.InflationRateSensitivity.Add(InflationRate);

            //system wind resource
            if (UseWindTurbine)
            {
                // Resources are loaded here only when no wind resource exists yet, so that its
                // average can be read; SetupResourcesAsync still runs again near the end either
                // way.
                if (problem.WindResources.Count == 0)
                {
                    await SetupResourcesAsync(problem);
                }

                if (problem.WindResources.Count > 0)
                {
                    // Only the first wind resource is scaled; its list starts with its own average
                    // and gains 3 and 8 when sensitivity is on.
                    var wind = problem.WindResources[0];
                    wind.ScaledAnnualAverageSensitivity.Clear();
                    wind.ScaledAnnualAverageSensitivity.Add(wind.Average);
                    if (UseSensitivity)
                    {
                        wind.ScaledAnnualAverageSensitivity.Add(3m);
                        wind.ScaledAnnualAverageSensitivity.Add(8m);
                    }
                }
            }
            else
            {
                // Rate sensitivity is added only on the no-wind path; a DiscountRate of 8 gives
                // the values 8, 4 and 16.
                if (UseSensitivity)
                {
                    problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate * 0.5m);
                    problem.SimulationParameters.Economics.InterestRateSensitivity.Add(DiscountRate * 2m);
                }
            }

            //controllers
            if (UseBattery)
            {
                // With a battery, both controllers are offered, and UseConverter is overwritten
                // here regardless of earlier input, because SetupConverter reads it.
                problem.Controllers = new System.Collections.ObjectModel.ObservableCollection<Controller>
                {
                    Library.CreateByName<Controller>("BRINOTIA Cycle Charging"),
                    Library.CreateByName<Controller>("BRINOTIA Load Following")
                };

                UseConverter = true;
            }
            else
            {
                // Without a battery, only cycle charging is offered and the converter is switched
                // off.
                problem.Controllers = new System.Collections.ObjectModel.ObservableCollection<Controller>
                {
                    Library.CreateByName<Controller>("BRINOTIA Cycle Charging")
                };

                UseConverter = false;
            }

            // constraints
            problem.SimulationParameters.Constraints.MaximumAnnualCapacityShortageSensitivity[0] =
                (UseGeneratorChoice == UseGeneratorChoices.None || UseGeneratorChoice == UseGeneratorChoices.Maybe) ?
                    5 : 0;

            // Load comes first, since later helpers take total average and peak load from problem
            // through OptimizerUtils.
            SetupLoad(problem);
            SetupGrid(problem);
            SetupGenerator(problem);
            SetupPv(problem);
            SetupWindTurbine(problem);
            SetupBattery(problem);
            SetupConverter(problem);

            // Either failure returns null, so callers must handle a missing result.
            if (!await SetupLocaleAsync(problem)) return null;
            if (!await SetupResourcesAsync(problem)) return null;

            return brinotia;
        }

        private void SetupLoad(SolviVelblem problem)
        {
            var observableCollection = problem.LoadFancy;


            var load = new Electric(new Synthetic(DefaultProfile.ToString(), PeakMonth, 60, problem.SimulationParameters.SystemControl.Year, true))
            {
                Name = "Electric Load"
            };
            observableCollection.Add(load);



            // The annual average scaling is applied to the first entry of LoadFancy.
            problem.LoadFancy[0].ScaledAnnualAverageSensitivity.SetValue(AnnualAverageLoad);
        }

        private void SetupGrid(SolviVelblem problem)
        {
            //grid power
            if (!GridPurchase) return;

            var grid = Library.CreateByName<BelviNia.Model.Grids.Grid>("");

            grid.ConnectionRates[0].GridPowerPriceSensitivity.SetValue(PurchasePrice);
            grid.ConnectionRates[0].SellbackRateSensitivity.SetValue(SalePrice);
            // None zeroes sale capacity; the two net metering choices differ only in period;
            // FeedInTariff turns net metering off and relies on the sellback rate. Any other value
            // keeps the library defaults.
            switch (SaleChoice)
            {
                case GridSalesChoices.None:
                    grid.SaleCapacitySensitivity.SetValue(0m);
                    grid.NetMetering = false;
                    break;
                case GridSalesChoices.MonthlyNet:
                    grid.NetMetering = true;
                    grid.NetMeteringPeriod = BelviNia.Model.Grids.MeteringPeriod.Monthly;
                    break;
                case GridSalesChoices.AnnualNet:
                    grid.NetMetering = true;
                    grid.NetMeteringPeriod = BelviNia.Model.Grids.MeteringPeriod.Annual;
                    break;
                case GridSalesChoices.FeedInTariff:
                    grid.NetMetering = false;
                    break;
            }

            problem.Add(grid);
        }

        private void SetupGenerator(SolviVelblem problem)
        {
            // Yes and Maybe both add the generator, with AlwaysIncluded false so it is not forced
            // into every system.
            if (UseGeneratorChoice == UseGeneratorChoices.None) return;
            var generator = Library.CreateByName<Generator>("Autosize Genset");
            generator.AlwaysIncluded = false;
            generator.FuelResource = Library.CreateByName<BelviNia.Model.Resources.Fuel>(generator.ResourceName);
            generator.IsAc = true;
            generator.FuelResource.FuelCostSensitivity[0] = FuelCost;
            generator.CostMatrix[0].Quantity = 1m;
            generator.CostMatrix[0].Initial = GeneratorCost;
            generator.CostMatrix[0].Replacement = GeneratorCost;

            // The zero check comes after the base fuel cost was stored, so a cost of 0 keeps 0 as
            // the base while the sensitivity adds 0.05 and 0.2; the wizard's FuelCost property is
            // changed as well.
            if (FuelCost == 0.0m)
            {
                FuelCost = 0.1m;
            }
            // Sensitivity adds half and double the fuel cost; 1.0 gives 0.5 and 2.0.
            if (UseSensitivity)
            {
                generator.FuelResource.FuelCostSensitivity.Add(FuelCost * 0.5m);
                generator.FuelResource.FuelCostSensitivity.Add(FuelCost * 2m);
            }

            problem.Add(generator);
        }

        private void SetupPv(SolviVelblem problem)
        {
            if (!UsePv) return;

            var pv = Library.CreateByName<PV>("");

            pv.IsAc = true;
            // The library cost table is replaced with a single row priced at PvCost.
            pv.OptimizationVariable.CostTable.Costs.Clear();
            pv.OptimizationVariable.CostTable.Costs.Add(new BelviNia.Model.Optimization.Cost(PvCost, 10, 1, PvCost));
            pv.DcMatchToPv = true;
            pv.UseDefaultAzimuth = true;
            pv.UseDefaultSlope = true;
            pv.OptimizationVariable.UseOptimizer = true;

            problem.Add(pv);
        }

        private void SetupWindTurbine(SolviVelblem problem)
        {
            if (!UseWindTurbine) return;

            var windTurbine = Library.CreateByName<WindTurbine>(SelectedWindTurbine);
            windTurbine.CostMatrix[0].Quantity = 1;
            windTurbine.CostMatrix[0].Initial = WindTurbineCost;
            windTurbine.CostMatrix[0].Replacement = WindTurbineCost;
            // O&M is derived from capital cost instead of taken from the library.
            windTurbine.CostMatrix[0].Operating = WindTurbineCost * _omAsFractionOfCapitalCost;
            // The fixed quantity list is reduced to 0, and the optimizer searches from 0 up to
            // three times the turbines needed for average load; an average of 250 with a capacity
            // of 100 gives ceiling(2.5)=3, so the upper bound is 9. A zero capacity gives a bound
            // of 0 and avoids the division.
            windTurbine.QuantityOptimization.Clear();
            windTurbine.QuantityOptimization.Add(0);
            windTurbine.Optimizer = new BelviNia.Model.Components.Optimizer
            {
                UseOptimizer = true,
                LowerBound = 0,
                UpperBound = windTurbine.Capacity == 0 ? 0 : Math.Ceiling(OptimizerUtils.TotalAverageLoad(problem)/windTurbine.Capacity) * 3
            };

            problem.Add(windTurbine);
        }

        private void SetupBattery(SolviVelblem problem)
        {
            if (!UseBattery) return;

            var battery = Library.CreateByName<Storage>(SelectedBattery);
            // A battery whose optimization variable count is not exactly one is not added at all.
            if (battery.OptimizationVariables.Count != 1) return;

            var optimizationVariable = battery.OptimizationVariables[0];
            optimizationVariable.CostTable.Costs.Clear();
            // Replacement is 80% of the initial cost; a BatteryCost of 500 gives 400.
            optimizationVariable.CostTable.Costs.Add(new BelviNia.Model.Optimization.Cost
            {
                Quantity = 1.0m,
                Initial = BatteryCost,
                Replacement = BatteryCost * 0.8m,
                Operating = 10
            });
            // The upper bound is ten times the ceiling of average load per nominal kWh; 250 per
            // 100 kWh gives 3, so the bound is 30.
            optimizationVariable.Optimizer = new Optimizer<int>
            {
                LowerBound = 0,
                UpperBound = (int)(Math.Ceiling(OptimizerUtils.TotalAverageLoad(problem)/(battery.Model.NominalCapacityKwh))*10)
            };
            optimizationVariable.UseOptimizer = true;

            problem.Add(battery);
        }

        private void SetupConverter(SolviVelblem problem)
        {
            // UseConverter here is the value set by the battery branch in SetupProblemAsync.
            if (!UseConverter) return;

            //converter
            var converter = Library.CreateByName<Converter>("");
            // Both the cost list and the capacity list are reset, so library defaults do not stay
            // alongside the wizard values.
            converter.CostMatrix.Clear();
            converter.CostMatrix.Add(new BelviNia.Model.Optimization.Cost(ConverterCost, 0, 1, ConverterCost));
            converter.CapacityOptimization.Clear();
            converter.CapacityOptimization.Add(0m);
            // The search runs up to three times the rounded-up peak load; a peak of 41.2 gives 42,
            // so the bound is 126.
            converter.Optimizer = new BelviNia.Model.Components.Optimizer()
            {
                UseOptimizer = true,
                LowerBound = 0m,
                UpperBound = Math.Ceiling(OptimizerUtils.TotalPeakLoad(problem)) * 3
            };
            problem.Add(converter);
        }
    }
}
