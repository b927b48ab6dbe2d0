using System.Globalization;

namespace Evrania.Services.Windows.Model.Utils
{
    /// <summary>
    /// Byte counts for logs and reports in the largest binary unit that keeps the number at 1 or
    /// more: 512 gives "512 B", 1536 gives "1.50 KB", 5 GiB gives "5.00 GB".
    /// </summary>
    public static class ByteFormat
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };

        public static string ToString(ulong bytes)
        {
            if (bytes < 1024)
                return bytes.ToString(CultureInfo.InvariantCulture) + " B";

            double value = bytes;
            var unit = 0;
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return value.ToString("0.00", CultureInfo.InvariantCulture) + " " + Units[unit];
        }
    }
}
