/*
 * Searches for a global minimum by building a fresh Amoeba from the same settings many times and
 * keeping the lowest-valued result. The one Random instance is passed to every run. Solution and
 * SolutionErrorValue read _bestSol, which only Solve assigns, so Solve must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BelviNia.Utils;

namespace BelviNia.Utils
{
    /// <summary>
    ///     Attempts to reach global optimum by running multiple Amoebas.
    /// </summary>
    public class MetaAmoeba
    {
        public MetaAmoeba(
            Amoeba.ObjectiveFunction o,
            int amoebaSize, int dim, double[] minX,
            double[] maxX, int maxLoop,
            Random random)
        {
            _o = o;
            _amoebaSize = amoebaSize;
            _dim = dim;
            _minX = minX;
            _maxX = maxX;
            _maxLoop = maxLoop;
            _random = random;
        }

        public void Solve(CancellationToken cancellationToken, IProgress<int> progress)
        {
            var ametna = new Amoeba(_o, _amoebaSize, _dim, _minX, _maxX, _maxLoop, _random);
            int numGoodsolutions = 0;
            _bestSol = ametna.Solve();  // Initial solution
            var solutions = new List<double> { _bestSol.Value };

            // Keeps solving until NumGoodSolutions results are good and at least MinimumIterations
            // extra runs are done. The break below stops it past MaximumIterations or on
            // cancellation, which is checked only between whole runs.
            for (int numIterations = 0; numGoodsolutions < NumGoodSolutions || numIterations < MinimumIterations; numIterations++)
            {
                ametna = new Amoeba(_o, _amoebaSize, _dim, _minX, _maxX, _maxLoop, _random);
                AmoebaSolution sol = ametna.Solve();
                solutions.Add(sol.Value);
                if (sol.Value < _bestSol.Value)
                {
                    _bestSol = sol;
                }

                // Recounted over every result because a new best can push earlier ones out of the
                // 1% band. Results at or above double.MaxValue / 2 never count. Dividing by
                // Math.Max(best, 1) makes the band absolute for small bests: best 200 accepts
                // values below 202, best 0.5 accepts values below 0.51.
                numGoodsolutions = 0;
                for (int i = 0; i < solutions.Count(); i++)
                {
                    if (solutions[i] < double.MaxValue / 2 && ((solutions[i] - _bestSol.Value) / Math.Max(_bestSol.Value, 1)) < 0.01)
                    {
                        numGoodsolutions++;
                    }
                }

                // Update the progress bar
                decimal pctFromGood = (decimal)numGoodsolutions / NumGoodSolutions;
                decimal pctFromMax = (decimal)numIterations / MaximumIterations;
                decimal pctFromMin = (decimal)numIterations / MinimumIterations;
                // Example: 150 iterations with 5 good results gives max(1, 0.0015) = 1, then
                // min(1, 0.5) = 0.5, so 50 is reported.
                decimal progBarPercent = Math.Min(Math.Max(pctFromGood, pctFromMax), pctFromMin) * 100;
                
                progress?.Report((int)progBarPercent);

                if (numIterations > MaximumIterations || cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }
        }

        public double[] Solution => _bestSol.Vector;
        public double SolutionErrorValue => _bestSol.Value;
        private Amoeba.ObjectiveFunction _o;
        private readonly int _amoebaSize;
        private readonly int _dim;
        private readonly int _maxLoop;
        private readonly double[] _minX;
        private readonly double[] _maxX;
        private readonly Random _random;
        private AmoebaSolution _bestSol;
        const int NumGoodSolutions = 5;
        const int MinimumIterations = 300;
        const int MaximumIterations = 100000;
    }
}
