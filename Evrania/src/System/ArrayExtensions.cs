/*
 * Thin wrappers over ArrayUtils, plus a byte-to-hex formatter. Dispose(Array) has no this
 * modifier, so it is called as a plain static method.
 */
using System.Text;
using Evrania.Services.Common;

namespace System
{
	public static class ArrayExtensions
	{
		public static void Dispose(Array array)
		{
			ArrayUtils.Dispose(array);
		}

		public static void Dispose<T>(this T[] array) where T: IDisposable
		{
			ArrayUtils.Dispose(array);
		}

        public static bool ContainsValue<T>(this T[] array, T value)
        {
            return ArrayUtils.ContainsValue(array, value);
        }

        public static string ToHexString(this byte[] bytes)
        {
            var sb = new StringBuilder();

            if (bytes != null && bytes.Length > 0)
            {
                foreach (var b in bytes)
                {
                    // Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF".
                    // Null or empty input gives an empty string.
                    sb.AppendFormat("{0:X2}", b);
                }
            }

            return sb.ToString();
        }
	}
}
