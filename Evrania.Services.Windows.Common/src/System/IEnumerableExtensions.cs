using System.Collections;
using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// Common extensions for the <see cref="IEnumerable{T}"/> interface.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Checks if the given enumerable is null or empty.
        /// </summary>
        /// <param name="enumerable">Enumerable instance.</param>
        /// <returns>True when the enumerable is null or empty; otherwise, false.</returns>
        public static bool IsEmpty(this IEnumerable enumerable)
        {
            if (enumerable != null)
            {
                // Only one MoveNext is made, so an unbounded sequence is fine. A sequence that can
                // be read only once loses its first item to this check.
                var e = enumerable.GetEnumerator();

                try
                {
                    return !e.MoveNext();
                }
                finally
                {
                    var d = e as IDisposable;
                    if (d != null)
                        d.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Counts the objects inside an enumerable object, enumerating it only when it is not a collection.
        /// </summary>
        /// <param name="enumerable">Enumerable instance.</param>
        /// <returns>Number of items.</returns>
        public static int SafeCount(this IEnumerable enumerable)
        {
            if (enumerable == null)
                return 0;
            // A non-generic ICollection gives Count without enumerating. A type that implements
            // only the generic ICollection<T> is walked in full.
            if (enumerable is ICollection)
                return ((ICollection)enumerable).Count;

            var count = 0;
            foreach (var item in enumerable)
                count++;

            return count;
        }
    }
}
