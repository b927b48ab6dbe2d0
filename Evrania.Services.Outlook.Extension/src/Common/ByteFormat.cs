using System.Globalization;

namespace Evrania.Services.Outlook.Extension.Common
{
    /// <summary>
    /// Sizes as text in the largest unit that keeps the number at 1 or more: with <see cref="Standard.SI"/>,
    /// 950 gives "950 B" and 1500 gives "1.5 kB".
    /// </summary>
    public static class ByteFormat
    {
        public enum Standard
        {
            /// <summary>
            /// Units of 1000 bytes: kB, MB, GB.
            /// </summary>
            SI,
        }

        private static readonly string[] SiUnits = { "B", "kB", "MB", "GB", "TB", "PB", "EB" };

        public static string ToString(ulong bytes, Standard standard)
        {
            double value = bytes;
            var unit = 0;
            while (value >= 1000 && unit < SiUnits.Length - 1)
            {
                value /= 1000;
                unit++;
            }

            return (unit == 0 ? value.ToString("0", CultureInfo.CurrentCulture) : value.ToString("0.#", CultureInfo.CurrentCulture)) + " " + SiUnits[unit];
        }
    }
}
