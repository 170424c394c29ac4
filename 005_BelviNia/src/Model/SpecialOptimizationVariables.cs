/*
 * Builds the discrete candidate values for optimization variables and applies a chosen value back
 * to the model. Each nested class fills its options in its constructor through Add, reading flags
 * or settings from the component or problem it wraps. The controller and utility variables apply a
 * choice by cutting the problem's list down to the one matching item. The generator capacity
 * variables pass each choice to the generator's CapacityOptimization. BuildValues spreads a
 * numeric range into evenly spaced options for JonOptimizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelviNia.Utils;

namespace BelviNia.Model
{
    using Components;
    using LoadFancy;

    public static class SpecialOptimizationVariables
    {
        public class ControllerVariable : Variable<string>
        {
            public ControllerVariable(SolviVelblem problem)
            {
                Problem = problem;
                // One option is added per controller name present in the problem when the variable
                // is built.
                foreach (var controller in Problem.Controllers)
                {
                    Add(controller.Name);
                }
            }

            private SolviVelblem Problem { get; }

            public static readonly string Id = "Controllers.Current";

            public override void SetValue(object value)
            {
                // The list is cleared even when no name matches, so an unknown id leaves the
                // problem with no controllers, while a match leaves exactly that one.
                var id = (string) value;
                var controller = Problem.Controllers.FirstOrDefault(x => x.Name == id);
                Problem.Controllers.Clear();
                if (controller != null)
                {
                    Problem.Controllers.Add(controller);
                }
            }
        }

        public class UtilityVariable : Variable<string>
        {
            public UtilityVariable(SolviVelblem problem)
            {
                Problem = problem;
                foreach (var utility in Problem.Utilities)
                {
                    Add(utility.Name);
                }
            }

            private SolviVelblem Problem { get; }

            public static readonly string Id = "Utilities.Current";

            public override void SetValue(object value)
            {
                // This narrows the list the same way as for controllers: it ends up holding only
                // the utility whose Name equals the id, or nothing if none does.
                var id = (string) value;
                var utility = Problem.Utilities.FirstOrDefault(x => x.Name == id);
                Problem.Utilities.Clear();
                if (utility != null)
                {
                    Problem.Utilities.Add(utility);
                }
            }
        }

        public class HydroelectricInOut : Variable<bool>
        {
            public HydroelectricInOut(Hydroelectric hydroelectric)
            {
                Hydroelectric = hydroelectric;
                // False is offered only when ConsiderSystemsWithoutHydro is set, and true is
                // always offered, so the options are either [true] or [false, true].
                if (hydroelectric.ConsiderSystemsWithoutHydro)
                {
                    Add(false);
                }
                Add(true);
            }

            private Hydroelectric Hydroelectric { get; }
        }

        public class LoadEfficiency : Variable<bool>
        {
            public LoadEfficiency(Electric load)
            {
                Load = load;
                // This is the reverse of the hydro case: false is always an option, and true is
                // added only when ConsiderEfficiency is set.
                Add(false);
                if (load.ConsiderEfficiency)
                {
                    Add(true);
                }
            }

            private Electric Load { get; }
        }

        public class JonOptimizer : Variable<decimal>
        {
            public JonOptimizer(decimal lowerBound, decimal upperBound, bool isInteger = false,
                int numberOfValues = 10)
            {
                // The options come from BuildValues, so an inverted range leaves this variable
                // with no options.
                foreach (var value in BuildValues(lowerBound, upperBound, isInteger, numberOfValues))
                {
                    Add(value);
                }
            }
        }

        /// <summary>
        /// When n is 2, only min and max are returned. For integers, a span of at most ten whole
        /// numbers is listed in full (3 to 7 gives 3,4,5,6,7), and n is not used. Otherwise the
        /// first of 10, 6, 4, 3, 2 and 1 that divides the span evenly sets the number of steps: 0
        /// to 20 gives 0,2,...,20, and 0 to 13 falls through to 1, giving only 0 and 13.
        /// Non-integers get n equal steps and n + 1 values, so 0 to 1 with n 10 gives 0, 0.1, ...,
        /// 1.
        /// </summary>
        private static IEnumerable<decimal> BuildValues(decimal min, decimal max, bool isInteger = false,
            int n = 10)
        {
            if (min > max)
            {
                return Enumerable.Empty<decimal>();
            }

            if (n == 2)
            {
                return new List<decimal>
                {
                    min,
                    max
                };
            }

            if (isInteger)
            {
                var distance = (int) (max - min + 1);
                if (distance <= 10)
                {
                    return Enumerable.Range((int) min, distance).Select(Convert.ToDecimal).ToList();
                }

                var options = new List<decimal>
                {
                    10,
                    6,
                    4,
                    3,
                    2,
                    1
                };

                var imax = (int) Math.Floor(max);
                var imin = (int) Math.Ceiling(min);
                var divisions = (int) options.First(x => ((imax - imin) / x).IsInteger());
                // This integer division is exact, because divisions was chosen to divide the span.
                var step = (imax - imin) / divisions;
                return Enumerable.Range(0, divisions + 1).Select(x => imin + x * step).Select(Convert.ToDecimal)
                    .ToList();
            }
            else
            {
                var step = (max - min) / n;
                return Enumerable.Range(0, n + 1).Select(x => min + x * step).ToList();
            }
        }

        /// <summary>
        ///     Optimization variable for changing the value of a generator's pmax.
        /// </summary>
        public class AutoSizeGeneratorCapacity : Variable<decimal>
        {
            public AutoSizeGeneratorCapacity(Generator generator)
            {
                Generator = generator;
                // The options are whatever CapacityOptimization enumerates, and choices are
                // written back to that same object rather than stored here.
                foreach (var value in generator.CapacityOptimization)
                {
                    Add(value);
                }
            }

            private Generator Generator { get; }

            public override void SetValue(object value)
            {
                Generator.CapacityOptimization.SetValue(value);
            }

            public override void SetValues(IEnumerable<object> values)
            {
                Generator.CapacityOptimization.SetValues(values);
            }
        }

        /// <summary>
        ///     Optimization variable for changing the value of a generator's pmax.
        /// </summary>
        public class FixedSizeGeneratorCapacity : Variable<decimal>
        {
            public FixedSizeGeneratorCapacity(Generator generator)
            {
                Generator = generator;
                // A generator that is not always included also gets a capacity of 0 as an option;
                // otherwise its fixed capacity is the only option.
                if (!generator.AlwaysIncluded)
                {
                    Add(0.0m);
                }

                Add(generator.FixedCapacity);
            }

            private Generator Generator { get; }

            public override void SetValue(object value)
            {
                // Although the options come from FixedCapacity, a choice is handed to
                // CapacityOptimization, as in the auto-size variable.
                Generator.CapacityOptimization.SetValue(value);
            }

            public override void SetValues(IEnumerable<object> values)
            {
                Generator.CapacityOptimization.SetValues(values);
            }
        }
    }
}
