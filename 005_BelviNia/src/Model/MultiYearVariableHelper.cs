/*
 * Walks a problem's public properties by reflection and collects each enabled property tagged with
 * MultiYearVariableAttribute, along with a dotted path id. Nested objects and list elements are
 * followed recursively, with a "Name." or "Name[i]." segment added to the path. An
 * OptimizationVariable, alone or in a collection, is scanned with its owner's display name as an
 * extra prefix that ends up in the variable's display name. The results are exposed as a list in
 * scan order and as a lookup by id.
 */
using SolsaTia.Model.Utils;
using BelviNia.Model.Optimization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace BelviNia.Model
{
    public class MultiYearVariableHelper
    {
        #region Properties
        public SolviVelblem Problem { get; }
        public IReadOnlyList<MultiYearVariableData> Variables { get; }
        public IReadOnlyDictionary<string, MultiYearVariableData> VariablesByName { get; }
        #endregion

        #region Constructors
        public MultiYearVariableHelper(SolviVelblem problem)
        {
            var vars = new List<MultiYearVariableData>();

            Scan(problem, vars);

            Problem = problem;
            Variables = vars;
            VariablesByName = vars.ToDictionaryWithDuplication(x => x.Id);
        }
        #endregion

        #region Utils
        private static void Scan(SolviVelblem problem, IList<MultiYearVariableData> variables)
        {
            Scan(problem, string.Empty, variables);
        }

        private static void Scan(object obj, string prefix, ICollection<MultiYearVariableData> result, string extraPrefix = null)
        {
            // Strings are classes, so without this check the scan would walk into their
            // properties.
            if (obj == null) return;
            if (obj is string) return;

            var type = obj.GetType();
            var properties = type.GetProperties();

            foreach (var property in properties)
            {
                // The ignore marker is checked first, so it overrides every other rule for that
                // property.
                if (IsIgnored(property)) continue;
                if (IsNewOptimizationVariableCollection(property))
                {
                    var collection = (ObservableCollection<OptimizationVariable>)property.GetValue(obj);
                    for (var i = 0; i < collection.Count; i++)
                    {
                        // Each element's path includes its position, for example
                        // "OptimizationVariables[1].", and is scanned with the owner's display
                        // name as the extra prefix.
                        ProcessOptimizationVariable(collection[i], obj, prefix + property.Name + "[" + i + "].", result);
                    }

                    continue;
                }

                if (IsNewOptimizationVariable(property))
                {
                    // A single optimization variable is scanned the same way as a collection
                    // element, with only "Name." added to the path.
                    ProcessOptimizationVariable((OptimizationVariable)property.GetValue(obj), obj, prefix + property.Name + ".", result);
                    continue;
                }

                if (IsVariable(property))
                {
                    var variable = (MultiYearVariable)property.GetValue(obj);
                    // Disabled variables are left out, so they appear in neither Variables nor
                    // VariablesByName.
                    if (variable.Disabled) continue;
                    var id = prefix + property.Name;
                    // IsVariable has already confirmed the attribute is present, so att is
                    // non-null here.
                    var att = property.GetCustomAttribute<MultiYearVariableAttribute>();
                    var data = new MultiYearVariableData(id, variable, obj, att.DisplayName, att.DisplayAbbreviation, extraPrefix);
                    result.Add(data);
                    continue;
                }

                // Any other property is read and recursed into only if it is a list or a
                // reference-type object; value types end the walk.
                var value = property.GetValue(obj);

                if (IsCollection(value))
                {
                    var collection = value as IList;
                    // i counts only reference-type elements, so in a list [a, null, b] the path
                    // indexes are [0] for a and [1] for b.
                    int i = 0;
                    foreach (var item in collection)
                    {
                        if (IsClass(item))
                        {
                            Scan(item, prefix + property.Name + "[" + i + "].", result, extraPrefix);
                            i++;
                        }
                    }

                    continue;
                }

                if (IsClass(value))
                {
                    Scan(value, prefix + property.Name + ".", result, extraPrefix);
                }
            }
        }

        private static bool IsVariable(PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(MultiYearVariableAttribute));
        }

        private static bool IsIgnored(PropertyInfo property)
        {
            return Attribute.IsDefined(property, typeof(MultiYearVariableIgnoreAttribute));
        }

        private static bool IsCollection(object value)
        {
            // Arrays and List<T> both implement IList, so both are walked element by element.
            return value is IList;
        }

        private static bool IsClass(object value)
        {
            // True for any non-null reference type, including strings; Scan's early return stops
            // the strings.
            return value != null && value.GetType().IsClass;
        }

        private static bool IsNewOptimizationVariableCollection(PropertyInfo property)
        {
            return property.PropertyType == typeof(ObservableCollection<OptimizationVariable>);
        }

        private static bool IsNewOptimizationVariable(PropertyInfo property)
        {
            return property.PropertyType == typeof(OptimizationVariable);
        }

        private static void ProcessOptimizationVariable(OptimizationVariable variable, object owner, string prefix, ICollection<MultiYearVariableData> result)
        {
            if (variable == null || variable.Disabled) return;
            // The owner's display name replaces any extra prefix passed down from above, so the
            // innermost optimization variable decides the label.
            Scan(variable, prefix, result, owner.GetObjectDisplayName());
        }
        #endregion
    }

    public class MultiYearVariableData
    {
        #region Properties
        public string Id { get; }
        public MultiYearVariable Variable { get; }
        public object Owner { get; }
        public string DisplayName { get; }
        public string DisplayAbbreviation { get; }
        #endregion
        #region Constructors
        public MultiYearVariableData(string id, MultiYearVariable variable, object owner, string displayName, string displayAbbreviation, string extraPrefix)
        {
            Id = id;
            Variable = variable;
            Owner = owner;
            // An extra prefix of "Generator 1" and a display name of "Fuel price" give "Generator
            // 1: Fuel price"; the abbreviation never gets a prefix.
            DisplayName = extraPrefix == null ? displayName : extraPrefix + ": " + displayName;
            DisplayAbbreviation = displayAbbreviation;
        }
        #endregion
    }
}
