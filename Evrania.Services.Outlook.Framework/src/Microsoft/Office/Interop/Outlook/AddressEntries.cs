/*
 * Declares Outlook's AddressEntries collection as an embedded COM type that can be enumerated,
 * counted, and indexed through dispatch member 0.
 */
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("0006304A-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface AddressEntries : IEnumerable
    {
        /// <summary>
        /// Count is read-only and bound by dispatch ID 80.
        /// </summary>
        [System.Runtime.InteropServices.DispId(80)]
        int Count { [System.Runtime.InteropServices.DispId(80)]
        get; }

        /// <summary>
        /// The VARIANT index is passed through unchanged, and the entry comes back as an interface
        /// pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        AddressEntry this[[System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index] { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(0)]
        get; }
    }
}
