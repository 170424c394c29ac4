using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Optimization;
using BelviNia.Model.Resources;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The calculation in the default mode, where the problem goes to the engine stand-in over the
    /// problem pipe (Simulation.Run: InMemory when artifacts are not preserved).
    /// </summary>
    public class PipeModeTests
    {
        [Fact]
        public async Task FullYearProblemCalculatesOverThePipe()
        {
            var problem = Problems.DieselVillage(50m);
            var sun = Enumerable.Range(0, 8760).Select(i => i % 24 >= 6 && i % 24 < 18 ? 0.5m : 0m);
            problem.SolarResources.Add(new Solar { TimeSeriesData = new ObservableCollection<decimal>(sun) });
            var pv = new PV { Name = "PV", IsAc = true };
            ((SearchSpace<decimal>)pv.OptimizationVariable.SearchSpace).Values = new Variable<decimal> { 20m };
            pv.OptimizationVariable.CostTable.Costs.Add(new Cost(2000m, 10m, 1m, 2000m));
            problem.Pvs.Add(pv);
            var homer = new Homer { Problem = problem };

            // A stall in the pipe fails the test rather than hanging it.
            var calculation = homer.CalculateAsync();
            Assert.Same(calculation, await Task.WhenAny(calculation, Task.Delay(TimeSpan.FromMinutes(1))));

            var summary = homer.Results.SensitivityCases.Single().Cases.Single().ResultSummary;
            Assert.Equal(720f * 365, summary.AnnualElectricConsumption, 0);
        }
    }
}
