// Stand-in for Xceed Zip's Licenser (Xceed.Zip): 002 XceedPack sets Licenser.LicenseKey once and catches the
// LicenseException a refused key raises. The stand-in holds no valid key: every key is refused, as the real
// library refuses an invalid one, and every licensed operation then fails as unlicensed.
namespace Xceed.Zip
{
    using System.ComponentModel;

    public static class Licenser
    {
        /// <summary>
        /// The accepted licence key; never set, since no key is valid for the stand-in.
        /// </summary>
        public static string LicenseKey
        {
            get { return null; }
            set { throw new LicenseException(typeof(ZipArchive), null, "The license key is not valid for Xceed Zip for .NET " + _XceedVersionInfo.BaseVersion + "."); }
        }

        /// <summary>
        /// Throws, as no licence key has been accepted.
        /// </summary>
        internal static void Demand(object instance)
        {
            throw new LicenseException(typeof(ZipArchive), instance, "Xceed Zip for .NET " + _XceedVersionInfo.BaseVersion + " is not licensed: no valid license key was set.");
        }
    }
}
