using System;

namespace BelviNia.Utils
{
    /// <summary>
    /// One point of an Amoeba simplex: the coordinates and the objective value there. Solutions
    /// order by value, lowest first.
    /// </summary>
    public class AmoebaSolution : IComparable<AmoebaSolution>
    {
        public AmoebaSolution(double[] vector, double value)
        {
            Vector = vector;
            Value = value;
        }

        public double[] Vector { get; }

        public double Value { get; }

        public int CompareTo(AmoebaSolution other)
        {
            if (other == null) return -1;
            return Value.CompareTo(other.Value);
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", Vector) + "] = " + Value;
        }
    }
}
