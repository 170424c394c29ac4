using System;
using System.Linq;

namespace BelviNia.Utils
{
    /// <summary>
    /// Nelder–Mead simplex ("amoeba") minimisation of an objective function. The simplex starts as
    /// amoebaSize random points, coordinate i drawn uniformly between minX[i] and maxX[i]; each
    /// step replaces the worst point by its reflection, expansion or contraction through the
    /// centroid of the others, or shrinks the simplex towards the best point.
    /// </summary>
    public class Amoeba
    {
        public delegate double ObjectiveFunction(double[] vector);

        private const double Reflection = 1.0;
        private const double Expansion = 2.0;
        private const double Contraction = 0.5;
        private const double Shrink = 0.5;

        private readonly ObjectiveFunction _objective;
        private readonly int _dim;
        private readonly int _maxLoop;
        private readonly AmoebaSolution[] _solutions;

        public Amoeba(ObjectiveFunction objective, int amoebaSize, int dim, double[] minX, double[] maxX, int maxLoop, Random random)
        {
            if (objective == null) throw new ArgumentNullException(nameof(objective));
            if (amoebaSize < 2) throw new ArgumentOutOfRangeException(nameof(amoebaSize), "An amoeba needs at least two points.");
            if (dim < 1) throw new ArgumentOutOfRangeException(nameof(dim));
            if (minX == null || minX.Length < dim) throw new ArgumentException("One lower bound per dimension is needed.", nameof(minX));
            if (maxX == null || maxX.Length < dim) throw new ArgumentException("One upper bound per dimension is needed.", nameof(maxX));

            _objective = objective;
            _dim = dim;
            _maxLoop = maxLoop;
            random = random ?? new Random();

            _solutions = new AmoebaSolution[amoebaSize];
            for (var i = 0; i < amoebaSize; i++)
            {
                var vector = new double[dim];
                for (var j = 0; j < dim; j++)
                {
                    vector[j] = minX[j] + random.NextDouble() * (maxX[j] - minX[j]);
                }
                _solutions[i] = Evaluate(vector);
            }
            Array.Sort(_solutions);
        }

        /// <summary>
        /// Runs at most maxLoop steps and returns the best point found.
        /// </summary>
        public AmoebaSolution Solve()
        {
            var n = _solutions.Length;
            for (var loop = 0; loop < _maxLoop; loop++)
            {
                // The points are kept sorted, best first, worst last.
                var best = _solutions[0];
                var worst = _solutions[n - 1];
                var secondWorst = _solutions[n - 2];
                var centroid = Centroid();

                var reflected = Evaluate(Move(centroid, worst.Vector, -Reflection));
                if (reflected.Value < best.Value)
                {
                    var expanded = Evaluate(Move(centroid, worst.Vector, -Expansion));
                    _solutions[n - 1] = expanded.Value < reflected.Value ? expanded : reflected;
                }
                else if (reflected.Value < secondWorst.Value)
                {
                    _solutions[n - 1] = reflected;
                }
                else
                {
                    // Contract towards the better of the worst point and its reflection.
                    var outside = reflected.Value < worst.Value;
                    var contracted = outside
                        ? Evaluate(Move(centroid, reflected.Vector, Contraction))
                        : Evaluate(Move(centroid, worst.Vector, Contraction));
                    if (contracted.Value < Math.Min(worst.Value, reflected.Value))
                    {
                        _solutions[n - 1] = contracted;
                    }
                    else
                    {
                        ShrinkTowardsBest();
                    }
                }

                Array.Sort(_solutions);
            }

            return _solutions[0];
        }

        private AmoebaSolution Evaluate(double[] vector)
        {
            var value = _objective(vector);
            // A failed evaluation ranks last instead of breaking the ordering.
            if (double.IsNaN(value)) value = double.MaxValue;
            return new AmoebaSolution(vector, value);
        }

        /// <summary>
        /// The mean of all points except the worst.
        /// </summary>
        private double[] Centroid()
        {
            var centroid = new double[_dim];
            var count = _solutions.Length - 1;
            for (var i = 0; i < count; i++)
            {
                for (var j = 0; j < _dim; j++)
                {
                    centroid[j] += _solutions[i].Vector[j] / count;
                }
            }
            return centroid;
        }

        /// <summary>
        /// centroid + factor * (point - centroid): a negative factor reflects through the centroid.
        /// </summary>
        private double[] Move(double[] centroid, double[] point, double factor)
        {
            var result = new double[_dim];
            for (var j = 0; j < _dim; j++)
            {
                result[j] = centroid[j] + factor * (point[j] - centroid[j]);
            }
            return result;
        }

        private void ShrinkTowardsBest()
        {
            var best = _solutions[0].Vector;
            for (var i = 1; i < _solutions.Length; i++)
            {
                var vector = _solutions[i].Vector.Select((x, j) => best[j] + Shrink * (x - best[j])).ToArray();
                _solutions[i] = Evaluate(vector);
            }
        }
    }
}
