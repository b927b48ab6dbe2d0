using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Evrania.Services.Common
{
    /// <summary>
    /// Small helpers for working with collections.
    /// </summary>
    public static class CollectionUtils
    {
        #region Public members
       

        /// <summary>
        /// Gets the first object in the collection and returns that value. 
        /// so, with a custom class of Pair, you would pass in a List<Pair> to this function
        /// and you'd also have to specify the <T> in the call.
        /// e.g
        ///     CollectionUtils.FirstOf<Pair<String, Int32>>(list)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <returns></returns>
        public static T FirstOf<T>(IEnumerable<T> items)
        {
            // Returns the first item, or default(T) when the sequence is empty. A null item is
            // therefore indistinguishable from an empty sequence.
            foreach (T t in items)
                return t;

            return default(T);
        }

        /// <summary>
        /// Converts the contents of a Dictionary to a string list of "{key}: [{value}]"
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="map"></param>
        /// <returns></returns>
        /// <remarks>Useful for debugging</remarks>
        public static String ToString<K, V>(Dictionary<K, V> map)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<K, V> kvp in map)
            {
                // A newline goes between entries only, so the result has no trailing newline and
                // is "" for an empty map.
                if (sb.Length > 0)
                    sb.Append(Environment.NewLine);

                sb.Append(kvp.Key.ToString());
                sb.Append(": [");
                // A null value throws NullReferenceException here.
                sb.Append((kvp.Value).ToString());
                sb.Append("]");
            }

            return sb.ToString();
        }

        // This method is to replace the built-in Contains method for collections so as to 
        // enable case insensitive comparison

        /// <summary>
        /// Checks for a String in a Collection regardless of Case.
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="match"></param>
        /// <returns></returns>
        public static Boolean CaseInsensitiveContains(ICollection collection, String match)
        {
            // Items that are not strings are skipped, and the comparison ignores case.
            foreach (object obj in collection)
            {
                String stringObject = obj as String;
                if (stringObject != null)
                    if (String.Compare(stringObject, match, true) == 0) return true;
            }
            return false;
        }

        #endregion


    }
}
