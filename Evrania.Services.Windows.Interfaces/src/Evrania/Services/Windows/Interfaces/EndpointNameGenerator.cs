/*
 * Builds named-pipe endpoint addresses from an interface type's short name.
 */
using System.Diagnostics;

namespace Evrania.Services.Windows.Interfaces
{
    public static class EndpointNameGenerator
    {
        private const string BaseUri = @"net.pipe://localhost/Pipe/MSD/";
        /// <summary>
        /// Secure mode appends "-RDP" and the current session id, e.g. IFoo in session 2 gives the
        /// base address followed by IFoo-RDP2; otherwise it is just IFoo.
        /// </summary>
        public static string GenerateEndpointAddress<TEndpointIntefaceType>(bool secureMode)
        {
            string typeName = typeof(TEndpointIntefaceType).Name;
            return secureMode
                ? string.Format("{0}{1}-RDP{2}", BaseUri, typeName, Process.GetCurrentProcess().SessionId)
                : string.Format("{0}{1}", BaseUri, typeName);
        }
    }
}
