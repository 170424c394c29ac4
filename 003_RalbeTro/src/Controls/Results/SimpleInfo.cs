/*
 * Holds one labelled result row: a name, one or two decimal values, units, a currency flag and
 * optional format strings for rendering. The constructors fill these from raw decimals or from
 * Quantity objects, taking the value and units. When only a quantity is passed, its name is taken
 * too.
 */
using BelviNia.Model.Results;
using BelviNia.Utils;

namespace RalbeTro.Controls.Results
{
    public class SimpleInfo
    {
        public string Name { get; set; }
        public decimal Value { get; set; }
        public decimal Value2 { get; set; }

        public string Units { get; set; }
        public bool IsCurrency { get; set; }
        public SimpleInfo()
        {
        }

        public SimpleInfo(string name, Quantity quantity)
        {
            Name = name;
            Value = quantity.Value;
            Units = quantity.Units;
        }

        /// <summary>
        /// A call with only a name and a quantity binds to the two-argument constructor, because C#
        /// prefers the overload with no omitted optional parameters. IsCurrency stays false either
        /// way.
        /// </summary>
        public SimpleInfo(string name, Quantity quantity, bool isCurrency = false)
        {
            Name = name;
            Value = quantity.Value;
            Units = quantity.Units;
            IsCurrency = isCurrency;
        }

        public SimpleInfo(string name, decimal value, string units)
        {
            Name = name;
            Value = value;
            Units = units;
        }

        public SimpleInfo(string name, decimal value, string units, bool isCurrency = false)
        {
            Name = name;
            Value = value;
            Units = units;
            IsCurrency = isCurrency;
        }

        /// <summary>
        /// Only this constructor and the next set Value2; otherwise it stays zero.
        /// </summary>
        public SimpleInfo(string name, Quantity quantity, Quantity result2)
        {
            Name = name;
            Value = quantity.Value;
            Units = quantity.Units;
            Value2 = result2.Value;
        }

        public SimpleInfo(string name, Quantity quantity, decimal result2)
        {
            Name = name;
            Value = quantity.Value;
            Units = quantity.Units;
            Value2 = result2;
        }

        public SimpleInfo(Quantity quantity)
        {
            Name = quantity.Name;
            Value = quantity.Value;
            Units = quantity.Units;
        }

        /// <summary>
        /// The format string is spliced into a composite format, so Format "N2" produces "{0:N2}",
        /// which is rendered through the custom number formatter.
        /// </summary>
        public string FormattedValue => string.Format(new HomerNumberFormatter(), "{0:" + Format + "}", Value);

        public string FormattedValue2 => string.Format(new HomerNumberFormatter(), "{0:" + Format2 + "}", Value2);

        public string Format { get; set; }
        public string Format2 { get; set; }


        /// <summary>
        /// Joins the name, raw value and units with spaces, ignoring Format.
        /// </summary>
        public override string ToString()
        {
            return Name + " " + Value + " " + Units;
        }
    }
}
