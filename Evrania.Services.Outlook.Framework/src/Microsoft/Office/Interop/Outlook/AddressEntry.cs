/*
 * Declares Outlook's AddressEntry as an embedded COM type matched by its GUID. It exposes the
 * entry's address, name and type as BSTR strings, gives access to the Exchange user object, the
 * user type and a property accessor, and binds every member by its dispatch ID.
 */
using System;

namespace Microsoft.Office.Interop.Outlook
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("0006304B-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    public interface AddressEntry
    {

        /// <summary>
        /// Address, Name and Type can all be read and written, and each accessor repeats the
        /// property's dispatch ID so both directions bind to the same member.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12291)]
        string Address { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispId(12291)]
        get; [System.Runtime.InteropServices.DispId(12291)]
        [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        set; }

        [System.Runtime.InteropServices.DispId(12289)]
        string Name { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispId(12289)]
        get; [System.Runtime.InteropServices.DispId(12289)]
        [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        set; }

        [System.Runtime.InteropServices.DispId(12290)]
        string Type { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.InteropServices.DispId(12290)]
        get; [System.Runtime.InteropServices.DispId(12290)]
        [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        set; }

        /// <summary>
        /// Returns an ExchangeUser interface pointer for the entry.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(64241)]
        ExchangeUser GetExchangeUser();

        /// <summary>
        /// Read-only and returned as the OlAddressEntryUserType enum.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64242)]
        OlAddressEntryUserType AddressEntryUserType {[System.Runtime.InteropServices.DispId(64242)]
        get; }

        /// <summary>
        /// Read-only, returning a PropertyAccessor interface pointer for reading properties the
        /// interface does not expose.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64253)]
        PropertyAccessor PropertyAccessor { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.InteropServices.DispId(64253)]
        get; }


    }
}
