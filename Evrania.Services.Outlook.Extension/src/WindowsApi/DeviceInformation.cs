using System;
using System.Globalization;
using System.Text;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// Describes the machine for feedback reports, analytics and error logs.
    /// </summary>
    public static class DeviceInformation
    {
        public static string GetOsName()
        {
            return OsVersionHelper.FullOsName;
        }

        /// <summary>
        /// The operating system, runtime, processors and memory of this process, one per line.
        /// </summary>
        public static string GetEnvironmentDetails()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Environment details");
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "OS: {0}", Environment.OSVersion));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "64-bit OS: {0}, 64-bit process: {1}", Environment.Is64BitOperatingSystem, Environment.Is64BitProcess));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Runtime: {0}", Environment.Version));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Processors: {0}", Environment.ProcessorCount));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Working set: {0}", Common.ByteFormat.ToString((ulong)Environment.WorkingSet, Common.ByteFormat.Standard.SI)));
            sb.Append(string.Format(CultureInfo.InvariantCulture, "Managed memory: {0}", Common.ByteFormat.ToString((ulong)GC.GetTotalMemory(false), Common.ByteFormat.Standard.SI)));
            return sb.ToString();
        }

        /// <summary>
        /// The screens attached: bounds and which is the primary one.
        /// </summary>
        public static StringBuilder GetDisplayDetails()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Display details");
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}x{2} at {3},{4}{5}", screen.DeviceName, screen.Bounds.Width, screen.Bounds.Height,
                    screen.Bounds.X, screen.Bounds.Y, screen.Primary ? " (primary)" : string.Empty));
            }
            return sb;
        }
    }
}
