/*
 * Tests KineticBatteryModel's SimBattery, which maps a current to a capacity, first on a model
 * built from three numbers and then on one fitted by CalculateAsync to a capacity curve. Capacity
 * must fall as current rises, and the fitted model must match its curve within 3 percent.
 */
using System.Linq;
using BelviNia.Model.Components;
using BelviNia.Utils.Ported;
using Xunit;

namespace Tests
{
    public class BatteryModelTests
    {
        [Fact]
        public void KineticBatteryGivesLessCapacityAtHigherCurrent()
        {
            var battery = new KineticBatteryModel(100, 0.5, 1);
            // Going by these bounds, capacity is near the first argument (100) at low current and
            // about half of it at very high current.
            Assert.InRange(battery.SimBattery(0.1), 99, 100);
            Assert.InRange(battery.SimBattery(1000), 50, 51);
            Assert.True(battery.SimBattery(10) > battery.SimBattery(40));
            // A zero second argument gives NaN rather than throwing.
            Assert.True(double.IsNaN(new KineticBatteryModel(100, 0, 1).SimBattery(10)));
        }

        [Fact]
        public async System.Threading.Tasks.Task FitReproducesTheCapacityCurve()
        {
            var known = new KineticBatteryModel(200, 0.3, 0.5);
            // The known model's capacities at five currents form the only input from which the
            // fitted model must recover its behaviour.
            var curve = new[] { 2m, 10m, 25m, 50m, 100m }
                .Select(i => new CapacityCurveEntry { Current = i, Capacity = (decimal)known.SimBattery((double)i) })
                .ToList();

            var fitted = new KineticBatteryModel(curve);
            await fitted.CalculateAsync();

            foreach (var entry in curve)
            {
                Assert.InRange(fitted.SimBattery((double)entry.Current), (double)entry.Capacity * 0.97, (double)entry.Capacity * 1.03);
            }
        }
    }
}
