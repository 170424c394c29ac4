using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaTia.Model.Utils
{
    /// <summary>
    /// Sequence helpers used across the model and the views.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// A sequence holding just this item, or an empty one when it is null.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            if (item == null) yield break;
            yield return item;
        }

        /// <summary>
        /// Running totals: 1, 2, 3 gives 1, 3, 6.
        /// </summary>
        public static IEnumerable<int> CumulativeSum(this IEnumerable<int> source)
        {
            var sum = 0;
            foreach (var x in source)
            {
                sum += x;
                yield return sum;
            }
        }

        public static IEnumerable<long> CumulativeSum(this IEnumerable<long> source)
        {
            long sum = 0;
            foreach (var x in source)
            {
                sum += x;
                yield return sum;
            }
        }

        public static IEnumerable<float> CumulativeSum(this IEnumerable<float> source)
        {
            float sum = 0;
            foreach (var x in source)
            {
                sum += x;
                yield return sum;
            }
        }

        public static IEnumerable<double> CumulativeSum(this IEnumerable<double> source)
        {
            double sum = 0;
            foreach (var x in source)
            {
                sum += x;
                yield return sum;
            }
        }

        public static IEnumerable<decimal> CumulativeSum(this IEnumerable<decimal> source)
        {
            decimal sum = 0;
            foreach (var x in source)
            {
                sum += x;
                yield return sum;
            }
        }

        /// <summary>
        /// The items joined by the separator between prefix and suffix, for example "[1, 2]". An
        /// empty sequence gives emptyValue when one is given, otherwise just prefix and suffix.
        /// </summary>
        public static string JoinToString(this IEnumerable<string> source, string prefix = "", string suffix = "", string emptyValue = null, string separator = ", ")
        {
            var items = source?.ToList() ?? new List<string>();
            if (items.Count == 0 && emptyValue != null)
            {
                return emptyValue;
            }
            return prefix + string.Join(separator, items) + suffix;
        }

        /// <summary>
        /// The product of the numbers; 1 for an empty sequence.
        /// </summary>
        public static int Product(this IEnumerable<int> source)
        {
            return source.Aggregate(1, (a, b) => a * b);
        }

        public static long Product(this IEnumerable<long> source)
        {
            return source.Aggregate(1L, (a, b) => a * b);
        }

        public static double Product(this IEnumerable<double> source)
        {
            return source.Aggregate(1.0, (a, b) => a * b);
        }

        public static decimal Product(this IEnumerable<decimal> source)
        {
            return source.Aggregate(1m, (a, b) => a * b);
        }

        /// <summary>
        /// Every combination that takes one item from each sequence, in order, the last sequence
        /// varying fastest: {1, 2} × {a, b} gives 1a, 1b, 2a, 2b. No sequences give one empty
        /// combination; an empty sequence gives none.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
        {
            IEnumerable<IEnumerable<T>> result = new[] { Enumerable.Empty<T>() };
            foreach (var sequence in sequences)
            {
                var items = sequence.ToList();
                result = result.SelectMany(prefix => items, (prefix, item) => prefix.Concat(new[] { item })).ToList();
            }
            return result;
        }

        /// <summary>
        /// A dictionary by key that accepts repeated keys: the first item with a key is kept and
        /// later ones are skipped, where ToDictionary would throw.
        /// </summary>
        public static Dictionary<TKey, TSource> ToDictionaryWithDuplication<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return source.ToDictionaryWithDuplication(keySelector, x => x);
        }

        public static Dictionary<TKey, TValue> ToDictionaryWithDuplication<TSource, TKey, TValue>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
        {
            var result = new Dictionary<TKey, TValue>();
            foreach (var item in source)
            {
                var key = keySelector(item);
                if (key == null || result.ContainsKey(key))
                {
                    continue;
                }
                result.Add(key, valueSelector(item));
            }
            return result;
        }

        /// <summary>
        /// Consecutive chunks of the given size; the last one may be shorter. 1..5 in batches of 2
        /// gives [1, 2], [3, 4], [5].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> source, int size)
        {
            if (size < 1) throw new ArgumentOutOfRangeException(nameof(size));
            var batch = new List<T>(size);
            foreach (var item in source)
            {
                batch.Add(item);
                if (batch.Count == size)
                {
                    yield return batch;
                    batch = new List<T>(size);
                }
            }
            if (batch.Count > 0)
            {
                yield return batch;
            }
        }
    }
}
