using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Evrania.Logging;
using Evrania.Services.Windows.Common;

namespace System
{
    /// <summary>
    /// Machine helpers of the service: process CPU sampling for the query profiler, network and
    /// terminal-server checks, and switching off certificate checks when configured.
    /// </summary>
    internal static class Utils
    {
        private static readonly ILog _log = LogFactory.GetLogger(typeof(Utils));

        private const string TerminalServerName = "server";

        private static bool? _isTerminalServer;

        /// <summary>
        /// Average CPU use, in percent of one processor, of the named process over the sample
        /// time: the processor time it used in that time divided by the time.
        /// </summary>
        public static float GetProcessCPUUsage(string processName, TimeSpan sampleTimespan)
        {
            using (var process = Process.GetProcessesByName(processName).FirstOrDefault() ?? Process.GetCurrentProcess())
            {
                var cpuStart = process.TotalProcessorTime;
                var watch = Stopwatch.StartNew();
                Thread.Sleep(sampleTimespan);
                process.Refresh();
                var cpuUsed = process.TotalProcessorTime - cpuStart;
                return (float)(cpuUsed.TotalMilliseconds * 100 / Math.Max(1, watch.Elapsed.TotalMilliseconds));
            }
        }

        /// <summary>
        /// True when any network interface other than loopback or a tunnel is up.
        /// </summary>
        public static bool IsInternetConnected
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// True when the operating system's name says it is a server (terminal server); worked out
        /// once, and a failed lookup counts as false.
        /// </summary>
        public static bool IsTerminalServer
        {
            get
            {
                if (_isTerminalServer == null)
                {
                    try
                    {
                        using (var mos = new ManagementObjectSearcher("Select Name from Win32_OperatingSystem"))
                        {
                            _isTerminalServer = mos.Get().Cast<ManagementObject>()
                                .Select(os => os["Name"] as string)
                                .Any(name => !string.IsNullOrEmpty(name) && name.IndexOf(TerminalServerName, StringComparison.InvariantCultureIgnoreCase) != -1);
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.Error("Unable to detect terminal server status", exception);
                        _isTerminalServer = false;
                    }
                }

                return _isTerminalServer.Value;
            }
        }

        /// <summary>
        /// Accepts every server certificate from now on (KnownSetting.IgnoreCertificateErrors).
        /// </summary>
        public static void DisableSslVerification()
        {
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }
    }
}
