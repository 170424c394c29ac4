using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Optimization;
using ObvoMex.Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules of the model that calculations, imports and wizards rest on.
    /// </summary>
    public class ModelRulesTests
    {
        [Fact]
        public async Task TwoSensitivityVariablesAndTwoSearchSpacesGiveEveryCaseByName()
        {
            var problem = Problems.DieselVillage(50m, 100m);
            problem.FuelResources[0].FuelCostSensitivity.Add(1.5m);
            problem.SimulationParameters.Economics.SystemFixedCapitalCostSensitivity.Add(1000m);
            var second = new Generator { Name = "Second genset", IsAc = true, FuelResource = problem.FuelResources[0] };
            second.CapacityOptimization.Clear();
            second.CapacityOptimization.Add(0m);
            second.CapacityOptimization.Add(30m);
            problem.Generators.Add(second);
            var homer = new Homer { Problem = problem };

            await homer.CalculateAsync();

            var sensitivities = homer.Results.SensitivityCases.Select(s => s.Cases[0].Sensitivity).OrderBy(s => s).ToList();
            Assert.Equal(4, sensitivities.Distinct().Count());
            Assert.All(sensitivities, s => Assert.Contains("FixedCapitalCost", s));
            foreach (var sensitivity in homer.Results.SensitivityCases)
            {
                var names = sensitivity.Cases.Select(c => c.ResultSummary.CaseName).Distinct().ToList();
                Assert.Equal(4, names.Count);
                // One line per variable, sorted by id whichever order the summary added them in.
                Assert.All(names, n => Assert.Equal(n.Split('\n').OrderBy(l => l, System.StringComparer.Ordinal), n.Split('\n')));
            }
        }

        [Fact]
        public void ImportedLegacyBatteryBecomesAStorage()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
#pragma warning disable CS0618 // the legacy battery, as older library items hold it
                var battery = new Battery { Name = "Old lead acid", NominalCapacity = 2.5m, StringSize = 4, RoundtripEfficiency = 80 };
                battery.NumStringsOptimization = new Variable<int>(new[] { 0, 10 });
                battery.CostMatrix.Add(new Cost(300m, 10m, 1m, 300m));
                var file = Path.Combine(folder, "Old lead acid.xml");
                using (var stream = File.Create(file))
                    new DataContractSerializer(typeof(Battery)).WriteObject(stream, battery);
#pragma warning restore CS0618

                var library = new SimpleLibraryService(Path.Combine(folder, "Library"));
                var imported = (Storage)((ILibraryItem)library.ImportItem(file)).Data;

                // The storage follows its model's changes.
                var changed = new List<string>();
                imported.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                imported.Model.StringSize = 6;
                var stored = new SimpleLibraryService(Path.Combine(folder, "Library")).CreateByName<Storage>("Old lead acid");
                Assert.Equal(4, stored.Model.StringSize);
                Assert.Equal(new[] { 0, 10 }, ((SearchSpace<int>)stored.OptimizationVariables[0].SearchSpace).Values.ToArray());
                Assert.Contains("StringSize", changed);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
