/*
 * Compares two model objects by reflection and flattens their differences into rows of category,
 * variable, left text and right text. Types marked with CompareCategoryAttribute add one row per
 * variable property. Category properties, lists of category types and ModelBase properties are
 * compared recursively, with list items paired by position. An object present on one side only
 * yields an inclusion row, and mismatched types yield a single type row. Rows whose two texts
 * match are dropped.
 */
using BelviNia.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using RalbeTro.Properties;
using JalleTro;

namespace RalbeTro.Controls.Design.ProblemComparer
{
    public class ProblemComparerViewModel : ViewModelBase
    {
        /// <summary>
        /// Read once when the class is first used, so the label keeps the culture current at that
        /// time.
        /// </summary>
        private static readonly string _includedVariableName =
            Resources.ProblemComparerViewModel_IncludedVariableName_Included_in_system;

        private readonly IList<Diff> _diffs;
        private readonly string _leftLabel;
        private readonly string _rightLabel;

        public ProblemComparerViewModel(object left, string leftLabel, object right, string rightLabel)
        {
            _leftLabel = leftLabel;
            _rightLabel = rightLabel;

            // ToList runs the whole lazy comparison here, so every reflection call and property
            // read happens during construction.
            _diffs = Compare(left, right).ToList();
        }

        public IList<Diff> Diffs
        {
            get { return _diffs; }
        }

        public string LeftLabel
        {
            get { return _leftLabel; }
        }

        public string RightLabel
        {
            get { return _rightLabel; }
        }

        /// <summary>
        /// index is passed only for list items and is appended to the category name, so the second
        /// item of a category named Name is labelled "Name 2"; two nulls give no rows.
        /// </summary>
        private static IEnumerable<Diff> Compare(object left, object right, int? index = null)
        {
            var diffs = new List<Diff>();

            if (left != null && right != null)
            {
                // A type mismatch returns at once with one row naming both types; no properties
                // are compared and the equal-text filter at the end is skipped.
                if (left.GetType() != right.GetType())
                {
                    diffs.Add(new Diff("Storage", "Energy Model", left.GetType().Name, right.GetType().Name));
                    return diffs;
                }

                var type = left.GetType();
                var categoryName = GetCategoryName(type);

                // Types without the category attribute add no rows of their own but are still
                // searched for nested categories below.
                if (categoryName != null)
                {
                    if (index.HasValue)
                    {
                        categoryName += " " + index;
                    }

                    var variables = from property in type.GetProperties()
                                    where IsVariable(property)
                                    select CreateDiffModel(type, left, right, property, categoryName);

                    diffs.AddRange(variables);
                }

                // Checked in order: category property, list of category items, then any ModelBase
                // property; only the list case passes an index. A value missing on one side gives
                // an inclusion row when its type has a category name.
                var classesToCompare = from property in type.GetProperties()
                                       from d in IsCategory(property)
                                               ? Compare(property.GetValue(left), property.GetValue(right))
                                               : IsCategoryCollection(property)
                                                   ? GetCompareListObjects(property, left, right)
                                                   : IsModelClass(property)
                                                       ? Compare(property.GetValue(left), property.GetValue(right))
                                                       : Enumerable.Empty<Diff>()
                                       select d;

                diffs.AddRange(classesToCompare);
            }
            else if (left != null && right == null)
            {
                var categoryName = GetCategoryName(left.GetType());

                if (categoryName != null)
                {
                    if (index.HasValue)
                    {
                        categoryName = categoryName + " " + index;
                    }

                    // A left-only object shows True on the left and False on the right; the
                    // right-only case below swaps them.
                    diffs.Add(new Diff(categoryName, _includedVariableName, true, false));
                }
            }
            else if (left == null && right != null)
            {
                var categoryName = GetCategoryName(right.GetType());

                if (categoryName != null)
                {
                    if (index.HasValue)
                    {
                        categoryName = categoryName + " " + index;
                    }

                    diffs.Add(new Diff(categoryName, _includedVariableName, false, true));
                }
            }

            // Values are compared as text, so a one-item list [5] and the number 5, or an empty
            // list and null, count as equal and are dropped.
            return from d in diffs
                   where d.LeftValue != d.RightValue
                   select d;
        }

