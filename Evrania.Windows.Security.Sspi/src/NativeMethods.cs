using System;
using System.Runtime.InteropServices;
using Evrania.Windows.Security.Sspi.Model;

namespace Evrania.Windows.Security.Sspi
{
    /// <summary>
    /// The calls of secur32.dll that <see cref="SspiContext"/> makes.
    /// </summary>
    internal static class NativeMethods
    {
        public const int SECPKG_CRED_OUTBOUND = 2;
        public const int SECURITY_NATIVE_DREP = 0x10;
        public const int SECBUFFER_VERSION = 0;
        public const int ISC_REQ_ALLOCATE_MEMORY = 0x100;
        public const int ISC_REQ_CONNECTION = 0x800;

        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int AcquireCredentialsHandle(string principal, string package, int credentialUse,
            IntPtr logonId, IntPtr authData, IntPtr getKeyFunction, IntPtr getKeyArgument,
            ref SecurityHandle credential, out long expiry);

        /// <summary>
        /// The first call: no context and no input yet.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int InitializeSecurityContext(ref SecurityHandle credential, IntPtr noContext, string targetName,
            int contextRequirements, int reserved1, int targetDataRepresentation, IntPtr noInput, int reserved2,
            ref SecurityHandle newContext, ref SecurityBufferDescription output, out int contextAttributes, out long expiry);

        /// <summary>
        /// The next calls: the context so far and the server's challenge.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        public static extern int InitializeSecurityContext(ref SecurityHandle credential, ref SecurityHandle context, string targetName,
            int contextRequirements, int reserved1, int targetDataRepresentation, ref SecurityBufferDescription input, int reserved2,
            ref SecurityHandle newContext, ref SecurityBufferDescription output, out int contextAttributes, out long expiry);

        [DllImport("secur32.dll")]
        public static extern int CompleteAuthToken(ref SecurityHandle context, ref SecurityBufferDescription token);

        [DllImport("secur32.dll")]
        public static extern int FreeContextBuffer(IntPtr buffer);

        [DllImport("secur32.dll")]
        public static extern int DeleteSecurityContext(ref SecurityHandle context);

        [DllImport("secur32.dll")]
        public static extern int FreeCredentialsHandle(ref SecurityHandle credential);
    }
}
