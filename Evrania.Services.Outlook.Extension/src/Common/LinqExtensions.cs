namespace Evrania.Services.Outlook.Extension.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Linq Extensions
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Returns distinct element from a sequence of IEnumerable of a TSource
        /// </summary>
        /// <typeparam name="TSource">Type of data</typeparam>
        /// <typeparam name="TKey">Key Value to be extracted from Source</typeparam>
        /// <param name="source">List of items to be compared</param>
        /// <param name="keySelector">Source to be compared on</param>
        /// <param name="comparer">The equality comparer in the source</param>
        /// <returns>Distinct Elements</returns>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer = null)
        {
            // A null comparer makes the HashSet use the default equality comparer for TKey.
            var seenKeys = new HashSet<TKey>(comparer);

            // Nothing runs until the result is enumerated. Each enumeration starts with a new set,
            // and the first element for each key wins.
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
