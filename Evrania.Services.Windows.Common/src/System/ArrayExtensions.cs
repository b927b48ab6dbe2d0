/*
 * Reports whether a string array holds a value, ignoring case under the invariant culture; a null
 * or empty array and null elements never match.
 */
using System.Linq;

namespace System
{
    public static class ArrayExtensions
    {
        public static bool CaseInsensitiveContainsValue(this string[] array, string value)
        {
            if (array == null || array.Length == 0)
                return false;
            
            return array.Any(iv => iv != null && iv.Equals(value, StringComparison.InvariantCultureIgnoreCase));
        }

    }
}