        private static IEnumerable<Diff> GetCompareListObjects(PropertyInfo property, object left, object right)
        {
            var leftCollection = property.GetValue(left) as IList;
            var rightCollection = property.GetValue(right) as IList;

            if (leftCollection != null && rightCollection != null)
            {
                // The shorter list is padded with nulls: three left items against two right ones
                // pair the third left item with null, giving an inclusion row with index 3. A
                // property value that is not an IList on either side means nothing is compared.
                var count = Math.Max(leftCollection.Count, rightCollection.Count);

                return from i in Enumerable.Range(0, count)
                       let ll = i < leftCollection.Count ? leftCollection[i] : null
                       let rr = i < rightCollection.Count ? rightCollection[i] : null
                       from difference in Compare(ll, rr, i + 1)
                       select difference;
            }

            return Enumerable.Empty<Diff>();
        }

        public class Diff
        {
            private readonly string _category;
            private readonly string _leftValue;
            private readonly string _rightValue;
            private readonly string _variable;


            public Diff(string category, string variable, object leftValue, object rightValue)
            {
                _category = category;
                _variable = variable;

                _leftValue = GetText(leftValue);
                _rightValue = GetText(rightValue);
            }

            public string Category
            {
                get { return _category; }
            }

            public string Variable
            {
                get { return _variable; }
            }

            public string LeftValue
            {
                get { return _leftValue; }
            }

            public string RightValue
            {
                get { return _rightValue; }
            }

            /// <summary>
            /// Lists of two or more become "[a, b, c]" from each item's ToString, a one-item list
            /// shows just that item, and an empty list or null shows no text.
            /// </summary>
            private static string GetText(object value)
            {
                if (value is IList)
                {
                    var lst = value as IList;

                    switch (lst.Count)
                    {
                        case 0: return "";
                        case 1: return GetText(lst[0]);
                        default:
                            var list = new List<string>(lst.Count);

                            foreach (var v in lst)
                            {
                                list.Add(v.ToString());
                            }

                            return "[" + string.Join(", ", list) + "]";
                    }
                }

                if (value != null)
                {
                    return value.ToString();
                }

                return "";
            }
        }

        private static Diff CreateDiffModel(Type type, object left, object right, PropertyInfo property, string categoryName)
        {
            // Companion properties named after the variable plus "Sensitivity", then
            // "Optimization", take precedence over the property itself; if X has an XSensitivity
            // sibling, that sibling's values are compared while the row keeps X's display name.
            var energyCompareMethod = type.GetProperty(property.Name + "Optimization");
            var sensitivityCompareMethod = type.GetProperty(property.Name + "Sensitivity");

            var compareMethod = sensitivityCompareMethod ?? energyCompareMethod ?? property;

            var leftValue = compareMethod.GetValue(left);
            var rightValue = compareMethod.GetValue(right);
            var variableName = GetVariableName(property);
            var difference = new Diff(categoryName, variableName, leftValue, rightValue);

            return difference;
        }

        private static bool IsVariable(PropertyInfo property)
        {
            // A Display attribute makes any property a variable, even one marked not browsable.
            // Without it, the property must be browsable or unmarked and must not be a category, a
            // category list or a ModelBase.
            var hasDisplayPropertyAttribute = property.IsDefined(typeof(DisplayAttribute));
            var browsableAttribute = property.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), true).FirstOrDefault() as System.ComponentModel.BrowsableAttribute;
            var hasBrowsableAttributeWithTrue = browsableAttribute == null || browsableAttribute.Browsable;

            return hasDisplayPropertyAttribute || !hasDisplayPropertyAttribute && hasBrowsableAttributeWithTrue &&
                !IsCategory(property) && !IsCategoryCollection(property) && !IsModelClass(property);
        }

        private static bool IsCategory(PropertyInfo property)
        {
            return GetCategoryName(property.PropertyType) != null;
        }

        private static bool IsCategoryCollection(PropertyInfo property)
        {
            // Requires a type implementing the non-generic IList whose first generic argument
            // carries the category attribute, such as a List of a category type.
            return property.PropertyType.GetInterfaces().Contains(typeof(IList))
                   && property.PropertyType.GenericTypeArguments.Length > 0
                   && GetCategoryName(property.PropertyType.GenericTypeArguments[0]) != null;
        }

        private static bool IsModelClass(PropertyInfo property)
        {
            return typeof(ModelBase).IsAssignableFrom(property.PropertyType);
        }

        private static string GetCategoryName(Type type)
        {
            var attribute = type.GetCustomAttributes(typeof(CompareCategoryAttribute), false).FirstOrDefault() as CompareCategoryAttribute;

            return attribute != null ? attribute.Name : null;
        }

        private static string GetVariableName(PropertyInfo property)
        {
            var attribute = property.GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault() as DisplayAttribute;

            if (attribute == null || attribute.Name == null)
            {
                return property.Name;
            }

            return attribute.Name;
        }
    }
}
