using System;
using System.Runtime.InteropServices;

namespace Evrania.Windows.Security.Sspi.Model
{
    /// <summary>
    /// SecHandle / CredHandle / CtxtHandle of the native security interface.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecurityHandle
    {
        public IntPtr Lower;
        public IntPtr Upper;

        public bool IsSet => Lower != IntPtr.Zero || Upper != IntPtr.Zero;
    }

    /// <summary>
    /// SecBuffer: one buffer handed to or returned by the native security interface.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecurityBuffer
    {
        public int Size;
        public SecurityBufferType Type;
        public IntPtr Buffer;
    }

    /// <summary>
    /// SecBufferDesc: the list of buffers (here always one).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecurityBufferDescription
    {
        public int Version;
        public int Count;
        public IntPtr Buffers;
    }
}
