/*
 * A read-only decimal list with lexicographic ordering, value equality and Euclidean distance;
 * every IList mutator throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BelviNia.Utils
{
    /// <summary>
    /// an immutable list of decimals supporting proper distance calculations,
    /// compared lexicographically based on the floats
    /// </summary>
    public class Vector : IEquatable<Vector>, IComparable<Vector>, IComparable, IList<decimal>, IReadOnlyList<decimal>
    {
        public decimal[] Data { get; }
        public bool IsReadOnly { get; } = true;

        public Vector(IEnumerable<decimal> x)
            => Data = x.ToArray();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<decimal> GetEnumerator() => Data.Cast<decimal>().GetEnumerator();

        public void Add(decimal item) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        public bool Contains(decimal item) => Data.Contains(item);

        public void CopyTo(decimal[] array, int arrayIndex) => Data.CopyTo(array, arrayIndex);

        public bool Remove(decimal item) => throw new NotSupportedException();
        public int Count => Data.Length;
        public int IndexOf(decimal item) => Array.IndexOf(Data, item);

        public void Insert(int index, decimal item) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        decimal IList<decimal>.this[int index]
        {
            get => Data[index];
            set => throw new NotSupportedException();
        }

        public decimal this[int index] => Data[index];

        public int CompareTo(object obj)
        {
            if (obj is Vector v) return CompareTo(v);
            // A null argument returns -1, so this vector sorts before null; any non-Vector
            // argument throws.
            if (obj == null) return -1;
            throw new ArgumentException();
        }

        public int CompareTo(Vector other)
        {
            var x = this;
            var y = other;

            var countX = x.Count;
            var countY = y.Count;

            // Vectors of different lengths cannot be ordered and throw here. Equals checks Count
            // first, so it returns false for them instead.
            if (countX != countY)
                throw new ArgumentException("comparing lists of different sizes");

            // The first differing element decides the order, so [1,5] sorts before [2,0].
            for (var i = 0; i < countX; i++)
            {
                var comparison = x[i].CompareTo(y[i]);
                if (comparison != 0) return comparison;
            }
            return 0;
        }

        public bool Equals(Vector other)
            => other != null && Count == other.Count && CompareTo(other) == 0;

        public override bool Equals(object obj)
            => (obj is Vector v) && Equals(v);

        /// <summary>
        /// The hash depends on element order: it is seeded with 13 and folds each element by
        /// multiplying by 397 and then XOR-ing.
        /// </summary>
        public override int GetHashCode()
            => Data.Aggregate(13, (current, x) => (current * 397) ^ x.GetHashCode());

        /// <summary>
        /// The root is taken in double and converted back, so decimal precision is reduced. Zip
        /// stops at the shorter vector, so for unequal lengths only the common prefix counts.
        /// </summary>
        public decimal DistanceTo(Vector other)
            => (decimal)Math.Sqrt((double)Data.Zip(other, (x, y) => (x - y) * (x - y)).Sum());
    }
}
