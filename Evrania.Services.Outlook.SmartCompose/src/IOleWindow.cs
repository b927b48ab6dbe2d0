/*
 * COM import of the OLE IOleWindow interface, which gives the native window handle of an object.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.SmartCompose
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000114-0000-0000-C000-000000000046")]
    public interface IOleWindow
    {
        void GetWindow(out IntPtr phwnd);

        void ContextSensitiveHelp([In] bool fEnterMode);
    }
}
