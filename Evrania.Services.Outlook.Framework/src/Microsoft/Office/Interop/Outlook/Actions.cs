/*
 * Declares Outlook's Actions collection as an embedded COM type that can be enumerated and indexed
 * through dispatch member 0.
 */
using System;

namespace Microsoft.Office.Interop.Outlook
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("0006303E-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface Actions : System.Collections.IEnumerable
    {
        /// <summary>
        /// Index is marshaled as a VARIANT, so any boxed value reaches the COM side as it is, and
        /// the result is returned as an interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        Action this[[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index] { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(0)]
        get; }

    }
}
