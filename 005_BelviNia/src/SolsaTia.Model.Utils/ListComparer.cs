using System.Collections.Generic;
using System.Linq;

namespace SolsaTia.Model.Utils
{
    /// <summary>
    /// Compares lists of numbers by their items, in order, so two lists with the same values are
    /// equal.
    /// </summary>
    public class ListComparer : IEqualityComparer<List<decimal>>
    {
        public bool Equals(List<decimal> x, List<decimal> y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.SequenceEqual(y);
        }

        public int GetHashCode(List<decimal> list)
        {
            if (list == null) return 0;
            unchecked
            {
                var hash = 17;
                foreach (var x in list)
                {
                    hash = hash * 31 + x.GetHashCode();
                }
                return hash;
            }
        }
    }
}
