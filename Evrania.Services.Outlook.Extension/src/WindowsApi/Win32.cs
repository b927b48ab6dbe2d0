using System.Security.Cryptography;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// Windows settings the add-in's screens show. Partial: the window helpers the shell calls live beside it.
    /// </summary>
    public static partial class Win32
    {
        /// <summary>
        /// True when the machine's "use FIPS compliant algorithms" policy is on (the framework reads the LSA
        /// FipsAlgorithmPolicy setting).
        /// </summary>
        public static bool IsFipsEnabled()
        {
            return CryptoConfig.AllowOnlyFipsAlgorithms;
        }
    }
}
