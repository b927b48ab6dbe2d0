/*
 * Adds sequence helpers that copy the input into a List<T>: a reversed copy, the first element or
 * default, and an array copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> Reverse<T>(this IEnumerable<T> enumerable)
        {
            List<T> list = new List<T>(enumerable);
            list.Reverse();
            return list;
        }

        /// <summary>
        /// An empty sequence gives default(T), so for reference types a null result can also mean
        /// an empty sequence.
        /// </summary>
        public static T LegacyFirstOrDefault<T>(this IEnumerable<T> enumerable)
        {
            using (IEnumerator<T> en = enumerable.GetEnumerator()) {
                if (en.MoveNext())
                    return en.Current;
            }
            return default(T);
        }

        public static T[] NullOrArray<T>(this IEnumerable<T> enumerable)
        {
            // A null sequence gives null rather than an exception or an empty array.
            if (enumerable == null)
                return null;
            var list = new List<T>(enumerable);
            return list.ToArray();
        }
    }
}
