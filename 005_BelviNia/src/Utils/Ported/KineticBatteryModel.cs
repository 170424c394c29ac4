using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelviNia.Model.Components;

namespace BelviNia.Utils.Ported
{
    /// <summary>
    /// The kinetic battery model: charge in two tanks, a fraction C of the maximum capacity Qmax
    /// available at once and the rest flowing in at rate constant K (1/hr). Gives the capacity
    /// delivered at a constant discharge current, and fits Qmax, C and K to a capacity curve.
    /// </summary>
    public class KineticBatteryModel
    {
        private readonly List<CapacityCurveEntry> _curve;

        public KineticBatteryModel(double qmax, double c, double k)
        {
            Qmax = qmax;
            C = c;
            K = k;
        }

        public KineticBatteryModel(IEnumerable<CapacityCurveEntry> capacityCurve)
        {
            _curve = capacityCurve.ToList();
        }

        public double Qmax { get; private set; }

        public double C { get; private set; }

        public double K { get; private set; }

        /// <summary>
        /// Capacity (Ah) delivered from full at a constant current (A): the discharge time T solves
        /// I T = Qmax k c T / (1 - e^-kT + c (kT - 1 + e^-kT)). NaN when the constants or the current
        /// allow no discharge.
        /// </summary>
        public double SimBattery(double current)
        {
            return Capacity(current, Qmax, C, K);
        }

        /// <summary>
        /// Fits Qmax, C and K to the capacity curve by least squares.
        /// </summary>
        public Task CalculateAsync()
        {
            return Task.Run(() =>
            {
                var maxCapacity = _curve.Max(x => (double)x.Capacity);
                var meta = new MetaAmoeba(Error, 4, 3, new[] { maxCapacity, 0.01, 0.01 }, new[] { 2 * maxCapacity, 1, 10 }, 200, new Random(0));
                meta.Solve(CancellationToken.None, null);
                Qmax = meta.Solution[0];
                C = meta.Solution[1];
                K = meta.Solution[2];
            });
        }

        private double Error(double[] x)
        {
            var error = 0.0;
            foreach (var entry in _curve)
            {
                var capacity = Capacity((double)entry.Current, x[0], x[1], x[2]);
                if (double.IsNaN(capacity)) return double.MaxValue;
                error += Math.Pow(capacity - (double)entry.Capacity, 2);
            }
            return error;
        }

        private static double Capacity(double current, double qmax, double c, double k)
        {
            if (current <= 0 || qmax <= 0 || c <= 0 || c > 1 || k <= 0) return double.NaN;
            double Shortfall(double t) => current * (1 - Math.Exp(-k * t) + c * (k * t - 1 + Math.Exp(-k * t))) - qmax * k * c;
            double low = 0, high = 1;
            while (Shortfall(high) < 0) high *= 2;
            for (var i = 0; i < 100; i++)
            {
                var middle = (low + high) / 2;
                if (Shortfall(middle) < 0) low = middle; else high = middle;
            }
            return current * (low + high) / 2;
        }
    }
}
