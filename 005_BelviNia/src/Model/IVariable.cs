using System.Collections;
using System.Collections.Generic;

namespace BelviNia.Model
{
    /// <summary>
    /// The untyped view of a Variable&lt;T&gt;: its list of values, the switch that takes it out of
    /// the calculation, and value replacement by the variable editors and design cases.
    /// </summary>
    public interface IVariable : IList
    {
        bool Disabled { get; set; }

        /// <summary>
        /// Replaces all values with the single value given.
        /// </summary>
        void SetValue(object value);

        /// <summary>
        /// Replaces all values with the values given, in order.
        /// </summary>
        void SetValues(IEnumerable<object> values);

        /// <summary>
        /// Re-runs the validation of the values.
        /// </summary>
        void Check();

        /// <summary>
        /// Removes repeated values, keeping the first of each.
        /// </summary>
        void Distinct();

        /// <summary>
        /// Puts the values in ascending order.
        /// </summary>
        void Sort();
    }
}
