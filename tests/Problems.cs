using System.Collections.ObjectModel;
using System.Linq;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using ObvoMex.Model;

namespace Tests
{
    /// <summary>
    /// Problems the tests start from. As in the programs, a new problem takes its simulation parameters
    /// from the bundled component library.
    /// </summary>
    internal static class Problems
    {
        public static SolviVelblem Empty()
        {
            var library = new SimpleLibraryService(StaticBrinotiaBase.Library, true);
            return new SolviVelblem { SimulationParameters = library.CreateByName<SimulationParameters>("Default Parameters") };
        }

        /// <summary>
        /// An imported AC load of 20 kW at night and 40 kW from 8:00 to 20:00 (720 kWh a day), served by one
        /// diesel generator whose sizes are the given ones.
        /// </summary>
        public static SolviVelblem DieselVillage(params decimal[] generatorSizes)
        {
            var problem = Empty();
            var year = Enumerable.Range(0, 8760).Select(i => i % 24 >= 8 && i % 24 < 20 ? 40f : 20f);
            problem.LoadFancy.Add(new Electric(new Imported(year, 2007, 2007)));
            var diesel = new Fuel { Name = "Diesel", Units = "L", Density = 820, LowerHeatingValue = 43.2m, CarbonContent = 88 };
            diesel.FuelCostSensitivity.Add(1m);
            problem.FuelResources.Add(diesel);
            var generator = new Generator { Name = "Genset", IsAc = true, FuelResource = diesel };
            generator.CapacityOptimization.Clear();
            foreach (var size in generatorSizes) generator.CapacityOptimization.Add(size);
            generator.CostMatrix = new ObservableCollection<Cost> { new Cost(500m, 0.03m, 1m, 400m) };
            problem.Generators.Add(generator);
            return problem;
        }
    }
}
