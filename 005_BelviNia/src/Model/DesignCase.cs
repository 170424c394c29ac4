using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// One value picked for one design variable, named by the variable's id. A sensitivity or
    /// optimization case is the list of these for all its variables. Stored with the results.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DesignCase : IComparable<DesignCase>
    {
        public DesignCase(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// The variable id. Settable so that ids of older files can be renamed after loading.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public object Value { get; private set; }

        /// <summary>
        /// Renames the case to the current id of its variable, for cases read from files that
        /// used the older id form.
        /// </summary>
        public void FixId(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                Name = id;
            }
        }

        /// <summary>
        /// Numbers compare by value whatever their type, so a decimal 2 read from a file equals
        /// an int 2 from a search space; everything else compares with Equals.
        /// </summary>
        public bool ValueEqualsTo(object other)
        {
            if (Value == null || other == null)
            {
                return Value == null && other == null;
            }
            if (IsNumber(Value) && IsNumber(other))
            {
                try
                {
                    return Convert.ToDecimal(Value, CultureInfo.InvariantCulture) == Convert.ToDecimal(other, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    return Convert.ToDouble(Value, CultureInfo.InvariantCulture).Equals(Convert.ToDouble(other, CultureInfo.InvariantCulture));
                }
            }
            return Value.Equals(other);
        }

        /// <summary>
        /// Cases sort by variable id, so a list's key does not depend on the order its cases were added in.
        /// </summary>
        public int CompareTo(DesignCase other)
        {
            return other == null ? 1 : string.CompareOrdinal(Name, other.Name);
        }

        private static bool IsNumber(object value)
        {
            return value is decimal || value is double || value is float
                   || value is int || value is long || value is short || value is byte
                   || value is uint || value is ulong || value is ushort || value is sbyte;
        }

        /// <summary>
        /// "name=value" with the value in invariant format; sensitivity cases are keyed by these.
        /// Decimals drop trailing zeros, so 2.50 read from a file gives the same key as 2.5.
        /// </summary>
        public override string ToString()
        {
            var value = Value is decimal d
                ? d.ToString("G29", CultureInfo.InvariantCulture)
                : Convert.ToString(Value, CultureInfo.InvariantCulture);
            return Name + "=" + value;
        }
    }
}
