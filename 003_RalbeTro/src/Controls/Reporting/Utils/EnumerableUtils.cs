using System.Collections.Generic;

namespace RalbeTro.Controls.Reporting.Utils
{
    /// <summary>
    /// Sequence helpers for building report content.
    /// </summary>
    public static class EnumerableUtils
    {
        /// <summary>
        /// The items with the separator between each two of them, never before the first or after
        /// the last: pv, grid gives pv, _plus, grid; one item or none stays as it is.
        /// </summary>
        public static IEnumerable<T> Intersperse<T>(this IEnumerable<T> source, T separator)
        {
            var first = true;
            foreach (var item in source)
            {
                if (!first)
                {
                    yield return separator;
                }
                first = false;
                yield return item;
            }
        }
    }
}
