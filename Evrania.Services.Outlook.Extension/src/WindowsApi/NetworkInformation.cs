using System;
using System.Linq;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// Whether the machine has a working network connection.
    /// </summary>
    public static class NetworkInformation
    {
        /// <summary>
        /// True when a network interface other than loopback or a tunnel is up.
        /// </summary>
        public static bool IsInternetConnectionAvailable
        {
            get
            {
                try
                {
                    return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() &&
                           System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                               n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up &&
                               n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback &&
                               n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Tunnel);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
