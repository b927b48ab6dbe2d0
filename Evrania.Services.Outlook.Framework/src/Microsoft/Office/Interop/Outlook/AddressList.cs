/*
 * Declares Outlook's AddressList as an embedded COM type matched by its GUID, exposing only its
 * address entries collection.
 */
using System;

namespace Microsoft.Office.Interop.Outlook
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("00063049-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface AddressList
    {
        [System.Runtime.InteropServices.DispId(256)]
        AddressEntries AddressEntries { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(256)]
        get; }

    }
}
