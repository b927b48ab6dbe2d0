/*
 * Returns true when an integer equals at least one of the given values; an empty list of values
 * returns false.
 */
namespace System
{
    public static class IntegerExtension
    {
        public static bool EqualsAny(this int n, params int[] values)
        {
            for (int i = 0; i < values.Length; ++i)
            {
                if (n == values[i])
                    return true;
            }
            return false;
        }
    }
}
