/*
 * Walks a problem's object graph by reflection and collects its design and optimization variables
 * as VariableData. It then adds generated entries for dispatch strategy, utility, hydro, load
 * efficiency, continuous optimizer ranges and generator sizing. Linked-variable groups are
 * numbered first. A single running counter, passed by reference through the recursive scan, then
 * numbers everything else, and the final list is sorted by group. The constructor indexes the
 * result by Id and by variable reference, rewrites some units from the problem and builds an
 * old-to-new id map lazily. Later steps in Scan replace or skip entries that share an Id with
 * earlier ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using SolsaTia.Model.Utils;
using BelviNia.Model.Components;
using BelviNia.Model.Grids;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Optimization;
using BelviNia.Model.Parameters;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model
{
    public class VariableHelper
    {
        /// <summary>
        /// Ids and variable references must be unique across the scanned list, or the ToDictionary
        /// calls throw. FixUnits runs after VariablesByName exists because it looks entries up by
        /// id.
        /// </summary>
        public VariableHelper(SolviVelblem problem, bool includeOnlyValidGroups = false, bool includeSpecialVariables = false, bool interpolateOptimizerVariables = true)
        {
            InterpolateOptimizerVariables = interpolateOptimizerVariables;
            Problem = problem;
            Variables = Scan(problem, includeOnlyValidGroups, includeSpecialVariables);
            VariablesByName = Variables.ToDictionary(x => x.Id);
            VariablesByReference = Variables.ToDictionary(x => x.Variable);
            FixUnits();
            // Uses the duplicate-tolerant helper because IdOld values can repeat; every entry from
            // ProcessOptimizationVariable has an empty IdOld.
            MapOldIdToNewIdLazy = new Lazy<Dictionary<string,string>>(() => Variables.ToDictionaryWithDuplication(vd => vd.IdOld, vd => vd.Id));
        }

        private bool InterpolateOptimizerVariables { get; }

        /// <summary>
        /// Sample count handed to each JonOptimizer: 2 when interpolation is off and 10 when it is
        /// on.
        /// </summary>
        private int NumberOfDisplayedValuesForOptimizerVariables => InterpolateOptimizerVariables == false ? 2 : 10;

        public SolviVelblem Problem { get; }
        public IList<VariableData> Variables { get; }

        public IReadOnlyDictionary<string, VariableData> VariablesByName { get; }
        public IReadOnlyDictionary<IVariable, VariableData> VariablesByReference { get; }
        private Lazy<Dictionary<string, string>> MapOldIdToNewIdLazy { get; }
        public IReadOnlyDictionary<string, string> MapOldIdToNewId => MapOldIdToNewIdLazy.Value;

        /// <summary>
        /// A null list becomes a new one-element list, an empty list gets the value appended, and a
        /// filled list is returned untouched. Callers must keep the return value, since a null
        /// argument cannot be replaced in place.
        /// </summary>
        public static Variable<decimal> Initialize(Variable<decimal> v, decimal value = (decimal)0.0)
        {
            if (v == null)
            {
                return new Variable<decimal> { value };
            }
            if (v.Count == 0)
            {
                v.Add(value);
            }
            return v;
        }

        public static Variable<int> Initialize(Variable<int> v, int value = 0)
        {
            if (v == null)
            {
                return new Variable<int> { value };
            }
            if (v.Count == 0)
            {
                v.Add(value);
            }
            return v;
        }

        public static ObservableCollection<T> Initialize<T>(ObservableCollection<T> v, T value)
        {
            if (v == null)
            {
                return new ObservableCollection<T> { value };
            }
            if (v.Count == 0)
            {
                v.Add(value);
            }
            return v;
        }

        /// <summary>
        /// Properties of these types are skipped before the recursive step. Strings are also
        /// rejected at the top of Scan, and value-type values fail IsClass, so neither is walked.
        /// </summary>
        private static IList<Type> BuiltIntTypes { get; } = new List<Type>
        {
            typeof (string), typeof (decimal),
            typeof (float), typeof (double), typeof (short), typeof (int), typeof (long)
        };

        /// <summary>
        /// With no linked groups, each enabled design variable gets its own group number counting
        /// up from 0. Optimizer ranges use 2 samples, and the parent is null, so each entry's owner
        /// is the object that holds the property.
        /// </summary>
        public static List<VariableData> ScanObject(object obj)
        {
            var lastGroup = 0;
            var result = new List<VariableData>();
            Scan(obj, 0, "", result, ref lastGroup, new Dictionary<object, int>(), null, 2);
            result.Sort((x, y) => x.Group.CompareTo(y.Group));
            return result;
        }

        private List<VariableData> Scan(SolviVelblem problem, bool includeOnlyValidGroups, bool includeSpecialVariables)
        {
            var lastGroup = 0;
            var groups = new Dictionary<object, int>();
            // Each linked group gets the next number from 0, and all of its variables, keyed by
            // object reference, share that number. With two groups of 3 and 2 variables, they get
            // 0 and 1, and unlinked variables start at 2.
            foreach (var group in includeOnlyValidGroups == false ? problem.LinkedVariables : problem.LinkedVariables.Where(x => x.IsValid))
            {
                foreach (var variable in group.Variables)
                {
                    groups[variable] = lastGroup;
                }
                lastGroup++;
            }
            var result = new List<VariableData>();
            // An empty prefix makes every Id a property path from the problem root, such as
            // "Generators[0].X".
            Scan(problem, 0, "", result, ref lastGroup, groups, null, NumberOfDisplayedValuesForOptimizerVariables);
            if (includeSpecialVariables)
            {
                // Generated special variables are appended without checking for Ids that are
                // already present.
                var list = GetSpecialOptimizationVariables(problem, lastGroup).ToList();
                result.AddRange(list);
                lastGroup += list.Count;
            }
            if (problem.UseOptimizer)
            {
                var list = GetJonOptimizerVariables(problem, lastGroup).ToList();
                foreach (var variable in list)
                {
                    // A continuous optimizer entry replaces any scanned entry with the same Id.
                    result.RemoveAll(x => x.Id == variable.Id);
                }
                result.AddRange(list);
                lastGroup += list.Count;
            }
            var autoSizeList = GetAutoSizeVariables(problem, lastGroup).ToList();
            foreach (var variable in autoSizeList)
            {
                // An auto-size entry is added only when no entry with its Id exists yet.
                if (result.Any(x => x.Id == variable.Id) == false)
                {
                    result.Add(variable);
                }
            }
            // The counter moves by the whole list even when entries were skipped, which can leave
            // gaps in the group numbers.
            lastGroup += autoSizeList.Count;
            var fixedSizeList = GetFixedSizeVariables(problem, lastGroup).ToList();
            foreach (var variable in fixedSizeList)
            {
                // A fixed-size entry always replaces an earlier one with its Id, so a generator
                // flagged both auto-size and fixed ends up with the fixed-size entry.
                result.RemoveAll(x => x.Id == variable.Id);
            }
            result.AddRange(fixedSizeList);
            // Runs after every addition so that it also reaches entries added by the steps above,
            // such as the converter entry, which is built without a callback.
            SetOldOptimizationVariablesOptimizerToggle(result);
            // List.Sort is not stable, so entries with equal group numbers can come out in any
            // order.
            result.Sort((x, y) => x.Group.CompareTo(y.Group));
            return result;
        }

        /// <summary>
        /// Recursive worker. Index appears only in the old-style id. A non-null parent replaces obj
        /// as the owner of the design variables it finds. The counter n is passed through unchanged
        /// to optimizer ranges.
        /// </summary>
        private static void Scan(object obj, int index, string prefix, ICollection<VariableData> result, ref int lastGroup, IReadOnlyDictionary<object, int> groups, object parent, int n)
        {
            if (obj == null || obj is string)
            {
                return;
            }
            var properties = obj.GetType().GetProperties();
            foreach (var property in properties)
            {
                if (IsDesignVariableIgnored(property))
                {
                    continue;
                }
                // The property tests run in a fixed order: ignored, optimization-variable
                // collection, single optimization variable, design variable, built-in type, and
                // only then recursion.
                if (IsNewOptimizationVariableCollection(property))
                {
                    var collection = (ObservableCollection<OptimizationVariable>)property.GetValue(obj);
                    foreach (var i in Enumerable.Range(0, collection.Count))
                    {
                        ProcessOptimizationVariable(collection[i], obj, $"{prefix}{property.Name}[{i}].", result, ref lastGroup, groups, n);
                    }
                    continue;
                }
                if (IsNewOptimizationVariable(property))
                {
                    ProcessOptimizationVariable((OptimizationVariable)property.GetValue(obj), obj, prefix + property.Name + ".", result, ref lastGroup, groups, n);
                    continue;
                }
                if (IsDesignVariable(property))
                {
                    var value = property.GetValue(obj);
                    if (value == null)
                    {
                        // A design-variable property that holds null is treated as an error, not
                        // skipped.
                        throw new ArgumentException();
                    }
                    var variable = (IVariable)value;
                    // Disabled variables are skipped before a group number is taken, so they use
                    // no number.
                    if (variable.Disabled)
                    {
                        continue;
                    }
                    var id = prefix + property.Name;
                    // A property "Capacity" on the second object of type "Fuel" in its list gives
                    // "Fuel_1_Capacity".
                    var idOld = $"{obj.GetType().Name}_{index}_{property.Name}";
                    // A linked variable reuses its group. Any other variable takes the counter and
                    // then raises it, so with lastGroup 2 it gets 2 and the counter becomes 3.
                    var group = groups.ContainsKey(value) == false ? lastGroup++ : groups[value];
                    var attribute = property.GetCustomAttribute<DesignVariableAttribute>();
                    var displayName = attribute.DisplayName;
                    var unit = attribute.Unit;
                    // For a Lifetime, the object's own name and units override the attribute's
                    // values.
                    if (obj is Lifetime lifetime)
                    {
                        displayName = lifetime.Name;
                        unit = lifetime.Units;
                    }
                    var data = new VariableData(id, idOld, parent ?? obj, variable, group, attribute.Kind, displayName, unit, attribute.Deprecated, attribute.DeprecatedToolTip);
                    result.Add(data);
                    continue;
                }
                if (IsBuiltInType(property))
                {
                    continue;
                }
                // recursively scan class types
                var child = property.GetValue(obj);
                // Only class-typed items are scanned, and i counts only those. In a list [null,
                // a], item a gets the path segment "[0]".
                if (IsCollection(child))
                {
                    var i = 0;
                    foreach (var item in ((IList)child))
                    {
                        if (IsClass(item))
                        {
                            Scan(item, i, $"{prefix}{property.Name}[{i}].", result, ref lastGroup, groups, parent, n);
                            i++;
                        }
                    }
                }
                else if (IsClass(child))
                {
                    Scan(child, 0, prefix + property.Name + ".", result, ref lastGroup, groups, parent, n);
                }
            }
        }

        /// <summary>
        /// The Id ends in "SearchSpace.Values". When the optimizer is off, the value list is the
        /// discrete search space. When it is on, the value list is a JonOptimizer over the
        /// optimizer's bounds with n samples. The entry always takes a fresh group from the counter
        /// and ignores the linked groups. Cost-table and lifetime variables are then scanned with
        /// owner as parent, so their Owner is that same object. The callback lets callers switch
        /// UseOptimizer on the live variable.
        /// </summary>
        private static void ProcessOptimizationVariable(OptimizationVariable variable, object owner, string prefix, ICollection<VariableData> result, ref int lastGroup, IReadOnlyDictionary<object, int> groups, int n)
        {
            if (variable == null || variable.Disabled)
            {
                return;
            }
            var id = prefix + "SearchSpace.Values";
            var searchSpace = (ISearchSpace)variable.SearchSpace;
            var optimizer = (IOptimizer)variable.Optimizer;
            var iVariable = !variable.UseOptimizer ? searchSpace.Values : new SpecialOptimizationVariables.JonOptimizer(optimizer.LowerBound, optimizer.UpperBound, variable.IsInteger, n);
            var data = new VariableData(id, "", owner, iVariable, lastGroup++, DecisionKind.Optimization, variable.Name, variable.Units, isContinuous: variable.UseOptimizer, setOptimizer: SetNewOptimizer(variable));
            result.Add(data);
            Scan(variable.CostTable, 0, $"{prefix}{nameof(variable.CostTable)}.", result, ref lastGroup, groups, owner, n);
            for (var i = 0; i < variable.Lifetimes.Count; i++)
            {
                Scan(variable.Lifetimes[i], i, $"{prefix}{nameof(variable.Lifetimes)}[{i}].", result, ref lastGroup, groups, owner, n);
            }
        }

        private static bool IsNewOptimizationVariableCollection(PropertyInfo property)
        {
            return property.PropertyType == typeof(ObservableCollection<OptimizationVariable>);
        }

        private static bool IsNewOptimizationVariable(PropertyInfo property)
        {
            return (property.PropertyType == typeof(OptimizationVariable));
        }

        private static bool IsDesignVariable(PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(DesignVariableAttribute));
        }

        private static bool IsDesignVariableIgnored(PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(DesignVariableIgnoreAttribute));
        }

        private static bool IsBuiltInType(PropertyInfo property)
        {
            var t = property.PropertyType;
            return BuiltIntTypes.Contains(t);
        }

        private static bool IsCollection(object value)
        {
            return value is IList;
        }

        private static bool IsClass(object value)
        {
            return null != value && value.GetType().IsClass;
        }

        /// <summary>
        /// Lazy iterator. lastGroup is a copy here, so the caller advances its own counter by the
        /// list count. The dispatch-strategy entry is always yielded first; the utility entry needs
        /// a non-empty utility list, the hydro entry needs a non-null Hydro, and one
        /// load-efficiency entry is yielded for each Electric load.
        /// </summary>
        private static IEnumerable<VariableData> GetSpecialOptimizationVariables(SolviVelblem problem, int lastGroup)
        {
            {
                // dispatch strategy
                var id = SpecialOptimizationVariables.ControllerVariable.Id;
                var idOld = SpecialOptimizationVariables.ControllerVariable.Id;
                var variable = new SpecialOptimizationVariables.ControllerVariable(problem);
                yield return new VariableData(id, idOld, problem.SimulationParameters.SystemControl, variable, lastGroup++, DecisionKind.Optimization, "Dispatch Strategy", "", isNumeric: false);
            }
            if (problem.Utilities != null && problem.Utilities.Count > 0)
            {
                // utility switch
                var id = SpecialOptimizationVariables.UtilityVariable.Id;
                var idOld = SpecialOptimizationVariables.UtilityVariable.Id;
                var variable = new SpecialOptimizationVariables.UtilityVariable(problem);
                yield return new VariableData(id, idOld, problem, variable, lastGroup++, DecisionKind.Optimization, "Utility", "", isNumeric: false);
            }
            if (problem.Hydro != null)
            {
                // hydroelectric in/out override 
                var id = "Hydro.InOut";
                var idOld = "Hydroelectric_0_InOut";
                var variable = new SpecialOptimizationVariables.HydroelectricInOut(problem.Hydro);
                yield return new VariableData(id, idOld, problem.Hydro, variable, lastGroup++, DecisionKind.Optimization, "Hydroelectric", "", isNumeric: false);
            }
            {
                var i = 0;
                foreach (var load in problem.LoadFancy)
                {
                    // The index rises before the type check, so it starts at 1 and counts
                    // non-electric loads too: if the second load is electric, its Id is
                    // "LoadFancy[2].Efficiency".
                    i++;
                    if (!(load is Electric electric))
                    {
                        continue;
                    }
                    var id = $"{nameof(problem.LoadFancy)}[{i}].Efficiency";
                    var idOld = $"Load_{i}_Efficiency";
                    var item = new SpecialOptimizationVariables.LoadEfficiency(electric);
                    yield return new VariableData(id, idOld, load, item, lastGroup++, DecisionKind.Optimization, "Load Efficiency", "", isNumeric: false);
                }
            }
        }

        /// <summary>
        /// Maps wind turbine quantity Ids and the converter capacity Id to their components. It
        /// then gives each matching optimization entry a callback that sets that component's
        /// Optimizer.UseOptimizer, replacing any callback the entry already had.
        /// </summary>
        private void SetOldOptimizationVariablesOptimizerToggle(IList<VariableData> variables)
        {
            var optimizationVariables = variables.Where(x => x.Kind == DecisionKind.Optimization).ToList();
            var map = new Dictionary<string, Components.Component>();
            foreach (var i in Enumerable.Range(0, Problem.WindTurbines.Count))
            {
                map[$"{nameof(Problem.WindTurbines)}[{i}].{nameof(WindTurbine.QuantityOptimization)}"] = Problem.WindTurbines[i];
            }
            if (Problem.Converter != null)
            {
                map[$"{nameof(Problem.Converter)}.{nameof(Problem.Converter.CapacityOptimization)}"] = Problem.Converter;
            }
            foreach (var variableData in optimizationVariables)
            {
                if (map.ContainsKey(variableData.Id))
                {
                    variableData.SetOptimizer = SetOldOptimizer(map[variableData.Id]);
                }
            }
        }

        /// <summary>
        /// Yields one continuous range for each wind turbine whose optimizer is on, built with true
        /// as the third argument, which is where ProcessOptimizationVariable passes IsInteger. The
        /// converter's range passes false. These Ids match what
        /// SetOldOptimizationVariablesOptimizerToggle looks for.
        /// </summary>
        private IEnumerable<VariableData> GetJonOptimizerVariables(SolviVelblem problem, int lastGroup)
        {
            if (problem.UseOptimizer == false)
            {
                yield break;
            }
            var n = InterpolateOptimizerVariables == true ? 10 : 2;
            foreach (var i in Enumerable.Range(0, problem.WindTurbines.Count))
            {
                if (problem.WindTurbines[i].Optimizer.UseOptimizer == false)
                {
                    continue;
                }
                var optimizer = problem.WindTurbines[i].Optimizer;
                var id = $"{nameof(problem.WindTurbines)}[{i}].{nameof(WindTurbine.QuantityOptimization)}";
                var idOld = $"WindTurbine_{i}_QuantityOptimization";
                var item = new SpecialOptimizationVariables.JonOptimizer(optimizer.LowerBound, optimizer.UpperBound, true, n);
                yield return new VariableData(id, idOld, problem.WindTurbines[i], item, lastGroup++, DecisionKind.Optimization, "Quantity", "#", isContinuous: true, setOptimizer: SetOldOptimizer(problem.WindTurbines[i]));
            }
            if (problem.Converter != null && problem.Converter.Optimizer.UseOptimizer)
            {
                var optimizer = problem.Converter.Optimizer;
                var id = $"{nameof(problem.Converter)}.{nameof(Problem.Converter.CapacityOptimization)}";
                var idOld = $"Converter_0_{nameof(Problem.Converter.CapacityOptimization)}";
                var item = new SpecialOptimizationVariables.JonOptimizer(optimizer.LowerBound, optimizer.UpperBound, false, n);
                yield return new VariableData(id, idOld, problem.Converter, item, lastGroup++, DecisionKind.Optimization, "Capacity", "kW", isContinuous: true);
            }
        }

        /// <summary>
        /// Generators whose Autosize flag is on get a capacity entry. Its Id is the same one
        /// GetFixedSizeVariables builds for that generator, and the caller relies on this to
        /// resolve the overlap.
        /// </summary>
        private IEnumerable<VariableData> GetAutoSizeVariables(SolviVelblem problem, int lastGroup)
        {
            foreach (var i in Enumerable.Range(0, problem.Generators.Count))
            {
                if (problem.Generators[i].Autosize == false)
                {
                    continue;
                }
                _ = problem.Generators[i].AlwaysIncluded;
                var id = $"{nameof(problem.Generators)}[{i}].{nameof(Generator.CapacityOptimization)}";
                var idOld = $"Generator_{i}_{nameof(Generator.CapacityOptimization)}";
                var item = new SpecialOptimizationVariables.AutoSizeGeneratorCapacity(problem.Generators[i]);
                yield return new VariableData(id, idOld, problem.Generators[i], item, lastGroup++, DecisionKind.Optimization, "Capacity", "kW", isContinuous: true);
            }
        }

        /// <summary>
        /// Generators with fixed capacity get an entry marked isAuto under the same Id as the
        /// auto-size one, and Scan lets this entry win.
        /// </summary>
        private IEnumerable<VariableData> GetFixedSizeVariables(SolviVelblem problem, int lastGroup)
        {
            foreach (var i in Enumerable.Range(0, problem.Generators.Count))
            {
                if (problem.Generators[i].IsFixedCapacity == false)
                {
                    continue;
                }
                _ = problem.Generators[i].AlwaysIncluded;
                var id = $"{nameof(problem.Generators)}[{i}].{nameof(Generator.CapacityOptimization)}";
                var idOld = $"Generator_{i}_{nameof(Generator.CapacityOptimization)}";
                var item = new SpecialOptimizationVariables.FixedSizeGeneratorCapacity(problem.Generators[i]);
                yield return new VariableData(id, idOld, problem.Generators[i], item, lastGroup++, DecisionKind.Optimization, "Capacity", "kW", isNumeric: true, isContinuous: true, isAuto: true);
            }
        }

        /// <summary>
        /// Rewrites units on entries that already exist, so it has to run after VariablesByName is
        /// built; Ids that were not scanned are left alone.
        /// </summary>
        private void FixUnits()
        {
            foreach (var i in Enumerable.Range(0, Problem.FuelResources.Count))
            {
                var fuel = Problem.FuelResources[i];
                // The currency symbol is read from the current culture when the helper is built,
                // so with "$" and fuel units "L" the cost unit becomes "$/L" and the quantity unit
                // becomes "L/yr".
                var currency = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
                {
                    var id = $"{nameof(Problem.FuelResources)}[{i}].{nameof(Fuel.FuelCostSensitivity)}";
                    if (VariablesByName.TryGetValue(id, out var variableData))
                    {
                        variableData.Unit = currency + "/" + fuel.Units;
                    }
                }
                {
                    var id = $"{nameof(Problem.FuelResources)}[{i}].{nameof(Fuel.QuantityAvailableSensitivity)}";
                    if (VariablesByName.TryGetValue(id, out var variableData))
                    {
                        variableData.Unit = fuel.Units + "/yr";
                    }
                }
            }
            if (Problem.HydrogenLoad != null)
            {
                // Only runs when the problem has a hydrogen load; indices here are 0-based over
                // all loads, matching the scanned property paths.
                foreach (var i in Enumerable.Range(0, Problem.LoadFancy.Count))
                {
                    if (Problem.LoadFancy[i] is Hydrogen == false)
                    {
                        continue;
                    }
                    {
                        var id = $"{nameof(Problem.LoadFancy)}[{i}].{nameof(LoadBase.ScaledAnnualAverageSensitivity)}";
                        if (VariablesByName.TryGetValue(id, out var variableData))
                        {
                            variableData.Unit = "kg/day";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The closure captures the component, so a later call writes to the live component's
        /// optimizer flag.
        /// </summary>
        private static Action<bool> SetOldOptimizer(Components.Component c)
        {
            return (x) => c.Optimizer.UseOptimizer = x;
        }

        private static Action<bool> SetNewOptimizer(OptimizationVariable v)
        {
            return (x) => v.UseOptimizer = x;
        }
    }
}
