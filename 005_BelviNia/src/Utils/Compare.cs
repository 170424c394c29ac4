using System;
using System.Collections.Generic;

namespace BelviNia.Utils
{
    /// <summary>
    /// Provides methods for comparing objects.
    /// </summary>
    /// <remarks>
    /// Some of the methods provided by this class can help when attempting to eliminate duplicates
    /// </remarks>
    /// <example>
    /// <code>
    /// var distinctData = data.Distinct(Compare.By(x => x.MethodCode));
    /// </code>
    /// </example>
    public static class Compare
    {
        /// <summary>
        /// Creates an <see cref="System.Collections.Generic.IEqualityComparer{TSource}"/> that uses the given <paramref name="identitySelector"/> to
        /// get an instance identity.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <typeparam name="TIdentity">The type of the instance identity.</typeparam>
        /// <param name="identitySelector">The identity selector.</param>
        /// <returns>An <see cref="System.Collections.Generic.IEqualityComparer{TSource}"/> for type <typeparamref name="TSource"/>.</returns>
        /// <remarks>
        /// The created instance relies on the identities implementation of the <see cref="Object.GetHashCode"/>
        /// and <see cref="Object.Equals(Object)"/> methods, which must be correctly implemented.
        /// </remarks>
        /// <example>
        /// <code>
        /// var raw = new[]
        /// {
        ///     new { Id = 1, Name = "a" },
        ///     new { Id = 2, Name = "a" },
        ///     new { Id = 3, Name = "c" },
        ///     new { Id = 4, Name = "d" },
        /// };
        ///
        /// var distinct = raw.Distinct(BelviNia.Utils.Compare.By(x => x.Name));
        /// </code>
        /// </example>
        public static IEqualityComparer<TSource> By<TSource, TIdentity>(Func<TSource, TIdentity> identitySelector)
        {
            return new DelegateComparer<TSource, TIdentity>(identitySelector);
        }

        /// <summary>
        /// Defines a set of delegates that can be used for comparing and hashing type <typeparamref name="T"/> implementations.
        /// </summary>
        /// <typeparam name="T">The type being implemented.</typeparam>
        private class DelegateComparer<T, TIdentity> : IEqualityComparer<T>
        {
            private readonly Func<T, TIdentity> _identitySelector;

            public DelegateComparer(Func<T, TIdentity> identitySelector)
            {
                _identitySelector = identitySelector;
            }

            public bool Equals(T x, T y)
            {
                // object.Equals is used, so two null identities count as equal.
                return Equals(_identitySelector(x), _identitySelector(y));
            }

            public int GetHashCode(T obj)
            {
                // The hash comes from the identity alone, matching Equals. Items with equal
                // identities collapse in Distinct.
                return EqualityComparer<TIdentity>.Default.GetHashCode(_identitySelector(obj));
            }
        }
    }

}
